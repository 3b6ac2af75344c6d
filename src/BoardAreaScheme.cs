/*
 * Holds the settings for one rectangular area of a game board: where it sits in world space, which
 * kind of area it is, and the tile, palette, speed and refill values the rest of the game reads
 * through its getters. Each constructor picks the area kind (puzzle, static, moving, spring or
 * fading), fills the fields that kind needs with fixed defaults, and then calls Create last to set
 * the geometry. Optional extras such as gauges, palette masks, progress rules, cover sprites and
 * tile rules are attached afterwards through the Add methods. Those methods log an error and keep
 * the earlier state when their input is rejected. The geometry queries all work on the inclusive
 * corners start and end, which are spaced by GameConfig.tileSizeScale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoardAreaScheme
{
    /// <summary>
    /// Position of the first tile; end is the position of the last tile, so both corners lie inside
    /// the area.
    /// </summary>
    private Vector2 start;
    private Vector2 end;
    /// <summary>
    /// Area size counted in tiles; Create clamps each axis to at least 1.
    /// </summary>
    private BoardCoords size;
    private BoardAreaType areaType = BoardAreaType.Static;
    private bool needToWin;
    /// <summary>
    /// Directions GetRandomShift may choose from; puzzle areas start with all four cleared.
    /// </summary>
    private CardinalDirMask shiftsMask;
    /// <summary>
    /// -1 in every constructor except the spring one, which takes the value from its caller.
    /// </summary>
    private int refillLimit;
    /// <summary>
    /// Cleared only by the spring constructor; every other kind keeps true.
    /// </summary>
    private bool deleteOutOfSight = true;
    private bool master;
    private bool strictHoles;

    private float fadingSpeed;
    private int tilesToMoveFading;
    private float tilesFadingSpeed;

    private Direction moveDir;
    /// <summary>
    /// Both speeds start equal; GetMoving scales by moveSpeed while GetMovingSpeed returns
    /// moveMaxSpeed.
    /// </summary>
    private float moveMaxSpeed;
    private float moveSpeed;

    private float accPerUnit;

    private int pool;
    private NewTileRules newTileRules;
    private Palette palette;
    private int iMat;
    private float chainSpeed;
    private int iBorder;

    private int puzzleMaxSplits;
    private int puzzleMinSplits;

    private bool useProgress;
    private int colorsWndSize;
    private float colorsWndStartChange;
    private float colorsWndEndChange;

    private BoardAreaFill fillType;

    private GaugeScheme gauge;
    private float tileRotation;

    /// <summary>
    /// -1 means no target area; AddUnitsToAnotherArea refuses negative indices, so only a valid
    /// index replaces it.
    /// </summary>
    private int iAreaToAddUnits = -1;
    private int iPlayer = 0;

    private float difChangeValue;
    private int iAreaDifChange = -1;

    /// <summary>
    /// Both masks stay null until AddPaletteMask builds them, and GetPaletteMask then returns that
    /// null.
    /// </summary>
    private List<int> holesPaletteMask;
    private List<int> partsPaletteMask;
    /// <summary>
    /// Starts empty, so GetRandomCover returns -1 until covers are added.
    /// </summary>
    private List<int> coverSprites = new List<int>();

    /// <summary>
    /// Puzzle areas get no movement direction and an all-false shift mask, so GetRandomShift
    /// returns CardinalDir.None for them; the split bounds default to 0.
    /// </summary>
    public BoardAreaScheme(Palette _palette, int _iMat, int _iBorder, Vector2 _start, int xSize, int ySize, bool _needToWin, int _pool, float _chainSpeed, int minSplits = 0, int maxSplits = 0)
    {
        areaType = BoardAreaType.Puzzle;
        palette = _palette;
        iMat = _iMat;
        iBorder = _iBorder;
        fillType = BoardAreaFill.Puzzle;

        pool = _pool;
        chainSpeed = _chainSpeed;
        puzzleMaxSplits = maxSplits;
        puzzleMinSplits = minSplits;

        newTileRules = null;
        refillLimit = -1;
        deleteOutOfSight = true;
        master = false;
        useProgress = false;
        strictHoles = false;

        moveDir = new Direction(CardinalDir.None);
        shiftsMask = new CardinalDirMask(false, false, false, false);
        accPerUnit = 0f;
        tilesFadingSpeed = 0f;

        Create(_start, xSize, ySize, _needToWin);
    }

    /// <summary>
    /// Static area: a null shift mask becomes all four directions.
    /// </summary>
    public BoardAreaScheme(Palette _palette, int _iMat, int _iBorder, Vector2 _start, int xSize, int ySize, bool _needToWin, int _pool, BoardAreaFill _fillType,
        float _chainSpeed, CardinalDirMask _shiftsMask = null)
    {
        areaType = BoardAreaType.Static;
        palette = _palette;
        iMat = _iMat;
        iBorder = _iBorder;
        newTileRules = null;

        pool = _pool;
        chainSpeed = _chainSpeed;
        puzzleMaxSplits = 0;
        puzzleMinSplits = 0;

        refillLimit = -1;
        deleteOutOfSight = true;
        fillType = _fillType;
        master = false;
        useProgress = false;
        strictHoles = false;

        moveDir = new Direction(CardinalDir.None);
        accPerUnit = 0f;
        shiftsMask = new CardinalDirMask(_shiftsMask ?? new CardinalDirMask(true, true, true, true));
        // An all-false mask would leave GetRandomShift with nothing to choose, so North is
        // switched on instead.
        if (shiftsMask.AreAllFalse())
        {
            Debug.LogError("Number of possible shifts less than 1. Increased to 1 to fix.");
            shiftsMask.SetValue(CardinalDir.North, true);
        }
        tilesFadingSpeed = 0f;

        Create(_start, xSize, ySize, _needToWin);
    }

    /// <summary>
    /// Moving area: its only permitted shift is its own travel direction, and it always fills
    /// normally.
    /// </summary>
    public BoardAreaScheme(Palette _palette, int _iMat, int _iBorder, Vector2 _start, int xSize, int ySize, bool _needToWin, int _pool,
    float _chainSpeed, CardinalDir dir, float speed)
    {
        areaType = BoardAreaType.Moving;
        palette = _palette;
        iMat = _iMat;
        iBorder = _iBorder;
        newTileRules = null;

        pool = _pool;
        chainSpeed = _chainSpeed;
        puzzleMaxSplits = 0;
        puzzleMinSplits = 0;

        deleteOutOfSight = true;
        master = false;
        useProgress = false;
        strictHoles = false;

        fillType = BoardAreaFill.Normal;
        refillLimit = -1;

        // A moving area needs a real direction for GetMoving and the shift mask, so None falls
        // back to West.
        if (dir == CardinalDir.None)
        {
            Debug.LogError("No movement direction for moving area. Changed to west.");
            dir = CardinalDir.West;
        }

        moveDir = new Direction(dir);
        moveMaxSpeed = speed;
        moveSpeed = moveMaxSpeed;
        accPerUnit = 0f;
        shiftsMask = new CardinalDirMask();
        shiftsMask.SetValue(dir, true);
        tilesFadingSpeed = 0f;

        Create(_start, xSize, ySize, _needToWin);
    }

    /// <summary>
    /// Spring area: keeps tiles that leave sight (deleteOutOfSight false), takes a refill limit,
    /// and its speed defaults to 0.
    /// </summary>
    public BoardAreaScheme(Palette _palette, int _iMat, int _iBorder, Vector2 _start, int xSize, int ySize, bool _needToWin, int _pool, BoardAreaFill _fillType,
        float _chainSpeed, int _refillLimit, CardinalDir dir, float speed = 0f)
    {
        areaType = BoardAreaType.Spring;
        palette = _palette;
        iMat = _iMat;
        iBorder = _iBorder;
        newTileRules = null;

        pool = _pool;
        chainSpeed = _chainSpeed;
        puzzleMaxSplits = 0;
        puzzleMinSplits = 0;

        deleteOutOfSight = false;
        master = false;
        useProgress = false;
        strictHoles = false;

        fillType = _fillType;
        refillLimit = _refillLimit;

        if (dir == CardinalDir.None)
        {
            Debug.LogError("No movement direction for spring area. Changed to west.");
            dir = CardinalDir.West;
        }

        moveDir = new Direction(dir);
        moveMaxSpeed = speed;
        moveSpeed = moveMaxSpeed;
        accPerUnit = 0f;
        shiftsMask = new CardinalDirMask();
        shiftsMask.SetValue(dir, true);
        tilesFadingSpeed = 0f;

        Create(_start, xSize, ySize, _needToWin);
    }

    //For fading areas:

    public BoardAreaScheme(Palette _palette, int _iMat, int _iBorder, Vector2 _start, int xSize, int ySize, bool _needToWin, int _pool, BoardAreaFill _fillType,
        float _chainSpeed, CardinalDirMask _shiftsMask, float _fadingSpeed, int _tilesToMove)
    {
        areaType = BoardAreaType.Fading;
        palette = _palette;
        iMat = _iMat;
        iBorder = _iBorder;
        newTileRules = null;

        pool = _pool;
        chainSpeed = _chainSpeed;
        puzzleMaxSplits = 0;
        puzzleMinSplits = 0;

        refillLimit = -1;
        deleteOutOfSight = true;
        fillType = _fillType;
        master = false;
        useProgress = false;
        strictHoles = false;

        fadingSpeed = _fadingSpeed;
        tilesToMoveFading = _tilesToMove;

        moveDir = new Direction(CardinalDir.None);
        accPerUnit = 0f;
        shiftsMask = new CardinalDirMask(_shiftsMask);
        if (shiftsMask.AreAllFalse())
        {
            Debug.LogError("Number of possible shifts less than 1. Increased to 1 to fix.");
            shiftsMask.SetValue(CardinalDir.North, true);
        }
        tilesFadingSpeed = 0f;

        Create(_start, xSize, ySize, _needToWin);
    }

    /// <summary>
    /// Runs last in every constructor and sets the geometry, the win flag, and a cleared gauge.
    /// </summary>
    private void Create(Vector2 _start, int xSize, int ySize, bool _needToWin)
    {
        start = _start;
        size = new BoardCoords(xSize, ySize);
        needToWin = _needToWin;
        gauge = null;

        // Sizes below 1 are clamped rather than rejected, e.g. xSize 0 becomes 1, which makes
        // end.x equal to start.x.
        if (size.x < 1)
        {
            Debug.LogError("X size of board area less than 1. Changed to 1.");
            size.x = 1;
        }
        if (size.y < 1)
        {
            Debug.LogError("Y size of board area less than 1. Changed to 1.");
            size.y = 1;
        }

        // The end corner is the last tile's position, not one tile past it: with start (0,0), size
        // 4x3 and tileSizeScale 1, end is (3,2).
        end = new Vector2(start.x + (size.x - 1) * GameConfig.tileSizeScale, start.y + (size.y - 1) * GameConfig.tileSizeScale);
    }

    public void AddTileRotation(float newRot)
    {
        tileRotation = newRot;
    }

    public void SetPlayerIndex(int _iPlayer)
    {
        iPlayer = _iPlayer;
    }

    public int GetPlayerIndex()
    {
        return iPlayer;
    }

    public float GetTileRotation()
    {
        return tileRotation;
    }

    public void AddCoverSprites(params int[] newCovers)
    {
        foreach (int it in newCovers)
        {
            coverSprites.Add(it);
        }
    }

    /// <summary>
    /// Picks uniformly, because the int overload of Random.Range excludes its upper bound; -1 means
    /// there are no covers.
    /// </summary>
    public int GetRandomCover()
    {
        if (coverSprites.Count == 0)
        {
            return -1;
        }

        return coverSprites[UnityEngine.Random.Range(0, coverSprites.Count)];
    }

    public void AddUnitsToAnotherArea(int _iAreaToAddUnits)
    {
        if (_iAreaToAddUnits < 0)
        {
            Debug.LogError("Index of area is less than zero.");
            return;
        }

        iAreaToAddUnits = _iAreaToAddUnits;
    }

    public int GetAreaToAddUnits()
    {
        return iAreaToAddUnits;
    }

    /// <summary>
    /// Valid only for spring areas; any other kind keeps accPerUnit at 0.
    /// </summary>
    public void AddSpringAcceleratePerUnit(float springAccelerate)
    {
        if(areaType != BoardAreaType.Spring)
        {
            Debug.LogError("Wrong board area type.");
            return;
        }

        accPerUnit = springAccelerate;
    }

    public float GetAcceleratePerUnit()
    {
        return accPerUnit;
    }

    /// <summary>
    /// The three values are stored before they are checked, but a rejected call leaves useProgress
    /// false, so GetColorsProgress still returns null.
    /// </summary>
    public void AddProgressRules(int _colorsWndSize, float _colorsWndStartChange, float _colorsWndEndChange)
    {
        colorsWndSize = _colorsWndSize;
        colorsWndStartChange = _colorsWndStartChange;
        colorsWndEndChange = _colorsWndEndChange;

        // The window must be smaller than the palette: with 6 colours, sizes 1 to 5 pass and 6 is
        // rejected.
        if (colorsWndSize < 1 || colorsWndSize >= palette.Count())
        {
            Debug.LogError("Size of colors window is out of range.");
            return;
        }
        if (colorsWndStartChange < 0f || colorsWndEndChange < 0f)
        {
            Debug.LogError("Tiles window change is less than zero.");
            return;
        }

        useProgress = true;
    }

    /// <summary>
    /// Builds a new ColorsProgress on every call from the palette size and the stored window rules.
    /// </summary>
    public ColorsProgress GetColorsProgress()
    {
        if (useProgress == true)
        {
            ColorsProgress progress = new ColorsProgress(palette.Count(), colorsWndSize, colorsWndStartChange, colorsWndEndChange);
            return progress;
        }
        return null;
    }

    /// <summary>
    /// A negative speed is rejected and the previous value stays; it starts at 0 from the
    /// constructors.
    /// </summary>
    public void AddTilesFading(float speed)
    {
        if (speed < 0f)
        {
            Debug.LogError("Tiles fading speed is less than zero.");
            return;
        }

        tilesFadingSpeed = speed;
    }

    public float GetTilesFadingSpeed()
    {
        return tilesFadingSpeed;
    }

    /// <summary>
    /// Builds the holes mask or the parts mask from palette colour indices, each of which must be
    /// in 0..palette.Count()-1.
    /// </summary>
    public void AddPaletteMask(bool forHoles, params int[] mask)
    {
        if (mask.Length < 1)
        {
            Debug.LogError("Trying to add an empty palette mask.");
            return;
        }

        if (forHoles == true)
        {
            // A second mask for the same purpose is logged but still replaces the first one.
            if (holesPaletteMask != null)
            {
                Debug.LogError("Double palette mask.");
            }
            holesPaletteMask = new List<int>();
            foreach (int it in mask)
            {
                // An out-of-range index stops the loop; the indices copied before it remain in the
                // new list.
                if (it < 0 || it >= palette.Count())
                {
                    Debug.LogError("Index of color in mask is out of range.");
                    return;
                }
                holesPaletteMask.Add(it);
            }
        }
        else
        {
            if (partsPaletteMask != null)
            {
                Debug.LogError("Double palette mask.");
            }
            partsPaletteMask = new List<int>();
            foreach (int it in mask)
            {
                if (it < 0 || it >= palette.Count())
                {
                    Debug.LogError("Index of color in mask is out of range.");
                    return;
                }
                partsPaletteMask.Add(it);
            }
        }
    }

    public List<int> GetPaletteMask(bool forHoles)
    {
        if (forHoles == true)
        {
            return holesPaletteMask;
        }
        return partsPaletteMask;
    }

    /// <summary>
    /// Only the first non-null rules object is kept; later calls are refused.
    /// </summary>
    public void AddNewTileRules(NewTileRules rules)
    {
        if (rules == null)
        {
            Debug.LogError("Empty rules for adding a new tile.");
            return;
        }

        if (newTileRules != null)
        {
            Debug.LogError("Double rules for adding a new tile.");
            return;
        }

        newTileRules = rules;
    }

    public void SetMaster(bool _master)
    {
        master = _master;
    }

    public bool IsMaster()
    {
        return master;
    }

    public void SetStrictHoles(bool _strictHoles)
    {
        strictHoles = _strictHoles;
    }

    public bool IsStrictHoles()
    {
        return strictHoles;
    }

    public int GetTilesToMoveFading()
    {
        return tilesToMoveFading;
    }

    public float GetFadingSpeed()
    {
        return fadingSpeed;
    }

    public Palette GetPalette()
    {
        return palette;
    }

    public int GetMatIndex()
    {
        return iMat;
    }

    public int GetBorderIndex()
    {
        return iBorder;
    }

    public BoardAreaFill GetFillType()
    {
        return fillType;
    }

    public int GetPool()
    {
        return pool;
    }

    public float GetChainSpeed()
    {
        return chainSpeed;
    }

    public NewTileRules GetNewTileRules()
    {
        return newTileRules;
    }

    public BoardAreaType GetAreaType()
    {
        return areaType;
    }

    public int GetRefillLimit()
    {
        return refillLimit;
    }

    public bool IsNeedToWin()
    {
        return needToWin;
    }

    public int GetMinSplits()
    {
        return puzzleMinSplits;
    }

    public int GetMaxSplits()
    {
        return puzzleMaxSplits;
    }

    /// <summary>
    /// Only one gauge is kept, and it needs a side of the area: a gauge on the west or east side
    /// needs at least 2 tiles of height, and one on the north or south side needs at least 2 tiles
    /// of width.
    /// </summary>
    public void AddGauge(GaugeScheme _gauge)
    {
        if(gauge != null)
        {
            Debug.LogError("Trying to add a double gauge to a board area.");
            return;
        }
        if (_gauge.dir == CardinalDir.None)
        {
            Debug.LogError("Trying to add a gauge without defined position.");
            return;
        }
        if(_gauge.dir == CardinalDir.West || _gauge.dir == CardinalDir.East)
        {
            if(size.y < 2)
            {
                Debug.LogError("Not enough vertical space for a gauge.");
                return;
            }
        }
        if (_gauge.dir == CardinalDir.North || _gauge.dir == CardinalDir.South)
        {
            if (size.x < 2)
            {
                Debug.LogError("Not enough horizontal space for a gauge.");
                return;
            }
        }
        gauge = _gauge;
    }

    public GaugeScheme GetGaugeScheme()
    {
        return gauge;
    }

    public bool DeleteOutOfSight()
    {
        return deleteOutOfSight;
    }

    /// <summary>
    /// Velocity is the direction vector from Direction.ToVector2 multiplied by moveSpeed on both
    /// axes; for puzzle, static and fading areas it is scaled by 0, because their speed is never
    /// assigned.
    /// </summary>
    public Vector2 GetMoving()
    {
        Vector2 res = moveDir.ToVector2();
        res.x *= moveSpeed;
        res.y *= moveSpeed;

        return res;
    }

    public Direction GetMovingDir()
    {
        return moveDir;
    }

    public float GetMovingSpeed()
    {
        return moveMaxSpeed;
    }

    /// <summary>
    /// Returns true when either corner of the given rectangle lies inside this area, or either
    /// corner of this area lies inside the given one, with bounds inclusive; only corners are
    /// tested.
    /// </summary>
    public bool CheckAreasOverlap(Vector2 areaStart, Vector2 areaEnd)
    {
        if (areaStart.x >= start.x && areaStart.x <= end.x &&
            areaStart.y >= start.y && areaStart.y <= end.y)
        {
            return true;
        }
        if (areaEnd.x >= start.x && areaEnd.x <= end.x &&
            areaEnd.y >= start.y && areaEnd.y <= end.y)
        {
            return true;
        }

        if (start.x >= areaStart.x && start.x <= areaEnd.x &&
            start.y >= areaStart.y && start.y <= areaEnd.y)
        {
            return true;
        }
        if (end.x >= areaStart.x && end.x <= areaEnd.x &&
            end.y >= areaStart.y && end.y <= areaEnd.y)
        {
            return true;
        }

        return false;
    }

    public Vector2 GetStart()
    {
        return start;
    }

    public Vector2 GetEnd()
    {
        return end;
    }

    /// <summary>
    /// Midpoint of the two corners, e.g. start (0,0) and end (3,2) give (1.5,1).
    /// </summary>
    public Vector2 GetCenter()
    {
        return start + (end - start) / 2f;
    }

    public BoardCoords GetSize()
    {
        return new BoardCoords(size);
    }

    /// <summary>
    /// Tests for a tile position within the corner bounds, widened by GameConfig.epsilon to absorb
    /// float drift.
    /// </summary>
    public bool IsTileInside(Vector2 coords)
    {
        if (coords.x >= start.x - GameConfig.epsilon && coords.x <= end.x + GameConfig.epsilon &&
            coords.y >= start.y - GameConfig.epsilon && coords.y <= end.y + GameConfig.epsilon)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Widens the bounds by a full tile on every side, so with tileSizeScale 1 and start.x 0 a tile
    /// at x -1 still counts as visible.
    /// </summary>
    public bool IsTileVisible(Vector2 coords)
    {
        if (coords.x >= start.x - GameConfig.tileSizeScale && coords.x <= end.x + GameConfig.tileSizeScale &&
            coords.y >= start.y - GameConfig.tileSizeScale && coords.y <= end.y + GameConfig.tileSizeScale)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Collects the allowed directions not set in excludeMask, in the order North, East, South,
    /// West, then picks one uniformly; with none left it returns CardinalDir.None.
    /// </summary>
    public CardinalDir GetRandomShift(CardinalDirMask excludeMask)
    {
        List<CardinalDir> directions = new List<CardinalDir>();
        if (shiftsMask.GetValue(CardinalDir.North) == true && excludeMask.GetValue(CardinalDir.North) == false)
        {
            directions.Add(CardinalDir.North);
        }

        if (shiftsMask.GetValue(CardinalDir.East) == true && excludeMask.GetValue(CardinalDir.East) == false)
        {
            directions.Add(CardinalDir.East);
        }

        if (shiftsMask.GetValue(CardinalDir.South) == true && excludeMask.GetValue(CardinalDir.South) == false)
        {
            directions.Add(CardinalDir.South);
        }

        if (shiftsMask.GetValue(CardinalDir.West) == true && excludeMask.GetValue(CardinalDir.West) == false)
        {
            directions.Add(CardinalDir.West);
        }

        if (directions.Count == 0)
        {
            return CardinalDir.None;
        }

        int randomInd = UnityEngine.Random.Range(0, directions.Count);
        return directions[randomInd];
    }
}
