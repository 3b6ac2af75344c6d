/*
 * Builds and draws tiles for the squares mode from shared lists of rule areas, part and hole
 * templates, and validated tile templates. Areas are registered first through AddArea, and the
 * index it returns is what templates, pools and stats use to name an area. AddTileOfTemplates
 * stores a template set only if its areas together cover every conflict id below the configured
 * count. FillPuzzleList turns a random stored set into one blueprint per part template.
 * GetRandomTile picks a hole or part template, optionally steered by per-area hole and part counts
 * kept by IncAreaStats and DecAreaStats, and may add random areas that skip duplicates and
 * conflicts.
 */
using System.Collections.Generic;
using UnityEngine;

//static tile rules - system of squares man, the most complex mode
public class GameRulesSquares : GameRules
{
    /// <summary>
    /// Conflict ids from 0 up to this value minus one must all be covered by a full tile. It is set
    /// once in the constructor, and with 0 every coverage check passes at once.
    /// </summary>
    private int nConflictsToCheck;
    //list of peculiar tiles combinations used in the levels
    private List<TileOfTemplates> tileTemplates;
    
    /// <summary>
    /// Every list starts empty, so areas, then part templates, then tile templates must be added
    /// before any tile can be drawn. Template indices refer to positions in these lists.
    /// </summary>
    public GameRulesSquares(int _nConflictsToCheck)
    {
        rulesType = GameRulesType.Squares;

        nConflictsToCheck = _nConflictsToCheck;
        countTilesOrParts = 2;
        areas = new List<RulesArea>();
        pools = new List<RulesAreaPool>();
        holeTemplates = new List<TileTemplate>();
        partTemplates = new List<TileTemplate>();
        tileTemplates = new List<TileOfTemplates>();
        stats = new PoolStats();
    }

    public int AddArea(RulesArea newArea)
    {
        areas.Add(newArea);

        // The returned value is the area's position in the list, which is the number templates and
        // pools store to name it.
        return areas.Count - 1;
    }

    //check not only the template part of the whole possible tile, but also the completeness
    public void AddTileOfTemplates(int[] templList)
    {
        // Any index outside partTemplates rejects the whole set before coverage is checked, so
        // part templates must be added first.
        foreach(int i in templList)
        {
            if (i < 0 || i >= partTemplates.Count)
            {
                Debug.LogError("Template index is out of range.");
                return;
            }
        }

        List<int> conflictsToFind = new List<int>();
        for (int i = 0; i < nConflictsToCheck; i++)
        {
            conflictsToFind.Add(i);
        }

        // Every conflict id that any area of any listed template has is removed, so one area can
        // cover several ids. Example: with 3 ids and areas holding conflicts 0 and 2, [1] is left,
        // logged as not covered, and the set is dropped.
        foreach (int template in templList)
        {
            foreach (int area in partTemplates[template].areas)
            {
                int i = 0;
                // The index advances only when nothing is removed, because RemoveAt shifts the
                // next id into slot i.
                while (i < conflictsToFind.Count)
                {
                    if (areas[area].HasConflict(conflictsToFind[i]))
                    {
                        conflictsToFind.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        if (conflictsToFind.Count > 0)
        {
            Debug.LogError("Template doesn't cover all conflicts.");

            foreach(int i in conflictsToFind)
            {
                Debug.Log("Not covered " + i);
            }

            return;
        }

        // Indices are copied in the given order, duplicates included, and FillPuzzleList emits
        // blueprints in this order.
        TileOfTemplates temp = new TileOfTemplates();

        for (int i = 0; i < templList.Length; i++)
        {
            temp.templates.Add(templList[i]);
        }
        tileTemplates.Add(temp);
    }
    
    //create the list of areas in the tile rules and use it in the list of conflicts
    public bool CheckFullSet(List<int> tileAreas)
    {
        // Unlike AddTileOfTemplates, each area here removes at most one id (the first remaining
        // one it has, because of the break), so a tile needs at least as many areas as ids.
        // Example: with 2 ids and a single area holding both 0 and 1, only 0 is removed and the
        // result is false. An empty tileAreas returns true only when the count is 0.
        List<int> conflictsToFind = new List<int>();
        for (int i = 0; i < nConflictsToCheck; i++)
        {
            conflictsToFind.Add(i);
        }

        foreach (int area in tileAreas)
        {
            foreach (int conflict in conflictsToFind)
            {
                if (areas[area].HasConflict(conflict))
                {
                    conflictsToFind.Remove(conflict);
                    break;
                }
            }
        }

        return (conflictsToFind.Count == 0);
    }

    /// <summary>
    /// Collects the distinct sprite indexes of all areas in first-seen order, whatever pool index
    /// is passed.
    /// </summary>
    public override List<int> GetAllSpriteIndexes(int iAreasPool)
    {
        List<int> result = new List<int>();

        foreach(RulesArea area in areas)
        {
            if (!result.Contains(area.GetSpriteIndex()))
            {
                result.Add(area.GetSpriteIndex());
            }            
        }

        return result;
    }

    /// <summary>
    /// Only the area index is range-checked, and iPool and isHole go to that area's own stats.
    /// DecAreaStats works the same way, and GetRandomTile reads these counts through GetHoles and
    /// GetParts.
    /// </summary>
    public override void IncAreaStats(int iArea, int iPool, bool isHole)
    {
        if (iArea < 0 || iArea >= areas.Count)
        {
            Debug.LogError("Index of area is out of range.");
            return;
        }

        areas[iArea].stats.IncPoolStats(iPool, isHole);
    }

    public override void DecAreaStats(int iArea, int iPool, bool isHole)
    {
        if (iArea < 0 || iArea >= areas.Count)
        {
            Debug.LogError("Index of area is out of range.");
            return;
        }

        areas[iArea].stats.DecPoolStats(iPool, isHole);
    }

    //another get a random area, but in this case it's also works without pools
    private int GetRandomArea(int iAreaPool, int units)
    {
        // Returns -1 when there are no areas and 0 when the pool index is past the end. A negative
        // pool index draws uniformly over all areas; otherwise the pool chooses, using units.
        if (areas.Count < 1)
        {
            Debug.LogError("GetRandomArea: areas list is empty.");

            return -1;
        }

        if (iAreaPool >= 0)
        {
            if (iAreaPool >= pools.Count)
            {
                Debug.LogError("Index of an area pool is out of range.");
                return 0;
            }

            return pools[iAreaPool].GetRandomAreaIndex(units);
        }

        return Random.Range(0, areas.Count);
    }

    /// <summary>
    /// Only logs an error and leaves tiles unchanged.
    /// </summary>
    public override void FillOneToManyList(ref List<TileBlueprint> tiles, int iAreasPool, int nTiles, int iTablePool, NewTileRules newTileRules)
    {
        Debug.LogError("Squares rules can't generate an one to many list.");
    }

    //create a complex tile of whioh parts we also will be generate
    public override void FillPuzzleList(ref List<TileBlueprint> tiles, int iAreasPool, int nTiles, int iTablePool, NewTileRules newTileRules, int defMinSplits, int defMaxSplits, int units)
    {
        // Every stored set was checked to cover all conflicts, so emitting all of its parts yields
        // a complete tile.
        if (tileTemplates == null || tileTemplates.Count < 1)
        {
            Debug.LogError("No tile templates to fill puzzle for square rules.");
            return;
        }

        // Each pass consumes one whole template tile and emits up to nAreas blueprints, one per
        // template, leaving a single slot over only after a single-template tile.
        while (nTiles > 0)
        {
            // Fewer than two remaining slots are refused, so callers need nTiles of at least 2;
            // blueprints added in earlier passes stay in the list.
            if (nTiles < 2)
            {
                Debug.LogError("Not enough space in list for random tiles.");
                return;
            }

            int i = Random.Range(0, tileTemplates.Count);
            int nAreas = tileTemplates[i].templates.Count;
            if (nAreas > nTiles)
            {
                nAreas = nTiles;
            }
            // Leaving exactly one slot would hit the check above next pass. For example nTiles 5
            // with a 4-template tile gives nAreas 3, leaving 2. A single-template tile keeps its one
            // slot, so each pass still uses at least one.
            if ((nTiles - nAreas) == 1 && nAreas > 1)
            {
                nAreas--;
            }
            int nAreasLeft = nAreas;
            TileBlueprint currentTb = new TileBlueprint();

            // All templates of the chosen set are walked even when nAreas was cut. Once nAreasLeft
            // reaches 0, currentTb still points at the last added blueprint, so the areas of the
            // remaining templates merge into it. Example: a 4-template set with nAreas 3 gives
            // blueprints for templates 0 and 1, and a third that holds both 2 and 3.
            for (int k = 0; k < tileTemplates[i].templates.Count; k++)
            {
                //only fixed templates
                if (partTemplates[tileTemplates[i].templates[k]].type != 1)
                {
                    Debug.Log("Random templates are not supported in squares rules.");
                    return;
                }

                foreach (int area in partTemplates[tileTemplates[i].templates[k]].areas)
                {
                    // Each TileArea carries the area index together with that area's sprite index
                    // and coordinates.
                    TileArea temp = new TileArea(area, areas[area].GetSpriteIndex(), areas[area].GetCoords());
                    currentTb.areas.Add(temp);
                }

                if (nAreasLeft > 0)
                {
                    tiles.Add(currentTb);
                    nAreasLeft -= 1;

                    if (nAreasLeft > 0)
                    {
                        currentTb = new TileBlueprint();
                    }
                }
            }

            nTiles -= nAreas;
        }
    }

    //get a random tile in these rules
    public override bool GetRandomTile(ref List<TileArea> tile, int iAreasPool, int forceHolePart, int iTablePool, NewTileRules newTileRules, int units)
    {
        // An out-of-range pool index becomes -1, so later draws use all areas instead of a pool.
        if (iAreasPool >= 0 && iAreasPool >= pools.Count)
        {
            Debug.LogError("Index of areas pool is out of range.");
            iAreasPool = -1;
        }

        bool isHole = GetRandomIsHole(forceHolePart, iTablePool, newTileRules);
        // This is how many random areas are drawn when no template is usable; a random template
        // (type 0) replaces it.
        int nAreasLeft = 3;

        //it's the way that the list of templates will be used
        if (holeTemplates.Count < 1 || partTemplates.Count < 1)
        {
            // With either template list empty, the template step is skipped and up to three random
            // areas are drawn.
            Debug.LogError("Empty template list.");
        } else
        {
            TileTemplate rndTemplate = null;
            // Holes draw from holeTemplates and parts from partTemplates.
            List<TileTemplate> templateList = isHole ? holeTemplates : partTemplates;

            if (newTileRules != null && newTileRules.poolBeh != PoolBehavior.Random)
            {
                List<TileTemplate> commonTemplates = new List<TileTemplate>(); //now I don't count how much areas can fold with the conflicts
                TileTemplate mostCommonTemplate = templateList[0];
                // Both trackers start from the first template's score for the tile's own kind.
                // AddCommon replaces it only with a strictly higher score and AddRare only with a
                // strictly lower one, so ties keep the earlier template.
                int maxCommonTemplStats = CalcTemplateStats(mostCommonTemplate, iTablePool, isHole);
                TileTemplate rareTemplate = mostCommonTemplate;
                int minRareTemplStats = maxCommonTemplStats;

                foreach (TileTemplate temp in templateList)
                {
                    // BalancePool scores templates by the opposite kind's counts and UnbalancePool
                    // by the same kind's; for both, any template with a positive score becomes a
                    // candidate. Example: a hole drawn under BalancePool favours templates whose
                    // areas are already counted as parts in that table pool.
                    int templStats = CalcTemplateStats(temp, iTablePool, (newTileRules.poolBeh == PoolBehavior.BalancePool ? !isHole : isHole));

                    switch (newTileRules.poolBeh)
                    {
                        case PoolBehavior.BalancePool :
                        case PoolBehavior.UnbalancePool :
                            if (templStats > 0)
                            {
                                commonTemplates.Add(temp);
                            }
                            break;

                        case PoolBehavior.AddCommon:
                            if (templStats > maxCommonTemplStats)
                            {
                                maxCommonTemplStats = templStats;
                                mostCommonTemplate = temp;
                            }
                            break;

                        default: //AddRare
                            if (templStats < minRareTemplStats)
                            {
                                minRareTemplStats = templStats;
                                rareTemplate = temp;
                            }
                            break;
                    }
                }

                switch (newTileRules.poolBeh)
                {
                    case PoolBehavior.BalancePool:
                    case PoolBehavior.UnbalancePool:
                        if (commonTemplates.Count > 0)
                        {
                            rndTemplate = commonTemplates[Random.Range(0, commonTemplates.Count)];
                        }
                        break;

                    case PoolBehavior.AddCommon:
                        rndTemplate = mostCommonTemplate;
                        break;

                    default: //AddRare
                        rndTemplate = rareTemplate;
                        break;
                }
            }
            
            // Reached under the Random behaviour, with no newTileRules, or when no template scored
            // above zero; the pick is then uniform.
            if (rndTemplate == null)
            {
                rndTemplate = templateList[Random.Range(0, templateList.Count)];
            }

            rndTemplate.IncUsed();

            // Fixed templates (type 1) return their areas at once; random ones (type 0)
            // only supply how many random areas to draw below.
            if (rndTemplate.type != 0)
            {
                //fill list with this template parts (usually it will be used as a hole)
                foreach (int area in rndTemplate.areas)
                {
                    TileArea temp = new TileArea(area, areas[area].GetSpriteIndex(), areas[area].GetCoords());
                    tile.Add(temp);
                }

                return isHole;
            } else
            {
                //fill list areas number for this part from the random template
                nAreasLeft = rndTemplate.nRandomAreas;
            }            
        }

        List<RulesArea> commonAreas = new List<RulesArea>(); //now we don't count how much areas can fold with the conflicts

        //find the most common and the most rare areas
        RulesArea mostCommonArea = iAreasPool >= 0 ? areas[pools[iAreasPool].GetAreaIndex(0, units)] : areas[0];
        // Both trackers start from the pool's first area, or from areas[0] without a pool, using
        // its count of the tile's own kind.
        int maxCommonAreaStats = isHole ? mostCommonArea.stats.GetHoles(iTablePool) : mostCommonArea.stats.GetParts(iTablePool);
        
        RulesArea rareArea = mostCommonArea;
        int minRareAreaStats = maxCommonAreaStats;

        if (newTileRules != null && newTileRules.poolBeh != PoolBehavior.Random)
        {
            // Scans the pool's areas for the given units, or every area without a pool.
            // BalancePool collects areas with a positive opposite-kind count, and UnbalancePool
            // those with a positive same-kind count.
            int count = iAreasPool >= 0 ? pools[iAreasPool].Count(units) : areas.Count;

            for (int i = 0; i < count; i++)
            {
                RulesArea currArea = iAreasPool >= 0 ? areas[pools[iAreasPool].GetAreaIndex(i, units)] : areas[i];
                int areaStats = isHole ? currArea.stats.GetHoles(iTablePool) : currArea.stats.GetParts(iTablePool);
                int areaStatsNeg = isHole ? currArea.stats.GetParts(iTablePool) : currArea.stats.GetHoles(iTablePool); //for balancing

                if ((newTileRules.poolBeh == PoolBehavior.BalancePool && areaStatsNeg > 0) || (newTileRules.poolBeh == PoolBehavior.UnbalancePool && areaStats > 0))
                {
                    commonAreas.Add(currArea);
                }

                //statistic for common and rare tiles
                if (newTileRules.poolBeh == PoolBehavior.AddCommon && areaStats > maxCommonAreaStats)
                {
                    maxCommonAreaStats = areaStats;
                    mostCommonArea = currArea;
                }

                if (newTileRules.poolBeh == PoolBehavior.AddRare && areaStats < minRareAreaStats)
                {
                    minRareAreaStats = areaStats;
                    rareArea = currArea;
                }
            }
        }

        for (int i = 0; i < nAreasLeft; i++)
        {
            int newArea = -1;

            if (newTileRules != null && newTileRules.poolBeh != PoolBehavior.Random)
            {
                //random statistic rules
                float rndRateCheck = newTileRules.poolBehChance == 1 ? 0 : Random.Range(0f, 1f);

                // A chance of exactly 1 skips the draw, so the behaviour always applies; otherwise
                // it applies when a uniform value in [0, 1] falls below the chance. Example: a
                // chance of 0.25 steers about a quarter of the slots.
                if (rndRateCheck < newTileRules.poolBehChance)
                {
                    if (newTileRules.poolBeh == PoolBehavior.BalancePool || newTileRules.poolBeh == PoolBehavior.UnbalancePool)
                    {
                        if (commonAreas.Count > 0)
                        {
                            newArea = areas.IndexOf(commonAreas[Random.Range(0, commonAreas.Count)]);
                        }
                    }

                    // AddCommon and AddRare steer only the first slot, and later slots fall back
                    // to a random draw.
                    if (i == 0 && newTileRules.poolBeh == PoolBehavior.AddCommon && mostCommonArea != null)
                    {
                        newArea = areas.IndexOf(mostCommonArea);
                    }

                    if (i == 0 && newTileRules.poolBeh == PoolBehavior.AddRare && rareArea != null)
                    {
                        newArea = areas.IndexOf(rareArea);
                    }
                }
            }

            // No steered pick was made, so the area comes from the pool or from all areas.
            if (newArea == -1)
            {
                newArea = GetRandomArea(iAreasPool, units);
            }
            
            bool needNewArea = false;

            // The check covers every area already in tile, including any the caller passed in. It
            // tests both equality and HasConflict against each existing entry's area index.
            foreach (TileArea area in tile)
            {
                if (newArea == area.area || areas[newArea].HasConflict(area.area))
                {
                    needNewArea = true;
                    break;
                }
            }

            //no identical areas in a single tile
            if (!needNewArea)
            {
                // A rejected draw is not retried, so the tile can end with fewer areas than
                // nAreasLeft.
                TileArea temp = new TileArea(newArea, areas[newArea].GetSpriteIndex(), areas[newArea].GetCoords());

                tile.Add(temp);
            }
        }

        // The result is the hole flag, not a success flag, however many areas were kept.
        return isHole;
    }

    /// <summary>
    /// Sums the hole or part count of each template area for the given table pool; an empty
    /// template scores 0.
    /// </summary>
    private int CalcTemplateStats(TileTemplate template, int iPool, bool isHole)
    {
        int templStats = 0;

        foreach(int i in template.areas)
        {
            if (isHole)
            {
                templStats += areas[i].stats.GetHoles(iPool);
            } else
            {
                templStats += areas[i].stats.GetParts(iPool);
            }

        }

        return templStats;
    }

}
