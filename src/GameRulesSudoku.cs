using System.Collections.Generic;
using UnityEngine;

//Sudoku-like rules
public class GameRulesSudoku : GameRules
{
    /// <summary>
    /// Offset between cells of one 3x3 block, scaled with the tile size. Column 0 sits at
    /// -spriteShift and column 2 at +spriteShift.
    /// </summary>
    static private float spriteShift = 0.3125f * GameConfig.tileSizeScale;

    //what digits to place on the areas
    private List<int> digits;

    public GameRulesSudoku(int[] newDigits)
    {
        rulesType = GameRulesType.Sudoku;

        // The whole 3x3 layout is built as one tile and then split into pieces.
        countTilesOrParts = 1; //single tile - the big 3x3 puzzle

        areas = new List<RulesArea>();
        pools = new List<RulesAreaPool>(); //I haven't need this rules yet

        holeTemplates = new List<TileTemplate>();
        partTemplates = new List<TileTemplate>();
        stats = new PoolStats();

        digits = new List<int>();

        CreateAreaRules(newDigits);
    }

    //create the list of areas in the tile rules and use it in the list of conflicts
    //only counting how much areas used, concrete areas don't matter
    public bool CheckFullSet(List<int> tileAreas)
    {
        List<int> conflictsToFind = new List<int>();

        // Conflict ids 1 to 9 are the digit lines; the block ids 10 to 18 are not checked here.
        for (int i = 1; i < 10; i++)
        {
            conflictsToFind.Add(i);
        }

        foreach (int area in tileAreas)
        {
            // Each area strikes out at most one id; the break leaves the foreach before the
            // removed element can invalidate it.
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

    //standart rules for sudoku: the area that not on any lines is checks for lines and columns and 3x3 group
    private void CreateAreaRules(int[] newDigits)
    {
        // Exactly nine digits are needed, one per cell of a block. Otherwise no areas are created.
        if (newDigits == null || newDigits.Length != 9)
        {
            Debug.LogError("Wrong size of the digits array.");
            return;
        }

        digits.Clear();

        for (int i = 0; i < newDigits.Length; i++)
        {
            digits.Add(newDigits[i]);
        }

        // Builds 81 areas, with 9 candidates for each of the 9 blocks. The index is row*27 + col*9
        // + i, which GetRandomTile relies on.
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 3; col++)
            {
                for (int i = 0; i < 9; i++)
                {
                    RulesArea ra = new RulesArea(digits[i], new Vector2((col - 1) * spriteShift, (row - 1) * spriteShift));

                    // Ids 1 to 9 stand for the digit slot i, shared by every block.
                    ra.AddConflict(i + 1); //vertical and horizontal lines
                    // Ids 10 to 18 stand for the block, so each of its 9 candidates conflicts with
                    // the others.
                    ra.AddConflict(10 + col + row * 3); //inside 3x3 part

                    areas.Add(ra);
                }
            }
        }
    }

    /// <summary>
    /// Pool index ignored; the distinct digits in input order.
    /// </summary>
    public override List<int> GetAllSpriteIndexes(int iAreasPool)
    {
        List<int> result = new List<int>();

        foreach (int i in digits)
        {
            if (!result.Contains(i))
            {
                result.Add(i);
            }
        }

        return result;
    }

    //I don't use statistics feature in sudoku rules yet
    public override void IncAreaStats(int iArea, int iPool, bool isHole) { }

    public override void DecAreaStats(int iArea, int iPool, bool isHole) { }


    //get a random tile in the rules
    public override bool GetRandomTile(ref List<TileArea> tile, int iAreasPool, int forceHolePart, int iTablePool, NewTileRules newTileRules, int units)
    {
        if (iAreasPool >= 0 && iAreasPool > pools.Count)
        {
            Debug.LogError("Index of areas pool is out of range.");
            iAreasPool = -1;
        }

        // Sudoku tiles are always parts.
        bool isHole = false;

        //standart rules - the random area from random 3x3 part
        List<int> localIndexes = new List<int>();
        for (int i = 0; i < 9; i++)
        {
            localIndexes.Add(i);
        }

        // One cell per block, each with a different digit slot, so the 9 areas cover conflict ids
        // 1 to 9. Each block removes its slot from localIndexes.
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 3; col++)
            {
                int rndLocId = Random.Range(0, localIndexes.Count);
                int rndLocalIndex = localIndexes[rndLocId];

                // Same layout as CreateAreaRules, for example row 1, col 2, slot 4 gives 27 + 18 +
                // 4 = 49.
                int newArea = (row * 3 * 9) + (col * 9) + rndLocalIndex;

                if (newArea < 0 || newArea > areas.Count)
                {
                    Debug.LogError("Wrongly calculated index in sud rules.");
                    return isHole;
                }

                TileArea ta = new TileArea(newArea, areas[newArea].GetSpriteIndex(), areas[newArea].GetCoords());

                tile.Add(ta);

                localIndexes.Remove(rndLocalIndex);
            }
        }

        return isHole;
    }


    //fill the list of tiles that will be placed on the level
    public override void FillPuzzleList(ref List<TileBlueprint> tiles, int iAreasPool, int nTiles, int iTablePool, NewTileRules newTileRules, int defMinSplits, int defMaxSplits, int units)
    {
        if (nTiles < 2)
        {
            Debug.LogError("Too few tiles to make a numbers puzzle.");
            return;
        }

        if (defMinSplits > defMaxSplits)
        {
            Debug.LogError("Min number of splits more than max.");
            return;
        }

        if (defMaxSplits < 2 || defMinSplits < 2)
        {
            Debug.LogError("Wrong number of splits (<2).");
            return;
        }

        //not expanded areas (tiles) of a complex base tile
        List<TileArea> tile = new List<TileArea>();

        // tile is emptied every pass by the two loops below, so each GetRandomTile call starts
        // from an empty list.
        while (nTiles > 0) {
            GetRandomTile(ref tile, iAreasPool, 1, iTablePool, newTileRules, units);

            // Random.Range on ints excludes the top value, hence the + 1 to include defMaxSplits.
            int nSplits = Random.Range(defMinSplits, defMaxSplits + 1);

            if (nSplits < 2)
            {
                Debug.Log("Wrong random number of splits = " + nSplits);
                nSplits = 2;
            }

            //if split more than areas left
            if (nSplits > tile.Count)
            {
                Debug.Log("Number of splits (" + nSplits + ") more than number of areas (" + tile.Count+ ")");
                nSplits = tile.Count;
            }

            //not more than required parts
            if (nTiles < nSplits)
            {
                nSplits = nTiles;
            }

            //avoid the only single split; with every area of the tile already split, one split
            //less leaves two
            if ((nTiles - nSplits) == 1)
            {
                if (nSplits < tile.Count)
                    nSplits += 1;
                else
                    nSplits -= 1;
            }

            //создаем первые тайлы
            for (int i = 0; i < nSplits; i++)
            {
                // Each split first gets one area, so no piece is empty.
                TileBlueprint tb = new TileBlueprint();
                tb.isHole = false;
                tiles.Add(tb);

                int newArea = Random.Range(0, tile.Count);

                tb.areas.Add(tile[newArea]);

                tile.Remove(tile[newArea]);
            }

            //создаем дополнительные области
            for (int i = 0; tile.Count > 0 && i < 100; i++)
            {
                int newArea = Random.Range(0, tile.Count);
                int newTile = Random.Range(0, nSplits);

                // Counted from the list end, so only the pieces added in this pass are chosen.
                tiles[tiles.Count - newTile - 1].areas.Add(tile[newArea]);

                tile.Remove(tile[newArea]);
            }

            nTiles -= nSplits;
        }
    }


    public override void FillOneToManyList(ref List<TileBlueprint> tiles, int iAreasPool, int nTiles, int iTablePool, NewTileRules newTileRules)
    {
        Debug.LogError("Numbers rules can't generate an one to many list.");
    }


}
