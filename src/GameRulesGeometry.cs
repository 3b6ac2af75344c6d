/*
 * Builds puzzle tiles out of indexed geometric areas. GetRandomTile asks the base class for a hole
 * or part decision. It then either takes a template's fixed set of areas or adds random areas, up
 * to the template's count or a default count. When a NewTileRules behavior other than Random is
 * set, the per-area hole and part counts steer those choices. FillPuzzleList calls it for each
 * hole and then cuts that hole's areas into one or more parts, so the parts of a group together
 * hold exactly the hole's areas; FillOneToManyList reuses this for one pair and then adds extra
 * holes. Areas, pools and templates are inherited lists that are read by index, so they must be
 * filled before any tile is requested.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Side of this class is selecting a random tile.
/// The second one is convert a list of tile's blueprints into a list of game tiles.
/// </summary>
public class GameRulesGeometry : GameRules
{
    /// <summary>
    /// When true, a tile built from random areas gets one area instead of three. A template of type
    /// 0 can override this count.
    /// </summary>
    bool fullAreas; // If fullAreas is true, all tiles consist of full areas

    #region Simple methods

    public GameRulesGeometry(bool _fullAreas, int _countTilesOrParts)
    {
        // All inherited lists start empty, so areas, pools and templates must be added before
        // GetRandomTile or FillPuzzleList is called.
        rulesType = GameRulesType.Geometry;
        fullAreas = _fullAreas;
        countTilesOrParts = _countTilesOrParts;

        areas = new List<RulesArea>();
        pools = new List<RulesAreaPool>();
        holeTemplates = new List<TileTemplate>();
        partTemplates = new List<TileTemplate>();
        stats = new PoolStats();
    }

    public int AddArea(RulesArea newArea)
    {
        areas.Add(newArea);
        // The returned index is the area's position in areas. Pools, templates and TileArea.area
        // use this same number to refer to the area.
        return areas.Count - 1;
    }

    // This method returns a list of sprites to load them
    public override List<int> GetAllSpriteIndexes(int iAreasPool)
    {
        // An iAreasPool of -1 means no pool, so every area is considered. A pool index past the
        // end of pools is logged and falls back to that same all-areas mode.
        if (iAreasPool >= 0 && iAreasPool >= pools.Count)
        {
            Debug.LogError("Index of areas pool is out of range.");
            iAreasPool = -1;
        }

        List<int> spriteIndexes = new List<int>();
        for (int i = 0; i < areas.Count; i++)
        {
            if (iAreasPool == -1 || pools[iAreasPool].ContainsAreaIndex(i))
            {
                // Several areas can share one sprite, so duplicates are skipped. The result keeps
                // the order in which sprites are first seen.
                if (!spriteIndexes.Contains(areas[i].GetSpriteIndex()))
                {
                    spriteIndexes.Add(areas[i].GetSpriteIndex());
                }
            }
        }
        return spriteIndexes;
    }

    #endregion Simple methods

    #region Statistics

    public override void IncAreaStats(int iArea, int iPool, bool isHole)
    {
        // Checks the index before forwarding to the area's own counters, which track holes and
        // parts per pool. A bad index is logged and the call changes nothing.
        if (iArea < 0 || iArea >= areas.Count) {
            Debug.LogError("Index of area is out of range.");
            return;
        }
        areas[iArea].stats.IncPoolStats(iPool, isHole);
    }

    public override void DecAreaStats(int iArea, int iPool, bool isHole)
    {
        // Mirrors IncAreaStats, with the same range check, for removing a tile's areas from the
        // counts.
        if (iArea < 0 || iArea >= areas.Count) {
            Debug.LogError("Index of area is out of range.");
            return;
        }
        areas[iArea].stats.DecPoolStats(iPool, isHole);
    }

    #endregion Statistics

    #region Puzzle list

    // This method returns a random index of an area instead of an area itself,
    // because pool may contain del flags
    int GetRandomArea(int iAreaPool, int units)
    {
        if (areas.Count < 1) {
            Debug.LogError("GetRandomArea: areas list is empty.");
            return -1;
        }
        // A pool draws from its own index list for the given units. Without a pool, every index
        // from 0 to areas.Count-1 is equally likely.
        if (iAreaPool >= 0)
        {
            if (iAreaPool >= pools.Count) {
                Debug.LogError("Index of an area pool is out of range.");
                return 0;
            }
            return pools[iAreaPool].GetRandomAreaIndex(units);
        }
        return UnityEngine.Random.Range(0, areas.Count);
    }

    public override void FillOneToManyList(ref List<TileBlueprint> tiles, int iAreasPool, int nTiles, int iTablePool, NewTileRules newTileRules)
    {
        // At least two slots are needed: one for the first hole and one for its part.
        if (nTiles < 2) {
            Debug.LogError("Too few tiles to fill one to many list.");
            return;
        }
        // Null rules and zero split limits make the split cap equal to the hole's area count. With
        // only one slot left after the hole, that cap is cut to 1. So the first two tiles are
        // always a hole and a whole copy of it as a part.
        FillPuzzleList(ref tiles, iAreasPool, 2, iTablePool, null, 0, 0, 0);
        nTiles -= 2;
        // Every remaining slot gets a further hole with no matching part, so several holes compete
        // for the one part.
        for (; nTiles > 0; nTiles--)
        {
            TileBlueprint tileBlueprint = new TileBlueprint();
            if (!GetRandomTile(ref tileBlueprint.areas, iAreasPool, -1, iTablePool, null, 0))
                Debug.LogError("Wrong hole/part decision.");
            // A part decision from GetRandomTile is only logged; the blueprint is still stored as
            // a hole.
            tileBlueprint.isHole = true;
            tiles.Add(tileBlueprint);
        }
    }

    public override void FillPuzzleList(ref List<TileBlueprint> tiles, int iAreasPool, int nTiles, int iTablePool, NewTileRules newTileRules,
            int defMinSplits, int defMaxSplits, int units)
    {
        // Hole and part must be orginized in pairs
        if ((nTiles % 2) != 0) {
            Debug.LogError("Number of random tiles is not even.");
            return;
        }
        // Each pass adds one hole and then all of its parts, reducing nTiles by 1 plus the number
        // of splits.
        while (nTiles > 0)
        {
            if (nTiles < 2) {
                Debug.LogError("Not enough space in list for random tiles.");
                return;
            }
            TileBlueprint newTileBlueprint = new TileBlueprint();
            // forceHolePart -1 leaves the choice to GetRandomIsHole. Every group must start with a
            // hole, so a part result is only logged.
            if (!GetRandomTile(ref newTileBlueprint.areas, iAreasPool, -1, iTablePool, newTileRules, units))
                Debug.LogError("Wrong hole/part decision.");
            newTileBlueprint.isHole = true;
            // A hole with no areas cannot be split, so filling stops and tiles keeps whatever was
            // added so far.
            if (newTileBlueprint.areas.Count == 0) {
                Debug.LogError("Number of areas in a random tile is equal to zero.");
                return;
            }
            tiles.Add(newTileBlueprint);
            nTiles--;

            // A one-area hole can only have a single matching part: a copy built with the
            // TileBlueprint(blueprint, true) constructor.
            if (newTileBlueprint.areas.Count == 1)
            {
                TileBlueprint newTilePartBlueprint = new TileBlueprint(newTileBlueprint, true);
                tiles.Add(newTilePartBlueprint);
                nTiles--;
                continue;
            }

            // Get random number of splits
            int maxSplits = defMaxSplits > newTileBlueprint.areas.Count || defMaxSplits == 0 ? newTileBlueprint.areas.Count : defMaxSplits;

            // Make a special case if two split tiles remain, because we can't split tiles in two,
            // because we can't merge tile 0-0-0, for example
            if ((nTiles - maxSplits) == 1)
                maxSplits--;

            // Never plan more parts than there are slots left. Example: with 3 slots left and a
            // 4-area hole, maxSplits is 4; 3-4 is not 1, so the cap becomes 3.
            if ((nTiles - maxSplits) < 0)
                maxSplits = nTiles;

            // If nTiles is even again, split tile in random way
            int splits = maxSplits;
            // The split count is random only when at least three slots would remain after the
            // largest split. Otherwise splits stays at maxSplits to use up the end of the list.
            if (((maxSplits + 2) < nTiles) && maxSplits != 1)
            {
                // When defMinSplits is unset or above the cap, the lower bound is 2 for a cap
                // above 3 and 1 otherwise. A lower bound not below the cap is reset to 1. Example:
                // maxSplits 4 and defMinSplits 0 give minSplits 2, and 1 + Random.Range(1, 4)
                // yields 2, 3 or 4, because the integer overload excludes its maximum.
                int minSplits = defMinSplits > 0 && defMinSplits <= maxSplits ? defMinSplits : (maxSplits > 3 ? 2 : 1);
                if (minSplits >= maxSplits)
                    minSplits = 1;
                splits = 1 + Random.Range(minSplits - 1, maxSplits);
            }

            nTiles -= splits;

            // With one split, the only part is a whole copy of the hole.
            if (splits == 1)
            {
                TileBlueprint newTilePartBlueprint = new TileBlueprint(newTileBlueprint, true);
                tiles.Add(newTilePartBlueprint);
                continue;
            }
                        
            // Copy the original tile's areas
            List<TileArea> areasCopy = new List<TileArea>();
            // Parts take areas from this separate list. Removing areas from it therefore leaves
            // the hole's own areas list untouched.
            foreach (TileArea tileArea in newTileBlueprint.areas)
            {
                TileArea newTileArea = new TileArea(tileArea);
                areasCopy.Add(newTileArea);
            }
                        
            // Make a list of parts
            List<TileBlueprint> newParts = new List<TileBlueprint>();
                        
            // Create new parts with at least one area for each part
            for (int i = 0; i < splits; i++)
            {
                // Each part first takes one distinct random area. splits never exceeds the hole's
                // area count, so no part is left empty.
                TileBlueprint newPart = new TileBlueprint();
                newParts.Add(newPart);
                newPart.isHole = false;
                                
                int randomIndex = Random.Range(0, areasCopy.Count);
                if (randomIndex < 0 || randomIndex >= areasCopy.Count) {
                    Debug.LogError("Wrong random index of area.");
                    return;
                }
                                
                TileArea areaForNewTile = areasCopy[randomIndex];
                newPart.areas.Add(areaForNewTile);
                areasCopy.Remove(areaForNewTile);
            }
                        
            if (newParts.Count < 1) {
                Debug.LogError("Empty list of new tiles");
                return;
            }
                        
            // Distribute the remaining areas among the parts
            for (int i = areasCopy.Count; i > 0; i--)
            {
                // Leftover areas go to random parts, so one part may get several. Together the
                // parts hold exactly the hole's areas, no more and no fewer.
                int randomIndex = Random.Range(0, newParts.Count);
                if (randomIndex < 0 || randomIndex >= newParts.Count) {
                    Debug.LogError("Wrong random index of new tile.");
                    return;
                }
                                
                newParts[randomIndex].areas.Add(areasCopy[i-1]);
            }
                        
            // Add parts to the list
            foreach (TileBlueprint newPart in newParts)
            {
                tiles.Add(newPart);
            }
            newParts.Clear();
            continue;
        }
    }    

    // This method returns hole/part flag
    public override bool GetRandomTile(ref List<TileArea> tile, int iAreasPool, int forceHolePart, int iTablePool, NewTileRules newTileRules, int units)
    {
        // If iAreasPool == -1 or 0, than areas pool is just a list of indexes
        if (iAreasPool >= 0 && iAreasPool >= pools.Count) {
            Debug.LogError("Index of areas pool is out of range.");
            iAreasPool = -1;
        }
        // The hole or part decision comes from the base class, using forceHolePart, the table pool
        // and the rules.
        bool isHole = GetRandomIsHole(forceHolePart, iTablePool, newTileRules);
        // Default number of random areas when no template sets its own count.
        int nRandomAreas = fullAreas ? 1 : 3;

        // Both template lists must be non-empty. Otherwise the error is logged and random areas
        // are added with the default count.
        if (holeTemplates.Count < 1 || partTemplates.Count < 1) {
            Debug.LogError("Empty template list.");
        }
        else {
            // Get a pointer to template
            TileTemplate template = null;
            List<TileTemplate> templateList = isHole ? holeTemplates : partTemplates;
            // Some new tiles are better to create with the templates
            if (newTileRules != null && newTileRules.poolBeh != PoolBehavior.Random) 
            {
                List<TileTemplate> prefTemplates = new List<TileTemplate>();
                // Common and rare both start from the first template. Their comparisons are
                // strict, so on equal counts the earliest template wins.
                TileTemplate commonTemplate = templateList[0];
                int commonStats = CalcTemplateStats(commonTemplate, iTablePool, isHole);
                TileTemplate rareTemplate = commonTemplate;
                int rareStats = commonStats;

                foreach (TileTemplate currTemplate in templateList)
                {
                    // BalancePool scores a template by the opposite side's counts, for example
                    // parts when a hole is drawn. The other behaviors use the same side's counts.
                    int currStats = CalcTemplateStats(currTemplate, iTablePool, 
                            newTileRules.poolBeh == PoolBehavior.BalancePool ? !isHole : isHole);
                    switch (newTileRules.poolBeh)
                    {
                        case PoolBehavior.BalancePool:
                        case PoolBehavior.UnbalancePool:
                            // Any template whose areas have a nonzero summed count becomes a
                            // candidate for a uniform random pick.
                            if (currStats > 0)
                                prefTemplates.Add(currTemplate);
                            break;
                        case PoolBehavior.AddCommon:
                            if (currStats > commonStats)
                            {
                                commonStats = currStats;
                                commonTemplate = currTemplate;
                            }
                            break;
                        case PoolBehavior.AddRare:
                            if (currStats < rareStats)
                            {
                                rareStats = currStats;
                                rareTemplate = currTemplate;
                            }
                            break;
                    }
                }

                switch (newTileRules.poolBeh)
                {
                    case PoolBehavior.BalancePool:
                    case PoolBehavior.UnbalancePool:
                        // If no template qualified, template stays null and a random one is taken
                        // below.
                        if (prefTemplates.Count > 0)
                            template = prefTemplates[Random.Range(0, prefTemplates.Count)];
                        break;
                    case PoolBehavior.AddCommon:
                        template = commonTemplate;
                        break;
                    case PoolBehavior.AddRare:
                        template = rareTemplate;
                        break;
                }
            }

            // If a special template type can't be chosen, select a random template
            if (template == null) {
                template = templateList[Random.Range(0, templateList.Count)];
            }

            // Update counter
            template.IncUsed();

            // If template contains several areas already, than select them
            if (template.type == 0) {
                // Type 0 marks a template that only sets how many random areas to add. Any other
                // type lists its own areas, which are added as they are and returned without
                // random picking.
                nRandomAreas = template.nRandomAreas;
            }
            else {
                foreach (int area in template.areas)
                {
                    TileArea tileArea = new TileArea(area, areas[area].GetSpriteIndex(), areas[area].GetCoords());
                    tile.Add(tileArea);
                }
                return isHole;
            }
        }

        AddRandomTileAreas(ref tile, isHole, iTablePool, iAreasPool, newTileRules, nRandomAreas, units);
        return isHole;
    }

    /// <summary>
    /// Adds up to nRandomAreas areas to tile, skipping any that conflict with areas already on it.
    /// A tile can therefore end up with fewer areas, or with none if no candidate is left. With
    /// rules set, a first pass scores every candidate: BalancePool collects areas with
    /// opposite-side counts above zero, UnbalancePool collects those with same-side counts above
    /// zero, and AddCommon and AddRare track the highest and lowest same-side count.
    /// </summary>
    void AddRandomTileAreas(ref List<TileArea> tile, bool isHole, int iTablePool, int iAreasPool, NewTileRules newTileRules, int nRandomAreas, int units)
    {
        List<RulesArea> prefAreas = new List<RulesArea>();
        // The first candidate seeds both the common and the rare pick, so on equal counts the
        // earliest area is kept.
        RulesArea commonArea = iAreasPool >= 0 ? areas[pools[iAreasPool].GetAreaIndex(0, units)] : areas[0];
        int commonAreaStats = isHole ? commonArea.stats.GetHoles(iTablePool) : commonArea.stats.GetParts(iTablePool);
        RulesArea rareArea = commonArea;
        int rareAreaStats = commonAreaStats;
        if (newTileRules != null && newTileRules.poolBeh != PoolBehavior.Random)
        {
            int countAreas = iAreasPool < 0 ? areas.Count : pools[iAreasPool].Count(units);
            for (int i = 0; i < countAreas; i ++) {
                RulesArea currArea = iAreasPool < 0 ? areas[i] : areas[pools[iAreasPool].GetAreaIndex(i, units)];
                int currAreStats = isHole ? currArea.stats.GetHoles(iTablePool) : currArea.stats.GetParts(iTablePool);
                int currInversedAreStats = isHole ? currArea.stats.GetParts(iTablePool) : currArea.stats.GetHoles(iTablePool);
                if ((newTileRules.poolBeh == PoolBehavior.BalancePool && currInversedAreStats > 0)
                        || (newTileRules.poolBeh == PoolBehavior.UnbalancePool && currAreStats > 0)) {
                    prefAreas.Add(currArea);
                }

                if (newTileRules.poolBeh == PoolBehavior.AddCommon && currAreStats > commonAreaStats)
                {
                    commonAreaStats = currAreStats;
                    commonArea = currArea;
                }

                if (newTileRules.poolBeh == PoolBehavior.AddRare && currAreStats < rareAreaStats)
                {
                    rareAreaStats = currAreStats;
                    rareArea = currArea;
                }
            }
        }
                
        // areasPool holds the candidate area indexes: either all areas, or the pool's list for
        // these units.
        List<int> areasPool = new List<int>();
        if (iAreasPool < 0)
        {
            for (int i = 0; i < areas.Count; i++)
            {
                areasPool.Add(i);
            }
        }
        else
        {
            if (iAreasPool >= pools.Count) {
                Debug.LogError("Index of areas pool is out of range.");
                return;
            }
            pools[iAreasPool].CopyList(ref areasPool, units);
        }

        for (int i = 0; i < nRandomAreas; i++)
        {
            // From the second area on, candidates that conflict with an area already on the tile
            // are removed from both areasPool and prefAreas. currIndex only moves forward when
            // nothing is removed, because a removal shifts the next item into the same slot.
            if (i > 0)
            {
                int currIndex = 0;

                int debug_counter = 0;
                // debug_counter caps the scan at 1000 iterations; reaching the cap is logged
                // below.
                for (; currIndex < areasPool.Count && debug_counter < 1000; debug_counter++) {
                    int newIndex = areasPool[currIndex];
                    bool newAreaHasConflict = false;
                    foreach (TileArea currTileArea in tile)
                    {
                        if (areas[newIndex].HasConflictWithArea(areas[currTileArea.area]))
                        {
                            newAreaHasConflict = true;
                            break;
                        }
                    }
                    if (newAreaHasConflict == true)
                    {
                        areasPool.Remove(areasPool[currIndex]);
                        prefAreas.Remove(areas[newIndex]);
                        continue;
                    }
                    if (newTileRules != null)
                    {
                        int currAreaStats = isHole ? areas[newIndex].stats.GetHoles(iTablePool) : areas[newIndex].stats.GetParts(iTablePool);
                        if (newTileRules.poolBeh == PoolBehavior.AddCommon && currAreaStats > commonAreaStats)
                        {
                            commonAreaStats = currAreaStats;
                            commonArea = areas[newIndex];
                        }

                        if (newTileRules.poolBeh == PoolBehavior.AddRare && currAreaStats < rareAreaStats)
                        {
                            rareAreaStats = currAreaStats;
                            rareArea = areas[newIndex];
                        }
                    }
                    currIndex++;
                }
                if (debug_counter == 1000) {
                    Debug.LogError("Break of an infinite loop.");
                }
            }

            int chosenIndex = -1;
            if (newTileRules != null && newTileRules.poolBeh != PoolBehavior.Random)
            {
                // A chance of exactly 1 skips the random draw, so the behavior always applies.
                // Otherwise it applies with probability poolBehChance.
                float randomVal = newTileRules.poolBehChance == 1 ? 0 : Random.Range(0f, 1f);
                if (randomVal < newTileRules.poolBehChance)
                {
                    if ((newTileRules.poolBeh == PoolBehavior.BalancePool || newTileRules.poolBeh == PoolBehavior.UnbalancePool)
                             && prefAreas.Count > 0)
                    {
                        chosenIndex = areas.IndexOf(prefAreas[Random.Range(0, prefAreas.Count)]);
                    }
                    // The common and rare picks only decide the first area; later areas come from
                    // prefAreas or the random pool.
                    if (i == 0 && newTileRules.poolBeh == PoolBehavior.AddCommon && commonArea != null)
                    {
                        chosenIndex = areas.IndexOf(commonArea);
                    }
                    if (i == 0 && newTileRules.poolBeh == PoolBehavior.AddRare && rareArea != null)
                    {
                        chosenIndex = areas.IndexOf(rareArea);
                    }
                }
            }

            // The fallback draws uniformly from the remaining candidates. An empty candidate list
            // ends the method early.
            if (chosenIndex == -1)
            {
                if (areasPool.Count == 0)
                    return;
                chosenIndex = areasPool[Random.Range(0, areasPool.Count)];
            }

            // This check also covers picks from prefAreas and the common or rare area. An area
            // already on the tile, or one matching any conflict listed by a tile area, is dropped
            // rather than replaced, so this pass may add nothing.
            bool areaHasConflict = false;
            foreach (TileArea currTileArea in tile)
            {
                bool newAreaHasTileConflict = false;
                for (int j = 0; j < areas[currTileArea.area].CountConflicts(); j++)
                {
                    if (areas[chosenIndex].HasConflict(areas[currTileArea.area].GetConflict(j)))
                    {
                        newAreaHasTileConflict = true;
                        break;
                    }
                }
                if (chosenIndex == currTileArea.area || newAreaHasTileConflict == true)
                {
                    areaHasConflict = true;
                    break;
                }
            }

            if (areaHasConflict == false)
            {
                TileArea tileArea = new TileArea(chosenIndex, areas[chosenIndex].GetSpriteIndex(), areas[chosenIndex].GetCoords());
                tile.Add(tileArea);
            }
        }
    }

    int CalcTemplateStats(TileTemplate template, int iPool, bool isHole)
    {
        // Sums the hole or part counts of every area in the template for pool iPool. An empty
        // template scores 0.
        int stats = 0;
        foreach (int area in template.areas)
        {
            if (isHole)
                stats += areas[area].stats.GetHoles(iPool);
            else
                stats += areas[area].stats.GetParts(iPool);
        }
        return stats;
    }

    #endregion Puzzle list
}
