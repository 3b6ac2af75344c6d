/*
 * Builds the winter campaign: it creates a Campaign with its map, adds it to the campaigns list,
 * then builds each level in turn from one or two BoardAreaScheme objects (each with a gauge,
 * new-tile rules, palette masks and cover sprites) and appends it with AddLevel. Levels are
 * chained with AddNextLevel on a predecessor, always with Bronze status. Most links use
 * GetLastLevel, but the branches use an index that AddLevel returned earlier (lagerPosition,
 * winterPos, cornerPosition, fullPosition). startPos is a running map position that moves right
 * step by step, and branch levels are raised by 2 or 4. Each link must be made before the new
 * level's AddLevel call, or GetLastLevel would return the new level itself.
 */
using UnityEngine;

public partial class GameBeh : MonoBehaviour {

	//########################################################################################################
	//################################ ADD WINTER CAMPAIGN #############################################
	void AddWinterCampaign ( ) {
		WinterCampMap winterCampMap = new WinterCampMap ();
		// The campaign goes into the campaigns list before any level exists; every later AddLevel
		// call works on this same local object.
		Campaign campaign = new Campaign (CampaignType.Campaign, winterCampaign, BackImageType.WinterCampMap, true, false, winterCampMap, 89);
		campaigns.Add (campaign);
		// Map positions traced from here: 1-1 (0, -3.8), 1-2 x 4, 1-3a (7, -1.8), 1-3b (10, 0.2),
		// 1-4 x 11, 1-5a x 14, 1-5b x 17, 1-6 (17, 0.2), 1-7 x 20, 1-8a x 23, 1-8b x 26, 1-8c (26,
		// 0.2) and 1-9 (29, 0.2).
		Vector2 startPos = new Vector2 (- 0f, - 3.8f);

		// The three floats here always match the three AddTouchTime values on the next line, in
		// every level of this method.
		GameLevel level = new GameLevel (rules[24], 0, BackImageType.Winter, LevelMusic.NewChild, new Vector3 (startPos.x, startPos.y, 0), 76, 100f, 60f, 50f);
		level.AddTouchTime (100, 60, 50);
		level.AddHint (HintType.Simple);
		// Levels 1-1, 1-4 and 1-7 all use a twentieth of defChainSpeed. The top strips in 1-5a and
		// 1-8b use half of it, and every other scheme uses it unchanged.
		BoardAreaScheme scheme = new BoardAreaScheme (palettes[13], 4, 13, new Vector2 (-3.3f * GameConfig.tileSizeScale, -2.5f * GameConfig.tileSizeScale),  8, 6, true, 0, BoardAreaFill.Normal, defChainSpeed / 20f, new CardinalDirMask (false, false, true, false));
		GaugeScheme gauge = new GaugeScheme (CardinalDir.East, 80, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		// Each palette mask call passes a flag and a list of palette indices. Here index 0 goes
		// with false and indices 1 to 4 go with true.
		scheme.AddPaletteMask (false, new int[] {0});
		scheme.AddPaletteMask (true, new int[] {1, 2, 3, 4});
		scheme.AddCoverSprites(new int[] {0});

		level.AddBoardArea (scheme);	
		level.SetShowHint (true);
		// Only the first level gets Open(); every later level is reached only through an
		// AddNextLevel link from an earlier one.
		level.Open();
		campaign.AddLevel (level);

		// 1-2
		startPos.x += 4;
		level = new GameLevel (rules[24], fullAreaPool, BackImageType.Winter, LevelMusic.NewChild, new Vector3 (startPos.x, startPos.y, 0), 77, 180f, 165f, 150f);
		level.AddTouchTime (180, 165, 150);
		scheme = new BoardAreaScheme (palettes[13], 4, 11, new Vector2 (-5.3f * GameConfig.tileSizeScale, (- 3f + verShiftForAd) * GameConfig.tileSizeScale),  12, 7, true, 0, BoardAreaFill.OneToMany, defChainSpeed, new CardinalDirMask (false, false, true, false));
		gauge = new GaugeScheme (CardinalDir.East, 166, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		NewTileRules newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 1f);
		scheme.AddNewTileRules(newTileRules);
		scheme.AddPaletteMask (false, new int[] {0});
		scheme.AddPaletteMask (true, new int[] {1});
		scheme.AddCoverSprites(new int[] {0});

		level.AddBoardArea (scheme);
		// GetLastLevel is read before this level's AddLevel, so it still returns 1-1, which
		// becomes the predecessor of 1-2.
		campaign.GetLastLevel().AddNextLevel(level, LevelCompleteStatus.Bronze);
		// The index of 1-2 is kept because 1-4 must branch from 1-2 after 1-3a and 1-3b have
		// already been appended after it.
		int lagerPosition = campaign.AddLevel (level);

		// 1-3a
		startPos.x += 3;
		level = new GameLevel (rules[24], fullAreaPool, BackImageType.Winter, LevelMusic.NewChild, new Vector3 (startPos.x, startPos.y + 2, 0), 78, 100f, 75f, 60f);
		level.AddTouchTime (100, 75, 60);
		scheme = new BoardAreaScheme (palettes[13], 4, 12, new Vector2 (-5.3f * GameConfig.tileSizeScale, (- 3f + verShiftForAd) * GameConfig.tileSizeScale),  12, 7, true, 0, defChainSpeed);
		scheme.AddPaletteMask (false, new int[] {0});
		scheme.AddPaletteMask (true, new int[] {1, 2, 3, 4});
		scheme.AddCoverSprites(new int[] {0});

		level.AddBoardArea (scheme);
		// 1-3a hangs off 1-2, the last level added, and 1-3b in turn hangs off 1-3a.
		campaign.GetLastLevel().AddNextLevel(level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		// 1-3b
		startPos.x += 3;
		level = new GameLevel (rules[24], fullAreaPool, BackImageType.Winter, LevelMusic.NewChild, new Vector3 (startPos.x, startPos.y + 4, 0), 79, 270f, 240f, 220f);
		level.AddTouchTime (270, 240, 220);
		// This constructor form takes a refill count (14), a refill direction and a trailing float
		// instead of a CardinalDirMask.
		scheme = new BoardAreaScheme (palettes[13], 4, 12, new Vector2 (-5.3f * GameConfig.tileSizeScale, -3f * GameConfig.tileSizeScale),  12, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 14, CardinalDir.South, 0.7f);
		// Gauge size is (refill limit + rows) * columns. If GetRefillLimit returns 14 and GetSize
		// returns the 12 by 7 passed in, the gauge is (14 + 7) * 12 = 252.
		gauge = new GaugeScheme (CardinalDir.East, (scheme.GetRefillLimit () + scheme.GetSize().y) * scheme.GetSize().x, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		scheme.AddPaletteMask (false, new int[] {0});
		scheme.AddPaletteMask (true, new int[] {1, 2, 3, 4});
		scheme.AddCoverSprites(new int[] {0});

		level.AddBoardArea (scheme);
		campaign.GetLastLevel().AddNextLevel(level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		// 1-4
		startPos.x += 1;
		level = new GameLevel (rules[26], 0, BackImageType.Winter, LevelMusic.Work, new Vector3 (startPos.x, startPos.y, 0), 80, 100f, 60f, 50f);
		level.AddTouchTime (100, 60, 50);
		level.AddHint (HintType.Simple);
		scheme = new BoardAreaScheme (palettes[15], 20, 11, new Vector2 (-4.3f * GameConfig.tileSizeScale, -2.5f * GameConfig.tileSizeScale),  10, 6, true, 0, BoardAreaFill.Normal, defChainSpeed / 20f, new CardinalDirMask (true, true, true, true));
		gauge = new GaugeScheme (CardinalDir.East, 100, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		scheme.AddPaletteMask (false, new int[] {0, 1, 2});
		scheme.AddPaletteMask (true, new int[] {3, 4, 5});

		level.AddBoardArea (scheme);
		// Linking through lagerPosition makes 1-4 a second successor of 1-2, parallel to the 1-3a
		// and 1-3b branch.
		campaign.GetLevel (lagerPosition).AddNextLevel(level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		// 1-5a
		startPos.x += 3;
		level = new GameLevel (rules[26], 1, BackImageType.Winter, LevelMusic.Work, new Vector3 (startPos.x, startPos.y + 2, 0), 81, 120f, 100f, 80f);
		level.AddTouchTime (120, 100, 80);
		// A 6 by 1 strip placed at y 3 plus verShiftForAd. It takes two extra trailing arguments
		// (0.1f and 6) that the lower scheme does not get.
		scheme = new BoardAreaScheme (palettes[16], 18, 12, new Vector2 (-2.3f * GameConfig.tileSizeScale, (3f + verShiftForAd)  * GameConfig.tileSizeScale),  6, 1, true, 0, BoardAreaFill.Normal, defChainSpeed / 2f, new CardinalDirMask (true, true, true, true), 0.1f, 6);
		gauge = new GaugeScheme (CardinalDir.South, 60, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
		scheme.AddNewTileRules(newTileRules);
		// 1-5a holds two board areas. The top one draws new tiles with OnlyHoles and Random, and
		// the lower one with OnlyParts and AddRare.
		level.AddBoardArea (scheme);

		scheme = new BoardAreaScheme (palettes[17], 20, 11, new Vector2 (-4.3f * GameConfig.tileSizeScale, (- 3f + verShiftForAd) * GameConfig.tileSizeScale),  10, 5, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask (true, true, true, true));
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
		scheme.AddNewTileRules(newTileRules);
		scheme.AddPaletteMask (false, new int[] {0, 1, 2});
		level.AddBoardArea (scheme);
		campaign.GetLastLevel().AddNextLevel(level, LevelCompleteStatus.Bronze);
		// The index of 1-5a is kept so that 1-6 can branch from it once 1-5b has been added.
		int winterPos = campaign.AddLevel (level);

		// 1-5b
		startPos.x += 3;
		level = new GameLevel (rules[26], fullAreaPool, BackImageType.Winter, LevelMusic.Work, new Vector3 (startPos.x, startPos.y, 0), 82, 330f, 290f, 260f);
		level.AddTouchTime (330, 290, 260);
		scheme = new BoardAreaScheme (palettes[16], 18, 12, new Vector2 (-4.9f * GameConfig.tileSizeScale, (- 3f + verShiftForAd) * GameConfig.tileSizeScale),  5, 7, true, 0, BoardAreaFill.Normal, defChainSpeed, 15, CardinalDir.South, 0.5f);
		// Same gauge formula as 1-3b, here with a refill count of 15 and the 5 by 7 size passed
		// in.
		gauge = new GaugeScheme (CardinalDir.East, (scheme.GetRefillLimit () + scheme.GetSize().y) * scheme.GetSize().x, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 0.6f);
		scheme.AddNewTileRules(newTileRules);
		level.AddBoardArea (scheme);

		// The right-hand area uses a shorter constructor with no fill type and no refill count. It
		// passes false where the left area passes true, and refills from the north.
		scheme = new BoardAreaScheme (palettes[17], 20, 11, new Vector2 (1.3f * GameConfig.tileSizeScale, (- 3f + verShiftForAd) * GameConfig.tileSizeScale),  5, 7, false, 0, defChainSpeed, CardinalDir.North, 0.4f);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 0.6f);
		scheme.AddNewTileRules(newTileRules);
		scheme.AddPaletteMask (false, new int[] {0, 1, 2});
		level.AddBoardArea (scheme);
		campaign.GetLastLevel().AddNextLevel(level, LevelCompleteStatus.Bronze);
		// The index of 1-5b is kept because 1-7 must link from it after 1-6 has been appended.
		int cornerPosition = campaign.AddLevel (level);

		// 1-6
		level = new GameLevel (rules[27], fullAreaPool, BackImageType.Winter, LevelMusic.Work, new Vector3 (startPos.x, startPos.y + 4, 0), 83, 360f, 300f, 270f);
		level.AddTouchTime (360, 300, 270);
		scheme = new BoardAreaScheme (palettes[15], 20, 12, new Vector2 (-4.3f * GameConfig.tileSizeScale, -3f * GameConfig.tileSizeScale),  10, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 15, CardinalDir.South, 0.3f);
		gauge = new GaugeScheme (CardinalDir.East, (scheme.GetRefillLimit () + scheme.GetSize().y) * scheme.GetSize().x, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		scheme.AddPaletteMask (false, new int[] {0, 1, 2});
		scheme.AddPaletteMask (true, new int[] {3, 4});

		level.AddBoardArea (scheme);	
		// 1-6 reuses 1-5b's x, since startPos is not moved, and sits 4 higher. It is linked from
		// 1-5a through winterPos, not from the last level.
		campaign.GetLevel (winterPos).AddNextLevel(level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		// 1-7
		startPos.x += 3;
		level = new GameLevel (rules[25], 0, BackImageType.Winter, LevelMusic.NewChild, new Vector3 (startPos.x, startPos.y, 0), 84, 100f, 60f, 50f);
		level.AddTouchTime (100, 60, 50);
		level.AddHint (HintType.Simple);
		scheme = new BoardAreaScheme (palettes[14], 19, 12, new Vector2 (-4.3f * GameConfig.tileSizeScale, -2.5f * GameConfig.tileSizeScale),  10, 6, true, 0, BoardAreaFill.Normal, defChainSpeed / 20f, new CardinalDirMask (true, true, true, true));
		gauge = new GaugeScheme (CardinalDir.East, 100, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		scheme.AddPaletteMask (false, new int[] {0});
		scheme.AddCoverSprites(new int[] {1, 2, 3});

		level.AddBoardArea (scheme);	
		// 1-7 follows 1-5b, not 1-6, which was the last level added.
		campaign.GetLevel (cornerPosition).AddNextLevel(level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		// 1-8a
		startPos.x += 3;
		level = new GameLevel (rules[25], fullAreaPool, BackImageType.Winter, LevelMusic.NewChild, new Vector3 (startPos.x, startPos.y + 2, 0), 85,300f, 260f, 240f);
		level.AddTouchTime (300, 260, 240);
		// An upper area of 12 by 4 filled from the north with a refill count of 7. Its gauge runs
		// south instead of east.
		scheme = new BoardAreaScheme (palettes[14], 19, 11, new Vector2 (-5.2f * GameConfig.tileSizeScale, 0f * GameConfig.tileSizeScale),  12, 4, true, 0, BoardAreaFill.Normal, defChainSpeed, 7, CardinalDir.North, 0f);
		gauge = new GaugeScheme (CardinalDir.South, (scheme.GetRefillLimit () + scheme.GetSize().y) * scheme.GetSize().x, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
		scheme.AddNewTileRules(newTileRules);
		scheme.AddCoverSprites(new int[] {1, 2, 3});

		level.AddBoardArea (scheme);

		// The lower 12 by 2 area refills from the west and draws parts with BalancePool at rate
		// 0.6.
		scheme = new BoardAreaScheme (palettes[13], 18, 12, new Vector2 (-5.2f * GameConfig.tileSizeScale, - 3f * GameConfig.tileSizeScale),  12, 2, false, 0, defChainSpeed, CardinalDir.West, 0.5f);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.6f);
		scheme.AddNewTileRules(newTileRules);
		scheme.AddPaletteMask (false, new int[] {0});

		level.AddBoardArea (scheme);

		campaign.GetLastLevel().AddNextLevel(level, LevelCompleteStatus.Bronze);
		// The index of 1-8a is kept so that 1-8c can branch from it after 1-8b is added.
		int fullPosition = campaign.AddLevel (level);

		// 1-8b
		startPos.x += 3;
		// The integer after the position is 88 here, while 1-8c uses 87 and 1-9 uses 86. The
		// sequence from 76 is not in level order for these three.
		level = new GameLevel (rules[25], 1, BackImageType.Winter, LevelMusic.NewChild, new Vector3 (startPos.x, startPos.y, 0), 88,150f, 130f, 110f);
		level.AddTouchTime (150, 130, 110);
		scheme = new BoardAreaScheme (palettes[14], 19, 13, new Vector2 (-4.3f * GameConfig.tileSizeScale, 3f * GameConfig.tileSizeScale),  10, 1, true, 0, BoardAreaFill.Normal, defChainSpeed / 2f, new CardinalDirMask (true, true, true, true), 0.07f, 10);
		gauge = new GaugeScheme (CardinalDir.South, 100, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
		scheme.AddNewTileRules(newTileRules);
		scheme.AddCoverSprites(new int[] {1, 2, 3});

		level.AddBoardArea (scheme);	

		// Unlike the top strip, this area's direction mask has its third flag false.
		scheme = new BoardAreaScheme (palettes[14], 19, 12, new Vector2 (-4.3f * GameConfig.tileSizeScale, -3f * GameConfig.tileSizeScale),  10, 5, false, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask (true, true, false, true));
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
		scheme.AddNewTileRules(newTileRules);
		scheme.AddPaletteMask (false, new int[] {0});

		level.AddBoardArea (scheme);
		campaign.GetLastLevel().AddNextLevel(level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		// 1-8c
		level = new GameLevel (rules[25], fullAreaPool, BackImageType.Winter, LevelMusic.NewChild, new Vector3 (startPos.x, startPos.y + 4, 0), 87,240f, 200f, 180f);
		level.AddTouchTime (240, 200, 180);
		// A West refill with a count of 20 and no trailing float.
		scheme = new BoardAreaScheme (palettes[14], 19, 12, new Vector2 (-5.3f * GameConfig.tileSizeScale, -3f * GameConfig.tileSizeScale),  12, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 20, CardinalDir.West);
		// Here x and y swap places in the formula: (refill limit + columns) * rows. With a refill
		// limit of 20 and size 12 by 7, that gives (20 + 12) * 7 = 224.
		gauge = new GaugeScheme (CardinalDir.East, (scheme.GetRefillLimit () + scheme.GetSize().x) * scheme.GetSize().y, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		scheme.AddPaletteMask (false, new int[] {0});
		scheme.AddCoverSprites(new int[] {1, 2, 3});

		level.AddBoardArea (scheme);	

		// 1-8c branches from 1-8a through fullPosition, so 1-8b and 1-8c are both successors of
		// 1-8a.
		campaign.GetLevel (fullPosition).AddNextLevel(level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);

		// 1-9
		startPos.x += 3;
		// 1-9 moves 3 right of 1-8c and keeps the same raised y.
		level = new GameLevel (rules[25], fullAreaPool, BackImageType.Winter, LevelMusic.NewChild, new Vector3 (startPos.x, startPos.y + 4, 0), 86,360f, 320f, 290f);
		level.AddTouchTime (360, 320, 290);
		// Left half of a two-area puzzle. It refills from the north and its gauge points west,
		// mirroring the right half, which uses south and east.
		scheme = new BoardAreaScheme (palettes[14], 19, 12, new Vector2 (-4.8f * GameConfig.tileSizeScale, - 3f * GameConfig.tileSizeScale),  5, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 21, CardinalDir.North, 0.4f);
		gauge = new GaugeScheme (CardinalDir.West, (scheme.GetRefillLimit () + scheme.GetSize().y) * scheme.GetSize().x, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		scheme.AddPaletteMask (false, new int[] {0});
		scheme.AddCoverSprites(new int[] {1, 2, 3});

		level.AddBoardArea (scheme);	

		// The right half starts at x 1.2 tiles, which with the 5 tile width sits just right of the
		// left half starting at -4.8.
		scheme = new BoardAreaScheme (palettes[14], 19, 12, new Vector2 (1.2f * GameConfig.tileSizeScale, - 3f * GameConfig.tileSizeScale),  5, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 21, CardinalDir.South, 0.4f);
		gauge = new GaugeScheme (CardinalDir.East, (scheme.GetRefillLimit () + scheme.GetSize().y) * scheme.GetSize().x, false, 0, 0, ComboRules.NoCombo);
		scheme.AddGauge(gauge);
		scheme.AddPaletteMask (false, new int[] {0});
		scheme.AddCoverSprites(new int[] {1, 2, 3});

		level.AddBoardArea (scheme);	
		// The last level added is 1-8c, so 1-9 is unlocked from 1-8c rather than from 1-8b.
		campaign.GetLastLevel().AddNextLevel(level, LevelCompleteStatus.Bronze);
		campaign.AddLevel (level);
	}
}
