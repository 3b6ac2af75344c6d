/*
 * Builds the two-player duel campaign, registers it in the shared campaigns list and fills it with
 * twelve levels, each holding two mirrored board areas, one per player. The levels come in four
 * runs of three that share a rule set, palette and music. Within a run, each level after the first
 * is chained from the one before it through GetLastLevel and AddNextLevel; the first level of a
 * run gets no link. Every level is built, configured, given both areas and opened before it is
 * appended to the campaign, and the link call comes before that append.
 */
using UnityEngine;

public partial class GameBeh : MonoBehaviour {

	/// <summary>
	/// Reads the campaigns, rules, palettes, multiplayerCampaign and defChainSpeed members, so they
	/// must be set before this runs. Since indices 26 and 15 are read, rules needs at least 27
	/// entries and palettes at least 16.
	/// </summary>
	void AddMultiplayerCampaign () {
		Campaign c = new Campaign (CampaignType.Duel, multiplayerCampaign, BackImageType.MultChild);

		// The campaign is registered before any level exists; all levels are attached to c
		// afterwards.
		campaigns.Add (c);

		// First run: rules[0], palettes[2], NewChild music, numbers 14 to 16, placed along y = 1
		// at x = 0, 2 and 4. The Vector3 and the trailing value differ in every level of this
		// campaign, so keep them distinct when copying a block.
		GameLevel level = new GameLevel (rules [0], 14, BackImageType.MultChild, LevelMusic.NewChild, new Vector3 (0, 1, 0), 66);
		// Every level in this campaign hides the back button, is flagged multiplayer and gets the
		// same touch-time values 360, 320 and 290.
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);
		// Left player's area: its origin sits 6 tile sizes left of centre and 3 below, it faces
		// West and its tiles are turned -90 degrees. Unlike area 2, it sets no player index.
		BoardAreaScheme _bsc = new BoardAreaScheme (palettes [2], 4, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		// Area 1 passes 1 and area 2 passes 0, so the two values are swapped between the areas,
		// mirroring the order in which they are added to the level.
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		// Right player's area mirrors area 1: its origin is 1 tile size right of centre, it faces
		// East with tiles turned +90, and its third argument is 13 instead of 12. Every other
		// argument is the same.
		_bsc = new BoardAreaScheme (palettes [2], 4, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		// Only area 2 sets player index 1, which is what tells the two otherwise matching areas
		// apart.
		_bsc.SetPlayerIndex (1);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		// Opened before being added to the campaign. Every level here is opened this way,
		// including those reached through AddNextLevel.
		level.Open ();

		// Head of the first run, so no earlier level links to it.
		c.AddLevel (level);

		// Second level of the run, number 15, one step right at x = 2, with the same two areas as
		// the first.
		level = new GameLevel (rules [0], 15, BackImageType.MultChild, LevelMusic.NewChild, new Vector3 (2, 1, 0), 67);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [2], 4, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [2], 4, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		_bsc.SetPlayerIndex (1);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		level.Open ();

		// Links the previous level to this one with NotCompleted. It runs before AddLevel so that
		// GetLastLevel still sees the level added last, here number 14; swapping the two lines
		// would change which level gets the link.
		c.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
		c.AddLevel (level);

		// Third level of the run, number 16, at x = 4.
		level = new GameLevel (rules [0], 16, BackImageType.MultChild, LevelMusic.NewChild, new Vector3 (4, 1, 0), 68);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [2], 4, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [2], 4, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		_bsc.SetPlayerIndex (1);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		level.Open ();

		// Same chaining as above: level 15 now links on to 16.
		c.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
		c.AddLevel (level);

		// Second run: rules[2], palettes[11], Work music, numbers 10 to 12, continuing along y = 1
		// at x = 6, 8 and 10. The board areas are otherwise set up as in the first run.
		level = new GameLevel (rules [2], 10, BackImageType.MultChild, LevelMusic.Work, new Vector3 (6, 1, 0), 73);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [11], 4, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [11], 4, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		_bsc.SetPlayerIndex (1);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		level.Open ();

		// Starts a new run, so no link is made from level 16; this level heads its own chain of
		// three.
		c.AddLevel (level);

		level = new GameLevel (rules [2], 11, BackImageType.MultChild, LevelMusic.Work, new Vector3 (8, 1, 0), 74);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [11], 4, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [11], 4, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		_bsc.SetPlayerIndex (1);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		level.Open ();

		// Chains level 10 to 11 before 11 is appended.
		c.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
		c.AddLevel (level);

		level = new GameLevel (rules [2], 12, BackImageType.MultChild, LevelMusic.Work, new Vector3 (10, 1, 0), 75);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [11], 4, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [11], 4, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		_bsc.SetPlayerIndex (1);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		level.Open ();

		// Chains level 11 to 12, closing the second run.
		c.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
		c.AddLevel (level);

		// Third run moves to the second row, y = -2, at x = 0, 2 and 4: rules[26], palettes[15]
		// with second argument 20 instead of 4, Work music, numbers 2 to 4.
		level = new GameLevel (rules [26], 2, BackImageType.MultChild, LevelMusic.Work, new Vector3 (0, -2, 0), 83);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [15], 20, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		// Palette indices 0 to 2 and 3 to 5 are split into two masks, with true passed only for
		// the second. Both areas of all three levels in this run use this same split.
		_bsc.AddPaletteMask (false, 0, 1, 2); //Normal
		_bsc.AddPaletteMask (true, 3, 4, 5); //Inverted
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [15], 20, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		// As in every level, the player index is set only on the right-hand area.
		_bsc.SetPlayerIndex (1);
		_bsc.AddPaletteMask (false, 0, 1, 2); //Normal
		_bsc.AddPaletteMask (true, 3, 4, 5); //Inverted
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		level.Open ();

		// Run head again, so no link from level 12 of the previous run.
		c.AddLevel (level);

		level = new GameLevel (rules [26], 3, BackImageType.MultChild, LevelMusic.Work, new Vector3 (2, -2, 0), 90);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [15], 20, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		_bsc.AddPaletteMask (false, 0, 1, 2); //Normal
		_bsc.AddPaletteMask (true, 3, 4, 5); //Inverted
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [15], 20, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		_bsc.SetPlayerIndex (1);
		_bsc.AddPaletteMask (false, 0, 1, 2); //Normal
		_bsc.AddPaletteMask (true, 3, 4, 5); //Inverted
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		level.Open ();

		// Chains level 2 to 3 of this run.
		c.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
		c.AddLevel (level);

		level = new GameLevel (rules [26], 4, BackImageType.MultChild, LevelMusic.Work, new Vector3 (4, -2, 0), 91);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [15], 20, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		_bsc.AddPaletteMask (false, 0, 1, 2); //Normal
		_bsc.AddPaletteMask (true, 3, 4, 5); //Inverted
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [15], 20, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		_bsc.SetPlayerIndex (1);
		_bsc.AddPaletteMask (false, 0, 1, 2); //Normal
		_bsc.AddPaletteMask (true, 3, 4, 5); //Inverted
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		level.Open ();

		// Chains level 3 to 4, closing the third run.
		c.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
		c.AddLevel (level);

		// Fourth run: rules[25], palettes[14] with second argument 19, NewChild music, numbers 2
		// to 4 at x = 6, 8 and 10 on y = -2. The trailing value is 92 here, then 86 and 93 in the
		// next two levels.
		level = new GameLevel (rules [25], 2, BackImageType.MultChild, LevelMusic.NewChild, new Vector3 (6, -2, 0), 92);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [14], 19, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		// In this run only palette index 0 gets a mask, while indices 1 to 3 go to AddCoverSprites
		// instead. Both areas of all three levels repeat this pairing.
		_bsc.AddPaletteMask (false, 0); //Normal
		_bsc.AddCoverSprites (1, 2, 3);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [14], 19, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		_bsc.SetPlayerIndex (1);
		_bsc.AddPaletteMask (false, 0); //Normal
		_bsc.AddCoverSprites (1, 2, 3);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		level.Open ();

		// Head of the fourth run; like the other run heads, it is not linked from the level before
		// it.
		c.AddLevel (level);

		level = new GameLevel (rules [25], 3, BackImageType.MultChild, LevelMusic.NewChild, new Vector3 (8, -2, 0), 86);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [14], 19, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		_bsc.AddPaletteMask (false, 0); //Normal
		_bsc.AddCoverSprites (1, 2, 3);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [14], 19, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		_bsc.SetPlayerIndex (1);
		_bsc.AddPaletteMask (false, 0); //Normal
		_bsc.AddCoverSprites (1, 2, 3);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);
					
		level.AddBoardArea (_bsc);

		level.Open ();

		// Chains level 2 to 3 of the last run.
		c.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
		c.AddLevel (level);

		level = new GameLevel (rules [25], 4, BackImageType.MultChild, LevelMusic.NewChild, new Vector3 (10, -2, 0), 93);
		level.SetShowBackButton (false);
		level.SetMultiplayer (true);
		level.AddTouchTime (360, 320, 290);

		//Area 1
		_bsc = new BoardAreaScheme (palettes [14], 19, 12, new Vector2 (-6 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.West, 0.4f);
		_bsc.AddTileRotation (-90f);
		_bsc.AddPaletteMask (false, 0); //Normal
		_bsc.AddCoverSprites (1, 2, 3);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (1);

		level.AddBoardArea (_bsc);

		//Area 2
		_bsc = new BoardAreaScheme (palettes [14], 19, 13, new Vector2 (1 * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 6, 7, true, 0, 
			BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.East, 0.4f);
		_bsc.AddTileRotation (90f);
		_bsc.SetPlayerIndex (1);
		_bsc.AddPaletteMask (false, 0); //Normal
		_bsc.AddCoverSprites (1, 2, 3);
		_bsc.AddSpringAcceleratePerUnit (0.0015f);
		_bsc.AddUnitsToAnotherArea (0);

		level.AddBoardArea (_bsc);

		level.Open ();

		// Chains level 3 to 4. This last level is appended with nothing linking onward from it.
		c.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
		c.AddLevel (level);
	}
}
