/*
 * Builds the level graph for six campaign branches. Each method appends a fixed run of GameLevel
 * objects to the given Campaign and links them into a chain. Every level is built in the same
 * order: create it with a rule set, a map position and three descending values; repeat those
 * values through AddTouchTime; build one or more BoardAreaScheme objects with an optional gauge,
 * new-tile rules and palette masks; attach them; link the level from its predecessor; then add it
 * to the campaign. The methods read the shared rules, palettes, fullAreaPool and defChainSpeed
 * members, so every index used must exist there. Each method returns the map position one step to
 * the right of its last level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public partial class GameBeh : MonoBehaviour {

	/// <summary>
	/// Builds eight levels. Traced from start (0,0), they sit at (0,0), (2,2), (4,2), (6,2), (8,2),
	/// (10.5,2), (12.5,2) and (15,2), and the method returns (17,2). The y shift of 2 happens only
	/// once, after the first level, so the rest of the branch runs along a row two units higher in
	/// y.
	/// </summary>
	Vector2 AddNewChildBranch (Campaign campaign, Vector2 start, int parent)
	{
		Vector2 pos = new Vector2 (start.x, start.y);

		// The last three constructor arguments are passed again to AddTouchTime on the next line.
		// Every level in this file keeps the two triples identical, so editing one means editing
		// the other.
		GameLevel level = new GameLevel (rules [0], fullAreaPool, BackImageType.NewChild, LevelMusic.NewChild, new Vector3 (pos.x, pos.y, 0), 7, 80, 70, 60);
		level.AddTouchTime (80, 70, 60);
		BoardAreaScheme board = new BoardAreaScheme (palettes [2], 4, 5, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 0, 0);
		level.AddBoardArea (board);
		// With parent -1 the first level is still added to the campaign, just with no incoming
		// link. Otherwise the level at index parent opens it with Silver. The opening status
		// differs by branch: Gold for Sudoku and Orange, Bronze for Square5, Silver for the
		// others.
		if (parent != -1)
		{
			campaign.GetLevel (parent).AddNextLevel (level, LevelCompleteStatus.Silver);
		}
		// The first level is added only after its board is attached and its incoming link is set.
		campaign.AddLevel (level);


		pos.x += 2;
		pos.y += 2;
		level = new GameLevel (rules [0], 3, BackImageType.NewChild, LevelMusic.NewChild, new Vector3 (pos.x, pos.y, 0), 49, 300, 280, 265);
		level.AddTouchTime (300, 280, 265);
		board = new BoardAreaScheme (palettes [2], 18, 14, new Vector2 (-3.7f*GameConfig.tileSizeScale, -2.7f*GameConfig.tileSizeScale), 9, 6, true, 0, BoardAreaFill.Normal, defChainSpeed/10, 6, CardinalDir.North, 0f);
		// The gauge total is derived from the board itself: (refill limit + GetSize().y) ×
		// GetSize().x. The board must therefore exist before the gauge, and the total follows any
		// change to the board's size or refill limit.
		GaugeScheme gauge = new GaugeScheme (CardinalDir.North, (board.GetRefillLimit ()+board.GetSize().y)*board.GetSize().x, false, 0f, 0f, ComboRules.NoCombo);
		// Only this first board gets a gauge; the two boards added after it have none.
		board.AddGauge (gauge);
		NewTileRules newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);

		// This board and the next share every argument except the x offset (-5.3 and 5.9 tile
		// scales). Each gets its own NewTileRules instance rather than sharing one.
		board = new BoardAreaScheme (palettes [2], 18, 0, new Vector2 (-5.3f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 1, 7, false, 0, defChainSpeed, CardinalDir.North, 0.3f);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.6f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		board = new BoardAreaScheme (palettes [2], 18, 0, new Vector2 (5.9f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 1, 7, false, 0, defChainSpeed, CardinalDir.North, 0.3f);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.6f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		// Linking runs before AddLevel, while the previous level of this branch is still the
		// campaign's last. Swapping the two calls would link the new level from itself.
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		// From here on only x advances; y stays at start.y + 2 for the rest of the branch.
		pos.x += 2;
		level = new GameLevel (rules [0], fullAreaPool, BackImageType.NewChild, LevelMusic.NewChild, new Vector3 (pos.x, pos.y, 0), 45, 510, 450, 400);
		level.AddTouchTime (510, 450, 400);
		board = new BoardAreaScheme (palettes [2], 4, 24, new Vector2 (-5.3f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 15, CardinalDir.South, 0.5f);
		// Uses the same derived formula as the earlier gauge, but reads this board's refill limit
		// and size and is given CardinalDir.East instead of North.
		gauge = new GaugeScheme (CardinalDir.East, (board.GetRefillLimit () + board.GetSize ().y) * board.GetSize ().x, false, 0f, 0f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [0], 6, BackImageType.NewChild, LevelMusic.NewChild, new Vector3 (pos.x, pos.y, 0), 46, 150, 130, 115);
		level.AddTouchTime (150, 130, 115);
		board = new BoardAreaScheme (palettes [2], 4, 14, new Vector2 (-5.3f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Normal, defChainSpeed/2, new CardinalDirMask (true, true, true, true), 0.09f, 10);
		// A fixed total of 150, not derived from the board, unlike the gauges in the second and
		// third levels.
		gauge = new GaugeScheme (CardinalDir.East, 150, false, 0f, 0f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.Both, PoolBehavior.AddRare, 0.4f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [0], fullAreaPool, BackImageType.NewChild, LevelMusic.NewChild, new Vector3 (pos.x, pos.y, 0), 9, 250, 220, 200);
		level.AddTouchTime (250, 220, 200);
		board = new BoardAreaScheme (palettes [1], 0, 15, new Vector2 (-5.3f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.OneToMany, defChainSpeed, new CardinalDirMask (true, true, true, true));;
		gauge = new GaugeScheme (CardinalDir.East, 166, false, 0f, 0f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 1f);
		board.AddNewTileRules (newTileRules);
		// Index 0 goes in the true mask and indices 1–5 in the false one, so the two lists
		// together cover 0–5 with no overlap.
		board.AddPaletteMask (true, new int[]{0});
		board.AddPaletteMask (false, new int[]{1,2,3,4,5});
		level.AddBoardArea (board);

		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		// A step of 2.5 instead of 2 widens the map gap before this level; the same wider step
		// comes before the eighth level.
		pos.x += 2.5f;
		level = new GameLevel (rules [0], 7, BackImageType.NewChild, LevelMusic.NewChild, new Vector3 (pos.x, pos.y, 0), 47, 240, 210, 180);
		level.AddTouchTime (240, 210, 180);
		// This board and the one below share a palette and the -4.3 x offset but sit at y offsets
		// 3 and -3. Only this upper board has a gauge and hole-only tile rules; the lower one gets
		// part-only rules with AddRare.
		board = new BoardAreaScheme (palettes [2], 4, 14, new Vector2 (-4.3f*GameConfig.tileSizeScale, 3f*GameConfig.tileSizeScale), 10, 1, true, 0, BoardAreaFill.Normal, defChainSpeed/2f, new CardinalDirMask (true, true, true, true), 0.09f, 10);
		gauge = new GaugeScheme (CardinalDir.South, 100, false, 0f, 0f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		board = new BoardAreaScheme (palettes [2], 4, 5, new Vector2 (-4.3f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 10, 5, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask (true, true, true, true));
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);


		pos.x += 2;
		level = new GameLevel (rules [0], 4, BackImageType.NewChild, LevelMusic.NewChild, new Vector3 (pos.x, pos.y, 0), 48, 600, 540, 510);
		level.AddTouchTime (600, 540, 510);
		// This board and the next are identical except for the x offset (-4.8 versus 1.2). Each
		// gauge reads its own board for the derived total, and the two gauges are given West and
		// East.
		board = new BoardAreaScheme (palettes [2], 4, 24, new Vector2 (-4.8f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 5, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 25, CardinalDir.South, 0.25f);
		gauge = new GaugeScheme (CardinalDir.West, (board.GetRefillLimit () + board.GetSize ().y) * board.GetSize ().x, false, 0f, 0f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		level.AddBoardArea (board);
		board = new BoardAreaScheme (palettes [2], 4, 24, new Vector2 (1.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 5, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 25, CardinalDir.South, 0.25f);
		gauge = new GaugeScheme (CardinalDir.East, (board.GetRefillLimit () + board.GetSize ().y) * board.GetSize ().x, false, 0f, 0f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);

		pos.x += 2.5f;
		// Three boards: two small top boards with gauges and one wide bottom board with none.
		level = new GameLevel (rules [0], 8, BackImageType.NewChild, LevelMusic.NewChild, new Vector3 (pos.x, pos.y, 0), 64, 180, 160, 140);
		level.AddTouchTime (180, 160, 140);
		// The two top boards differ only in x offset and direction mask: this one clears the
		// fourth flag, the next one clears the second.
		board = new BoardAreaScheme (palettes [0], 0, 1, new Vector2 (-4.2f*GameConfig.tileSizeScale, 3f*GameConfig.tileSizeScale), 4, 1, true, 0, BoardAreaFill.Normal, defChainSpeed/2, new CardinalDirMask (true, true, true, false), 0.1f, 4);
		// Unlike every other gauge in this file, these two pass true with 0.33 and 0.2 instead of
		// false with zeros.
		gauge = new GaugeScheme (CardinalDir.South, 32, true, 0.33f, 0.2f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);

		board = new BoardAreaScheme (palettes [0], 0, 1, new Vector2 (1.8f*GameConfig.tileSizeScale, 3f*GameConfig.tileSizeScale), 4, 1, true, 0, BoardAreaFill.Normal, defChainSpeed/2, new CardinalDirMask (true, false, true, true), 0.1f, 4);
		gauge = new GaugeScheme (CardinalDir.South, 32, true, 0.33f, 0.2f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		// The bottom board takes every direction flag and part-only tiles with AddRare, the same
		// arrangement as the lower board of the sixth level.
		board = new BoardAreaScheme (palettes [0], 0, 0, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 5, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask (true, true, true, true));
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);

		// Moves past the eighth level so the returned point lies 2 units beyond it rather than on
		// top of it.
		pos.x += 2;

		return pos;
	}


	/// <summary>
	/// Builds two levels at start.x and start.x + 2, both with rules[15] and palettes[6], and
	/// returns start.x + 4 with y unchanged. The first level is reached from parent on Gold.
	/// </summary>
	Vector2 AddSudokuBranch (Campaign campaign, Vector2 start, int parent)
	{
		Vector2 pos = new Vector2 (start.x, start.y);

		GameLevel level = new GameLevel (rules [15], fullAreaPool, BackImageType.Numbers, LevelMusic.Old, new Vector3 (pos.x, pos.y, 0), 50, 330, 280, 240);
		level.AddTouchTime (330, 280, 240);
		// The second level repeats this board except that the final two arguments rise from 2, 2
		// to 3, 3.
		BoardAreaScheme board = new BoardAreaScheme (palettes [6], 10, 12, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 2, 2);
		level.AddBoardArea (board);
		if (parent != -1)
		{
			campaign.GetLevel (parent).AddNextLevel (level, LevelCompleteStatus.Gold);
		}
		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [15], fullAreaPool, BackImageType.Numbers, LevelMusic.Old, new Vector3 (pos.x, pos.y, 0), 51, 1320, 1200, 1080);
		level.AddTouchTime (1320, 1200, 1080);
		board = new BoardAreaScheme (palettes [6], 10, 12, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 3, 3);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		pos.x += 2;

		return pos;
	}



	/// <summary>
	/// Builds four levels across x offsets 0, 2, 4 and 6 from start and returns start.x + 8. The
	/// rule sets vary by level: 13, 12, 13, then 14.
	/// </summary>
	Vector2 AddNumbersBranch (Campaign campaign, Vector2 start, int parent)
	{
		Vector2 pos = new Vector2 (start.x, start.y);

		GameLevel level = new GameLevel (rules [13], fullAreaPool, BackImageType.Numbers, LevelMusic.Work, new Vector3 (pos.x, pos.y, 0), 41, 120, 105, 90);
		level.AddTouchTime (120, 105, 90);
		BoardAreaScheme board = new BoardAreaScheme (palettes [10], 14, 11, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 3, 4);
		level.AddBoardArea (board);
		if (parent != -1)
		{
			campaign.GetLevel (parent).AddNextLevel (level, LevelCompleteStatus.Silver);
		}
		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [12], fullAreaPool, BackImageType.Numbers, LevelMusic.Work, new Vector3 (pos.x, pos.y, 0), 42, 450, 420, 390);
		level.AddTouchTime (450, 420, 390);
		// This upper board has no gauge and twice the default chain speed. The gauge is attached
		// only to the lower board built next.
		board = new BoardAreaScheme (palettes [10], 14, 12, new Vector2 (-5.2f*GameConfig.tileSizeScale, 2f*GameConfig.tileSizeScale), 12, 2, false, 0, defChainSpeed*2, CardinalDir.West, 1f);
		NewTileRules newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		board = new BoardAreaScheme (palettes [10], 14, 13, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 4, true, 0, BoardAreaFill.Normal, defChainSpeed, 5, CardinalDir.South, 0.4f);
		// The derived total reads the lower board only, so resizing the upper board leaves it
		// unchanged.
		GaugeScheme gauge = new GaugeScheme (CardinalDir.North, (board.GetRefillLimit () + board.GetSize ().y) * board.GetSize ().x, false, 0f, 0f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [13], fullAreaPool, BackImageType.Numbers, LevelMusic.Work, new Vector3 (pos.x, pos.y, 0), 43, 480, 420, 390);
		level.AddTouchTime (480, 420, 390);
		// Same two-board pattern as the third level of the first branch: a small top board with a
		// fixed 80 gauge and hole-only rules over a wide board with part-only rules.
		board = new BoardAreaScheme (palettes [10], 14, 13, new Vector2 (-3.2f*GameConfig.tileSizeScale, 3f*GameConfig.tileSizeScale), 8, 1, true, 0, BoardAreaFill.Normal, defChainSpeed/2, new CardinalDirMask (true, true, true, true), 0.04f, 8); 
		gauge = new GaugeScheme (CardinalDir.South, 80, false, 0f, 0f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		board = new BoardAreaScheme (palettes [10], 14, 12, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 5, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask (true, true, true, true));;
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [14], fullAreaPool, BackImageType.Numbers, LevelMusic.Work, new Vector3 (pos.x, pos.y, 0), 44, 250, 220, 200);
		level.AddTouchTime (250, 220, 200);
		// This last level returns to a single board with no gauge or tile rules, built with the
		// shorter constructor like the branch's first level.
		board = new BoardAreaScheme (palettes [10], 14, 11, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 2, 3);
		level.AddBoardArea (board);

		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		pos.x += 2;
		return pos;
	}


	/// <summary>
	/// Builds four levels on palettes[8] with rule sets 9, 6, 7 and 8, and returns start.x + 8.
	/// Every level gets the same pair of palette masks.
	/// </summary>
	Vector2 AddOrangeBranch (Campaign campaign, Vector2 start, int parent)
	{
		Vector2 pos = new Vector2 (start.x, start.y);

		GameLevel level = new GameLevel (rules [9], fullAreaPool, BackImageType.Work, LevelMusic.Work, new Vector3 (pos.x, pos.y, 0), 35, 140, 120, 100);
		level.AddTouchTime (140, 120, 100);
		BoardAreaScheme board = new BoardAreaScheme (palettes [8], 17, 12, new Vector2 (-5.3f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask (true, true, true, true));
		GaugeScheme gauge = new GaugeScheme (CardinalDir.East, 60, false, 0f, 0f, ComboRules.Double);
		board.AddGauge (gauge);
		// Strict holes are turned on only for the first two levels of this branch, whose gauges
		// also both use ComboRules.Double with a fixed 60.
		board.SetStrictHoles (true);
		// Indices 0, 8 and 9 go in the true mask and 1–7 in the false one, so the pair covers 0–9
		// with no overlap.
		board.AddPaletteMask (true, new int[]{0, 8, 9});
		board.AddPaletteMask (false, new int[]{1, 2, 3, 4, 5, 6, 7});
		level.AddBoardArea (board);
		if (parent != -1)
		{
			campaign.GetLevel (parent).AddNextLevel (level, LevelCompleteStatus.Gold);
		}
		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [6], fullAreaPool, BackImageType.Work, LevelMusic.Work, new Vector3 (pos.x, pos.y, 0), 36, 120, 105, 90);
		level.AddTouchTime (120, 105, 90);
		board = new BoardAreaScheme (palettes [8], 17, 12, new Vector2 (-5.3f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask (true, true, true, true));
		gauge = new GaugeScheme (CardinalDir.East, 60, false, 0f, 0f, ComboRules.Double);
		board.AddGauge (gauge);
		board.SetStrictHoles (true);
		level.AddBoardArea (board);
		board.AddPaletteMask (true, new int[]{0, 8, 9});
		board.AddPaletteMask (false, new int[]{1, 2, 3, 4, 5, 6, 7});
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [7], fullAreaPool, BackImageType.Work, LevelMusic.Work, new Vector3 (pos.x, pos.y, 0), 37, 480, 420, 360);
		level.AddTouchTime (480, 420, 360);
		// The third and fourth levels build the same board and masks and differ only in rule set
		// and level values.
		board = new BoardAreaScheme (palettes [8], 3, 11, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 3, 4);
		board.AddPaletteMask (true, new int[]{0, 8, 9});
		board.AddPaletteMask (false, new int[]{1, 2, 3, 4, 5, 6, 7});
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [8], fullAreaPool, BackImageType.Work, LevelMusic.Work, new Vector3 (pos.x, pos.y, 0), 38, 480, 420, 360);
		level.AddTouchTime (480, 420, 360);
		board = new BoardAreaScheme (palettes [8], 3, 11, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 3, 4);
		board.AddPaletteMask (true, new int[]{0, 8, 9});
		board.AddPaletteMask (false, new int[]{1, 2, 3, 4, 5, 6, 7});
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);


		pos.x += 2;

		return pos;
	}


	/// <summary>
	/// Builds three levels on palettes[7] and rules[16], and returns start.x + 6. The first level
	/// is reached from parent on Bronze, the lowest opening status of any branch here.
	/// </summary>
	Vector2 AddSquare5Branch (Campaign campaign, Vector2 start, int parent)
	{
		Vector2 pos = new Vector2 (start.x, start.y);

		GameLevel level = new GameLevel(rules[16], fullAreaPool, BackImageType.Work, LevelMusic.Old, new Vector3(pos.x, pos.y, 0), 55, 120, 90, 25);
		level.AddTouchTime (120, 90, 25);
		// The direction mask sets only its third flag, and this gauge is the only one here using
		// ComboRules.Single.
		BoardAreaScheme board = new BoardAreaScheme (palettes [7], 11, 1, new Vector2 (-3.3f*GameConfig.tileSizeScale, -2.5f*GameConfig.tileSizeScale), 8, 6, true, 0, BoardAreaFill.Normal, defChainSpeed/2, new CardinalDirMask (false, false, true, false));
		GaugeScheme gauge = new GaugeScheme (CardinalDir.East, 40, false, 0f, 0f, ComboRules.Single);
		board.AddGauge (gauge);

		NewTileRules newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		if (parent != -1)
		{
			campaign.GetLevel (parent).AddNextLevel (level, LevelCompleteStatus.Bronze);
		}
		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [16], fullAreaPool, BackImageType.Work, LevelMusic.Old, new Vector3 (pos.x, pos.y, 0), 57, 480, 440, 390);
		level.AddTouchTime (480, 440, 390);
		board = new BoardAreaScheme (palettes [7], 11, 0, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 5, true, 0, BoardAreaFill.Normal, defChainSpeed, 5, CardinalDir.South, 0.3f);
		// Only this board of the pair is marked master; the strip above it is not.
		board.SetMaster (true);
		// The gauge total is the derived (refill limit + GetSize().y) × GetSize().x minus 2, so it
		// stays two short of the formula used elsewhere.
		gauge = new GaugeScheme (CardinalDir.North, (board.GetRefillLimit () + board.GetSize ().y) * board.GetSize ().x - 2, false, 0f, 0f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		// A one-row strip at y offset 3 with no gauge and twice the default chain speed, given
		// CardinalDir.East.
		board = new BoardAreaScheme (palettes [7], 11, 1, new Vector2 (-5.2f*GameConfig.tileSizeScale, 3f*GameConfig.tileSizeScale), 12, 1, false, 0, defChainSpeed*2, CardinalDir.East, 0.4f);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel(rules[16], fullAreaPool, BackImageType.Work, LevelMusic.Old, new Vector3(pos.x, pos.y, 0), 56, 360, 330, 300);
		level.AddTouchTime (360, 330, 300);
		board = new BoardAreaScheme (palettes [7], 11, 3, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 2, 5);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);

		pos.x += 2;

		return pos;
	}


	/// <summary>
	/// Builds three levels with rule sets 17, 18 and 21. It passes -1 where other branches pass
	/// fullAreaPool.
	/// </summary>
	Vector2 AddFlowersBranch (Campaign campaign, Vector2 start, int parent)
	{
		Vector2 pos = new Vector2 (start.x, start.y);

		// Lowering y before the first level shifts the whole branch down by one, and the returned
		// position keeps that lowered y. From start (0,0), the levels sit at (0,-1), (2,-1) and
		// (4,-1), and the method returns (6,-1).
		pos.y--;
		GameLevel level = new GameLevel (rules [17], -1, BackImageType.Art, LevelMusic.Old, new Vector3 (pos.x, pos.y, 0), 52, 220, 200, 180);
		level.AddTouchTime (220, 200, 180);
		// The first two levels build this same board and differ only in rule set and the level's
		// fourth constructor argument.
		BoardAreaScheme board = new BoardAreaScheme (palettes [6], 12, 6, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 1, 1);
		level.AddBoardArea (board);
		if (parent != -1)
		{
			campaign.GetLevel (parent).AddNextLevel (level, LevelCompleteStatus.Silver);
		}
		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [18], -1, BackImageType.Art, LevelMusic.Old, new Vector3 (pos.x, pos.y, 0), 53, 220, 200, 180);
		level.AddTouchTime (220, 200, 180);
		board = new BoardAreaScheme (palettes [6], 12, 6, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 1, 1);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		pos.x += 2;
		level = new GameLevel (rules [21], -1, BackImageType.Art, LevelMusic.Old, new Vector3 (pos.x, pos.y, 0), 54, 390, 340, 300);
		level.AddTouchTime (390, 340, 300);
		// The top board's mask sets only the third flag, and the bottom board's mask clears only
		// the third flag, so the two masks are exact complements.
		board = new BoardAreaScheme (palettes [6], 12, 10, new Vector2 (-1.2f*GameConfig.tileSizeScale, 3f*GameConfig.tileSizeScale), 4, 1, true, 0, BoardAreaFill.Normal, defChainSpeed/2, new CardinalDirMask (false, false, true, false), 0.03f, 4);
		GaugeScheme gauge = new GaugeScheme (CardinalDir.South, 40, false, 0f, 0f, ComboRules.NoCombo);
		board.AddGauge (gauge);
		NewTileRules newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		board = new BoardAreaScheme (palettes [6], 12, 6, new Vector2 (-5.2f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 12, 5, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask (true, true, false, true));
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
		board.AddNewTileRules (newTileRules);
		level.AddBoardArea (board);
		campaign.GetLastLevel().AddNextLevel (level, LevelCompleteStatus.Bronze);

		campaign.AddLevel (level);

		pos.x += 2;

		return pos;
	}
}
