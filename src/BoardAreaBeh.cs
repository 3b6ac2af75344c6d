/*
 * Builds and runs one rectangular area of the game board as a Unity component. Create reads a
 * BoardAreaScheme to place and scale the area, make its border, gauge and fading screen, and fill
 * it with tiles. Tiles are either placed in a fixed grid or put inside TilesMoveChain lines that
 * carry them across a Moving or Spring area. StartArea, FinishArea and FailArea change the state;
 * Update animates each state with curtain objects and, while playing, runs hints, chain motion and
 * fading. UpdateArea is a separate per-frame entry point: it takes removed tiles back from the
 * DestroyManager, has a chain close each gap by pushing in a new tile, and shifts the area along
 * its moving direction, keeping the tile list, the chains and the rule statistics in
 * GameConfig.level.rules in step.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component's own transform is centered on the area and scaled to its size plus a margin.
/// Tiles, curtains, gauge and fading screen are separate objects that this component creates and
/// destroys itself.
/// </summary>
public class BoardAreaBeh : MonoBehaviour
{
    public Sprite[] spriteTubeBases = null;
    public Sprite[] tileBorders;
    public GameObject borderTile;
    /// <summary>
    /// Prefab cloned in Create only when the scheme has a GaugeScheme. The clone's ProgressGaugeBeh
    /// decides IsComplete for non-puzzle areas and receives tile costs in CompletedTile.
    /// </summary>
    public GameObject progressGaugeBase;
    /// <summary>
    /// Prefab for the two curtain halves. StartArea, FinishArea and FailArea each instantiate a
    /// fresh pair into curtainLeft and curtainRight, and Update animates their scale, position and
    /// color.
    /// </summary>
    public GameObject curtainBase;
    /// <summary>
    /// Prefab cloned only for Fading areas; its alpha acts as the visible timer of that area.
    /// </summary>
    public GameObject areaFadeScreenBase;
    /// <summary>
    /// Sprites picked by scheme.GetRandomCover for hole tiles. An index of -1 means no cover; any
    /// other out-of-range index is logged and skipped.
    /// </summary>
    public Sprite[] covers = null;
    public GameObject debugChainHeadBase;
    public GameObject debugChainBodyBase;

    /// <summary>
    /// Tiles on the board that count for stats, completion and hints. Tiles waiting in a chain's
    /// refill queue are deactivated and kept out of this list until they are placed on the board.
    /// </summary>
    private List<GameObject> tiles;
    private bool useBorder = true;

    /// <summary>
    /// Created fresh in Create and handed to every new tile. UpdateArea reads its doneTiles each
    /// frame to learn which tiles were removed.
    /// </summary>
    private DestroyManager destroyer;
    private BoardAreaScheme scheme;
    /// <summary>
    /// Taken by index from GameConfig.borders rather than instantiated, so Clear calls its
    /// BorderBeh.Clear instead of destroying it. Stays null when the index is out of range.
    /// </summary>
    private GameObject border;
    private bool failed = false;
    private GameObject gauge;
    /// <summary>
    /// Grows through CompletedTile, but only when the scheme keeps units in this area, and through
    /// IncUnits. It raises the moving speed through GetAcceleratePerUnit and is passed to tile
    /// generation.
    /// </summary>
    private int units = 0;

    /// <summary>
    /// Holds one chain per row or column for moving areas, plus the chains built later by
    /// FindChainForRemovedTile. A chain whose UpdateMoving reports done is cleared and dropped in
    /// Update.
    /// </summary>
    private readonly List<TilesMoveChain> chains = new List<TilesMoveChain>();

    /// <summary>
    /// Fractional offset of the whole area along moveDir, in world units. While moving forward it
    /// stays in [0, tileSizeScale); whenever it passes a whole tile, UpdateMoving moves the tiles
    /// by that many cells and subtracts the tile size.
    /// </summary>
    private float moveShift = 0;
    private Direction moveDir;
    private float moveSpeed = 0;
    private bool moving = false;

    /// <summary>
    /// Whole cells a Spring area has advanced. It rises while moving forward and falls while
    /// springing back; reaching tilesShiftMax marks the area failed.
    /// </summary>
    private int tilesShift = 0;
    /// <summary>
    /// Number of cells along the moving direction, set in Create for Spring areas. For example, a
    /// 6-wide area moving East fails after 6 cells of advance.
    /// </summary>
    private int tilesShiftMax = 1;
    private readonly static float springDelayMax = 0.2f;

    /// <summary>
    /// Set when a tile is removed from a Spring area. While true, the area moves backwards ten
    /// times faster until tilesShift returns to zero.
    /// </summary>
    private bool springBack = false;
    private float springDelay = 0;
    /// <summary>
    /// Marks the pause at the start position. springDelay counts down springDelayMax seconds before
    /// forward movement resumes.
    /// </summary>
    private bool springAtTop = false;

    /// <summary>
    /// Added to the destroyer's done count when a Fading area is checked against
    /// GetTilesToMoveFading, and reduced modulo that number once the threshold is met.
    /// </summary>
    private int removedFadingTiles;
    private GameObject fadingScreen;

    /// <summary>
    /// Seconds without a removed tile before Update looks for a pair of tiles to highlight.
    /// Removing a tile resets timeToShowHint to this value.
    /// </summary>
    private static float maxTimeToShowHint = 5f;
    private float timeToShowHint;
    private readonly List<GameObject> hintedTiles = new List<GameObject>();

    /// <summary>
    /// Blueprints queued for Spring areas on non-time levels. PushTileInChain refills it six at a
    /// time when it is empty and moves one blueprint into a chain's refill queue per push.
    /// </summary>
    private List<TileBlueprint> waitingTilesList = new List<TileBlueprint>();

    /// <summary>
    /// Durations in seconds of the opening phases: the curtains brighten, then fade, then slide
    /// open.
    /// </summary>
    private static float startingLightTime = 0.6f;
    private static float startingFadeTime = 1f;
    private static float startingMoveTime = 1f;
    /// <summary>
    /// Gray level the curtains start at: 100 of 255, about 0.39.
    /// </summary>
    private static float curtainStartColor = 100.0f / 255;
    /// <summary>
    /// Curtain alpha after the opening fade, and for the thin lines that FinishArea creates.
    /// </summary>
    private static float curtainFadedAlpha = 0.2f;

    /// <summary>
    /// StartArea moves Created to Starting, and Update moves Starting to Playing at the end of the
    /// opening animation. FinishArea or FailArea move Playing to Finishing or Failing, and Update
    /// ends both in Done.
    /// </summary>
    private BoardAreaState state = BoardAreaState.Created;
    /// <summary>
    /// Time spent in the current sub-phase. Each phase subtracts its own length when it ends, so
    /// the leftover time carries into the next phase in the same frame.
    /// </summary>
    private float stateTime = 0;

    private int startingSubState = 0;
    private GameObject curtainLeft;
    private GameObject curtainRight;

    /// <summary>
    /// Finishing closes the curtains over the first phase, then waits through two more phases
    /// before Done.
    /// </summary>
    private static float finishingTimePhase1 = 1f;
    private static float finishingTimePhase2 = 0.8f;
    private static float finishingTimePhase3 = 0.8f;
    private int finishingSubState = 0;

    /// <summary>
    /// Failing closes the curtains in failingTimePhase1, waits failingTimePhase2, then sets Done;
    /// these curtains are drawn black at curtainFailedAlpha.
    /// </summary>
    private static float failingTimePhase1 = 0.5f;
    private static float failingTimePhase2 = 0.2f;
    private static float curtainFailedAlpha = 0.6f;
    private int failingSubState = 0;
    private GameObject curtainLeft2;
    private GameObject curtainRight2;
    /// <summary>
    /// Only stored and returned by SetShaking and IsShaking.
    /// </summary>
    private bool shaking = false;
    /// <summary>
    /// Next palette index handed out when GameConfig.debugColors is on; AddTile cycles it through
    /// the palette.
    /// </summary>
    private int debugColor = 0;
    /// <summary>
    /// Optional color source taken from the scheme. When set, it chooses each new tile's color and
    /// is told of every removed tile.
    /// </summary>
    private ColorsProgress clrProgress = null;
    /// <summary>
    /// Invoked from CompletedTile for every completed tile, with the cost, the scheme's player
    /// index and the scheme's target area for units.
    /// </summary>
    CompletedTileEvent completedTileEvent = null;
    /// <summary>
    /// Added to the speed sum in UpdateMoving, next to moveSpeed and the per-unit acceleration.
    /// </summary>
    private float difficulty;

    /// <summary>
    /// Resets all per-run fields and builds the area from the scheme: transform, optional fading
    /// screen, border, optional gauge, then tiles. Moving and Spring areas with a direction get
    /// chains; other areas are filled as a puzzle or with random tiles. The state ends as Created,
    /// so StartArea can follow.
    /// </summary>
    public void Create(BoardAreaScheme _scheme, bool _useBorder, bool _deleteOutOfSight, CompletedTileEvent newCompletedTileEvent)
    {
        debugColor = 0;

        completedTileEvent = newCompletedTileEvent;
        scheme = _scheme;

        Vector2 areaStart = scheme.GetStart();

        BoardCoords areaSize = scheme.GetSize();
        useBorder = _useBorder;

        moveDir = scheme.GetMovingDir();
        moveSpeed = scheme.GetMovingSpeed();
        moving = false;
        tilesShift = 0;
        springBack = false;
        removedFadingTiles = 0;
        failed = false;
        units = 0;
        springDelay = 0;
        springAtTop = false;
        // The hint countdown starts full, so no hint appears during the first maxTimeToShowHint
        // seconds of play.
        timeToShowHint = maxTimeToShowHint;

        clrProgress = scheme.GetColorsProgress();

        // Each Create starts with a new DestroyManager and an empty tile list, and every new tile
        // is linked to them.
        destroyer = new DestroyManager();
        tiles = new List<GameObject>();

        int iBorder = scheme.GetBorderIndex();
        // An out-of-range border index is logged and leaves the area without a border; MakeBorder
        // then does nothing.
        if (iBorder < 0 || iBorder >= GameConfig.borders.Count)
        {
            Debug.LogError("Index of border is out of range.");
            border = null;
        }
        else
        {
            border = GameConfig.borders[iBorder];
        }

        Vector2 center = scheme.GetCenter();
        transform.position = new Vector3(center.x, center.y, 0.0f);
        // The area object is scaled to the tile grid plus 0.4 on each axis. For a 5x4 area with
        // tileSizeScale 1, that gives 5.4 by 4.4.
        transform.localScale = new Vector3(areaSize.x * GameConfig.tileSizeScale + 0.4f, areaSize.y * GameConfig.tileSizeScale + 0.4f, 1.0f);

        if (scheme.GetAreaType() == BoardAreaType.Fading)
        {
            fadingScreen = Instantiate(areaFadeScreenBase);
            fadingScreen.transform.position = new Vector3(center.x, center.y, 0.0f);
            fadingScreen.transform.localScale = new Vector3(areaSize.x * GameConfig.tileSizeScale, areaSize.y * GameConfig.tileSizeScale, 1.0f);
            // The fading screen starts fully transparent. Update raises its alpha while playing,
            // and UpdateTiles resets it to zero once enough tiles are removed.
            fadingScreen.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        }

        if (useBorder)
        {
            MakeBorder(areaStart, areaSize.x, areaSize.y);
        }

        gauge = null;
        // The gauge sits one tile outside the side named by the scheme and runs along that side
        // from the first to the last tile center, so its length is one tile shorter than the side.
        GaugeScheme gauging = scheme.GetGaugeScheme();
        if (gauging != null)
        {
            gauge = Instantiate(progressGaugeBase, new Vector3(0, 0, 0), Quaternion.identity);
            Vector3 gaugeStart = (Vector3)scheme.GetStart();
            float gaugeLength = 0;
            CardinalDir gaugeDir = CardinalDir.North;
            // Nudges the gauge 0.03 toward the area on every side: it is subtracted for North and
            // East and added for South and West.
            float gaugeDelta = -0.03f;
            switch (gauging.dir)
            {
                case CardinalDir.North:
                    // Tiles sit at start plus index times tileSizeScale. For a 5x4 area with
                    // tileSizeScale 1 and start y 0, the top row is at y 3 and the gauge is at
                    // 3.97, with a length of 4.
                    gaugeStart.y = scheme.GetStart().y + areaSize.y * GameConfig.tileSizeScale + gaugeDelta;
                    gaugeLength = (areaSize.x - 1) * GameConfig.tileSizeScale;
                    gaugeDir = CardinalDir.East;
                    break;
                case CardinalDir.East:
                    gaugeStart.x = scheme.GetStart().x + areaSize.x * GameConfig.tileSizeScale + gaugeDelta;
                    gaugeLength = (areaSize.y - 1) * GameConfig.tileSizeScale;
                    gaugeDir = CardinalDir.North;
                    break;
                case CardinalDir.South:
                    // South mirrors North: one cell below the bottom row, so with start y 0 and
                    // tileSizeScale 1 the gauge sits at -0.97.
                    gaugeStart.y = scheme.GetStart().y - GameConfig.tileSizeScale - gaugeDelta;
                    gaugeLength = (areaSize.x - 1) * GameConfig.tileSizeScale;
                    gaugeDir = CardinalDir.East;
                    break;
                case CardinalDir.West:
                default:
                    gaugeStart.x = scheme.GetStart().x - GameConfig.tileSizeScale - gaugeDelta;
                    gaugeLength = (areaSize.y - 1) * GameConfig.tileSizeScale;
                    gaugeDir = CardinalDir.North;
                    break;
            }
            gauge.GetComponent<ProgressGaugeBeh>().Create(gaugeStart, gaugeLength, gaugeDir, gauging, (gauging.dir == CardinalDir.South || gauging.dir == CardinalDir.East), gauging.comboRules);
        }

        // Chains are made only when the area moves and has a real direction. A Moving or Spring
        // area with direction None is filled like a static one.
        if ((scheme.GetAreaType() == BoardAreaType.Moving || scheme.GetAreaType() == BoardAreaType.Spring) &&
            (scheme.GetMovingDir().GetDir() != CardinalDir.None))
        {
            MakeAndFillChains();
        }
        else
        {
            if (scheme.GetFillType() == BoardAreaFill.Puzzle || scheme.GetFillType() == BoardAreaFill.OneToMany)
            {
                FillPuzzle();
            }
            else
            {
                FillTiles();
            }
        }

        // Counting cells along the moving direction means a Spring area fails after advancing its
        // own length.
        if (scheme.GetAreaType() == BoardAreaType.Spring)
        {
            CardinalDir chainDirection = scheme.GetMovingDir().GetDir();
            bool moveDirHorizontal = (chainDirection == CardinalDir.West || chainDirection == CardinalDir.East);
            tilesShiftMax = moveDirHorizontal ? areaSize.x : areaSize.y;
        }

        state = BoardAreaState.Created;
    }

    public void SetShaking(bool value)
    {
        shaking = value;
    }

    public bool IsShaking()
    {
        return shaking;
    }

    /// <summary>
    /// Builds one TilesMoveChain per row for horizontal movement or per column for vertical
    /// movement, places the tiles of that line on the board and in the chain, then starts every
    /// chain. For puzzle fills, one blueprint list is generated up front and drawn from at random,
    /// so each blueprint is placed once. Spring areas also get GetRefillLimit hidden tiles per
    /// chain.
    /// </summary>
    public void MakeAndFillChains()
    {
        BoardCoords areaSize = scheme.GetSize();
        Vector2 areaStart = scheme.GetStart();

        CardinalDir chainDirection = scheme.GetMovingDir().GetDir();
        bool moveDirHorizontal = (chainDirection == CardinalDir.West || chainDirection == CardinalDir.East);

        // Example: a 4x5 area moving East has 5 chains of 4 tiles; moving North, it has 4 chains
        // of 5.
        int chainsCount = moveDirHorizontal ? areaSize.y : areaSize.x;

        int chainTilesCount = moveDirHorizontal ? areaSize.x : areaSize.y;

        List<TileBlueprint> puzzList = new List<TileBlueprint>();
        if (scheme.GetFillType() == BoardAreaFill.Puzzle)
        {
            int puzzleSize = areaSize.x * areaSize.y;
            if (scheme.GetAreaType() == BoardAreaType.Spring)
            {
                // Spring areas also need blueprints for the hidden refill tiles. A 4x5 area moving
                // East with a refill limit of 3 asks for 20 + 3 × 5 = 35 blueprints.
                puzzleSize += scheme.GetRefillLimit() * chainsCount;
            }
            GameConfig.level.rules.FillPuzzleList(ref puzzList, GameConfig.level.GetRulesPool(),
                                        puzzleSize, scheme.GetPool(), scheme.GetNewTileRules(),
                                        scheme.GetMinSplits(), scheme.GetMaxSplits(), 0);
        }

        for (int ch = 0; ch < chainsCount; ch++)
        {
            TilesMoveChain chain;
            // A Moving chain starts at the cell on the leading edge and points along the moving
            // direction, for example at the top row for North.
            if (scheme.GetAreaType() == BoardAreaType.Moving)
            {
                BoardCoords chainStartCoords;
                switch (chainDirection)
                {
                    case CardinalDir.North: chainStartCoords = new BoardCoords(ch, areaSize.y - 1); break;
                    case CardinalDir.East: chainStartCoords = new BoardCoords(areaSize.x - 1, ch); break;
                    case CardinalDir.South: chainStartCoords = new BoardCoords(ch, 0); break;
                    default:
                    case CardinalDir.West: chainStartCoords = new BoardCoords(0, ch); break;
                }
                chain = new TilesMoveChain(chainDirection, chainStartCoords, CalcTilePosition(chainStartCoords), gameObject, true, scheme.GetChainSpeed());
            }
            else
            {
                // A Spring chain starts at the trailing edge and points opposite to the moving
                // direction, for example at row 0 pointing South when the area moves North.
                BoardCoords chainStartCoords;
                switch (chainDirection)
                {
                    case CardinalDir.North: chainStartCoords = new BoardCoords(ch, 0); break;
                    case CardinalDir.East: chainStartCoords = new BoardCoords(0, ch); break;
                    case CardinalDir.South: chainStartCoords = new BoardCoords(ch, areaSize.y - 1); break;
                    default:
                    case CardinalDir.West: chainStartCoords = new BoardCoords(areaSize.x - 1, ch); break;
                }
                chain = new TilesMoveChain(scheme.GetMovingDir().GetOppositeDir(), chainStartCoords, CalcTilePosition(chainStartCoords), gameObject, true, scheme.GetChainSpeed());
            }
            chains.Add(chain);
            for (int ct = 0; ct < chainTilesCount; ct++)
            {
                // ct walks along the chain and ch picks the line, so for horizontal movement ct is
                // the column and ch the row.
                BoardCoords tileCoords = new BoardCoords(
                        (moveDirHorizontal ? ct : ch),
                        (moveDirHorizontal ? ch : ct)
                        );
                Vector3 tilePos = new Vector3(areaStart.x + (tileCoords.x) * GameConfig.tileSizeScale,
                                            areaStart.y + (tileCoords.y) * GameConfig.tileSizeScale,
                                            0);

                GameObject newTile = null;
                if (scheme.GetFillType() == BoardAreaFill.Puzzle)
                {
                    if (puzzList.Count > 0)
                    {
                        // Taking a random entry and removing it shuffles the blueprints over the
                        // cells. When the list runs out, the cell stays empty and the shortage is
                        // logged.
                        int rndPos = UnityEngine.Random.Range(0, puzzList.Count);
                        var bluePrint = puzzList[rndPos];
                        newTile = AddTile(tileCoords, tilePos, scheme.GetMatIndex(), null, false, null, bluePrint);
                        puzzList.RemoveAt(rndPos);
                    }
                    else
                    {
                        Debug.LogError("Not enough tiles to fill a puzzle.");
                    }
                }
                else
                {
                    newTile = AddTile(tileCoords, tilePos, scheme.GetMatIndex(), null, false);
                }
                // AddTile returns null in Finishing or Done, so only a real tile is added to the
                // chain.
                if (newTile)
                {
                    chain.AddTile(newTile);
                }
            }
        }

        if (scheme.GetAreaType() == BoardAreaType.Spring && scheme.GetRefillLimit() > 0)
        {
            foreach (var chain in chains)
            {
                for (int i = 0; i < scheme.GetRefillLimit(); i++)
                {
                    if (scheme.GetFillType() == BoardAreaFill.Puzzle)
                    {
                        if (puzzList.Count > 0)
                        {
                            int rndPos = UnityEngine.Random.Range(0, puzzList.Count);
                            var bluePrint = puzzList[rndPos];
                            // Refill tiles are built far off the board at (1000, 1000). Passing
                            // the chain makes AddTile deactivate them and store them in the
                            // chain's refill queue instead of the tile list.
                            AddTile(0, 0, 1000f, 1000f, scheme.GetMatIndex(), chain, false, null, bluePrint);
                            puzzList.RemoveAt(rndPos);
                        }
                        else
                        {
                            Debug.LogError("Not enough tiles to fill the refill list for a puzzle.");
                        }
                    }
                    else
                    {
                        AddTile(0, 0, 1000f, 1000f, scheme.GetMatIndex(), chain, false);
                    }
                }
            }
        }

        // Leftover blueprints mean the generated list was larger than the cells plus refill slots;
        // this is only logged.
        if (scheme.GetFillType() == BoardAreaFill.Puzzle && puzzList.Count > 0)
        {
            Debug.LogError("Not all tiles were used for a puzzle.");
        }

        foreach (var chain in chains)
        {
            chain.StartMoving();
        }
    }

    /// <summary>
    /// Places one generated blueprint per cell, row by row from row 0, each drawn at random from
    /// the list. OneToMany fills use FillOneToManyList, and Puzzle fills use FillPuzzleList with
    /// the scheme's split limits. If the list is shorter than the grid, the remaining cells are
    /// left empty.
    /// </summary>
    public void FillPuzzle()
    {
        int tilesCount = scheme.GetSize().x * scheme.GetSize().y;
        List<TileBlueprint> puzzList = new List<TileBlueprint>();

        if (scheme.GetFillType() == BoardAreaFill.OneToMany)
        {
            GameConfig.level.rules.FillOneToManyList(ref puzzList, GameConfig.level.GetRulesPool(),
                                        tilesCount, scheme.GetPool(), scheme.GetNewTileRules());
        }
        else
        {
            GameConfig.level.rules.FillPuzzleList(ref puzzList, GameConfig.level.GetRulesPool(),
                                        tilesCount, scheme.GetPool(), scheme.GetNewTileRules(),
                                        scheme.GetMinSplits(), scheme.GetMaxSplits(), 0);
        }

        Vector2 areaStart = scheme.GetStart();
        BoardCoords size = scheme.GetSize();
        for (int iRow = 0; iRow < size.y; iRow++)
        {
            float yCoord = areaStart.y + iRow * GameConfig.tileSizeScale;
            for (int iCol = 0; iCol < size.x; iCol++)
            {
                float xCoord = areaStart.x + iCol * GameConfig.tileSizeScale;
                if (puzzList.Count > 0)
                {
                    int rndPos = UnityEngine.Random.Range(0, puzzList.Count);
                    var bluePrint = puzzList[rndPos];
                    AddTile(iCol, iRow, xCoord, yCoord, scheme.GetMatIndex(), null, false, null, bluePrint);
                    puzzList.RemoveAt(rndPos);
                }
            }
        }
    }

    /// <summary>
    /// Fills every cell with a tile whose parts AddTile generates at random from the scheme's
    /// rules.
    /// </summary>
    public void FillTiles()
    {
        Vector2 areaStart = scheme.GetStart();
        BoardCoords size = scheme.GetSize();
        for (int iRow = 0; iRow < size.y; iRow++)
        {
            float yCoord = areaStart.y + iRow * GameConfig.tileSizeScale;
            for (int iCol = 0; iCol < size.x; iCol++)
            {
                float xCoord = areaStart.x + iCol * GameConfig.tileSizeScale;
                AddTile(iCol, iRow, xCoord, yCoord, scheme.GetMatIndex(), null, false);
            }
        }
    }

    /// <summary>
    /// Disposes of what this area created: queued blueprints, the contents of each chain, tiles,
    /// gauge, curtains, fading screen and the destroyer's records. The border object is only
    /// cleared, since it comes from GameConfig.borders. OnDestroy calls this as well.
    /// </summary>
    public void Clear()
    {
        waitingTilesList.Clear();
        foreach (var chain in chains)
        {
            chain.Clear();
        }
        foreach (var tile in tiles)
        {
            Destroy(tile);
        }
        tiles.Clear();

        if (border != null)
        {
            border.GetComponent<BorderBeh>().Clear();
        }

        Destroy(gauge);

        if (curtainLeft)
        {
            Destroy(curtainLeft);
        }
        if (curtainRight)
        {
            Destroy(curtainRight);
        }
        if (fadingScreen)
        {
            Destroy(fadingScreen);
        }

        destroyer.Clear();
    }

    public void OnDestroy()
    {
        Clear();
    }

    public BoardAreaState GetState()
    {
        return state;
    }

    /// <summary>
    /// Puzzle areas are complete when empty. Other areas are complete from the gauge, or, without a
    /// gauge, only on time levels.
    /// </summary>
    public bool IsComplete()
    {
        if (scheme.GetAreaType() == BoardAreaType.Puzzle)
        {
            return tiles.Count == 0;
        }
        if (gauge)
        {
            return gauge.GetComponent<ProgressGaugeBeh>().IsComplete();
        }
        else
        {
            return GameConfig.level.IsTimeLevel();
        }
    }

    public bool IsFailed()
    {
        return failed;
    }

    /// <summary>
    /// Only valid from Created. It enters Starting and puts two opaque gray curtain halves over the
    /// area, each a quarter of the width left or right of the center, which Update then animates
    /// open. A call from any other state is only logged.
    /// </summary>
    public void StartArea()
    {
        if (state == BoardAreaState.Created)
        {
            BoardCoords size = scheme.GetSize();

            state = BoardAreaState.Starting;
            startingSubState = 0;
            stateTime = 0;

            curtainLeft = Instantiate(curtainBase);
            curtainLeft.transform.position = transform.position - new Vector3(size.x / 4.0f * GameConfig.tileSizeScale, 0.0f, 0.0f);
            curtainLeft.transform.localScale = new Vector3(size.x / 2.0f, size.y, 1.0f);
            curtainLeft.GetComponent<SpriteRenderer>().color = new Color(curtainStartColor, curtainStartColor, curtainStartColor, 1.0f);
            curtainRight = Instantiate(curtainBase);
            curtainRight.transform.position = transform.position + new Vector3(size.x / 4.0f * GameConfig.tileSizeScale, 0.0f, 0.0f);
            curtainRight.transform.localScale = new Vector3(size.x / 2.0f, size.y, 1.0f);
            curtainRight.GetComponent<SpriteRenderer>().color = new Color(curtainStartColor, curtainStartColor, curtainStartColor, 1.0f);
        }
        else
        {
            Debug.LogError("Board area started from wrong state.");
        }
    }

    /// <summary>
    /// Valid only from ReadyToPlay. From any other state the call is logged and the state stays as
    /// it is.
    /// </summary>
    public void StartPlay()
    {
        if (state == BoardAreaState.ReadyToPlay)
        {
            state = BoardAreaState.Playing;
        }
        else
        {
            Debug.LogError("Board area playing from wrong state.");
        }
    }

    /// <summary>
    /// Ignored unless Playing. Replaces any curtains with two thin, faint white lines at the left
    /// and right edges; Update's Finishing phases widen them until they meet, remove the tiles and
    /// end in Done.
    /// </summary>
    public void FinishArea()
    {
        if (state != BoardAreaState.Playing)
        {
            return;
        }

        state = BoardAreaState.Finishing;
        finishingSubState = 0;
        stateTime = 0;

        // The lines are 0.01 wide and centered half a line inside each edge. For a 6-wide area,
        // the offset from the center is (3 − 0.005) × tileSizeScale.
        float LineThickness = 0.01f;
        BoardCoords size = scheme.GetSize();
        float halfSizeX = (size.x / 2.0f);

        if (curtainLeft)
        {
            Destroy(curtainLeft);
        }
        if (curtainRight)
        {
            Destroy(curtainRight);
        }

        curtainLeft = Instantiate(curtainBase);
        curtainLeft.transform.position = transform.position - new Vector3((halfSizeX - LineThickness / 2.0f) * GameConfig.tileSizeScale, 0.0f, 0.0f);
        curtainLeft.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, curtainFadedAlpha);
        curtainLeft.transform.localScale = new Vector3(LineThickness, size.y, 1.0f);
        curtainRight = Instantiate(curtainBase);
        curtainRight.transform.position = transform.position + new Vector3((halfSizeX - LineThickness / 2.0f) * GameConfig.tileSizeScale, 0.0f, 0.0f);
        curtainRight.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, curtainFadedAlpha);
        curtainRight.transform.localScale = new Vector3(LineThickness, size.y, 1.0f);
    }

    /// <summary>
    /// Same setup as FinishArea, but the lines are black at curtainFailedAlpha, and it leads into
    /// the shorter Failing animation.
    /// </summary>
    public void FailArea()
    {
        if (state != BoardAreaState.Playing)
        {
            return;
        }

        state = BoardAreaState.Failing;       //fail
        failingSubState = 0;
        stateTime = 0;

        float LineThickness = 0.01f;
        BoardCoords size = scheme.GetSize();
        float halfSizeX = (size.x / 2.0f);

        if (curtainLeft)
        {
            Destroy(curtainLeft);
        }
        if (curtainRight)
        {
            Destroy(curtainRight);
        }

        curtainLeft = Instantiate(curtainBase);
        curtainLeft.transform.position = transform.position - new Vector3((halfSizeX - LineThickness / 2.0f) * GameConfig.tileSizeScale, 0.0f, 0.0f);
        curtainLeft.GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.0f, 0.0f, curtainFailedAlpha);
        curtainLeft.transform.localScale = new Vector3(LineThickness, size.y, 1.0f);
        curtainRight = Instantiate(curtainBase);
        curtainRight.transform.position = transform.position + new Vector3((halfSizeX - LineThickness / 2.0f) * GameConfig.tileSizeScale, 0.0f, 0.0f);
        curtainRight.GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.0f, 0.0f, curtainFailedAlpha);
        curtainRight.transform.localScale = new Vector3(LineThickness, size.y, 1.0f);
    }

    /// <summary>
    /// Raised only from UpdateMoving, when a Spring area advances its full length; IsFailed reports
    /// it.
    /// </summary>
    private void SetAreaFailed()
    {
        failed = true;
    }

    /// <summary>
    /// Has effect only for Moving and Spring areas, and only when the area is not already moving.
    /// When the shift is at rest, it first pushes one new tile into every chain, so each chain has
    /// an incoming tile when movement begins.
    /// </summary>
    public void StartMoving()
    {
        if (scheme.GetAreaType() == BoardAreaType.Moving ||
            scheme.GetAreaType() == BoardAreaType.Spring)
        {
            if (!moving)
            {
                if (moveShift < GameConfig.epsilon)
                {
                    foreach (var chain in chains)
                    {
                        PushTileInChain(chain);
                    }
                }
                moving = true;
            }
        }
    }

    /// <summary>
    /// Freezes UpdateMoving. moveShift keeps its value, so a later StartMoving pushes no extra
    /// tiles unless the shift is near zero.
    /// </summary>
    public void StopMoving()
    {
        moving = false;
    }

    public BoardAreaScheme GetScheme()
    {
        return scheme;
    }

    public int GetTilesCount()
    {
        return tiles.Count;
    }

    /// <summary>
    /// Adds the tile and records it in the rule statistics: once in the pool stats by its hole
    /// flag, and once per part type in the area stats. RemoveTileFromList decrements these stats on
    /// removal.
    /// </summary>
    private void AddTileToList(GameObject tile)
    {
        tiles.Add(tile);
        bool isHole = tile.GetComponent<TileBeh>().isHole;
        GameConfig.level.rules.stats.IncPoolStats(scheme.GetPool(), isHole);
        foreach (var tilePart in tile.GetComponent<TileBeh>().parts)
        {
            int partType = tilePart.GetComponent<PartBeh>().type;
            GameConfig.level.rules.IncAreaStats(partType, scheme.GetPool(), isHole);
        }
    }

    /// <summary>
    /// Ignores tiles not in the list, so a tile's stats are decremented at most once even if
    /// removal is reached twice. Removal also resets the hint countdown, clears the current hints
    /// and reports the tile to clrProgress.
    /// </summary>
    private void RemoveTileFromList(GameObject tile)
    {
        if (!tiles.Contains(tile))
        {
            return;
        }
        tiles.Remove(tile);
        if (GameConfig.level.GetShowHint())
        {
            timeToShowHint = maxTimeToShowHint;
            foreach (var hintedTile in hintedTiles)
            {
                if (hintedTile != null)
                {
                    hintedTile.GetComponent<TileBeh>().HideHint();
                }
            }
            hintedTiles.Clear();
        }

        if (clrProgress != null)
        {
            clrProgress.CompleteTile();
        }

        // Area stats are decremented from the tile's lostParts and lostOpParts lists rather than
        // from the parts list that AddTileToList counted; lostOpParts entries use the opposite
        // hole flag.
        GameConfig.level.rules.stats.DecPoolStats(scheme.GetPool(), tile.GetComponent<TileBeh>().isHole);
        foreach (int iPart in tile.GetComponent<TileBeh>().lostParts)
        {
            GameConfig.level.rules.DecAreaStats(iPart, scheme.GetPool(), tile.GetComponent<TileBeh>().isHole);
        }
        tile.GetComponent<TileBeh>().debugLostRemoved = true;
        foreach (int iPart in tile.GetComponent<TileBeh>().lostOpParts)
        {
            GameConfig.level.rules.DecAreaStats(iPart, scheme.GetPool(), !tile.GetComponent<TileBeh>().isHole);
        }
    }

    /// <summary>
    /// Convenience overload taking board coordinates and a world position; only the x and y of pos
    /// are used.
    /// </summary>
    public GameObject AddTile(BoardCoords bCoords, Vector3 pos, int iMat,
                              TilesMoveChain refillChain, bool pushFront = false,
                              GameObject existTile = null, TileBlueprint blueprint = null
                              )
    {
        return AddTile(bCoords.x, bCoords.y, pos.x, pos.y, iMat, refillChain, pushFront, existTile, blueprint);
    }

    /// <summary>
    /// Either repositions an existing tile passed as existTile, or builds a new one from a
    /// blueprint, generating a random blueprint if none is given. A tile with a refillChain is
    /// deactivated and queued in that chain; any other tile joins the tile list and is counted in
    /// the stats. In Finishing or Done it logs and returns null without doing anything.
    /// </summary>
    public GameObject AddTile(int col, int row, float xCoord, float yCoord,
                                  int iMat, TilesMoveChain refillChain,
                                  bool pushFront = false,
                                  GameObject existTile = null, TileBlueprint blueprint = null
                              )
    {
        if (state == BoardAreaState.Finishing || state == BoardAreaState.Done)
        {
            Debug.LogError("Trying to add a tile to an area in a wrong state.");
            return null;
        }

        GameObject newTile;
        if (existTile != null)
        {
            newTile = existTile;
            newTile.GetComponent<TileBeh>().SetBoardCoords(new BoardCoords(col, row));
            newTile.GetComponent<TileBeh>().SetPosition(new Vector3(xCoord, yCoord, 0.0f));
        }
        else
        {
            if (blueprint == null)
            {
                blueprint = new TileBlueprint();
                NewTileRules tileRules = scheme.GetNewTileRules();
                bool isHole = GameConfig.level.rules.GetRandomTile(
                                        ref blueprint.areas, GameConfig.level.GetRulesPool(),
                                        0, scheme.GetPool(), tileRules,
                                        units);
                // A holes rule other than Both overrides the random hole flag: only holes or only
                // non-holes.
                if (tileRules != null && tileRules.holesPartsRule != HolesPartsRule.Both)
                {
                    isHole = tileRules.holesPartsRule == HolesPartsRule.OnlyHoles;
                }
                blueprint.isHole = isHole;
            }

            int iColor;
            // The color comes from the first source that applies: debug cycling, clrProgress, the
            // palette mask for the hole flag, or else any palette color. With debug colors and a
            // 4-color palette, tiles get 0, 1, 2, 3, 0 and so on.
            if (GameConfig.debugColors)
            {
                iColor = debugColor;
                debugColor++;
                if (debugColor >= scheme.GetPalette().Count())
                {
                    debugColor = 0;
                }
            }
            else if (clrProgress != null)
            {
                iColor = clrProgress.GetRandomColor();
            }
            else
            {
                // A null or empty mask falls through to a random palette index.
                List<int> colorPoolMask = scheme.GetPaletteMask(blueprint.isHole);
                if (colorPoolMask != null && colorPoolMask.Count > 0)
                {
                    iColor = colorPoolMask[UnityEngine.Random.Range(0, colorPoolMask.Count)];
                }
                else
                {
                    iColor = scheme.GetPalette().GetRandomColorIndex();
                }
            }

            newTile = Instantiate(GameConfig.gameTile, new Vector3(xCoord, yCoord, 0.0f), Quaternion.identity);
            var tileScr = newTile.GetComponent<TileBeh>();
            tileScr.Create(col, row, new Vector3(xCoord, yCoord, 0f), blueprint.isHole, destroyer, GameConfig.level.rules, gameObject, iColor, refillChain == null);
            // Only hole tiles can get a cover, and GetRandomCover returning -1 means none.
            if (blueprint.isHole)
            {
                int iCover = scheme.GetRandomCover();
                if (iCover != -1)
                {
                    if (iCover < 0 || iCover >= covers.Length)
                    {
                        Debug.LogError("Index of cover is out of range.");
                    }
                    else
                    {
                        tileScr.AddCoverSprite(covers[iCover]);
                    }
                }
            }

            // Holes get the colored material sprite and non-holes the empty one. The parts below
            // are drawn with the same color and hole flag.
            if (!blueprint.isHole)
            {
                newTile.GetComponent<SpriteRenderer>().sprite = GameConfig.materials[iMat].GetEmptySprite(scheme.GetPalette());
            }
            else
            {
                newTile.GetComponent<SpriteRenderer>().sprite = GameConfig.materials[iMat].GetColoredSprite(scheme.GetPalette(), iColor);
            }
            // Tiles that can fade, in Fading areas or when tile fading is on, get the material's
            // border sprite.
            if (scheme.GetAreaType() == BoardAreaType.Fading ||
                scheme.GetTilesFadingSpeed() > 0)
            {
                newTile.GetComponent<TileBeh>().AddBorder(GameConfig.materials[iMat].GetBorderSprite());
            }
            

            foreach (TileArea area in blueprint.areas)
            {
                Sprite partSprite = GameConfig.sprites.GetSprite(area.sprite, iMat, scheme.GetPalette(), iColor, blueprint.isHole);
                newTile.GetComponent<TileBeh>().AddPart(partSprite, area.area, area.coords.x, area.coords.y, false, new Vector3(0f, 0f, 0f), false);
            }
        }

        // Refill tiles are deactivated and kept out of the tile list and stats until
        // PushTileInChain passes them back here as existTile.
        if (refillChain != null)
        {
            newTile.GetComponent<TileBeh>().Deactivate();
            if (pushFront)
            {
                refillChain.PushFrontRefillTile(newTile);
            }
            else
            {
                refillChain.PushRefillTile(newTile);
            }
        }
        else
        {
            AddTileToList(newTile);
        }

        return newTile;
    }

    public Sprite GetPartSprite(int iSprite, int iColor, bool isHole)
    {
        return GameConfig.sprites.GetSprite(iSprite, scheme.GetMatIndex(), scheme.GetPalette(), iColor, isHole);
    }

    /// <summary>
    /// Example: start (1, 2), tileSizeScale 0.5 and coords (3, 1) give (2.5, 2.5, 0). The area's
    /// current shift is not included.
    /// </summary>
    public Vector3 CalcTilePosition(BoardCoords bCoords)
    {
        Vector2 startpos = scheme.GetStart();
        return new Vector3(startpos.x + bCoords.x * GameConfig.tileSizeScale, startpos.y + bCoords.y * GameConfig.tileSizeScale, 0);
    }

    /// <summary>
    /// Counts the cells between coords and the area's edge in dir, not counting coords itself;
    /// coordinates outside the area and dir None give 0. In a 5x4 area, (1, 2) gives North 1, East
    /// 3, South 2 and West 1.
    /// </summary>
    public int CountTilesInDir(BoardCoords coords, CardinalDir dir)
    {
        var size = scheme.GetSize();
        if (coords.x < 0 || coords.x >= size.x ||
            coords.y < 0 || coords.y >= size.y)
        {
            return 0;
        }

        switch (dir)
        {
            case CardinalDir.North: return size.y - coords.y - 1;
            case CardinalDir.East: return size.x - coords.x - 1;
            case CardinalDir.South: return coords.y;
            case CardinalDir.West: return coords.x;
        }
        return 0;
    }

    private void MakeBorder(Vector2 start, int xSize, int ySize)
    {
        if (border != null)
        {
            border.GetComponent<BorderBeh>().MakeBorder(start, xSize, ySize);
        }
    }

    /// <summary>
    /// Adds to the chain every listed tile whose step toward the chain's target, after Normalize,
    /// equals the chain's own normalized step. The removed tile is passed as exceptTile so it is
    /// not added back.
    /// </summary>
    private void FillChain(TilesMoveChain chain, GameObject exceptTile)
    {
        Direction dir = chain.GetDirection();
        BoardCoords chainStep = dir.ToBoardCoords();
        chainStep.Normalize();
        BoardCoords targetCoords = chain.GetTargetCoords();

        foreach (GameObject tile in tiles)
        {
            if (tile != exceptTile)
            {
                BoardCoords stepToTarget = targetCoords - tile.GetComponent<TileBeh>().GetBoardCoords();
                stepToTarget.Normalize();
                if (chainStep.x == stepToTarget.x && chainStep.y == stepToTarget.y)
                {
                    chain.AddTile(tile);
                }
            }
        }
    }

    /// <summary>
    /// Picks the chain that should close the gap left by a removed tile. A tile still in a chain is
    /// taken out of it, and that chain is returned. Otherwise up to 10 random shift directions are
    /// tried: a chain reporting Inside is returned at once, any Intersection rejects the direction,
    /// and if neither occurs the last chain reporting Overlap is extended to the cell or a new
    /// chain is started there. Null means no chain was found, and UpdateTiles postpones the tile.
    /// </summary>
    private TilesMoveChain FindChainForRemovedTile(GameObject tile)
    {
        var tileCoords = tile.GetComponent<TileBeh>().GetBoardCoords();

        foreach (TilesMoveChain chain in chains)
        {
            if (chain.FindAndRemoveTile(tile))
            {
                return chain;
            }
        }

        CardinalDirMask dirMask = new CardinalDirMask();
        int tries = 10;
        while (tries > 0 && !dirMask.AreAllTrue())
        {
            CardinalDir shiftDir = scheme.GetRandomShift(dirMask);
            // None from the scheme ends the search; it is logged as an error only when no
            // direction had been tried yet.
            if (shiftDir == CardinalDir.None)
            {
                if (dirMask.AreAllFalse())
                {
                    Debug.LogError("Can't find a new direction of shift for a removed tile.");
                }
                return null;
            }
            bool hasIntersection = false;
            TilesMoveChain chainToOverlap = null;
            foreach (TilesMoveChain chain in chains)
            {
                ChainCollisionResult collision = chain.HasCollisionsWith(tileCoords, shiftDir);
                if (collision == ChainCollisionResult.Intersection)
                {
                    hasIntersection = true;
                    break;
                }
                if (collision == ChainCollisionResult.Overlap)
                {
                    chainToOverlap = chain;
                }
                if (collision == ChainCollisionResult.Inside)
                {
                    return chain;
                }
            }
            if (!hasIntersection)
            {
                if (chainToOverlap != null)
                {
                    // The chain is stopped while it is extended back to the removed tile's cell
                    // and refilled through FillChain, then restarted.
                    chainToOverlap.StopMoving();
                    chainToOverlap.ExtendChain(tileCoords, CalcTilePosition(tileCoords));
                    FillChain(chainToOverlap, tile);
                    chainToOverlap.StartMoving();
                    return chainToOverlap;
                }
                else
                {
                    // A new chain starts at the removed tile's cell, moves in shiftDir, and is
                    // filled with the tiles lined up toward its target.
                    TilesMoveChain newChain = new TilesMoveChain(shiftDir, tileCoords, CalcTilePosition(tileCoords), gameObject, false, scheme.GetChainSpeed());
                    chains.Add(newChain);
                    FillChain(newChain, tile);
                    newChain.StartMoving();
                    return newChain;
                }
            }
            // Marks the direction as tried in the mask passed to GetRandomShift; the loop ends
            // when every direction is marked or tries reach zero.
            dirMask.SetValue(shiftDir, true);
            tries--;
        }
        {
            if (tries == 0)
            {
                Debug.Log("Used all tries to find a direction for removed tile.");
            }
        }
        return null;
    }

    /// <summary>
    /// Per-frame tile work that Unity does not call by itself. The destroyer updates first,
    /// UpdateTiles handles the tiles it has finished, UpdateMoving advances the area, and
    /// MoveDoneTiles runs last, after both have read doneTiles.
    /// </summary>
    public void UpdateArea()
    {
        destroyer.Update();
        UpdateTiles();
        UpdateMoving();
        destroyer.MoveDoneTiles();
    }

    /// <summary>
    /// Turns tiles the destroyer has finished into removals. Each one is dropped from the tile
    /// list, and in Static, Moving, Spring and Fading areas its gap is handed to a chain, which
    /// pushes a new tile in. Tiles with no chain found are postponed for a later frame; tiles of
    /// other area types are only removed from the list.
    /// </summary>
    private void UpdateTiles()
    {
        if (scheme.GetAreaType() == BoardAreaType.Fading)
        {
            // Example: with GetTilesToMoveFading 3 and removedFadingTiles 0, a done count of 2
            // postpones everything. A count of 3 lets the batch through, sets removedFadingTiles
            // to 0 % 3 = 0, and makes the fading screen transparent again.
            if (destroyer.doneTiles.Count + removedFadingTiles < scheme.GetTilesToMoveFading())
            {
                destroyer.PostponeAllTiles();
                return;
            }
            else
            {
                removedFadingTiles = removedFadingTiles % scheme.GetTilesToMoveFading();
                fadingScreen.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            }
        }

        List<GameObject> restTiles = new List<GameObject>();
        foreach (GameObject tile in destroyer.doneTiles)
        {
            TileBeh tileBeh = tile.GetComponent<TileBeh>();
            // A tile linked to another area is logged and skipped without being removed here.
            if (tileBeh.brdArea != gameObject)
            {
                Debug.LogError("Tile in destroyer is not in the board area.");
                continue;
            }
            RemoveTileFromList(tile);
            if (scheme.GetAreaType() == BoardAreaType.Static ||
                scheme.GetAreaType() == BoardAreaType.Moving ||
                scheme.GetAreaType() == BoardAreaType.Spring ||
                scheme.GetAreaType() == BoardAreaType.Fading)
            {
                TilesMoveChain chain = FindChainForRemovedTile(tile);
                if (chain != null)
                {
                    // When tile fading is on, every tile in the chain gets a negative Fade value
                    // of ten times the fading speed, the opposite sign of the per-frame fade in
                    // Update.
                    if (scheme.GetTilesFadingSpeed() > 0)
                    {
                        float deltaAlphaPerSec = -10.0f * scheme.GetTilesFadingSpeed();
                        foreach (GameObject fadTile in chain.tiles)
                        {
                            fadTile.GetComponent<TileBeh>().Fade(deltaAlphaPerSec);
                        }
                    }
                    // One new tile is pushed into the chain for the removed one. In Spring areas,
                    // the removal also starts a spring back.
                    PushTileInChain(chain);
                    if (scheme.GetAreaType() == BoardAreaType.Spring)
                    {
                        springBack = true;
                        springAtTop = false;
                    }
                }
                else
                {
                    restTiles.Add(tile);
                }
            }
        }
        // Postponing happens after the loop, outside the foreach over doneTiles.
        foreach (GameObject tile in restTiles)
        {
            destroyer.PostponeTile(tile);
        }
        restTiles.Clear();
    }

    /// <summary>
    /// Current offset of the area along moveDir. PushTileInChain subtracts it from a new tile's
    /// position, and UpdateMoving adds it back before testing whether a tile is inside the area.
    /// </summary>
    public Vector2 GetShiftVector2()
    {
        return moveDir.ToVector2() * moveShift;
    }

    public Vector3 GetShiftVector3()
    {
        Vector2 shift = moveDir.ToVector2() * moveShift;
        return new Vector3(shift.x, shift.y, 0.0f);
    }

    /// <summary>
    /// Credits a completed tile. Its cost goes to the gauge if there is one, to units only when
    /// GetAreaToAddUnits is -1, and always to completedTileEvent together with the player index and
    /// the target area.
    /// </summary>
    public void CompletedTile(int cost, Vector3 coords)
    {
        if (gauge != null)
        {
            gauge.GetComponent<ProgressGaugeBeh>().Add(cost, coords);
        }

        if (scheme.GetAreaToAddUnits() == -1)
        {
            units += cost;
        }

        completedTileEvent.Invoke(cost, scheme.GetPlayerIndex(), scheme.GetAreaToAddUnits());
    }

    /// <summary>
    /// Adds units from a caller outside this class; units also raise the moving speed in
    /// UpdateMoving.
    /// </summary>
    public void IncUnits(int value)
    {
        units += value;
    }

    private void Start()
    {
    }

    /// <summary>
    /// Brings one tile into the chain at its entry side: one cell behind the chain's last tile, or
    /// at the chain's target if the chain is empty. Spring areas take the tile from the chain's
    /// refill queue, first topping that queue up from waitingTilesList on non-time levels; other
    /// areas create a fresh tile. If a Spring chain has nothing to refill, nothing is pushed.
    /// </summary>
    private void PushTileInChain(TilesMoveChain chain)
    {
        // shiftBack is one cell opposite to the chain's direction, the side new tiles come from.
        BoardCoords shiftBack = chain.dir.ToBoardCoords();
        shiftBack.Normalize();
        shiftBack.ChangeToOpposite();

        GameObject lastTile = chain.GetLastTile();
        BoardCoords newTileCoords;
        Vector3 newTilePos;
        if (lastTile == null)
        {
            newTileCoords = chain.GetTargetCoords();
            newTilePos = CalcTilePosition(newTileCoords);
        }
        else
        {
            newTileCoords = lastTile.GetComponent<TileBeh>().GetBoardCoords();
            newTileCoords += shiftBack;
            newTilePos = lastTile.GetComponent<TileBeh>().GetPosition();
            newTilePos += new Vector3(shiftBack.x, shiftBack.y, 0.0f) * GameConfig.tileSizeScale;
        }

        //move new tiles back on start of chains
        if (shiftBack.x != 0)
        {
            // The new tile is kept at least one cell outside the area on the entry side. Example:
            // entry from the West with start x 0, tileSizeScale 1 and the last tile at x 2 would
            // put the new tile at x 1, so it is moved to -1.
            if (shiftBack.x < 0)
            {
                if (newTilePos.x > scheme.GetStart().x - GameConfig.tileSizeScale)
                {
                    newTilePos.x = scheme.GetStart().x - GameConfig.tileSizeScale;
                }
            }
            else
            {
                if (newTilePos.x < scheme.GetEnd().x + GameConfig.tileSizeScale)
                {
                    newTilePos.x = scheme.GetEnd().x + GameConfig.tileSizeScale;
                }
            }
        }
        else
        {
            if (shiftBack.y < 0)
            {
                if (newTilePos.y > scheme.GetStart().y - GameConfig.tileSizeScale)
                {
                    newTilePos.y = scheme.GetStart().y - GameConfig.tileSizeScale;
                }
            }
            else
            {
                // Entry from above mirrors this: the tile is kept at or above one cell past the
                // area's end y.
                if (newTilePos.y < scheme.GetEnd().y + GameConfig.tileSizeScale)
                {
                    newTilePos.y = scheme.GetEnd().y + GameConfig.tileSizeScale;
                }
            }
        }

        // Subtracts the current area shift, which UpdateMoving adds back when it tests a tile's
        // position against the area.
        newTilePos -= GetShiftVector3();

        GameObject toChainPush = null;
        if (scheme.GetAreaType() == BoardAreaType.Spring)
        {
            // On non-time levels, the waiting list is regenerated six blueprints at a time, with
            // units passed to FillPuzzleList. One random blueprint is then built as a refill tile
            // at the front of this chain's queue before a tile is popped.
            if (!GameConfig.level.IsTimeLevel())
            {
                if (waitingTilesList.Count < 1)
                {
                    GameConfig.level.rules.FillPuzzleList(ref waitingTilesList, GameConfig.level.GetRulesPool(),
                                                6, scheme.GetPool(), scheme.GetNewTileRules(),
                                                scheme.GetMinSplits(), scheme.GetMaxSplits(), units);
                }
                if (waitingTilesList.Count > 0)
                {
                    int rndPos = UnityEngine.Random.Range(0, waitingTilesList.Count);
                    var bluePrint = waitingTilesList[rndPos];
                    waitingTilesList.RemoveAt(rndPos);
                    AddTile(0, 0, 1000f, 1000f, scheme.GetMatIndex(), chain, true, null, bluePrint);
                }
            }
            // A popped refill tile is placed through AddTile as existTile, which puts it in the
            // tile list and stats, and is then reactivated.
            toChainPush = chain.PopRefillTile();
            if (toChainPush != null)
            {
                AddTile(newTileCoords, newTilePos, scheme.GetMatIndex(), null, false, toChainPush);
                toChainPush.GetComponent<TileBeh>().Activate();
            }
        }
        else
        {
            toChainPush = AddTile(newTileCoords, newTilePos, scheme.GetMatIndex(), null);
        }

        if (toChainPush != null)
        {
            chain.PushTile(toChainPush);
        }
    }

    /// <summary>
    /// Advances the shift by speed × deltaTime, where speed is moveSpeed plus GetAcceleratePerUnit
    /// × units plus difficulty, and turns every whole tile of shift into a one-cell move of all
    /// chain tiles. Tiles pushed out of the area are destroyed and replaced in Moving areas, or
    /// kept as refill tiles in Spring areas. For Spring areas it also keeps tilesShift, handles the
    /// pause at the start position, and fails the area when it has advanced its full length.
    /// </summary>
    private void UpdateMoving()
    {
        if (moving && moveSpeed != 0)
        {
            int frontCount = 0;
            if (scheme.GetAreaType() == BoardAreaType.Spring && springBack)
            {
                // Springing back runs ten times faster than the forward speed. With speed 0.5 and
                // deltaTime 0.02, the shift drops by 0.1 per frame.
                moveShift -= (moveSpeed + scheme.GetAcceleratePerUnit() * units + difficulty) * 10 * Time.deltaTime;

                // Each whole tile borrowed counts as one cell of backward movement. The count is
                // capped at tilesShift so the area never goes back past its start, and the shift
                // is then zeroed. With tileSizeScale 1, 0.05 − 0.1 = −0.05 becomes 0.95 with one
                // cell; with tilesShift 0, that cell is dropped and the shift is set to 0.
                while (moveShift < 0)
                {
                    moveShift += GameConfig.tileSizeScale;
                    frontCount++;
                }
                if (frontCount > tilesShift)
                {
                    frontCount = tilesShift;
                    moveShift = 0;
                }
            }
            else
            {
                // Forward example with tileSizeScale 1: a shift of 0.95 plus 0.1 is 1.05, which
                // gives one cell and leaves 0.05.
                moveShift += (moveSpeed + scheme.GetAcceleratePerUnit() * units + difficulty) * Time.deltaTime;

                while (moveShift >= GameConfig.tileSizeScale)
                {
                    moveShift -= GameConfig.tileSizeScale;
                    frontCount++;
                }
            }
            if (frontCount > 0)
            {
                // shift is this frame's cell offset: frontCount cells along moveDir, reversed
                // while springing back.
                BoardCoords shift = moveDir.ToBoardCoords();
                shift.Normalize();
                shift.x *= frontCount;
                shift.y *= frontCount;
                if (scheme.GetAreaType() == BoardAreaType.Spring && springBack)
                {
                    shift.ChangeToOpposite();
                }

                int totalTilesInChains = 0;
                foreach (var chain in chains)
                {
                    List<GameObject> toDestroy = new List<GameObject>();
                    // Each chain is stopped while its tiles are moved and trimmed, and restarted
                    // afterwards.
                    chain.StopMoving();
                    foreach (GameObject chTile in chain.tiles)
                    {
                        var tileBeh = chTile.GetComponent<TileBeh>();
                        tileBeh.Translate(new Vector3(shift.x * GameConfig.tileSizeScale, shift.y * GameConfig.tileSizeScale, 0.0f));
                        var newCoords = tileBeh.GetBoardCoords() + shift;
                        // A tile counts as leaving the grid only on the side it is moving toward,
                        // and it is collected only if its shifted position is also outside the
                        // area according to IsTileInside.
                        bool isBeyondBoundsLeftDown = newCoords.x < 0 && shift.x < 0 || newCoords.y < 0 && shift.y < 0;
                        bool isBeyondBoundsRightUp = newCoords.x >= scheme.GetSize().x && shift.x > 0 || newCoords.y >= scheme.GetSize().y && shift.y > 0;
                        bool isBeyondBounds = isBeyondBoundsLeftDown || isBeyondBoundsRightUp;
                        Vector3 chTilePos = tileBeh.GetPosition() + GetShiftVector3();
                        if (isBeyondBounds && !scheme.IsTileInside(new Vector2(chTilePos.x, chTilePos.y)))
                        {
                            toDestroy.Add(chTile);
                        }
                    }

                    int destroyedCount = toDestroy.Count;
                    foreach (var tileToDestroy in toDestroy)
                    {
                        chain.FindAndRemoveTile(tileToDestroy);
                        RemoveTileFromList(tileToDestroy);

                        // Spring areas keep pushed-out tiles as deactivated refill tiles of the
                        // same chain; other areas remove them for good.
                        if (scheme.GetAreaType() == BoardAreaType.Spring)
                        {
                            tileToDestroy.GetComponent<TileBeh>().Deactivate();
                            chain.PushRefillTile(tileToDestroy);
                        }
                        else
                        {
                            tileToDestroy.GetComponent<TileBeh>().RemoveTile(true, false, false);
                        }
                    }

                    if (scheme.GetAreaType() == BoardAreaType.Spring)
                    {
                        // In Spring areas the chain's target moves by the same cells as its tiles.
                        BoardCoords newTarget = chain.GetTargetCoords();
                        newTarget += shift;
                        Vector3 newTargetPos = chain.GetTargetPos() + new Vector3(shift.x * GameConfig.tileSizeScale, shift.y * GameConfig.tileSizeScale, 0.0f);
                        chain.MoveTarget(newTarget, newTargetPos);
                    }

                    chain.StartMoving();

                    // Non-Spring chains get one new tile per tile that left, so their length stays
                    // the same.
                    if (scheme.GetAreaType() != BoardAreaType.Spring)
                    {
                        for (int i = 0; i < destroyedCount; i++)
                        {
                            PushTileInChain(chain);
                        }
                    }
                    else if (springBack)
                    {
                        // While springing back, up to frontCount refill tiles are pulled back in,
                        // stopping early if the queue is empty; the index lookup only produces a
                        // log message.
                        int chainIndex = chains.IndexOf(chain);
                        if (chainIndex == -1)
                        {
                            Debug.LogError("Can't find a chain in list to save tile for spring.");
                        }
                        else
                        {
                            for (int i = frontCount; i > 0 && !chain.IsRefillEmpty(); i--)
                            {
                                PushTileInChain(chain);
                            }
                        }
                    }

                    totalTilesInChains += chain.tiles.Count;
                }
                // Every listed tile is expected to be in a chain; a mismatch is only logged.
                if (totalTilesInChains != tiles.Count)
                {
                    Debug.LogError("Not all tiles are in chains in moving area.");
                }
            }

            if (scheme.GetAreaType() == BoardAreaType.Spring)
            {
                // Spring bookkeeping stops once the gauge is complete, so a completed gauge cannot
                // lead to failure.
                if (!gauge || !gauge.GetComponent<ProgressGaugeBeh>().IsComplete())
                {
                    if (springBack)
                    {
                        tilesShift -= frontCount;
                        // Back at the start with the shift settled, the first frame sets
                        // springAtTop, a springDelayMax delay and a bump sound. Once the delay
                        // runs out, springBack ends and forward motion resumes.
                        if (tilesShift <= 0 && moveShift < GameConfig.epsilon)
                        {
                            tilesShift = 0;
                            if (springAtTop)
                            {
                                springDelay -= Time.deltaTime;
                                if (springDelay <= 0)
                                {
                                    springDelay = 0;
                                    springAtTop = false;
                                    springBack = false;
                                }                                    
                            }
                            else
                            {
                                springAtTop = true;
                                springDelay = springDelayMax;
                                GameConfig.soundMng.GetComponent<SoundMngrBeh>().PlayTilesBump();
                            }
                        }
                    }
                    else
                    {
                        tilesShift += frontCount;
                    }

                    // Example: with tilesShiftMax 6, the sixth cell of forward advance fails the
                    // area.
                    if (tilesShift >= tilesShiftMax)
                    {
                        SetAreaFailed(); //fail area
                    }
                }
            }
        }
        else
        {
            // While the area is not moving, a shift within 0.001 of zero is snapped to exactly 0.
            if (Mathf.Abs(moveShift) < 0.001f)
            {
                moveShift = 0.0f;
            }
        }
    }

    /// <summary>
    /// Unity's per-frame call, which animates the area's state: the opening curtains in Starting;
    /// hints, chain movement and fading in Playing; and the closing curtains in Finishing and
    /// Failing. It reads scheme on every frame, so Create must have been called before the first
    /// frame. Sub-phases are checked one after another, so several can complete in the same frame.
    /// </summary>
    private void Update()
    {
        BoardCoords size = scheme.GetSize();
        if (state == BoardAreaState.Starting)
        {
            if (startingSubState == 0)
            {
                stateTime += Time.deltaTime;
                float newComp;
                // Example: after 0.3s the gray level is 0.392 + 0.608 / 0.6 × 0.3, about 0.70.
                if (stateTime > startingLightTime)
                {
                    newComp = 1;
                    stateTime -= startingLightTime;
                    startingSubState++;
                }
                else
                {
                    // This goes from curtainStartColor to 1 over startingLightTime.
                    newComp = curtainStartColor + (1.0f - curtainStartColor) / startingLightTime * stateTime;
                }
                curtainLeft.GetComponent<SpriteRenderer>().color = new Color(newComp, newComp, newComp, 1);
                curtainRight.GetComponent<SpriteRenderer>().color = new Color(newComp, newComp, newComp, 1);
            }
            if (startingSubState == 1)
            {
                stateTime += Time.deltaTime;
                float newComp;
                if (stateTime > startingFadeTime)
                {
                    newComp = curtainFadedAlpha;
                    stateTime -= startingFadeTime;
                    startingSubState++;
                }
                else
                {
                    // Alpha drops linearly from 1 to curtainFadedAlpha; after 0.5s it is 1 − 0.8 ×
                    // 0.5 = 0.6.
                    newComp = 1.0f - (1.0f - curtainFadedAlpha) / startingFadeTime * stateTime;
                }
                curtainLeft.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, newComp);
                curtainRight.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, newComp);
            }
            if (startingSubState == 2)
            {
                float newScale;
                float halfSizeX = (size.x / 2.0f);
                stateTime += Time.deltaTime;
                if (stateTime > startingMoveTime)
                {
                    // At the end the halves become thin lines, the area switches to Playing, and
                    // movement starts.
                    newScale = 0.01f;       //LineThickness
                    stateTime -= startingFadeTime;
                    startingSubState++;
                    state = BoardAreaState.Playing;
                    StartMoving();
                }
                else
                {
                    // Each half shrinks from half the width toward zero while its outer edge stays
                    // at the area edge. For a 6-wide area after 0.5s, the scale is 1.5 and the
                    // half's center sits (3 − 0.75) × tileSizeScale from the middle.
                    newScale = halfSizeX - halfSizeX / startingMoveTime * stateTime;
                }

                curtainLeft.transform.localScale = new Vector3(newScale, size.y, 1.0f);
                curtainLeft.transform.position = transform.position - new Vector3((halfSizeX - newScale / 2.0f) * GameConfig.tileSizeScale, 0.0f, 0.0f);
                curtainRight.transform.localScale = new Vector3(newScale, size.y, 1.0f);
                curtainRight.transform.position = transform.position + new Vector3((halfSizeX - newScale / 2.0f) * GameConfig.tileSizeScale, 0.0f, 0.0f);
            }
            // Once the opening is done, the curtains are destroyed.
            if (startingSubState > 2)
            {
                if (curtainLeft)
                {
                    Destroy(curtainLeft);
                    curtainLeft = null;
                }
                if (curtainRight)
                {
                    Destroy(curtainRight);
                    curtainRight = null;
                }
            }
        }
        if (state == BoardAreaState.Playing)
        {
            if (GameConfig.level.GetShowHint())
            {
                timeToShowHint -= Time.deltaTime;
                if (timeToShowHint < 0)
                {
                    timeToShowHint = 0;
                }

                // A hint search runs when the countdown has expired, nothing is hinted, and there
                // are at least two tiles. The countdown restarts whether or not a pair is found.
                if (timeToShowHint <= 0 && hintedTiles.Count == 0 && tiles.Count > 1)
                {
                    timeToShowHint = maxTimeToShowHint;

                    bool isFound = false;
                    // Up to 10 random tiles are tried. A pair is a tile with the opposite hole
                    // flag whose parts include every part type of the first tile, checked only for
                    // Geometry, Sudoku and Squares rules; both tiles are highlighted and the
                    // search stops.
                    for (int tries = 10; !isFound && tries > 0; tries--)
                    {
                        int iTile = UnityEngine.Random.Range(0, tiles.Count);
                        GameObject tile1 = tiles[iTile];
                        GameRules rules = tile1.GetComponent<TileBeh>().rules;
                        foreach (GameObject tile2 in tiles)
                        {
                            if (tile1.GetComponent<TileBeh>().isHole != tile2.GetComponent<TileBeh>().isHole)
                            {
                                if (rules.GetRulesType() == GameRulesType.Geometry ||
                                    rules.GetRulesType() == GameRulesType.Sudoku ||
                                    rules.GetRulesType() == GameRulesType.Squares)
                                {
                                    bool isSolved = true;
                                    foreach (GameObject part1 in tile1.GetComponent<TileBeh>().parts)
                                    {
                                        int hintedType = part1.GetComponent<PartBeh>().type;
                                        bool hintFound = false;
                                        foreach (GameObject part2 in tile2.GetComponent<TileBeh>().parts)
                                        {
                                            if (hintedType == part2.GetComponent<PartBeh>().type)
                                            {
                                                hintFound = true;
                                                break;
                                            }
                                        }
                                        if (!hintFound)
                                        {
                                            isSolved = false;
                                            break;
                                        }
                                    }
                                    if (isSolved)
                                    {
                                        hintedTiles.Add(tile1);
                                        tile1.GetComponent<TileBeh>().ShowHint();
                                        hintedTiles.Add(tile2);
                                        tile2.GetComponent<TileBeh>().ShowHint();
                                        isFound = true;

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Chains that report done are collected first and removed after the loop, since the
            // list cannot change during the foreach.
            List<TilesMoveChain> doneChains = new List<TilesMoveChain>();
            foreach (TilesMoveChain chain in chains)
            {
                if (chain.UpdateMoving(Time.deltaTime))
                {
                    doneChains.Add(chain);
                }
            }
            foreach (TilesMoveChain chain in doneChains)
            {
                chain.Clear();
                chains.Remove(chain);
            }

            if (scheme.GetAreaType() == BoardAreaType.Fading)
            {
                // The fading screen darkens by GetFadingSpeed per second up to fully opaque;
                // UpdateTiles makes it transparent again when enough tiles are removed.
                float newAlpha = fadingScreen.GetComponent<SpriteRenderer>().color.a + scheme.GetFadingSpeed() * Time.deltaTime;
                if (newAlpha > 1)
                {
                    newAlpha = 1;
                }
                fadingScreen.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, newAlpha);
            }

            // Every listed tile fades by GetTilesFadingSpeed per second; UpdateTiles applies a
            // value of the opposite sign to the chain that loses a tile.
            if (scheme.GetTilesFadingSpeed() > 0)
            {
                float deltaAlphaPerSec = scheme.GetTilesFadingSpeed() * Time.deltaTime;
                foreach (GameObject tile1 in tiles)
                {
                    tile1.GetComponent<TileBeh>().Fade(deltaAlphaPerSec);
                }
            }
        }
        if (state == BoardAreaState.Finishing)
        {
            // Phase 1 widens the thin lines until each covers half the area, then removes every
            // tile. The next two phases are waits of finishingTimePhase2 and finishingTimePhase3
            // before Done.
            if (finishingSubState == 0)
            {
                float newScale;
                float halfSizeX = (size.x / 2.0f);
                stateTime += Time.deltaTime;
                if (stateTime > finishingTimePhase1)
                {
                    newScale = halfSizeX;
                    stateTime -= finishingTimePhase1;
                    finishingSubState++;

                    foreach (GameObject tile in tiles)
                    {
                        tile.GetComponent<TileBeh>().RemoveTile(false, false, true);
                    }
                }
                else
                {
                    // Example: a 6-wide area after 0.5s has halves of scale 1.5.
                    newScale = halfSizeX / startingMoveTime * stateTime;
                }
                curtainLeft.transform.localScale = new Vector3(newScale, size.y, 1.0f);
                curtainLeft.transform.position = transform.position - new Vector3((halfSizeX - newScale / 2.0f) * GameConfig.tileSizeScale, 0.0f, 0.0f);
                curtainRight.transform.localScale = new Vector3(newScale, size.y, 1.0f);
                curtainRight.transform.position = transform.position + new Vector3((halfSizeX - newScale / 2.0f) * GameConfig.tileSizeScale, 0.0f, 0.0f);
            }

            if (finishingSubState == 1)
            {
                stateTime += Time.deltaTime;
                if (stateTime > finishingTimePhase2)
                {
                    stateTime -= finishingTimePhase2;
                    finishingSubState++;
                }
            }

            if (finishingSubState == 2)
            {
                stateTime += Time.deltaTime;
                if (stateTime > finishingTimePhase3)
                {
                    stateTime -= finishingTimePhase3;
                    finishingSubState++;
                    state = BoardAreaState.Done;
                }
            }

            // When the area is Done, the curtains are destroyed.
            if (finishingSubState > 2)
            {
                if (curtainLeft)
                {
                    Destroy(curtainLeft);
                    curtainLeft = null;
                }
                if (curtainRight)
                {
                    Destroy(curtainRight);
                    curtainRight = null;
                }
            }
        }

        if (state == BoardAreaState.Failing)
        {
            // Same closing as Finishing but over failingTimePhase1, with a sound when the tiles
            // are removed. After a wait of failingTimePhase2, the state becomes Done.
            if (failingSubState == 0)
            {
                float newScale;
                float halfSizeX = (size.x / 2.0f);
                stateTime += Time.deltaTime;
                if (stateTime > failingTimePhase1)
                {
                    newScale = halfSizeX;
                    stateTime -= failingTimePhase1;
                    failingSubState++;

                    foreach (GameObject tile in tiles)
                    {
                        tile.GetComponent<TileBeh>().RemoveTile(false, false, true);
                    }
                    GameConfig.soundMng.GetComponent<SoundMngrBeh>().PlayFailShut2();
                }
                else
                {
                    // After 0.25s, a 6-wide area has halves of scale 3 / 0.5 × 0.25 = 1.5.
                    newScale = halfSizeX / failingTimePhase1 * stateTime;
                }
                curtainLeft.transform.localScale = new Vector3(newScale, size.y, 1.0f);
                curtainLeft.transform.position = transform.position - new Vector3((halfSizeX - newScale / 2.0f) * GameConfig.tileSizeScale, 0.0f, 0.0f);
                curtainRight.transform.localScale = new Vector3(newScale, size.y, 1.0f);
                curtainRight.transform.position = transform.position + new Vector3((halfSizeX - newScale / 2.0f) * GameConfig.tileSizeScale, 0.0f, 0.0f);
            }

            if (failingSubState == 1)
            {
                stateTime += Time.deltaTime;
                if (stateTime > failingTimePhase2)
                {
                    stateTime -= failingTimePhase2;
                    failingSubState++;
                }
            }

            if (failingSubState > 1)
            {
                state = BoardAreaState.Done;
            }
        }
    }
}
