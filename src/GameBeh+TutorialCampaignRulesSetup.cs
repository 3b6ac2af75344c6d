/*
 * Builds the tutorial campaign as a graph of levels, and runs every campaign setup step in a fixed
 * order. AddTutorialCampaign creates one Campaign and appends it to campaigns. For each level it
 * builds a GameLevel and one or more BoardAreaScheme objects, then gives each scheme its gauge,
 * new-tile rules and palette masks before attaching it to the level. It links each level from an
 * earlier one with AddNextLevel and then registers it with AddLevel, so the levels form one branch
 * and one merge rather than a plain chain. RulesSetup calls the rule and border setup, then each
 * campaign builder, with the tutorial last.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class GameBeh : MonoBehaviour
{
	/// <summary>
	/// Builds the tutorial levels in play order. The locals level, scheme, gauge and newTileRules
	/// are reassigned for every level or area, and a new object is created each time, so no two
	/// levels share a scheme or gauge; every level reads only rules[0], entries of palettes,
	/// defChainSpeed and verShiftForAd. pos holds the map position: it starts at (0,0) and moves
	/// right by 2 per step, so the first six levels sit at x = 0, 2, 4, 6, 8 and 10.
	/// </summary>
	private void AddTutorialCampaign(){
		// The campaign is appended before it has any levels; every level below is added to this
		// same object.
		Campaign camp = new Campaign (CampaignType.Campaign, tutorialCampaign, BackImageType.Hats, true, false);
		campaigns.Add (camp);

		GameLevel level;
		BoardAreaScheme scheme;
		// Only the first two levels pass this to SetShowHint; the later levels never call it.
		bool showHint = true;

		// old tutorial simple one
		Vector2 pos = new Vector2 (0,0);

		// The first level has no predecessor, so it is the only one registered without an
		// AddNextLevel link.
		level = new GameLevel (rules[0], 17, BackImageType.Tutorial, LevelMusic.Notes, new Vector3  (pos.x, pos.y), 94, 165f, 60f, 40f);
		level.AddTouchTime (165, 60, 40);
		// Offsets are given in tiles and multiplied by GameConfig.tileSizeScale, so the area keeps
		// its place relative to the tile size. For example, -3.3 tiles sets the left edge of an
		// 8-wide board.
		scheme = new BoardAreaScheme (palettes[18], 1, 24, new Vector2(-3.3f*GameConfig.tileSizeScale, -2.5f*GameConfig.tileSizeScale), 8, 6, true, 0, defChainSpeed);
		// Each scheme gets one mask call with true and one with false, each with its own palette
		// index list; the next few levels reuse the same board and change only these lists.
		scheme.AddPaletteMask (true, new int[]{ 0 });
		scheme.AddPaletteMask (false, new int[]{ 1 });
		level.SetShowHint (showHint);
		level.AddBoardArea (scheme);
		camp.AddLevel (level);

		// hard
		pos.x += 2;
		level = new GameLevel (rules[0], 17, BackImageType.Tutorial, LevelMusic.Notes, new Vector3  (pos.x, pos.y), 95, 90f, 50f, 35f);
		level.AddTouchTime (90, 50, 35);
		scheme = new BoardAreaScheme (palettes[18], 1, 24, new Vector2(-3.3f*GameConfig.tileSizeScale, -2.5f*GameConfig.tileSizeScale), 8, 6, true, 0, defChainSpeed);
		scheme.AddPaletteMask (true, new int[]{ 0 });
		scheme.AddPaletteMask (false, new int[]{ 2, 3, 4});
		level.SetShowHint (showHint);
		level.AddBoardArea (scheme);
		// GetLastLevel runs before AddLevel, while the previous level is still the last one. The
		// order of these two calls therefore decides which level receives the link.
		camp.GetLastLevel ().AddNextLevel (level);
		camp.AddLevel (level);

		// addictive four-six tiles at one spot
		pos.x += 2;
		level = new GameLevel (rules[0], 18, BackImageType.Tutorial, LevelMusic.Notes, new Vector3  (pos.x, pos.y), 96, 80f, 60f, 50f);
		level.AddTouchTime (90, 50, 35);
		scheme = new BoardAreaScheme (palettes[18], 1, 24, new Vector2(-3.3f*GameConfig.tileSizeScale, -2.5f*GameConfig.tileSizeScale), 8, 6, true, 0, defChainSpeed);
		scheme.AddPaletteMask (true, new int[]{ 0 });
		scheme.AddPaletteMask (false, new int[]{ 2, 3, 4});
		level.AddBoardArea (scheme);
		camp.GetLastLevel ().AddNextLevel (level);
		camp.AddLevel (level);

		// holes and corners right side
		pos.x += 2;
		level = new GameLevel (rules[0], 19, BackImageType.Tutorial, LevelMusic.Notes, new Vector3  (pos.x, pos.y), 97, 130f, 110f, 90f);
		level.AddTouchTime (130, 110, 90);
		level.AddHint (HintType.Simple);

		// This level has two areas: a one-row strip at +3 tiles with a gauge, running at half the
		// chain speed, and a 6x5 area at -3 tiles. The strip takes OnlyHoles tile rules and the
		// lower area takes OnlyParts with AddRare.
		scheme = new BoardAreaScheme (palettes[0], 1, 1, new Vector2(-2.3f*GameConfig.tileSizeScale, 3f*GameConfig.tileSizeScale), 6, 1, true, 0, BoardAreaFill.Normal, defChainSpeed/2, new CardinalDirMask(false,false,true,false),0,6);
		GaugeScheme gauge = new GaugeScheme(CardinalDir.South, 60);
		scheme.AddGauge (gauge);
		NewTileRules newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles);
		scheme.AddNewTileRules (newTileRules);
		scheme.AddPaletteMask (true, new int[]{ 1, 2, 4});
		level.AddBoardArea (scheme);

		scheme = new BoardAreaScheme (palettes[0], 1, 0, new Vector2(-2.3f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 6, 5, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask(true,false,false,false));
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.AddRare);
		scheme.AddNewTileRules (newTileRules);
		scheme.AddPaletteMask (false, new int[]{ 0,3, 5});
		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		camp.AddLevel (level);

		// holes and corners symmetry
		pos.x += 2;
		level = new GameLevel (rules[0], 19, BackImageType.Tutorial, LevelMusic.Notes, new Vector3  (pos.x, pos.y), 98, 140f, 120f, 100f);
		level.AddTouchTime (140, 120, 100);

		// verShiftForAd is added before scaling, so it moves both side-by-side 5x5 areas, at x =
		// -4.9 and 1.3 tiles, by the same number of tiles.
		scheme = new BoardAreaScheme (palettes[0], 0, 1, new Vector2(-4.9f*GameConfig.tileSizeScale, (-2f + verShiftForAd)*GameConfig.tileSizeScale), 5, 5, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask(true,true,true,false));
		gauge = new GaugeScheme(CardinalDir.East, 60);
		scheme.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.AddRare, 0.8f);
		scheme.AddNewTileRules (newTileRules);
		scheme.AddPaletteMask (true, new int[]{ 1, 2, 4});
		level.AddBoardArea (scheme);

		scheme = new BoardAreaScheme (palettes[0], 0, 0, new Vector2(1.3f*GameConfig.tileSizeScale, (-2f + verShiftForAd)*GameConfig.tileSizeScale), 5, 5, true, 0, BoardAreaFill.Normal, defChainSpeed,  new CardinalDirMask(true,false,true,true));
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.8f);
		scheme.AddNewTileRules (newTileRules);
		scheme.AddPaletteMask (false, new int[]{ 0,3, 5});
		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		camp.AddLevel (level);

		// "860" island reduces
		pos.x += 2;
		level = new GameLevel (rules[0], 19, BackImageType.Tutorial, LevelMusic.Notes, new Vector3(pos.x, pos.y), 99, 135f, 120f, 105f);
		level.AddTouchTime (135, 120, 105);
		scheme = new BoardAreaScheme (palettes[0], 1, 0, new Vector2(-4.3f*GameConfig.tileSizeScale, -2.5f*GameConfig.tileSizeScale), 10, 6, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 5, CardinalDir.North);
		// The gauge value is read back from the scheme, so it must be computed after the scheme is
		// constructed. It sums the refill limit and the height, then multiplies by the width. If
		// the scheme reports a refill limit of 5 and a size of (10,6), the gauge gets (5+6)*10 =
		// 110.
		gauge = new GaugeScheme(CardinalDir.East, (scheme.GetRefillLimit()+scheme.GetSize().y)*scheme.GetSize().x);
		scheme.AddGauge (gauge);
		scheme.AddPaletteMask (true, new int[]{ 1, 2, 4});
		scheme.AddPaletteMask (false, new int[]{ 0, 3, 5});
		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		// AddLevel's return value is kept so that a later level can branch from this one instead
		// of from the last level.
		int refLevel = camp.AddLevel (level);

		// triple puzzle
		pos.x += 2;
		// This level sits one row down at pos.y - 2. pos.x is not advanced for it or for the four
		// levels after it, which use pos.x + 2 and pos.x + 4 on the rows below and above. Here it
		// is placed at (12,-2).
		level = new GameLevel (rules [0], 19, BackImageType.Tutorial, LevelMusic.Neon, new Vector3 (pos.x, pos.y - 2), 104, 120f, 105f, 90f);
		level.AddTouchTime (120, 105, 90);

		scheme = new BoardAreaScheme (palettes [0], 1, 1, new Vector2 (-4.9f * GameConfig.tileSizeScale, (-2.5f + verShiftForAd) * GameConfig.tileSizeScale), 5, 6, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.North);
		gauge = new GaugeScheme (CardinalDir.East, (scheme.GetRefillLimit () + scheme.GetSize ().y) * scheme.GetSize ().x);
		scheme.AddGauge (gauge);
		scheme.AddPaletteMask (true, new int[]{ 1, 2, 4 });
		scheme.AddPaletteMask (false, new int[]{ 1, 2, 4 });
		level.AddBoardArea (scheme);

		scheme = new BoardAreaScheme (palettes [0], 1, 0, new Vector2 (1.5f * GameConfig.tileSizeScale, (-2.5f + verShiftForAd) * GameConfig.tileSizeScale), 5, 6, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.North);
		gauge = new GaugeScheme (CardinalDir.West, (scheme.GetRefillLimit () + scheme.GetSize ().y) * scheme.GetSize ().x);
		scheme.AddGauge (gauge);
		scheme.AddPaletteMask (true, new int[]{ 0, 3, 5 });
		scheme.AddPaletteMask (false, new int[]{ 0, 3, 5 });
		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		camp.AddLevel (level);

		// Three 3-wide areas side by side, each flowing in a different direction and each with a
		// North gauge.
		level = new GameLevel (rules [0], 21, BackImageType.Tutorial, LevelMusic.Neon, new Vector3 (pos.x + 2, pos.y - 2),103, 180f, 165f, 150f);
		level.AddTouchTime (180, 165, 150);

		scheme = new BoardAreaScheme (palettes [0], 1, 1, new Vector2 (-4.8f * GameConfig.tileSizeScale, (-2.5f + verShiftForAd) * GameConfig.tileSizeScale), 3, 6, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West);
		// For the West-flowing and East-flowing areas, the sum uses GetSize().x and the product
		// uses GetSize().y. The South-flowing middle area uses y then x, like the North-flowing
		// levels.
		gauge = new GaugeScheme (CardinalDir.North, (scheme.GetRefillLimit () + scheme.GetSize ().x) * scheme.GetSize ().y);
		scheme.AddGauge (gauge);
		scheme.AddPaletteMask (true, new int[]{ 2});
		scheme.AddPaletteMask (false, new int[]{ 4 });
		level.AddBoardArea (scheme);

		scheme = new BoardAreaScheme (palettes [0], 1, 0, new Vector2 (-0.8f * GameConfig.tileSizeScale, (-2.5f + verShiftForAd) * GameConfig.tileSizeScale), 3, 6, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 8, CardinalDir.South);
		gauge = new GaugeScheme (CardinalDir.North, (scheme.GetRefillLimit () + scheme.GetSize ().y) * scheme.GetSize ().x);
		scheme.AddGauge (gauge);
		scheme.AddPaletteMask (true, new int[]{ 1 });
		scheme.AddPaletteMask (false, new int[]{ 3 });
		level.AddBoardArea (scheme);

		scheme = new BoardAreaScheme (palettes [0], 1, 3, new Vector2 (3.2f * GameConfig.tileSizeScale, (-2.5f + verShiftForAd) * GameConfig.tileSizeScale), 3, 6, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East);
		gauge = new GaugeScheme (CardinalDir.North, (scheme.GetRefillLimit () + scheme.GetSize ().x) * scheme.GetSize ().y);
		scheme.AddGauge (gauge);
		scheme.AddPaletteMask (true, new int[]{ 0 });
		scheme.AddPaletteMask (false, new int[]{ 5 });
		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		camp.AddLevel (level);

		// both sides with joint moves
		level = new GameLevel (rules[0], 21, BackImageType.Tutorial, LevelMusic.Neon, new Vector3(pos.x + 4, pos.y - 2, 0), 100, 135f, 120f, 105f);
		level.AddTouchTime (135, 120, 105);

		scheme = new BoardAreaScheme (palettes[0], 1, 0, new Vector2 (-4.9f * GameConfig.tileSizeScale, (-2.5f+verShiftForAd)*GameConfig.tileSizeScale), 5, 6, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.North);
		gauge = new GaugeScheme (CardinalDir.East, (scheme.GetRefillLimit () + scheme.GetSize().y) * scheme.GetSize().x);
		scheme.AddGauge (gauge);
		level.AddBoardArea (scheme);

		scheme = new BoardAreaScheme (palettes[0], 1, 1, new Vector2 (1.5f * GameConfig.tileSizeScale, (-2.5f+verShiftForAd)*GameConfig.tileSizeScale), 5, 6, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.North);
		gauge = new GaugeScheme (CardinalDir.West, (scheme.GetRefillLimit () + scheme.GetSize().y) * scheme.GetSize().x);
		scheme.AddGauge (gauge);
		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		// Kept so that the spring level can also be linked from this level.
		int jointLevel = camp.AddLevel (level);

		// symmetry island deer
		level = new GameLevel (rules[0], 20, BackImageType.Tutorial, LevelMusic.Neon, new Vector3(pos.x, pos.y + 2, 0), 101, 100f, 90f, 80f);
		level.AddTouchTime (100, 90, 80);

		scheme = new BoardAreaScheme (palettes[0], 1, 2, new Vector2(-3.3f*GameConfig.tileSizeScale, -2.5f*GameConfig.tileSizeScale), 8, 6, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask(false,false,true,false));
		gauge = new GaugeScheme (CardinalDir.East, 80);
		scheme.AddGauge (gauge);
		level.AddBoardArea (scheme);

		camp.GetLevel (refLevel).AddNextLevel (level);
		camp.AddLevel (level);

		level = new GameLevel (rules[0], 20, BackImageType.Tutorial, LevelMusic.Neon, new Vector3(pos.x + 2, pos.y + 2, 0),102,100f, 90f, 80f);
		level.AddTouchTime (100, 90, 80);
		// This area is 8x7 with OneToMany fill, and it adds BalancePool part rules on top of the
		// palette 18 masks used by the early levels.
		scheme = new BoardAreaScheme (palettes[18], 1, 24, new Vector2(-3.3f*GameConfig.tileSizeScale, (-3f+verShiftForAd)*GameConfig.tileSizeScale), 8, 7, true, 0, BoardAreaFill.OneToMany, defChainSpeed, new CardinalDirMask(false,false,true,false));
		gauge = new GaugeScheme (CardinalDir.East, 110);
		scheme.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.BalancePool);
		scheme.AddNewTileRules (newTileRules);
		scheme.AddPaletteMask (true, new int[]{ 0});
		scheme.AddPaletteMask (false, new int[]{ 2, 3, 4});
		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		camp.AddLevel (level);

		// void tiles symmetry
		level = new GameLevel (rules[0], 20, BackImageType.Tutorial, LevelMusic.Neon, new Vector3(pos.x + 4, pos.y + 2, 0),105,140f, 120f, 110f);
		level.AddTouchTime (140, 120, 110);
		// A one-row strip at +3 tiles, open in all four mask directions, that feeds at half the
		// chain speed. Its only tile rule is OnlyHoles with Random pool behaviour.
		scheme = new BoardAreaScheme (palettes[0], 0, 2, new Vector2(-3.3f*GameConfig.tileSizeScale, 3.0f*GameConfig.tileSizeScale), 8, 1, true, 0, BoardAreaFill.Normal, defChainSpeed/2, new CardinalDirMask(true,true,true,true),0,8);
		gauge = new GaugeScheme (CardinalDir.South, 80);
		scheme.AddGauge (gauge);
		newTileRules = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random);
		scheme.AddNewTileRules (newTileRules);
		level.AddBoardArea (scheme);

		// The lower area passes false where every other scheme here passes true, and it has no
		// gauge of its own.
		scheme = new BoardAreaScheme (palettes[0], 0, 1, new Vector2(-3.3f*GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 8, 5, false, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask(true,true,false,true));
		newTileRules = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.AddRare);
		scheme.AddNewTileRules (newTileRules);

		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		camp.AddLevel (level);

		// spring
		pos.x += 6;
		level = new GameLevel (rules[0], 21, BackImageType.Tutorial, LevelMusic.Neon, new Vector3(pos.x, pos.y, 0),106,180f, 165f, 150f);
		level.AddTouchTime (180, 165, 150);
		// The trailing 0.2f and the later AddSpringAcceleratePerUnit call appear only on the two
		// spring levels.
		scheme = new BoardAreaScheme (palettes[0], 1, 0, new Vector2(-4.3f*GameConfig.tileSizeScale, -2.5f*GameConfig.tileSizeScale), 10, 6, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 8, CardinalDir.South, 0.2f);
		gauge = new GaugeScheme (CardinalDir.East, (scheme.GetRefillLimit () + scheme.GetSize().y) * scheme.GetSize().x);
		scheme.AddGauge (gauge);
		// This level accelerates by 0.001 per unit, while the spring-controls level uses 0.01, ten
		// times as much.
		scheme.AddSpringAcceleratePerUnit (0.001f);
		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		// This is the merge point. The spring level is next both for the void-tiles level, which
		// is the last one added, and for the joint-moves level, so both branches lead here.
		camp.GetLevel (jointLevel).AddNextLevel (level);
		camp.AddLevel (level);

		// new controls (hard)
		pos.x += 2;
		// This level has the tightest times in the campaign (40, 20 and 12). Its gauge uses the
		// longer GaugeScheme constructor.
		level = new GameLevel (rules[0], 17, BackImageType.Tutorial, LevelMusic.Neon, new Vector3  (pos.x, pos.y), 107, 40f, 20f, 12f);
		level.AddTouchTime (40, 20, 12);
		level.AddHint (HintType.Simple);

		scheme = new BoardAreaScheme (palettes[0], 1, 1, new Vector2(-3.3f*GameConfig.tileSizeScale, -2.5f*GameConfig.tileSizeScale), 8, 6, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask(false,false,true,false));
		gauge = new GaugeScheme (CardinalDir.East, 20, true, 0.6f, 2f);
		scheme.AddGauge (gauge);
		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		camp.AddLevel (level);

		// spring controls
		pos.x += 2;
		level = new GameLevel (rules[0], 20, BackImageType.Tutorial, LevelMusic.Neon, new Vector3  (pos.x, pos.y), 108, 140f, 120f, 105f);
		level.AddTouchTime (140, 120, 105);

		// Same 8x6 board and offset as the early levels, but filled as a puzzle with a refill
		// limit argument of 10 flowing North.
		scheme = new BoardAreaScheme (palettes[0], 1, 3, new Vector2(-3.3f*GameConfig.tileSizeScale, -2.5f*GameConfig.tileSizeScale), 8, 6, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 10, CardinalDir.North, 0.2f);
		gauge = new GaugeScheme (CardinalDir.East, (scheme.GetRefillLimit () + scheme.GetSize().y) * scheme.GetSize().x);
		scheme.AddGauge (gauge);
		scheme.AddSpringAcceleratePerUnit (0.01f);
		level.AddBoardArea (scheme);

		camp.GetLastLevel ().AddNextLevel (level);
		camp.AddLevel (level);
		pos.x += 2;
	}

	/// <summary>
	/// The campaign builders index rules and palettes, so the rule and border setup runs ahead of
	/// them. The tutorial campaign is built last, so it is appended to campaigns after the other
	/// campaigns these calls add.
	/// </summary>
	private void RulesSetup(){
		AddAllRules ();
		AddAllBorders ();
		AddLevelsCampaign ();
		AddLevelsSingle ();
		AddWinterCampaign ();
		AddMultiplayerCampaign ();
		AddTutorialCampaign ();
	}
}
