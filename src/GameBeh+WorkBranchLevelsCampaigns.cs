/*
 * Builds the map of the main campaign and of a separate single-levels campaign. It creates
 * GameLevel objects and attaches board areas with gauges and new-tile rules to them. It links
 * levels with AddNextLevel, so that finishing one level at a required completion status unlocks
 * the next. AddLevelsCampaign chains three branch builders, handing each the map position and the
 * last level index produced by the one before. AddWorkBranch calls further branch builders and
 * finds the last level each one added as campaign.Count () - 1, so those builders must append
 * their levels at the end of the campaign.
 */
using UnityEngine;

public partial class GameBeh
{
  /// <summary>
  /// Appends the work branch starting at map position start and links its first level from parent
  /// unless parent is -1. It grafts several sub-branches onto it, joins them back into shared later
  /// levels, and returns the map position of the campaign's final level. The indices it stores stay
  /// valid only while levels are appended in order and never removed.
  /// </summary>
  private Vector2 AddWorkBranch (Campaign campaign, Vector2 start, int parent)
  {
    Vector2 c = new Vector2 (start.x, start.y);
    GameLevel l;
    BoardAreaScheme a;
    GaugeScheme g;
    NewTileRules n;

    l = new GameLevel (rules [4], fullAreaPool, BackImageType.Work, LevelMusic.Work, new Vector3 (c.x, c.y, 0), 29, 90, 75, 60);

    l.AddTouchTime (90, 75, 60);
    // Board offsets are written in tile units and multiplied by GameConfig.tileSizeScale, so the
    // board keeps its layout relative to the tile size.
    a = new BoardAreaScheme (palettes [4], 6, 11, new Vector2 (-3.3f * GameConfig.tileSizeScale, -2.5f * GameConfig.tileSizeScale), 8, 6, true, 0, BoardAreaFill.Normal, defChainSpeed, new CardinalDirMask (true, true, true, true));
    g = new GaugeScheme (CardinalDir.East, 50, false, 0.0f, 0.0f, ComboRules.Double);
    a.AddGauge (g);
    l.AddBoardArea (a);
    // A parent of -1 means no predecessor, so in that case this call gives the first work level no
    // incoming link.
    if (parent != -1) {
      campaign.GetLevel (parent).AddNextLevel (l, LevelCompleteStatus.Bronze);
    }
    campaign.AddLevel (l);
    // Advancing c.x moves the map cursor right for the next level; a step of 2 spaces neighbouring
    // nodes.
    c.x += 2;

    l = new GameLevel (rules [5], fullAreaPool, BackImageType.Work, LevelMusic.Work, new Vector3 (c.x, c.y, 0), 30, 220, 200, 170);
    l.AddTouchTime (220, 200, 170);
    a = new BoardAreaScheme (palettes [4], 13, 12, new Vector2 (-4.3f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 10, 7, true, 0, BoardAreaFill.Normal, defChainSpeed);
    g = new GaugeScheme (CardinalDir.East, 70, false, 0.0f, 0.0f, ComboRules.Double);
    a.AddGauge (g);
    a.SetStrictHoles (true);
    l.AddBoardArea (a);
    campaign.GetLastLevel ().AddNextLevel (l, LevelCompleteStatus.Bronze);
    // AddLevel returns the new level's index, which is kept so that both side branches and the
    // next main level can all start from this level.
    int lightDially = campaign.AddLevel (l);
    c.x += 2;
    // Side branches go two units below and above the main line; Count () - 1 after each call is
    // the last level that branch appended, which is needed later to join it back.
    AddMarbleBranch (campaign, new Vector2 (c.x, c.y - 2), lightDially);
    int marbleIndex = campaign.Count () - 1;
    AddNewChildBranch (campaign, new Vector2 (c.x, c.y + 2), lightDially);
    int newChildIndex = campaign.Count () - 1;
    c.x ++;

    l = new GameLevel (rules [5], fullAreaPool, BackImageType.Work, LevelMusic.Work, new Vector3 (c.x, c.y, 0), 31, 140, 120, 100);
    l.AddTouchTime (140, 120, 100);
    a = new BoardAreaScheme (palettes [4], 6, 13, new Vector2 (-5.2f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 2, 5);
    l.AddBoardArea (a);
    // The link uses the stored index rather than GetLastLevel, because the side branches have just
    // appended their own levels and the last level is no longer this branch's.
    campaign.GetLevel (lightDially).AddNextLevel (l, LevelCompleteStatus.Bronze);
    int LabLine = campaign.AddLevel (l);
    c.x += 2;

    // p keeps the fork point so the orange branch can be placed two units below it after the
    // numbers and sudoku branches have been laid out.
    Vector2 p = new Vector2 (c.x, c.y);
    Vector2 np = AddNumbersBranch (campaign, new Vector2 (c.x, c.y + 2), LabLine);
    int NumbersIndex = campaign.Count () - 1;

    // The sudoku branch continues one unit right of the position the numbers branch returned and
    // hangs off the numbers branch's last level.
    Vector2 pp = AddSudokuBranch (campaign, new Vector2 (np.x + 1, np.y), NumbersIndex);
    int SudokuIndex = campaign.Count () - 1;

    Vector2 pcf = AddOrangeBranch (campaign, new Vector2 (p.x, p.y - 2), LabLine);
    int orangeIndex = campaign.Count () - 1;

    c.x ++;

    // This level has two board areas; by their NewTileRules the first receives only parts and the
    // second only holes.
    l = new GameLevel (rules [5], fullAreaPool, BackImageType.Work, LevelMusic.Work, new Vector3 (c.x, c.y, 0), 61, 480, 450, 400);
    l.AddTouchTime (480, 450, 400);
    a = new BoardAreaScheme (palettes [4], 6, 12, new Vector2 (-5.2f * GameConfig.tileSizeScale, 1 * GameConfig.tileSizeScale), 12, 3, false, 0, defChainSpeed * 2, CardinalDir.East, 1f);
    n = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.Random, 1);
    a.AddNewTileRules (n);
    l.AddBoardArea (a);
    a = new BoardAreaScheme (palettes [4], 13, 11, new Vector2 (-5.2f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 12, 3, true, 0, BoardAreaFill.Normal, defChainSpeed, 5, CardinalDir.South);
    // Gauge capacity is derived from the board as (refill limit + size.y) * size.x; for example, a
    // refill limit of 5 on a 12-by-3 size gives (5 + 3) * 12 = 96.
    g = new GaugeScheme (CardinalDir.North, (a.GetRefillLimit () + a.GetSize ().y) * a.GetSize ().x, false, 0, 0, ComboRules.NoCombo);
    a.AddGauge (g);
    n = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1);
    a.AddNewTileRules (n);
    a.SetStrictHoles (true);
    l.AddBoardArea (a);
    // The link comes from LabLine by index, since the numbers, sudoku and orange branches were
    // appended after it.
    campaign.GetLevel (LabLine).AddNextLevel (l, LevelCompleteStatus.Bronze);
    campaign.AddLevel (l);
    c.x += 2;

    l = new GameLevel (rules [5], fullAreaPool, BackImageType.Work, LevelMusic.Work, new Vector3 (c.x, c.y, 0), 62, 450, 410, 380);
    l.AddTouchTime (450, 410, 380);
    a = new BoardAreaScheme (palettes [4], 13, 13, new Vector2 (-5.2f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 7, 7, true, 0, BoardAreaFill.Normal, defChainSpeed, 5, CardinalDir.South, 0.6f);
    g = new GaugeScheme (CardinalDir.East, (a.GetRefillLimit () + a.GetSize ().y) * a.GetSize ().x, false, 0, 0, ComboRules.NoCombo);
    a.AddGauge (g);
    n = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1);
    a.AddNewTileRules (n);
    a.SetStrictHoles (true);
    l.AddBoardArea (a);

    a = new BoardAreaScheme (palettes [4], 6, 12, new Vector2 (2.9f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 4, 7, false, 0, defChainSpeed * 2, CardinalDir.North, 0.7f);
    n = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.Random, 1);
    a.AddNewTileRules (n);
    l.AddBoardArea (a);
    // GetLastLevel is right here because the previous main level was the last one appended.
    campaign.GetLastLevel ().AddNextLevel (l, LevelCompleteStatus.Bronze);
    campaign.AddLevel (l);
    c.x += 2;

    l = new GameLevel (rules [20], fullAreaPool, BackImageType.Work, LevelMusic.Work, new Vector3 (c.x, c.y, 0), 63, 460, 430, 400);
    l.AddTouchTime (460, 430, 400);
    a = new BoardAreaScheme (palettes [4], 13, 11, new Vector2 (-4.2f * GameConfig.tileSizeScale, 3 * GameConfig.tileSizeScale), 10, 1, true, 0, BoardAreaFill.Normal, defChainSpeed / 2, new CardinalDirMask (true, true, true, true), 0.03f, 10);
    g = new GaugeScheme (CardinalDir.South, 80, false, 0, 0, ComboRules.NoCombo);
    a.AddGauge (g);
    n = new NewTileRules (HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1);
    a.AddNewTileRules (n);
    a.SetStrictHoles (true);
    l.AddBoardArea (a);

    a = new BoardAreaScheme (palettes [4], 6, 12, new Vector2 (-5.2f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 12, 5, false, 0, defChainSpeed, CardinalDir.West, 0.8f);
    n = new NewTileRules (HolesPartsRule.OnlyParts, PoolBehavior.Random, 1);
    a.AddNewTileRules (n);
    l.AddBoardArea (a);
    campaign.GetLastLevel ().AddNextLevel (l, LevelCompleteStatus.Bronze);
    int mentorIndex = campaign.AddLevel (l);
    c.x += 3;

    // This is the index of the first level appended after the mentor level, which is the first one
    // AddSquare5Branch adds, provided it adds at least one.
    int endIndex = mentorIndex + 1;
    Vector2 pp4 = AddSquare5Branch (campaign, new Vector2 (c.x, c.y), mentorIndex);
    int SquareIndex = campaign.Count () - 1;

    // The orange and numbers branches rejoin the main line at that level, so completing either of
    // them at Bronze also opens it.
    campaign.GetLevel (orangeIndex).AddNextLevel (campaign.GetLevel (endIndex), LevelCompleteStatus.Bronze);
    campaign.GetLevel (NumbersIndex).AddNextLevel (campaign.GetLevel (endIndex), LevelCompleteStatus.Bronze);

    Vector2 pcf3 = AddFlowersBranch (campaign, new Vector2 (pcf.x, pcf.y - 1), orangeIndex);
    int FlowersIndex = campaign.Count () - 1;

    // SquareIndex + 1 is the first level appended after the Square5 branch's last level; at this
    // point that is the first level AddFlowersBranch added.
    campaign.GetLevel (marbleIndex).AddNextLevel (campaign.GetLevel (SquareIndex + 1), LevelCompleteStatus.Bronze);

    // This merge level is placed 1.5 units right of the sudoku branch's returned position and
    // opens from the sudoku, square or new child branch at Bronze.
    l = new GameLevel (rules [10], fullAreaPool, BackImageType.Work, LevelMusic.Old, new Vector3 (pp.x + 1.5f, pp.y, 0), 59, 520, 460, 420);
    l.AddTouchTime (520, 460, 420);
    a = new BoardAreaScheme (palettes [6], 9, 27, new Vector2 (-5.2f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 2, 5);
    l.AddBoardArea (a);
    campaign.GetLevel (SudokuIndex).AddNextLevel (l, LevelCompleteStatus.Bronze);
    campaign.GetLevel (SquareIndex).AddNextLevel (l, LevelCompleteStatus.Bronze);
    campaign.GetLevel (newChildIndex).AddNextLevel (l, LevelCompleteStatus.Bronze);
    campaign.AddLevel (l);

    // A second merge level sits below the Square5 branch's returned position and opens from either
    // the flowers branch or the square branch.
    l = new GameLevel (rules [22], fullAreaPool, BackImageType.Work, LevelMusic.Old, new Vector3 (pp4.x + 0.5f, pp4.y - 2, 0), 58, 780, 720, 690);
    l.AddTouchTime (780, 720, 690);
    a = new BoardAreaScheme (palettes [6], 16, 27, new Vector2 (-5.2f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed, 2, 5);
    l.AddBoardArea (a);
    campaign.GetLevel (FlowersIndex).AddNextLevel (l, LevelCompleteStatus.Bronze);
    campaign.GetLevel (SquareIndex).AddNextLevel (l, LevelCompleteStatus.Bronze);
    campaign.AddLevel (l);
   

    // The final level's position comes from the sudoku branch's position, shifted 4 right and 2
    // down, rather than from the main-line cursor.
    c = pp;
    c.x += 4;
    c.y -= 2;
    // Unlike the other work levels, this one passes 0 where they pass fullAreaPool.
    l = new GameLevel (rules [23], 0, BackImageType.Work, LevelMusic.Old, new Vector3 (c.x, c.y, 0), 65, 630, 570, 510);
    l.AddTouchTime (630, 570, 510);
    a = new BoardAreaScheme (palettes [2], 4, 27, new Vector2 (-5.3f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 25, CardinalDir.North);
    g = new GaugeScheme (CardinalDir.East, (a.GetRefillLimit () + a.GetSize ().y) * a.GetSize ().x, false, 0, 0, ComboRules.NoCombo);
    a.AddGauge (g);
    a.AddTilesFading (0.005f);
    l.AddBoardArea (a);
    campaign.GetLastLevel ().AddNextLevel (l, LevelCompleteStatus.Bronze);
    // Count () - 2 is the merge level placed beside the sudoku branch, because exactly one level
    // was appended after it; the final level therefore opens from either merge level.
    campaign.GetLevel (campaign.Count () - 2).AddNextLevel (l, LevelCompleteStatus.Bronze);
    int endGameLevelIndex = campaign.AddLevel (l);
    // The final level's index is registered with the campaign separately from the link graph.
    campaign.AddFinalLevelIndex (endGameLevelIndex);

    // Returns the final level's map position.
    return c;
  }

  /// <summary>
  /// Creates the main campaign, registers it in campaigns, and builds it from the child, young and
  /// work branches in that order. Each branch starts at the position the previous one returned, and
  /// its first level is linked from the previous branch's last level, found as Count () - 1. The
  /// child branch gets -1, so it has no predecessor.
  /// </summary>
  private void AddLevelsCampaign ()
  {
    Campaign campaign = new Campaign (CampaignType.Campaign, originalCampaign, BackImageType.Hats, true, false);
    campaigns.Add (campaign);

    Vector2 pos = new Vector2 (0, 0);

    Vector2 pc = AddChildBranch (campaign, pos, -1);
    int childIndex = campaign.Count () - 1;

    Vector2 pp = AddYoungBranch (campaign, pc, childIndex);
    int youngIndex = campaign.Count () - 1;

    Vector2 endGamePos = AddWorkBranch (campaign, pp, youngIndex);
  }

  /// <summary>
  /// Builds a separate campaign of nine levels, each opened at creation, laid out in three groups
  /// of three. Within a group each level is linked from the one before it with NotCompleted, while
  /// the first level of each group has no incoming link.
  /// </summary>
  private void AddLevelsSingle ()
  {
    Campaign campaign = new Campaign (CampaignType.Levels, singleLevelsCampaign, BackImageType.Hats, false, false);
    campaigns.Add (campaign);

    GameLevel level = new GameLevel (rules [0], 10, BackImageType.Child, LevelMusic.Child, new Vector3 (0, -2, 0), 69);
    level.AddTouchTime (6100, 55, 45);
    // verShiftForAd is added to the vertical offset in tile units before scaling, so every board
    // in this campaign moves by the same amount.
    BoardAreaScheme a = new BoardAreaScheme (palettes [0], 1, 2, new Vector2 (-5.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Normal, defChainSpeed);
    NewTileRules n = new NewTileRules (HolesPartsRule.Both, PoolBehavior.BalancePool, 0.5f);
    a.AddNewTileRules (n);
    level.AddBoardArea (a);
    // Opening the level at once makes it playable without finishing anything first.
    level.Open ();
    campaign.AddLevel (level);

    level = new GameLevel (rules [0], 12, BackImageType.Child, LevelMusic.Child, new Vector3 (2, -2, 0), 70);
    level.AddTouchTime (6100, 55, 45);
    a = new BoardAreaScheme (palettes [0], 1, 0, new Vector2 (-5.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Normal, defChainSpeed);
    n = new NewTileRules (HolesPartsRule.Both, PoolBehavior.BalancePool, 0.5f);
    a.AddNewTileRules (n);
    level.AddBoardArea (a);
    level.Open ();
    // NotCompleted is the required status here, unlike the Bronze used throughout the main
    // campaign.
    campaign.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
    campaign.AddLevel (level);

    level = new GameLevel (rules [0], 13, BackImageType.NewChild, LevelMusic.Child, new Vector3 (4, -2, 0), 71);
    level.AddTouchTime (6100, 55, 45);
    a = new BoardAreaScheme (palettes [0], 1, 3, new Vector2 (-5.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Normal, defChainSpeed);
    n = new NewTileRules (HolesPartsRule.Both, PoolBehavior.BalancePool, 0.5f);
    a.AddNewTileRules (n);
    level.AddBoardArea (a);
    level.Open ();
    campaign.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
    campaign.AddLevel (level);

    // Starts the second group on a new row at y = 2 with puzzle fill; it is not linked from the
    // previous level.
    level = new GameLevel (rules [0], 11, BackImageType.NewChild, LevelMusic.Child, new Vector3 (0, 2, 0), 66);
    level.AddTouchTime (6510, 450, 400);
    a = new BoardAreaScheme (palettes [2], 4, 24, new Vector2 (-5.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.South, 0.5f);
    // Spring acceleration rises across this group: 0.001, then 0.0015, then 0.002.
    a.AddSpringAcceleratePerUnit (0.001f);
    level.AddBoardArea (a);
    level.Open ();
    campaign.AddLevel (level);

    level = new GameLevel (rules [0], 12, BackImageType.NewChild, LevelMusic.Child, new Vector3 (2, 2, 0), 67);
    level.AddTouchTime (6510, 450, 400);
    a = new BoardAreaScheme (palettes [2], 4, 5, new Vector2 (-5.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.South, 0.5f);
    a.AddSpringAcceleratePerUnit (0.0015f);
    level.AddBoardArea (a);
    level.Open ();
    campaign.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
    campaign.AddLevel (level);

    level = new GameLevel (rules [0], 13, BackImageType.NewChild, LevelMusic.NewChild, new Vector3 (4, 2, 0), 68);
    level.AddTouchTime (6510, 450, 400);
    a = new BoardAreaScheme (palettes [2], 4, 15, new Vector2 (-5.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.South, 0.5f);
    a.AddSpringAcceleratePerUnit (0.002f);
    level.AddBoardArea (a);
    level.Open ();
    campaign.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
    campaign.AddLevel (level);

    // The third group continues the same row further right with rules [2] and palettes [11]. Like
    // the second, it is unlinked from the group before and repeats the same rising spring
    // acceleration.
    level = new GameLevel (rules [2], 7, BackImageType.Young, LevelMusic.Young, new Vector3 (6, 2, 0), 73);
    level.AddTouchTime (6510, 450, 400);
    a = new BoardAreaScheme (palettes [11], 4, 21, new Vector2 (-5.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.South, 0.5f);
    a.AddSpringAcceleratePerUnit (0.001f);
    level.AddBoardArea (a);
    level.Open ();
    campaign.AddLevel (level);

    level = new GameLevel (rules [2], 8, BackImageType.Young, LevelMusic.Young, new Vector3 (8, 2, 0), 74);
    level.AddTouchTime (6510, 450, 400);
    a = new BoardAreaScheme (palettes [11], 4, 20, new Vector2 (-5.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.South, 0.5f);
    a.AddSpringAcceleratePerUnit (0.0015f);
    level.AddBoardArea (a);
    level.Open ();
    campaign.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
    campaign.AddLevel (level);

    level = new GameLevel (rules [2], 9, BackImageType.Young, LevelMusic.Young, new Vector3 (10, 2, 0), 75);
    level.AddTouchTime (6510, 450, 400);
    a = new BoardAreaScheme (palettes [11], 4, 23, new Vector2 (-5.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Puzzle, defChainSpeed, 6, CardinalDir.South, 0.5f);
    a.AddSpringAcceleratePerUnit (0.002f);
    level.AddBoardArea (a);
    level.Open ();
    campaign.GetLastLevel ().AddNextLevel (level, LevelCompleteStatus.NotCompleted);
    campaign.AddLevel (level);
  }
}
