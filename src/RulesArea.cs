/*
 * Provides the data used to generate puzzle tiles: table areas with sprites, coordinates and
 * conflict tags, pools that group area indexes, templates for tile shapes, and counters of holes
 * and parts. TileBlueprint and TileArea describe a generated tile, which is either a hole removed
 * from the board or a part added to it. PoolStats keeps one HolesPartsStats per pool index, both
 * shared and per RulesArea, and GetRandomIsHole reads these counters to keep holes and parts
 * balanced. RulesAreaPool can narrow its index list to a window that slides with a units count, so
 * the areas offered change as units grow. GameRules is the abstract base that concrete rule sets
 * build on.
 */
using System.Collections.Generic;
using UnityEngine;

// One area of the table. Includes possible area types to place on it.
public class TileArea {
    public int area;
    public int sprite;
    public Vector2 coords;

    public TileArea(int _area, int _sprite, Vector2 _coords) {
        area = _area;
        sprite = _sprite;
        coords = _coords;
    }

    /// <summary>
    /// Copies the three fields; Vector2 is a struct, so coords is copied by value.
    /// </summary>
    public TileArea(TileArea anotherArea) {
        area = anotherArea.area;
        sprite = anotherArea.sprite;
        coords = anotherArea.coords;
    }
}

// A tile is composed of an area and area types.
public class TileBlueprint {
    public List<TileArea> areas; // Tile areas.
    public bool isHole; // Inverstion for tile. True means to remove this tile from the board, false - to add it.

    public TileBlueprint() {
        areas = new List<TileArea>();
    }

    /// <summary>
    /// Copies a tile into a new list of new TileArea objects, so changing the copy leaves the
    /// source intact. Setting invertHole flips isHole, which turns a hole into a part or a part
    /// into a hole.
    /// </summary>
    public TileBlueprint(TileBlueprint tile, bool invertHole) {
        areas = new List<TileArea>();
        isHole = invertHole ? !tile.isHole : tile.isHole;
        foreach (TileArea area in tile.areas) {
            TileArea newArea = new TileArea(area);
            areas.Add(newArea);
        }
    }
}

// Statistic for one pool area.
public class HolesPartsStats {
    private int nHoles;
    private int nParts;

    public HolesPartsStats() {
        nHoles = 0;
        nParts = 0;
    }

    public void incHolesParts(bool isHole) {
        if (isHole) {
            nHoles += 1;
        } else {
            nParts += 1;
        }
    }

    /// <summary>
    /// A counter can go below zero; the error is logged, but the negative value is kept.
    /// </summary>
    public void decHolesParts(bool isHole) {
        if (isHole) {
            nHoles -= 1;
            if (nHoles < 0) {
                Debug.LogError("Number of holes in stats less than zero.");
            }
        } else {
            nParts -= 1;
            if (nParts < 0) {
                Debug.LogError("Number of parts in stats less than zero.");
            }
        }
    }

    // Is number of holes less than number of parts?
    public bool IsHoleRarer() {
        // Also true when the counts are equal, so it is true whenever holes do not outnumber
        // parts.
        return nHoles <= nParts;
    }

    public bool IsEven() {
        return nHoles == nParts;
    }

    public int GetHoles() {
        return nHoles;
    }

    public int GetParts() {
        return nParts;
    }
}

// List of statistics for pools.
public class PoolStats {
    /// <summary>
    /// Keyed by pool index; a pool must be registered with AddPool before its counters are used.
    /// </summary>
    private Dictionary<int, HolesPartsStats> stats;

    public PoolStats() {
        stats = new Dictionary<int, HolesPartsStats>();
    }

    // Check pool with index exists or not.
    private bool HasPool(int iPool) {
        if (!stats.ContainsKey(iPool)) {
            Debug.LogError("Pool " + iPool + " is not found in rules area.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Removes every pool, not just the counts, so pools must be registered again before any
    /// counting.
    /// </summary>
    public void Reset() {
        stats.Clear();
    }

    /// <summary>
    /// Registering a pool that already exists does nothing, so its counts are kept.
    /// </summary>
    public void AddPool(int index) {
        if (stats.ContainsKey(index)) return;

        HolesPartsStats newStats = new HolesPartsStats();
        stats.Add(index, newStats);
    }

    public void IncPoolStats(int iPool, bool isHole) {
        if (HasPool(iPool)) {
            stats[iPool].incHolesParts(isHole);
        }
    }

    public void DecPoolStats(int iPool, bool isHole) {
        if (HasPool(iPool)) {
            stats[iPool].decHolesParts(isHole);
        }
    }

    public int GetHoles(int iPool) {
        if (HasPool(iPool)) {
            return stats[iPool].GetHoles();
        }
        return 0;
    }

    public int GetParts(int iPool) {
        if (HasPool(iPool)) {
            return stats[iPool].GetParts();
        }
        return 0;
    }

    public bool IsEven(int iPool) {
        if (HasPool(iPool)) {
            return stats[iPool].IsEven();
        }
        return false;
    }

    public bool IsHolesRarer(int iPool) {
        if (HasPool(iPool)) {
            return stats[iPool].IsHoleRarer();
        }
        return false;
    }
}

// Area with rules on the table: coordinates and conflicts. Raw holes or parts can be placed on this area.
public class RulesArea {
    private Vector2 coords;
    private List<int> conflicts; // Indexes of areas that can't have the same sprites with this area.
    private int iSprite;
    public PoolStats stats;

    public RulesArea(int _iSprite, Vector2 _coords) {
        conflicts = new List<int>();
        stats = new PoolStats();
        iSprite = _iSprite;
        coords = _coords;
        stats.Reset();
    }

    public void AddConflict(int index) {
        foreach (int conflict in conflicts) {
            if (conflict == index) {
                Debug.LogError("Rules area has already an index of conflict " + index);
                return;
            }
        }
        conflicts.Add(index);
    }

    public bool HasConflict(int index) {
        return conflicts.Contains(index);
    }

    /// <summary>
    /// True when any conflict tag of this area is also in the other area's list; an area with no
    /// tags never conflicts.
    /// </summary>
    public bool HasConflictWithArea(RulesArea area) {
        foreach (int conflict in conflicts) {
            if (area.HasConflict(conflict)) {
                return true;
            }
        }
        return false;
    }

    public int GetSpriteIndex() {
        return iSprite;
    }

    public Vector2 GetCoords() {
        return coords;
    }

    public int CountConflicts() {
        return conflicts.Count;
    }

    /// <summary>
    /// An out-of-range index logs an error and returns 0.
    /// </summary>
    public int GetConflict(int iCon) {
        if (iCon < 0 || iCon > conflicts.Count - 1) {
            Debug.LogError("Conflict index " + iCon + " is out of range (0 - " + conflicts.Count + ")");
            return 0;
        }
        return conflicts[iCon];
    }
}

// Default form of a tile: list of areas that this tile can occupy.
public class TileTemplate {
    public List<int> areas;
    public int type; // Type of tile template.
    public int nRandomAreas; // Number of areas -1 = random not by template. Only for random tiles.
    private int nUsed; // Number of usages for pants and holes: -1 = as many as needed, > 0 = limited, 0 = no more usages.

    /// <summary>
    /// A non-empty array gives a fixed template (type 1) and skips duplicate areas. An empty array
    /// gives a random template (type 0) with one random area.
    /// </summary>
    public TileTemplate(int[] areasTemplate) {
        areas = new List<int>();
        ResetUsed();
        type = 1;
        if (areasTemplate.Length < 1) {
            Debug.Log("Empty template of areas.");
            type = 0;
            nRandomAreas = 1;
            return;
        }
        foreach (int area in areasTemplate) {
            AddArea(area);
        }
    }

    /// <summary>
    /// Builds a random template; counts below 1 are raised to 1.
    /// </summary>
    public TileTemplate(int _nRandomAreas) {
        areas = new List<int>();
        ResetUsed();
        type = 0;
        nRandomAreas = _nRandomAreas;
        if (nRandomAreas < 1) {
            Debug.LogError("Number of random areas is less than 1.");
            nRandomAreas = 1;
        }
    }

    public void AddArea(int newArea) {
        if (areas.Contains(newArea)) {
            Debug.LogError("Area " + newArea + " is already exists in default tile.");
            return;
        }
        areas.Add(newArea);
    }

    public void IncUsed() {
        nUsed++;
    }

    public void ResetUsed() {
        nUsed = 0;
    }

    public int GetUsed() {
        return nUsed;
    }
}

// Pool of areas for one table area: indexes of possible areas and the window to use progressive generation of tiles.
public class RulesAreaPool {
    /// <summary>
    /// Area indexes in insertion order, without duplicates; the window selects a contiguous run of
    /// this order.
    /// </summary>
    private List<int> areaIndexes;
    /// <summary>
    /// 0 means there is no window, so all indexes are offered.
    /// </summary>
    private int wndStartSize;
    private float wndStartChange;
    private float wndEndChange;
    // Temporary variables.
    private int wndStart;
    private int wndEnd;
    private int wndSize;

    public RulesAreaPool() {
        areaIndexes = new List<int>();
        wndStartSize = 0;
        wndStartChange = 0;
        wndEndChange = 0;
    }

    public void AddWindow(int size, float startChange, float endChange) {
        wndStartSize = size;
        wndStartChange = startChange;
        wndEndChange = endChange;
    }

    /// <summary>
    /// The start moves by units × wndStartChange, and the end moves by units × wndEndChange past
    /// wndStartSize - 1. Both are clamped to the last index, and the start is kept from passing the
    /// end. With 10 indexes, size 3 and changes 0.5 and 1, units 4 gives start 2, end 6 and size 5;
    /// units 20 gives start 9, end 9 and size 1.
    /// </summary>
    private void RefreshWindow(int units) {
        wndStart = (int)(units * wndStartChange);
        if (wndStart > areaIndexes.Count - 1) {
            wndStart = areaIndexes.Count - 1;
        }
        wndEnd = wndStartSize - 1 + (int)(units * wndEndChange);
        if (wndEnd > areaIndexes.Count - 1) {
            wndEnd = areaIndexes.Count - 1;
        }
        if (wndStart > wndEnd) {
            wndStart = wndEnd;
        }
        wndSize = wndEnd - wndStart + 1;
    }

    public void Add(int newIndex) {
        if (areaIndexes.Contains(newIndex)) return;

        areaIndexes.Add(newIndex);
    }

    public bool ContainsAreaIndex(int areaIndex) {
        return areaIndexes.Contains(areaIndex);
    }

    /// <summary>
    /// Without a window, index addresses the whole list. With a window, index is relative to the
    /// window start, so 0 returns the first index inside the window.
    /// </summary>
    public int GetAreaIndex(int index, int units) {
        if (wndStartSize == 0) {
            if (index < 0 || index >= areaIndexes.Count) {
                Debug.LogError("Index of area is out of range.");
                return 0;
            }
            return areaIndexes[index];
        }
        else {
            RefreshWindow(units);
            if (index < 0 || index >= wndSize) {
                Debug.LogError("Index of area is out of window range.");
                return 0;
            }
            return areaIndexes[wndStart + index];
        }
    }

    /// <summary>
    /// Picks uniformly within the list or the window. Integer Random.Range excludes its maximum, so
    /// wndEnd + 1 is used to include the window end. Returns -1 for an empty pool.
    /// </summary>
    public int GetRandomAreaIndex(int units) {
        if (areaIndexes.Count < 1) {
            Debug.LogError("Pool if indexes is empty.");
            return -1;
        }

        if (wndStartSize == 0) {
            return areaIndexes[Random.Range(0, areaIndexes.Count)];
        } else {
            RefreshWindow(units);
            return areaIndexes[Random.Range(wndStart, wndEnd + 1)];
        }
    }

    /// <summary>
    /// Returns how many indexes are offered for this units value.
    /// </summary>
    public int Count(int units) {
        if (wndStartSize == 0) {
            return areaIndexes.Count;
        } else {
            RefreshWindow(units);
            return wndSize;
        }
    }

    /// <summary>
    /// Appends to the given list in pool order without clearing it first.
    /// </summary>
    public void CopyList(ref List<int> newList, int units) {
        if (newList == null) {
            Debug.LogError("Null pointer to a list.");
            return;
        }

        if (wndStartSize == 0) {
            foreach (int index in areaIndexes) {
                newList.Add(index);
            }
        } else {
            RefreshWindow(units);
            for (int iArea = wndStart; iArea <= wndEnd; iArea++) {
                newList.Add(areaIndexes[iArea]);
            }
        }
    }
}

// Rules for one game level: list of available areas and pools with indexes, templates for tiles.
public abstract class GameRules {
    public PoolStats stats; // Statistic for environment.
    protected int countTilesOrParts; // Count tiles: 0 = balanced random, 1 = match statistics
    protected GameRulesType rulesType;
    protected List<RulesArea> areas;
    protected List<RulesAreaPool> pools;
    protected RulesAreaPool tempPool; // Temporary pool for functions of generating tiles and parts.

    protected List<TileTemplate> holeTemplates; // Default form of hoels on the board.
    protected List<TileTemplate> partTemplates; // Default form of raw pieces on the board.

    public int Count() {
        return areas.Count;
    }

    public GameRulesType GetRulesType() {
        return rulesType;
    }

    /// <summary>
    /// Adds a pool and attaches a window to it. The pool count is compared because AddAreaPool can
    /// reject the indexes, and in that case the window must not be attached to the previous pool.
    /// </summary>
    public void AddAreaPoolWithWindow(int[] indexes, int wndSize, float wndStartChange, float wndEndChange) {
        int poolsSizeBefore = pools.Count;

        AddAreaPool(indexes);

        if (poolsSizeBefore < pools.Count) {
            pools[pools.Count - 1].AddWindow(wndSize, wndStartChange, wndEndChange);
        }
    }

    /// <summary>
    /// Any index outside the areas list aborts the whole pool, and nothing is added. Duplicate
    /// indexes collapse into one entry.
    /// </summary>
    public void AddAreaPool(int[] indexes) {
        if (indexes.Length == 0) {
            Debug.LogError("Trying to add an empty areas pool.");
            return;
        }

        RulesAreaPool pool = new RulesAreaPool();
        foreach (int index in indexes) {
            if (index < 0 || index >= areas.Count) {
                Debug.LogError("Index " + index + " of area for a pool is out of range 0 - " + areas.Count);
                return;
            }
            pool.Add(index);
        }

        if (pool.Count(0) > 0) {
            pools.Add(pool);
        }
    }

    public void AddPartTemplate(TileTemplate newTemplate) {
        partTemplates.Add(newTemplate);
    }

    public void AddHoleTemplate(TileTemplate newTemplate) {
        holeTemplates.Add(newTemplate);
    }

    // Reset number of usages of tile templates.
    public void Reset() {
        foreach (TileTemplate holeTemplate in holeTemplates) {
            holeTemplate.ResetUsed();
        }
        foreach (TileTemplate partTemplate in partTemplates) {
            partTemplate.ResetUsed();
        }
        foreach (RulesArea area in areas) {
            area.stats.Reset();
        }
        stats.Reset();
    }

    /// <summary>
    /// Registers the pool index in every area's statistics and in the shared statistics; pools
    /// already present keep their counts.
    /// </summary>
    public void AddPool(int index) {
        foreach (RulesArea area in areas) {
            area.stats.AddPool(index);
        }
        stats.AddPool(index);
    }

    // Default tile is a list of areas that the tile can use and type of tile: default (can be placed on table without any extra conditions),
    // random (can be placed on the table if there aren't any sprouts in opposite parts), any template is available (number of neighbor areas is -1).
    public abstract System.Collections.Generic.List<int> GetAllSpriteIndexes(int iPool);
    public abstract void IncAreaStats(int iArea, int iPool, bool isHole);
    public abstract void DecAreaStats(int iArea, int iPool, bool isHole);
    public abstract void FillPuzzleList(ref List<TileBlueprint> tiles, int iAreasPool, int nTiles, int iTablePool,
        NewTileRules newTileRules, int defMinSplits, int defMaxSplits, int units);
    public abstract void FillOneToManyList(ref List<TileBlueprint> tiles, int iAreasPool, int nTiles, int iTablePool, NewTileRules newTileRules);
    public abstract bool GetRandomTile(ref List<TileArea> tile, int iAreasPool, int forceHolePart, int iTablePool, 
        NewTileRules newTileRules, int units);

    // Two areas are not compatible with each other: one of them has a conflict with another.
    public bool HasConflictWithArea(int iArea1, int iArea2) {
        if (iArea1 < 0 || iArea1 >= areas.Count) {
            Debug.LogError("Rule area index " + iArea1 + " is out of range (0 - " + (areas.Count - 1) + ")");
            return true;
        }
        if (iArea2 < 0 || iArea2 >= areas.Count) {
            Debug.LogError("Rule area index " + iArea2 + " is out of range (0 - " + (areas.Count - 1) + ")");
            return true;
        }
        int nConflicts = areas[iArea2].CountConflicts();
        for (int iCon = 0; iCon < nConflicts; iCon++) {
            if (areas[iArea1].HasConflict(areas[iArea2].GetConflict(iCon))) {
                return true;
            }
        }
        return false;
    }

    // Is new tile a hole or a raw part regarding current rules and statistics?
    protected bool GetRandomIsHole(int forceHolePart, int iTablePool, NewTileRules newTileRules) {
        bool isHole;

        if (forceHolePart == 0) {
            if (newTileRules != null && newTileRules.holesPartsRule != HolesPartsRule.Both) {
                isHole = newTileRules.holesPartsRule == HolesPartsRule.OnlyHoles;
            } else {
                switch (countTilesOrParts) {
                    case 1: {
                        if (stats.IsEven(iTablePool)) {
                            isHole = (Random.Range(0, 2) == 0);
                        } else {
                            // The counts are not even here, so this is true only when there are
                            // fewer holes than parts.
                            isHole = stats.IsHolesRarer(iTablePool);
                        }
                        break;
                    }

                    case 2: {
                        int holes = 0;
                        int parts = 0;

                        foreach (RulesArea area in areas) {
                            holes += area.stats.GetHoles(iTablePool);
                            parts += area.stats.GetParts(iTablePool);
                        }

                        if (holes == parts) {
                            isHole = (Random.Range(0, 2) == 0);
                        } else {
                            isHole = (holes < parts);
                        }
                        break;
                    }

                    default: {
                        isHole = (Random.Range(0, 2) == 0);
                        break;
                    }
                }
            }
        } else {
            isHole = forceHolePart < 0;
        }
        return isHole;
    }
}
