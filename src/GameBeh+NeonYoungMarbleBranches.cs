/*
 * Builds three campaign branches as chains of GameLevel objects, each with one or more board
 * areas, optional gauges and new-tile rules. Each method starts from a map position, places one
 * level per step (mostly advancing x by 2), links it to earlier levels through AddNextLevel with a
 * required completion status, appends it with AddLevel, and returns the position after its last
 * level. AddYoungBranch also calls AddSubYoungBranch, AddNeonBranch and AddNotesBranch,
 * remembering campaign indices so branches that fork from one level can later rejoin the main
 * line. Order matters: links are usually made through GetLastLevel before the new level is
 * appended.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Linq;

public partial class GameBeh : MonoBehaviour {

    /// <summary>
    /// Builds five Neon levels in a straight row at start.y. The first is linked from parent, and
    /// each later one from the level appended just before it. With five x steps of 2, a start of
    /// (4, 2.5) returns (14, 2.5).
    /// </summary>
    Vector2 AddNeonBranch(Campaign campaign, Vector2 start, int parent)
    {
        // Vector2 is a value type, so current is separate from start; only x is advanced in this
        // method.
        Vector2 current = new Vector2(start.x, start.y);
        GameLevel chLev;
        BoardAreaScheme newAr;
        GaugeScheme gScheme;
        NewTileRules ntr;

        // The last three constructor numbers are passed again, unchanged, to AddTouchTime on the
        // next line; each level in these methods repeats its triple this way.
        chLev = new GameLevel(rules[2], 2, BackImageType.Young, LevelMusic.Neon, new Vector3(current.x, current.y, 0), 23, 110, 90, 80);
        chLev.AddTouchTime(110, 90, 80);
        // Area offsets are written in tile units and multiplied by GameConfig.tileSizeScale, so
        // the layout follows the tile scale; for example, x is -3.8 times the scale.
        newAr = new BoardAreaScheme(palettes[5], 8, 16, new Vector2(-3.8f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 9, 7, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, true, true, true));
        gScheme = new GaugeScheme(CardinalDir.East, 70, false, 0, 0, ComboRules.Double);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        // A parent of -1 skips the incoming link, but the level is still appended. Entry from the
        // parent needs Silver, while later links in this branch need Bronze.
        if (parent != -1) campaign.GetLevel(parent).AddNextLevel(chLev, LevelCompleteStatus.Silver);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[2], 2, BackImageType.Young, LevelMusic.Neon, new Vector3(current.x, current.y, 0), 24, 130, 120, 110);
        chLev.AddTouchTime(130, 120, 110);
        newAr = new BoardAreaScheme(palettes[5], 8, 17, new Vector2(-5.3f * GameConfig.tileSizeScale, -2.5f * GameConfig.tileSizeScale), 12, 3, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, true, false, true));
        gScheme = new GaugeScheme(CardinalDir.North, 60, false, 0, 0, ComboRules.Single);
        newAr.AddGauge(gScheme);
        ntr = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        // Four small areas use a shorter constructor overload and differ only in x offset (1.2,
        // 3.2, -0.8, -2.8), which places them 2 tile units apart. Each one gets its own new
        // NewTileRules object instead of sharing one.
        newAr = new BoardAreaScheme(palettes[0], 0, 0, new Vector2(1.2f * GameConfig.tileSizeScale, 1.9f * GameConfig.tileSizeScale), 1, 2, false, 0, defChainSpeed, CardinalDir.South, 0.7f);
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.7f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        newAr = new BoardAreaScheme(palettes[0], 0, 0, new Vector2(3.2f * GameConfig.tileSizeScale, 1.9f * GameConfig.tileSizeScale), 1, 2, false, 0, defChainSpeed, CardinalDir.South, 0.7f);
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.7f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        newAr = new BoardAreaScheme(palettes[0], 0, 0, new Vector2(-0.8f * GameConfig.tileSizeScale, 1.9f * GameConfig.tileSizeScale), 1, 2, false, 0, defChainSpeed, CardinalDir.South, 0.7f);
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.7f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        newAr = new BoardAreaScheme(palettes[0], 0, 0, new Vector2(-2.8f * GameConfig.tileSizeScale, 1.9f * GameConfig.tileSizeScale), 1, 2, false, 0, defChainSpeed, CardinalDir.South, 0.7f);
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.7f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        // GetLastLevel is called before AddLevel, so the link comes from the level appended just
        // before, not from chLev itself.
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[2], 3, BackImageType.Young, LevelMusic.Neon, new Vector3(current.x, current.y, 0), 25, 140, 120, 100);
        chLev.AddTouchTime(140, 120, 100);
        // This overload takes two extra trailing values and halves the chain speed.
        newAr = new BoardAreaScheme(palettes[5], 8, 18, new Vector2(-5.3f * GameConfig.tileSizeScale, -3f * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Normal, defChainSpeed/2,
            new CardinalDirMask(true, false, false, false), 0.1f, 10);
        gScheme = new GaugeScheme(CardinalDir.East, 150, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[2], 4, BackImageType.Young, LevelMusic.Neon, new Vector3(current.x, current.y, 0), 26, 210, 180, 155);
        chLev.AddTouchTime(210, 180, 155);
        newAr = new BoardAreaScheme(palettes[5], 8, 17, new Vector2(-5.4f* GameConfig.tileSizeScale, 0.9f * GameConfig.tileSizeScale), 12, 3, true, 0, BoardAreaFill.Puzzle, defChainSpeed,
            18, CardinalDir.West, 0.7f);
        // The gauge target is computed from the area just built, so it must follow that
        // constructor. Here the refill direction is West or East and size.x is added, for example
        // (18 + 12) * 3 = 90 if GetRefillLimit returned 18 and GetSize (12, 3). Areas elsewhere
        // that refill North or South add size.y instead.
        gScheme = new GaugeScheme(CardinalDir.East, (newAr.GetRefillLimit() + newAr.GetSize().x) * newAr.GetSize().y, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        newAr = new BoardAreaScheme(palettes[5], 8, 19, new Vector2(-5f* GameConfig.tileSizeScale, -2.9f * GameConfig.tileSizeScale), 12, 3, true, 0, BoardAreaFill.Puzzle, defChainSpeed,
            18, CardinalDir.East, 0.7f);
        // newAr now refers to the second area, so this target is computed from that area's own
        // limit and size.
        gScheme = new GaugeScheme(CardinalDir.West, (newAr.GetRefillLimit() + newAr.GetSize().x) * newAr.GetSize().y, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[2], 5, BackImageType.Young, LevelMusic.Old, new Vector3(current.x, current.y, 0), 27, 150, 130, 105);
        chLev.AddTouchTime(150, 130, 105);
        // Both areas in this level use defChainSpeed / 100f; the float literal makes the division
        // floating-point.
        newAr = new BoardAreaScheme(palettes[5], 0, 19, new Vector2(-5.05f* GameConfig.tileSizeScale, -3f * GameConfig.tileSizeScale), 5, 7, true,
            0, BoardAreaFill.Normal, defChainSpeed / 100f, new CardinalDirMask(true, true, true, false));
        // The two areas mirror each other: the left one has an East gauge and a mask without the
        // fourth direction, and the right one has a West gauge and a mask without the second.
        gScheme = new GaugeScheme(CardinalDir.East, 35, true, 0.3f, 0.2f, ComboRules.Double);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        newAr = new BoardAreaScheme(palettes[5], 0, 19, new Vector2(1.45f* GameConfig.tileSizeScale, -3f * GameConfig.tileSizeScale), 5, 7, true, 0, BoardAreaFill.Normal,
            defChainSpeed / 100f, new CardinalDirMask(true, false, true, true));
        gScheme = new GaugeScheme(CardinalDir.West, 35, true, 0.3f, 0.2f, ComboRules.Double);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;

        // Returns start.x plus 10 at an unchanged y.
        return current;
    }

    /// <summary>
    /// Lays out the Young main line and connects it to side branches. The first level leads both to
    /// the SubYoung branch (drawn 2.5 above) and to a second Young level. Those two paths merge
    /// into a third level, from which the Neon branch (2.5 above) and the Notes branch (2.5 below)
    /// fork off alongside the main line. The final level is linked from the main line and from the
    /// ends of both branches.
    /// </summary>
    Vector2 AddYoungBranch(Campaign campaign, Vector2 start, int parent)
    {
        Vector2 current = new Vector2(start.x, start.y);
        GameLevel chLev;
        BoardAreaScheme newAr;
        GaugeScheme gScheme;
        NewTileRules ntr;

        // fullAreaPool is passed where other levels pass a literal number.
        chLev = new GameLevel(rules[0], fullAreaPool, BackImageType.NewChild, LevelMusic.Child, new Vector3(current.x, current.y, 0), 8, 180, 165, 150);
        chLev.AddTouchTime(180, 165, 150);
        // verShiftForAd is added before scaling, so the y offset is (-3 + verShiftForAd) *
        // tileSizeScale. In this file, only the first two Young levels apply this shift.
        newAr = new BoardAreaScheme(palettes[1], 0, 15, new Vector2(-4.3f* GameConfig.tileSizeScale, (-3f+ verShiftForAd) * GameConfig.tileSizeScale), 10, 7, true, 0, BoardAreaFill.OneToMany,
            defChainSpeed, new CardinalDirMask(false, false, true, false));
        gScheme = new GaugeScheme(CardinalDir.East, 138, false, 0f, 0f, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 1f);
        newAr.AddNewTileRules(ntr);
        newAr.AddPaletteMask(true, new int[] {0});
        newAr.AddPaletteMask(false, new int[] {1, 2, 3, 4, 5});
        chLev.AddBoardArea(newAr);
        // Unlike the other branches, entry from the parent here needs only Bronze.
        if (parent != -1) campaign.GetLevel(parent).AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        // The index returned by AddLevel is kept because this level is linked again after other
        // levels have been appended, and GetLastLevel would no longer return it.
        int startYoungIdx = campaign.AddLevel(chLev);
        //SubYoung branch
        current.x += 2;
        // The return value is ignored. The sub-branch is placed 2.5 above, and current only
        // advances by 1 more before the next main level.
        AddSubYoungBranch(campaign, new Vector2(current.x, current.y+2.5f), startYoungIdx);
        // Read right after the sub-branch call, so it indexes the last level that call appended,
        // provided it appended at least one.
        int lastSubYoungIdx = campaign.Count() - 1;

        current.x += 1;
        chLev = new GameLevel(rules[0], 5, BackImageType.NewChild, LevelMusic.Child, new Vector3(current.x, current.y, 0), 16, 150, 130, 120);
        chLev.AddTouchTime(150, 130, 120);
        newAr = new BoardAreaScheme(palettes[0], 0,1, new Vector2(-3.3f* GameConfig.tileSizeScale, (3f+verShiftForAd) * GameConfig.tileSizeScale), 8, 1, true, 0, BoardAreaFill.Normal,
            defChainSpeed / 2, new CardinalDirMask(true, true, true, true), 0.1f, 8);
        gScheme = new GaugeScheme(CardinalDir.South, 80, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        ntr = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        newAr = new BoardAreaScheme(palettes[0], 0, 0, new Vector2(-4.3f* GameConfig.tileSizeScale, (-3f + verShiftForAd) * GameConfig.tileSizeScale), 10, 5, true, 0, BoardAreaFill.Normal,
            defChainSpeed, new CardinalDirMask(true, true, true, true));
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        // The link comes from startYoungIdx explicitly, because the most recently appended level
        // now belongs to the sub-branch.
        campaign.GetLevel(startYoungIdx).AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        int actualIdx, lastNeonIdx, lastNotesIdx;
        // With the earlier +2 and +1, this level sits 6 units right of the first Young level.
        current.x += 3;
        chLev = new GameLevel(rules[2], 0, BackImageType.Sport, LevelMusic.Young, new Vector3(current.x, current.y, 0), 17, 100, 80, 70);
        chLev.AddTouchTime(100, 80, 70);
        newAr = new BoardAreaScheme(palettes[11], 4, 20, new Vector2(-3.8f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 9, 7, true, 0, BoardAreaFill.Normal, defChainSpeed, 
            new CardinalDirMask(true, true, true, true));
        gScheme = new GaugeScheme(CardinalDir.East, 80, false, 0, 0, ComboRules.Double);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        // This level has two predecessors: the previous Young level (still last here) and the
        // sub-branch's end, which is linked on the next line.
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.GetLevel(lastSubYoungIdx).AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        // actualIdx is the fork point that both side branches and the next main level attach to.
        actualIdx = campaign.AddLevel(chLev);
        //Neon some
        current.x += 2;
        // Neon starts at the same x as the next main level but 2.5 higher, and Notes starts 2.5
        // lower, so the three paths run in parallel. Each end index is read immediately after its
        // call, before anything else is appended.
        AddNeonBranch(campaign, new Vector2(current.x, current.y+2.5f), actualIdx);
        lastNeonIdx = campaign.Count()-1;
        //Notes some
        AddNotesBranch(campaign, new Vector2(current.x, current.y - 2.5f), actualIdx);
        lastNotesIdx = campaign.Count() - 1;
        //back to Young
        chLev = new GameLevel(rules[2], 1, BackImageType.Sport, LevelMusic.Young, new Vector3(current.x , current.y, 0), 18, 90, 80, 70);
        chLev.AddTouchTime(90, 80, 70);
        newAr = new BoardAreaScheme(palettes[11], 4, 21, new Vector2(-3.8f* GameConfig.tileSizeScale, -3f*GameConfig.tileSizeScale), 9, 7, true, 0, BoardAreaFill.Normal, defChainSpeed, 
            new CardinalDirMask(true, true, true, true));
        gScheme = new GaugeScheme(CardinalDir.East, 80, false, 0, 0f, ComboRules.Double);
        newAr.AddGauge(gScheme);
        ntr = new NewTileRules(HolesPartsRule.Both, PoolBehavior.AddRare, 0.4f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        campaign.GetLevel(actualIdx).AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[2], 1, BackImageType.Sport, LevelMusic.Young, new Vector3(current.x, current.y, 0), 19, 160, 140, 125);
        chLev.AddTouchTime(160, 140, 125);
        newAr = new BoardAreaScheme(palettes[11], 4, 20, new Vector2(-4.7f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 2, 7, true, 0, BoardAreaFill.Normal, defChainSpeed,
            30, CardinalDir.South, 1f);
        // Refill runs South here, so size.y is added: a 2-by-7 area with a limit of 30 would give
        // (30 + 7) * 2 = 74.
        gScheme = new GaugeScheme(CardinalDir.East, (newAr.GetRefillLimit() + newAr.GetSize().y) * newAr.GetSize().x, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        ntr = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        // This second area gets no gauge; only the first area in this level has one.
        newAr = new BoardAreaScheme(palettes[11], 4, 22, new Vector2(-1.5f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 8, 7, false, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, false, true, true));
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 0.8f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[2], 6, BackImageType.Sport, LevelMusic.Young, new Vector3(current.x, current.y, 0), 20, 260, 230, 210);
        chLev.AddTouchTime(260, 230, 210);
        newAr = new BoardAreaScheme(palettes[11], 4, 23, new Vector2(-5.3f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 12, 7, true,
            0, BoardAreaFill.Puzzle, defChainSpeed, 10, CardinalDir.South, 0.7f);
        gScheme = new GaugeScheme(CardinalDir.East, (newAr.GetRefillLimit() + newAr.GetSize().y) * newAr.GetSize().x, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[2], 6, BackImageType.Sport, LevelMusic.Young, new Vector3(current.x, current.y, 0), 21, 330, 300, 285);
        chLev.AddTouchTime(330, 300, 285);
        newAr = new BoardAreaScheme(palettes[11], 4, 21, new Vector2(-5.3f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 2, 7, true, 0, BoardAreaFill.Normal, defChainSpeed,
            30, CardinalDir.South, 0.5f);
        gScheme = new GaugeScheme(CardinalDir.East, (newAr.GetRefillLimit() + newAr.GetSize().y) * newAr.GetSize().x, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        ntr = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 0.6f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        newAr = new BoardAreaScheme(palettes[11], 4, 21, new Vector2(4.9f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 2, 7, true, 0, BoardAreaFill.Normal, defChainSpeed,
            30, CardinalDir.South, 0.5f);
        gScheme = new GaugeScheme(CardinalDir.West, (newAr.GetRefillLimit() + newAr.GetSize().y) * newAr.GetSize().x, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        ntr = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 0.6f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        // A third, gauge-free area in the middle uses the shorter overload, which refills North.
        newAr = new BoardAreaScheme(palettes[11], 4, 20, new Vector2(-2.2f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 6, 7, false, 0, defChainSpeed, 
            CardinalDir.North, 0.3f);
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.9f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[2], fullAreaPool, BackImageType.Sport, LevelMusic.Young, new Vector3(current.x, current.y, 0), 22, 260, 240, 220);
        chLev.AddTouchTime(260, 240, 220);
        newAr = new BoardAreaScheme(palettes[1], 0, 23, new Vector2(-5.3f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.OneToMany, defChainSpeed, 
            new CardinalDirMask(false, true, false, true));
        gScheme = new GaugeScheme(CardinalDir.East, 166, false, 0f, 0f, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 1f);
        newAr.AddNewTileRules(ntr);
        newAr.AddPaletteMask(true, new int[] { 0 });
        newAr.AddPaletteMask(false, new int[] { 1, 2, 3, 4, 5 });
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[2], fullAreaPool, BackImageType.Sport, LevelMusic.Young, new Vector3(current.x, current.y, 0), 28, 120, 100, 85);
        chLev.AddTouchTime(120, 100, 85);
        // The shortest overload is used here, and no gauge, tile rules or masks are added
        // afterwards.
        newAr = new BoardAreaScheme(palettes[11], 4, 21, new Vector2(-5.3f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        //neon, notes
        campaign.GetLevel(lastNeonIdx).AddNextLevel(campaign.GetLastLevel(), LevelCompleteStatus.Bronze);
        campaign.GetLevel(lastNotesIdx).AddNextLevel(campaign.GetLastLevel(), LevelCompleteStatus.Bronze);
        // The main line from the level at the fork x runs 10 units, so this returns a position 2
        // past the last Neon level, assuming that branch also steps by 2.
        current.x += 2;

        return current;
    }

    /// <summary>
    /// Builds five Marble levels. Entry from parent needs Gold. After the first level, the row
    /// steps down by 2, so levels two to five sit 2 below start.y. A start of (0, 0) returns (10,
    /// -2).
    /// </summary>
    Vector2 AddMarbleBranch(Campaign campaign, Vector2 start, int parent)
    {
        Vector2 current = new Vector2(start.x, start.y);
        GameLevel chLev;
        BoardAreaScheme newAr;
        GaugeScheme gScheme;
        NewTileRules ntr;

        chLev = new GameLevel(rules[3], 0, BackImageType.Art, LevelMusic.Work, new Vector3(current.x, current.y, 0), 32, 60, 50, 45);
        chLev.AddTouchTime(60, 50, 45);
        newAr = new BoardAreaScheme(palettes[9], 7, 6, new Vector2(-4.3f* GameConfig.tileSizeScale, -2.5f* GameConfig.tileSizeScale), 10, 6, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, true, true, true));
        gScheme = new GaugeScheme(CardinalDir.East, 60, false, 0, 0, ComboRules.Double);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        // As in the other branches, -1 means no incoming link.
        if (parent != -1) campaign.GetLevel(parent).AddNextLevel(chLev, LevelCompleteStatus.Gold);
        campaign.AddLevel(chLev);
        current.x += 2;
        // The y change is applied once, so all later levels in this branch share the lowered y.
        current.y -= 2;
        chLev = new GameLevel(rules[3], 1, BackImageType.Art, LevelMusic.Work, new Vector3(current.x, current.y, 0), 34, 160, 150, 140);
        chLev.AddTouchTime(160, 150, 140);
        // This is a one-row area at the top, with half chain speed and two extra trailing values.
        // Its South gauge is on this area, while the larger area below has only new-tile rules.
        newAr = new BoardAreaScheme(palettes[9], 7, 10, new Vector2(-3.3f* GameConfig.tileSizeScale, 3f* GameConfig.tileSizeScale), 8, 1, true, 0, BoardAreaFill.Normal, defChainSpeed/2,
            new CardinalDirMask(true, true, true, true), 0.09f, 8);
        gScheme = new GaugeScheme(CardinalDir.South, 80, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        ntr = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        newAr = new BoardAreaScheme(palettes[9], 7, 8, new Vector2(-4.3f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 10, 5, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, true, false, true));
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[3], fullAreaPool, BackImageType.Art, LevelMusic.Work, new Vector3(current.x, current.y, 0), 33, 360, 330, 290);
        chLev.AddTouchTime(360, 330, 290);
        newAr = new BoardAreaScheme(palettes[9], 7, 9, new Vector2(-5.3f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 12, 7, true,
            0, BoardAreaFill.Puzzle, defChainSpeed/2, 10, CardinalDir.North, 0);
        gScheme = new GaugeScheme(CardinalDir.East, (newAr.GetRefillLimit() + newAr.GetSize().y) * newAr.GetSize().x, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[3], fullAreaPool, BackImageType.Art, LevelMusic.Work, new Vector3(current.x, current.y, 0), 15, 500, 460, 440);
        chLev.AddTouchTime(500, 460, 440);
        newAr = new BoardAreaScheme(palettes[9], 7, 7, new Vector2(-5.3f * GameConfig.tileSizeScale, -3f * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.Puzzle, 
            defChainSpeed, 15, CardinalDir.South, 0.5f);
        // If GetRefillLimit returned the 15 passed above and the size were 12 by 7, the target
        // would be (15 + 7) * 12 = 264.
        gScheme = new GaugeScheme(CardinalDir.East, (newAr.GetRefillLimit() + newAr.GetSize().y) * newAr.GetSize().x, false, 0, 0, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;
        chLev = new GameLevel(rules[3], 2, BackImageType.Art, LevelMusic.Work, new Vector3(current.x, current.y, 0), 60, 210, 170, 150);
        chLev.AddTouchTime(210, 170, 150);
        newAr = new BoardAreaScheme(palettes[9], 7, 10, new Vector2(-4.3f* GameConfig.tileSizeScale, 3f* GameConfig.tileSizeScale), 10, 1, true, 0, BoardAreaFill.Normal, defChainSpeed/2,
            new CardinalDirMask(true, true, true, true), 0.07f, 10);
        gScheme = new GaugeScheme(CardinalDir.South, 80, false, 0, 0f, ComboRules.NoCombo);
        newAr.AddGauge(gScheme);
        ntr = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        // Unlike the matching area at 282, this one passes false for the boolean; as there, no
        // gauge is attached.
        newAr = new BoardAreaScheme(palettes[9], 7, 6, new Vector2(-4.3f* GameConfig.tileSizeScale, -3f* GameConfig.tileSizeScale), 10, 5, false, 0, BoardAreaFill.Normal, 
            defChainSpeed, new CardinalDirMask(true, true, false, true));
        ntr = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
        newAr.AddNewTileRules(ntr);
        chLev.AddBoardArea(newAr);
        campaign.GetLastLevel().AddNextLevel(chLev, LevelCompleteStatus.Bronze);
        campaign.AddLevel(chLev);
        current.x += 2;

        // Returns start.x plus 10, with y lowered by 2 from start.
        return current;
    }
}
