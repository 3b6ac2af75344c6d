/*
 * Builds fixed game content in code: tile conflict rules, the list of border prefabs, and three
 * campaign branches of levels. AddNuevoRules registers conflict areas on a rules geometry and
 * places some of them with pixelsToCoords, which maps a 128 by 128 tile image into world units.
 * AddAllBorders fills GameConfig.borders, where each border's list position is its identity. Each
 * branch builder appends linked GameLevels to a Campaign and returns the map position after its
 * last column, so another branch can start there. The builders read the rules, palettes,
 * defChainSpeed, verShiftForAd and fullAreaPool members, so those must be set before any builder
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class GameBeh : MonoBehaviour
{
    /// <summary>
    /// Adds fifteen conflict areas with ids startNuevo through startNuevo + 14, all at the tile
    /// origin, then extra positioned areas for the parts at startPart + 3 and, unless oneFlower is
    /// set, startPart + 4. The conflict numbers are passed through unchanged, so any edit must keep
    /// them in step with the ids that GameRulesGeometry or its areas compare them against. The ids
    /// are consecutive offsets from startNuevo, so inserting or removing an area renumbers every
    /// area that follows it.
    /// </summary>
    void AddNuevoRules(GameRulesGeometry nuevoTileRules, int startNuevo, int startPart, bool oneFlower)
    {
        // Each block reuses the same local: it builds a new RulesArea, adds its conflicts, and
        // registers it before the variable is reassigned.
        RulesArea area = new RulesArea(startNuevo, new Vector2(0, 0));
        area.AddConflict(0);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 1, new Vector2(0, 0));
        area.AddConflict(2);
        area.AddConflict(102);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 2, new Vector2(0, 0));
        area.AddConflict(0);
        area.AddConflict(1);
        area.AddConflict(2);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 3, new Vector2(0, 0));
        area.AddConflict(3);
        area.AddConflict(0);
        area.AddConflict(2);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 4, new Vector2(0, 0));
        area.AddConflict(3);
        area.AddConflict(31);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 5, new Vector2(0, 0));
        area.AddConflict(1);
        area.AddConflict(11);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 6, new Vector2(0, 0));
        area.AddConflict(0);
        area.AddConflict(2);
        area.AddConflict(3);
        area.AddConflict(31);
        area.AddConflict(4);
        area.AddConflict(5);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 7, new Vector2(0, 0));
        area.AddConflict(1);
        area.AddConflict(6);
        area.AddConflict(11);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 8, new Vector2(0, 0));
        area.AddConflict(0);
        area.AddConflict(3);
        area.AddConflict(31);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 9, new Vector2(0, 0));
        area.AddConflict(0);
        area.AddConflict(41);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 10, new Vector2(0, 0));
        area.AddConflict(1);
        area.AddConflict(11);
        area.AddConflict(41);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 11, new Vector2(0, 0));
        area.AddConflict(1);
        area.AddConflict(2);
        area.AddConflict(31);
        area.AddConflict(102);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 12, new Vector2(0, 0));
        area.AddConflict(2);
        area.AddConflict(3);
        area.AddConflict(4);
        area.AddConflict(31);
        area.AddConflict(41);
        area.AddConflict(102);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 13, new Vector2(0, 0));
        //No esquina 0,0
        area.AddConflict(0);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startNuevo + 14, new Vector2(0, 0));
        //No esquina 127,127
        area.AddConflict(102);
        nuevoTileRules.AddArea(area);

        // The part areas use pixel positions inside the tile image rather than the origin. The
        // three positions are each paired with their own conflict set: (4, 41), (5, 31) and (6,
        // 11).
        area = new RulesArea(startPart+3, pixelsToCoords(60, 58));
        area.AddConflict(4);
        area.AddConflict(41);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startPart + 3, pixelsToCoords(27, 100));
        area.AddConflict(5);
        area.AddConflict(31);
        nuevoTileRules.AddArea(area);

        area = new RulesArea(startPart + 3, pixelsToCoords(101, 27));
        area.AddConflict(6);
        area.AddConflict(11);
        nuevoTileRules.AddArea(area);

        // With oneFlower set, only part startPart + 3 gets positioned areas, and startPart + 4
        // gets none here.
        if (!oneFlower)
        {
            area = new RulesArea(startPart + 4, pixelsToCoords(60, 58));
            area.AddConflict(4);
            area.AddConflict(41);
            nuevoTileRules.AddArea(area);

            // The x pixel here is 25, not the 27 used for the matching startPart + 3 area, so the
            // two parts' areas sit slightly apart.
            area = new RulesArea(startPart + 4, pixelsToCoords(25, 100));
            area.AddConflict(5);
            area.AddConflict(31);
            nuevoTileRules.AddArea(area);

            area = new RulesArea(startPart + 4, pixelsToCoords(101, 27));
            area.AddConflict(6);
            area.AddConflict(11);
            nuevoTileRules.AddArea(area);
        }
    }
    /// <summary>
    /// Maps one pixel index of a 128-pixel tile axis to a world offset from the tile centre, scaled
    /// by GameConfig.tileSizeScale. The valid range is 0 to 127 inclusive.
    /// </summary>
    float pixelToCoord(int pixel)
    {
        if (pixel < 0 || pixel > 127)
        {
            // An out-of-range pixel logs an error and returns 0, which is the same value pixel 63
            // gives, so callers cannot tell the two cases apart from the result.
            Debug.LogError("Wrong pixel value.");
            return 0;
        }
        // Pixel 63 is the zero point. For example, pixel 0 gives -63 / 127 ≈ -0.496 of a tile and
        // pixel 127 gives 64 / 127 ≈ 0.504 of a tile, so the mapping is off centre by half a
        // pixel.
        return ((pixel - 63f) / 127f) * GameConfig.tileSizeScale;
    }
    /// <summary>
    /// Converts an image-space pixel pair, with y counted downward from the top row, into a
    /// world-space Vector2 with y pointing up. Both coordinates are checked here, so the checks
    /// inside pixelToCoord cannot fail on this path.
    /// </summary>
    Vector2 pixelsToCoords(int x, int y)
    {
        if (x < 0 || x > 127 || y < 0 || y > 127)
        {
            Debug.LogError("Wrong pixel value.");
            // If either coordinate is out of range, the whole result falls back to the tile
            // centre, not only the bad axis.
            return new Vector2(0, 0);
        }
        // Y is flipped with 127 - y. For example, (60, 58) becomes x = (60 - 63) / 127 ≈ -0.024
        // and y = (69 - 63) / 127 ≈ 0.047 tile units, so pixel row 58 ends up slightly above the
        // centre.
        return new Vector2(pixelToCoord(x), pixelToCoord(127 - y));
    }
    /// <summary>
    /// Instantiates borderBase once per entry, sets up its BorderBeh with Create, and appends the
    /// object to GameConfig.borders. Entries are only ever appended, so each border's position in
    /// that list is fixed by the order of these blocks. Reordering, inserting or removing a block
    /// shifts the index of every later border. Entries with identical arguments still take separate
    /// indices.
    /// </summary>
    void AddAllBorders()
    {
        ////Child
        GameObject border = Instantiate(borderBase);
        // The single-argument Create call passes no colour or scale values, so this entry uses
        // whatever defaults BorderBeh.Create applies.
        border.GetComponent<BorderBeh>().Create(1);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        // The three-argument Color constructor sets alpha to 1, so this colour matches the later
        // Color32(100, 100, 255, 255) entries. Those later entries differ only in their last two
        // arguments.
        border.GetComponent<BorderBeh>().Create(1, new Color(100f / 255, 100f / 255, 1), 1, 1);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(1, new Color(19f / 255, 107f / 255, 20f / 255), 1, 1);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(1, new Color(255f / 255, 78f / 255, 0), 1, 1);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        // The green channel is given directly as 0.5f, so in byte terms it is about 127.5 rather
        // than a whole byte value.
        border.GetComponent<BorderBeh>().Create(1, new Color(255f / 255, 0.5f, 39f / 255), 1, 1);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(1, new Color(255f / 255, 0.5f, 39f / 255), 0.85f, 0.85f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(2);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(2, new Color(255f / 255, 78f / 255, 0), 1.2f, 1);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        // From here on, colours are mostly given as Color32 bytes (0 to 255) instead of Color
        // floats (0 to 1). Both forms express the same channel scale.
        border.GetComponent<BorderBeh>().Create(2, new Color32(135, 206, 250, 255), 1.2f, 1);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(2, new Color32(0, 100, 0, 255), 1, 1);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(2, new Color32(128, 128, 128, 255), 0.2f, 1);
        GameConfig.borders.Add(border);


        ////Notes
        border = Instantiate(borderBase);
        // The first Create argument changes here to 3. That argument groups these entries
        // differently from the earlier ones, but the list index is still simply the running
        // position.
        border.GetComponent<BorderBeh>().Create(3, new Color32(141, 113, 81, 255), 1.2f, 0.8f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(3, new Color32(0, 40, 60, 255), 1.2f, 0.8f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(3, new Color32(255, 78, 0, 255), 1.2f, 0.8f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(1, new Color32(100, 100, 255, 255), 0.85f, 0.85f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(1, new Color32(255, 100, 100, 255), 1, 0.5f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(4);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(4, new Color32(0, 40, 60, 255), 1, 0.5f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(4, new Color32(255, 100, 100, 255), 1, 0.5f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(4, new Color32(255, 78, 0, 255), 1, 0.5f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        // These four entries use 0 as the first Create argument and share the scale pair 1, 0.8f,
        // differing only in colour.
        border.GetComponent<BorderBeh>().Create(0, new Color32(253, 208, 23, 255), 1, 0.8f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(0, new Color32(135, 206, 250, 255), 1, 0.8f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(0, new Color32(0, 100, 0, 255), 1, 0.8f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(0, new Color32(225, 100, 100, 255), 1, 0.8f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(1, new Color(19f / 255, 107f / 255, 20f / 255), 0.85f, 0.85f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(1, new Color32(255, 78, 0, 255), 0.85f, 0.85f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        border.GetComponent<BorderBeh>().Create(1, new Color32(100, 100, 255, 255), 0.85f, 0.85f);
        GameConfig.borders.Add(border);

        border = Instantiate(borderBase);
        // This is the last entry, so any new border appended after it gets the next index without
        // shifting existing ones.
        border.GetComponent<BorderBeh>().Create(4, new Color32(0, 40, 60, 255), 0.2f, 0.5f);
        GameConfig.borders.Add(border);

    }

    /// <summary>
    /// Builds six levels using rules[0] and links them into a fork: a chain of three, then two
    /// levels side by side, which rejoin at the sixth. The parent argument is the campaign index of
    /// an existing level that unlocks the first new level, and -1 means the branch has no
    /// predecessor. Map positions advance 2 units in x per column, so the result is start plus 10
    /// in x, with y unchanged.
    /// </summary>
    Vector2 AddChildBranch(Campaign campaign, Vector2 start, int parent)
    {
        GameLevel gameLevel;
        BoardAreaScheme board;
        GaugeScheme gauge;
        NewTileRules newTileRules;

        // Copies start into a fresh vector so the x advances below do not depend on, or change,
        // the caller's value.
        Vector2 base_pos = new Vector2(start.x, start.y);


        // The three trailing numbers are passed again to AddTouchTime on the next line. Keep the
        // two sets in step when tuning a level.
        gameLevel = new GameLevel(rules[0], 0, BackImageType.Child, LevelMusic.Child, new Vector3(base_pos.x, base_pos.y, 0), 1, 100, 55, 45);
        gameLevel.AddTouchTime(100, 55, 45);
        gameLevel.AddHint(HintType.Simple);
        board = new BoardAreaScheme(palettes[0], 1, 0, new Vector2(-3.3f * GameConfig.tileSizeScale, -2.5f * GameConfig.tileSizeScale), 8, 6, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(false, false, true, false));
        gauge = new GaugeScheme(CardinalDir.East, 80, false, 0, 0, ComboRules.Double);
        board.AddGauge(gauge);
        gameLevel.AddBoardArea(board);
        gameLevel.SetShowHint(true);
        gameLevel.Open();
        if (parent != -1)
        {
            // The link is added before AddLevel, because the later steps use GetLastLevel to mean
            // the level just before the one being built.
            campaign.GetLevel(parent).AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        }
        campaign.AddLevel(gameLevel);

        // Each later level links from GetLastLevel before its own AddLevel call. Calling AddLevel
        // first would make GetLastLevel return the new level itself.
        base_pos.x += 2;
        gameLevel = new GameLevel(rules[0], 9, BackImageType.Child, LevelMusic.Child, new Vector3(base_pos.x, base_pos.y, 0), 2, 80, 60, 50);
        gameLevel.AddTouchTime(80, 60, 50);
        gameLevel.AddHint(HintType.Simple);

        // This level has two boards: a 4 by 1 strip filled with OnlyHoles and running at half
        // chain speed, above an 8 by 5 board filled with OnlyParts.
        board = new BoardAreaScheme(palettes[0], 1, 1, new Vector2(-1.3f * GameConfig.tileSizeScale, 3 * GameConfig.tileSizeScale), 4, 1, true, 0, BoardAreaFill.Normal, defChainSpeed / 2f,
            new CardinalDirMask(false, false, true, false), 0.1f, 4);
        gauge = new GaugeScheme(CardinalDir.South, 40, false, 0, 0, ComboRules.NoCombo);
        board.AddGauge(gauge);
        newTileRules = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
        board.AddNewTileRules(newTileRules);
        gameLevel.AddBoardArea(board);

        board = new BoardAreaScheme(palettes[0], 1, 0, new Vector2(-3.3f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 8, 5, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, true, false, true));
        newTileRules = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
        board.AddNewTileRules(newTileRules);
        gameLevel.AddBoardArea(board);

        campaign.GetLastLevel().AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        campaign.AddLevel(gameLevel);

        base_pos.x += 2;
        gameLevel = new GameLevel(rules[0], 2, BackImageType.Child, LevelMusic.Child, new Vector3(base_pos.x, base_pos.y, 0), 3, 110, 80, 65);
        gameLevel.AddTouchTime(110, 80, 65);
        gameLevel.AddHint(HintType.Simple);

        // The vertical placement adds verShiftForAd, in tile units, to the board's y. The first
        // two levels of this branch do not add it.
        board = new BoardAreaScheme(palettes[0], 1, 2, new Vector2(-4.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 10, 7, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, true, true, true));
        gauge = new GaugeScheme(CardinalDir.East, 60, false, 0, 0, ComboRules.Double);
        board.AddGauge(gauge);
        gameLevel.AddBoardArea(board);

        campaign.GetLastLevel().AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        campaign.AddLevel(gameLevel);

        base_pos.x += 2;
        // Levels four and five share the same x but sit at y - 2 and y + 2, drawing the two arms
        // of the fork. This level needs a Silver result on level three to open.
        gameLevel = new GameLevel(rules[0], 2, BackImageType.Child, LevelMusic.Child, new Vector3(base_pos.x, base_pos.y - 2, 0), 4, 140, 110, 95);
        gameLevel.AddTouchTime(140, 110, 95);

        board = new BoardAreaScheme(palettes[0], 1, 0, new Vector2(-5.3f * GameConfig.tileSizeScale, (-2.9f + verShiftForAd) * GameConfig.tileSizeScale), 12, 3, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, true, false, true));
        gauge = new GaugeScheme(CardinalDir.East, 30, true, 0.3f, 0.2f, ComboRules.Double);
        board.AddGauge(gauge);
        gameLevel.AddBoardArea(board);

        board = new BoardAreaScheme(palettes[0], 1, 3, new Vector2(-5.3f * GameConfig.tileSizeScale, (0.9f + verShiftForAd) * GameConfig.tileSizeScale), 12, 3, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(false, true, true, true));
        gauge = new GaugeScheme(CardinalDir.East, 30, true, 0.3f, 0.2f, ComboRules.Double);
        board.AddGauge(gauge);
        gameLevel.AddBoardArea(board);

        campaign.GetLastLevel().AddNextLevel(gameLevel, LevelCompleteStatus.Silver);
        // Keeps the index returned by AddLevel, so the sixth level can also be linked from this
        // level after another level has become the last one.
        int toInsert = campaign.AddLevel(gameLevel);

        // This level is not linked through GetLastLevel, because the last level at this point is
        // level four, which is its sibling rather than its predecessor.
        gameLevel = new GameLevel(rules[0], 2, BackImageType.Child, LevelMusic.Child, new Vector3(base_pos.x, base_pos.y + 2, 0), 5, 150, 120, 105);
        gameLevel.AddTouchTime(150, 120, 105);

        board = new BoardAreaScheme(palettes[0], 0, 1, new Vector2(-4.9f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 5, 7, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, true, true, false));
        gauge = new GaugeScheme(CardinalDir.East, 60, true, 0.3f, 0.2f, ComboRules.Single);
        board.AddGauge(gauge);
        newTileRules = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.AddRare, 0.8f);
        board.AddNewTileRules(newTileRules);
        gameLevel.AddBoardArea(board);

        board = new BoardAreaScheme(palettes[0], 0, 0, new Vector2(1.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 5, 7, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, false, true, true));
        newTileRules = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.8f);
        board.AddNewTileRules(newTileRules);
        gameLevel.AddBoardArea(board);

        // Count() - 2 steps back past level four, just added, to level three, assuming indices
        // follow the order of AddLevel calls. That makes level five a Bronze alternative to the
        // Silver-gated level four.
        campaign.GetLevel(campaign.Count() - 2).AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        campaign.AddLevel(gameLevel);

        base_pos.x += 2;
        gameLevel = new GameLevel(rules[0], 3, BackImageType.Child, LevelMusic.Child, new Vector3(base_pos.x, base_pos.y, 0), 6, 80, 60, 50);
        gameLevel.AddTouchTime(80, 60, 50);
        // This uses the shorter BoardAreaScheme overload, which takes no fill mode and no
        // direction mask.
        board = new BoardAreaScheme(palettes[0], 1, 4, new Vector2(-4.3f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 10, 7, true, 0, defChainSpeed);
        gameLevel.AddBoardArea(board);

        campaign.GetLastLevel().AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        // The rejoin: the sixth level can be unlocked from either arm of the fork, from level five
        // through GetLastLevel or from level four through toInsert.
        campaign.GetLevel(toInsert).AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        campaign.AddLevel(gameLevel);

        // After the sixth level at start.x + 8, this advance gives start.x + 10 as the next free
        // column for the caller.
        base_pos.x += 2;

        return base_pos;
    }
    /// <summary>
    /// Builds five levels in a straight chain using rules[1] and the Notes background and music.
    /// The branch is entered with Gold on the parent level when parent is not -1, and each later
    /// link requires Bronze. It returns start plus 10 in x, with y unchanged.
    /// </summary>
    Vector2 AddNotesBranch(Campaign campaign, Vector2 start, int parent)
    {
        GameLevel gameLevel;
        BoardAreaScheme board;
        GaugeScheme gauge;
        NewTileRules newTileRules;

        Vector2 base_pos = new Vector2(start.x, start.y);

        gameLevel = new GameLevel(rules[1], 0, BackImageType.Notes, LevelMusic.Notes, new Vector3(base_pos.x, base_pos.y, 0), 10, 130, 115, 100);
        gameLevel.AddTouchTime(130, 115, 100);

        // This overload takes a CardinalDir and a number instead of a direction mask, and it
        // doubles defChainSpeed. The palette mask on this board is built from { 0 }, while the
        // parts board below uses { 1, 2, 3, 4, 5, 6 }.
        board = new BoardAreaScheme(palettes[3], 5, 14, new Vector2(-4.3f * GameConfig.tileSizeScale, 3 * GameConfig.tileSizeScale), 10, 1, true, 0, defChainSpeed*2, CardinalDir.West, 1);
        gauge = new GaugeScheme(CardinalDir.South, 60, true, 0.3f, 0.2f, ComboRules.Single);
        board.AddGauge(gauge);
        newTileRules = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.BalancePool, 0.8f);
        board.AddNewTileRules(newTileRules);
        board.AddPaletteMask(true, new int[] { 0 });
        gameLevel.AddBoardArea(board);

        board = new BoardAreaScheme(palettes[3], 0, 5, new Vector2(-4.3f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 10, 5, false, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, true, false, true));
        newTileRules = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 0.5f);
        board.AddNewTileRules(newTileRules);
        board.AddPaletteMask(false, new int[] { 1, 2, 3, 4, 5, 6 });
        gameLevel.AddBoardArea(board);

        if (parent != -1)
        {
            // Unlike the Child branch, entering Notes requires Gold on the parent level.
            campaign.GetLevel(parent).AddNextLevel(gameLevel, LevelCompleteStatus.Gold);
        }
        campaign.AddLevel(gameLevel);

        base_pos.x += 2;
        // The sixth GameLevel argument is 11 here and 13 and 12 on the next two levels, so it does
        // not follow creation order and cannot be derived from position.
        gameLevel = new GameLevel(rules[1], 1, BackImageType.Notes, LevelMusic.Notes, new Vector3(base_pos.x, base_pos.y, 0), 11, 210, 195, 180);
        gameLevel.AddTouchTime(210, 195, 180);

        board = new BoardAreaScheme(palettes[3], 5, 24, new Vector2(-5f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 5, 7, true, 0, BoardAreaFill.Normal, defChainSpeed,
            7, CardinalDir.West, 0.8f);
        // The gauge target is computed from the board rather than written out: (refill limit +
        // width) multiplied by height. The refill axis matches the West direction passed above,
        // and the target follows any later change to the board's size or refill values.
        gauge = new GaugeScheme(CardinalDir.East, (board.GetRefillLimit() + board.GetSize().x) * board.GetSize().y, false, 0, 0, ComboRules.NoCombo);
        board.AddGauge(gauge);
        newTileRules = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
        board.AddNewTileRules(newTileRules);
        board.AddPaletteMask(true, new int[] { 0 });
        gameLevel.AddBoardArea(board);

        board = new BoardAreaScheme(palettes[3], 0, 5, new Vector2(1.4f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 5, 7, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(false, false, true, false));
        newTileRules = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
        board.AddNewTileRules(newTileRules);
        board.AddPaletteMask(false, new int[] { 1, 2, 3, 4, 5, 6 });
        gameLevel.AddBoardArea(board);

        campaign.GetLastLevel().AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        campaign.AddLevel(gameLevel);

        base_pos.x += 2;
        // fullAreaPool replaces the literal second argument used by the earlier Notes levels.
        gameLevel = new GameLevel(rules[1], fullAreaPool, BackImageType.Notes, LevelMusic.Notes, new Vector3(base_pos.x, base_pos.y, 0), 13, 260, 250, 230);
        gameLevel.AddTouchTime(260, 250, 230);

        // This single board combines both palette masks and uses the OneToMany fill with a
        // direction mask that has only its first flag set.
        board = new BoardAreaScheme(palettes[12], 0, 15, new Vector2(-5.3f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 12, 7, true, 0, BoardAreaFill.OneToMany, defChainSpeed,
            new CardinalDirMask(true, false, false, false));
        gauge = new GaugeScheme(CardinalDir.East, 166, false, 0, 0, ComboRules.NoCombo);
        board.AddGauge(gauge);
        newTileRules = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 1f);
        board.AddNewTileRules(newTileRules);
        board.AddPaletteMask(true, new int[] { 0 });
        board.AddPaletteMask(false, new int[] { 1, 2, 3, 4, 5, 6 });
        gameLevel.AddBoardArea(board);

        campaign.GetLastLevel().AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        campaign.AddLevel(gameLevel);

        base_pos.x += 2;
        gameLevel = new GameLevel(rules[1], fullAreaPool, BackImageType.Notes, LevelMusic.Notes, new Vector3(base_pos.x, base_pos.y, 0), 12, 110, 95, 80);
        gameLevel.AddTouchTime(110, 95, 80);

        // Here the board is added to the level before its palette masks are set, while the other
        // boards set theirs before AddBoardArea.
        board = new BoardAreaScheme(palettes[3], 0, 24, new Vector2(-5.2f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 12, 7, true, 0, defChainSpeed);
        gameLevel.AddBoardArea(board);

        board.AddPaletteMask(true, new int[] { 1, 2, 3, 4, 5, 6 });
        board.AddPaletteMask(false, new int[] { 1, 2, 3, 4, 5, 6 });

        campaign.GetLastLevel().AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        campaign.AddLevel(gameLevel);

        base_pos.x += 2;
        gameLevel = new GameLevel(rules[1], 0, BackImageType.Notes, LevelMusic.Notes, new Vector3(base_pos.x, base_pos.y, 0), 14, 160, 150, 140);
        gameLevel.AddTouchTime(160, 150, 140);

        // This strip is 8 by 1 with all four mask directions set, running at half chain speed. The
        // two trailing values differ from the similar strip in the Child branch.
        board = new BoardAreaScheme(palettes[3], 5, 14, new Vector2(-3.3f * GameConfig.tileSizeScale, 3 * GameConfig.tileSizeScale), 8, 1, true, 0, BoardAreaFill.Normal, defChainSpeed/2,
            new CardinalDirMask(true, true, true, true), 0.09f, 8);
        gauge = new GaugeScheme(CardinalDir.South, 80, false, 0, 0, ComboRules.NoCombo);
        board.AddGauge(gauge);
        newTileRules = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
        board.AddNewTileRules(newTileRules);
        board.AddPaletteMask(true, new int[] { 0 });
        gameLevel.AddBoardArea(board);

        board = new BoardAreaScheme(palettes[3], 0, 5, new Vector2(-4.3f * GameConfig.tileSizeScale, -3 * GameConfig.tileSizeScale), 10, 5, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, true, true, true));
        newTileRules = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.AddRare, 1f);
        board.AddNewTileRules(newTileRules);
        board.AddPaletteMask(true, new int[] { 1, 2, 3, 4, 5, 6 });
        board.AddPaletteMask(false, new int[] { 1, 2, 3, 4, 5, 6 });
        gameLevel.AddBoardArea(board);

        campaign.GetLastLevel().AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        campaign.AddLevel(gameLevel);

        // The final advance leaves room after the fifth level at start.x + 8.
        base_pos.x += 2;
        return base_pos;
    }
    /// <summary>
    /// Builds two chained levels that use rules[11] and then rules[12], with the Numbers
    /// background, Child music and numeric hints. The first level is unlocked by Silver on the
    /// parent when parent is not -1. It returns start plus 4 in x.
    /// </summary>
    Vector2 AddSubYoungBranch(Campaign campaign, Vector2 start, int parent)
    {
        GameLevel gameLevel;
        BoardAreaScheme board;
        GaugeScheme gauge;
        NewTileRules newTileRules;

        Vector2 base_pos = new Vector2(start.x, start.y);

        gameLevel = new GameLevel(rules[11], fullAreaPool, BackImageType.Numbers, LevelMusic.Child, new Vector3(base_pos.x, base_pos.y, 0), 39, 120, 90, 75);
        gameLevel.AddTouchTime(120, 90, 75);
        gameLevel.AddHint(HintType.Numbers);
        board = new BoardAreaScheme(palettes[10], 14, 14, new Vector2(-3.3f * GameConfig.tileSizeScale, (-2.5f + verShiftForAd) * GameConfig.tileSizeScale), 8, 6, true, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(false, false, true, false));
        gauge = new GaugeScheme(CardinalDir.East, 50, false, 0, 0, ComboRules.Double);
        board.AddGauge(gauge);
        gameLevel.AddBoardArea(board);

        if (parent != -1)
        {
            campaign.GetLevel(parent).AddNextLevel(gameLevel, LevelCompleteStatus.Silver);
        }
        campaign.AddLevel(gameLevel);

        base_pos.x += 2;

        gameLevel = new GameLevel(rules[12], fullAreaPool, BackImageType.Numbers, LevelMusic.Child, new Vector3(base_pos.x, base_pos.y, 0), 40, 320, 280, 260);
        gameLevel.AddTouchTime(320, 280, 260);
        gameLevel.AddHint(HintType.Numbers);

        board = new BoardAreaScheme(palettes[10], 14, 5, new Vector2(-5f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 5, 7, true, 0, BoardAreaFill.Normal,
            defChainSpeed, 5, CardinalDir.North, 0);
        // The same kind of computed target as in the Notes branch, but with the axes swapped to
        // (refill limit + height) multiplied by width, matching the North refill direction passed
        // to this board.
        gauge = new GaugeScheme(CardinalDir.East, (board.GetRefillLimit() + board.GetSize().y) * board.GetSize().x, false, 0, 0, ComboRules.NoCombo);
        board.AddGauge(gauge);
        newTileRules = new NewTileRules(HolesPartsRule.OnlyHoles, PoolBehavior.Random, 1f);
        board.AddNewTileRules(newTileRules);
        gameLevel.AddBoardArea(board);

        // The parts board passes false for the eighth argument, as the second board of the first
        // Notes level does.
        board = new BoardAreaScheme(palettes[10], 14, 26, new Vector2(1.4f * GameConfig.tileSizeScale, (-3 + verShiftForAd) * GameConfig.tileSizeScale), 5, 7, false, 0, BoardAreaFill.Normal, defChainSpeed,
            new CardinalDirMask(true, false, true, true));
        newTileRules = new NewTileRules(HolesPartsRule.OnlyParts, PoolBehavior.BalancePool, 0.8f);
        board.AddNewTileRules(newTileRules);
        gameLevel.AddBoardArea(board);

        campaign.GetLastLevel().AddNextLevel(gameLevel, LevelCompleteStatus.Bronze);
        campaign.AddLevel(gameLevel);

        base_pos.x += 2;
        // The returned position is one column past the second level, at start.x + 4.
        return base_pos;
    }
}
