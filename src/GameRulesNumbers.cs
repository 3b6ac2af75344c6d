/*
 * Builds number puzzles in which each hole shows the sum of the numbers on its parts. AddDigits
 * fills thirty digit areas in three blocks of ten, and MakeTileByNumber turns a number into one or
 * two of these areas; MergeTwoTiles turns such areas back into a number. GetRandomTile draws a
 * single number from the hole or part range, while FillPuzzleList builds whole groups of parts
 * plus their sum hole. No per-area statistics are kept.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Side of this class is selecting a random tile.
/// The second one is convert a list of tile's blueprints into a list of game tiles. 
/// </summary>
public class GameRulesNumbers : GameRules
{
    /// <summary>
    /// Sprite index for each digit from 0 to 9, stored by position.
    /// </summary>
    List<int> digits;
    /// <summary>
    /// Inclusive ranges for random part and hole numbers.
    /// </summary>
    int minParts;
    int maxParts;
    int minHoles;
    int maxHoles;

    #region Simple methods

    public GameRulesNumbers(int[] newDigits, float spriteShift, int _minParts, int _maxParts, int _minHoles, int _maxHoles)
    {
        rulesType = GameRulesType.Numbers;
        countTilesOrParts = 1;
        minParts = _minParts;
        maxParts =_maxParts;
        minHoles = _minHoles;
        maxHoles = _maxHoles;

        // Bad ranges are only logged; the values are still stored.
        if (minParts < 0 || maxParts < 0 || minHoles < 0 || maxHoles < 0) {
            Debug.LogError("Some values for numbers rules are less than zero.");
        }
        if (minParts > maxParts || minHoles > maxHoles) {
            Debug.LogError("Wrong interval of numbers for numbers rules.");
        }

        areas = new List<RulesArea>();
        pools = new List<RulesAreaPool>();
        holeTemplates = new List<TileTemplate>();
        partTemplates = new List<TileTemplate>();
        stats = new PoolStats();

        digits = new List<int>();
        AddDigits(newDigits, spriteShift);
    }

    void AddDigits(int[] newDigits, float spriteShift)
    {
        // Exactly ten entries are needed, one per digit, because the areas are indexed by digit
        // value plus 0, 10 or 20.
        if (newDigits == null || newDigits.Length != 10) {
            Debug.LogError("Wrong size of the digits array.");
            return;
        }
        digits.Clear();
        foreach (int digit in newDigits) {
            digits.Add(digit);
        }

        // Areas 0-9 hold a lone digit, unshifted, with conflict ids 0, 1 and 2.
        foreach (int digit in digits)
        {
            RulesArea newArea = new RulesArea(digit, new Vector2(0f, 0f));
            newArea.AddConflict(0);
            newArea.AddConflict(1);
            newArea.AddConflict(2);
            areas.Add(newArea);
        }

        // Areas 10-19 hold the tens digit, shifted left by spriteShift, with conflict ids 0 and 1.
        foreach (int digit in digits)
        {
            RulesArea newArea = new RulesArea(digit, new Vector2(-spriteShift, 0f));
            newArea.AddConflict(0);
            newArea.AddConflict(1);
            areas.Add(newArea);
        }

        // Areas 20-29 hold the units digit, shifted right, with conflict ids 0 and 2.
        foreach (int digit in digits)
        {
            RulesArea newArea = new RulesArea(digit, new Vector2(spriteShift, 0f));
            newArea.AddConflict(0);
            newArea.AddConflict(2);
            areas.Add(newArea);
        }
    }    

    // This method returns a list of sprites to load them
    public override List<int> GetAllSpriteIndexes(int iAreasPool)
    {
        // Returns the distinct digit sprites in digit order. The pool index is ignored because any
        // tile can need any digit.
        List<int> spriteIndexes = new List<int>();
        foreach (int i in digits)
        {
            if (!spriteIndexes.Contains(i))
            {
                spriteIndexes.Add(i);
            }
        }
        return spriteIndexes;
    }

    #endregion Simple methods

    #region Statistics

    /// <summary>
    /// Digit areas keep no statistics, so both calls do nothing.
    /// </summary>
    public override void IncAreaStats(int iArea, int iPool, bool isHole) {}

    public override void DecAreaStats(int iArea, int iPool, bool isHole) {}

    #endregion Statistics

    #region Puzzle list

    // This method returns hole/part flag
    public override bool GetRandomTile(ref List<TileArea> tile, int iAreasPool, int forceHolePart, int iTablePool, NewTileRules newTileRules, int units)
    {
        // If iAreasPool == -1 or 0, than areas pool is just a list of indexes
        if (iAreasPool >= 0 && iAreasPool > pools.Count) {
            Debug.LogError("Index of areas pool is out of range.");
            iAreasPool = -1;
        }
        bool isHole = GetRandomIsHole(forceHolePart, iTablePool, newTileRules);

        if (isHole)
        {
            // The integer Random.Range excludes its maximum, hence the +1 to make maxHoles
            // reachable.
            int newNumber = Random.Range(minHoles, maxHoles + 1);
            MakeTileByNumber(ref tile, newNumber);
        }
        else
        {
            int newNumber = Random.Range(minParts, maxParts + 1);
            MakeTileByNumber(ref tile, newNumber);
        }
        return isHole;
    }

    public override void FillPuzzleList(ref List<TileBlueprint> tiles, int iAreasPool, int nTiles, int iTablePool, NewTileRules newTileRules,
            int defMinSplits, int defMaxSplits, int units)
    {
        if (nTiles < 2) {
            Debug.LogError("Too few tiles to make a numbers puzzle.");
            return;
        }
        while (nTiles > 0) {
            // Each group is splits parts plus one hole, and tailTiles is what remains after it. A
            // remainder of 1 or 2 is folded into this group. Example: with 7 slots and splits 4,
            // the tail is 2, so splits becomes 3 and 3 slots are left.
            int splits = Random.Range(defMinSplits, defMaxSplits + 1);
            int tailTiles = nTiles - splits - 1;
            // When too few slots remain, the group takes all of them: one hole plus nTiles-1
            // parts.
            if (tailTiles < 0)
                splits = nTiles - 1;
            if (tailTiles == 1)
                splits++;
            if (tailTiles == 2) {
                if (splits > 3) {
                    splits--;
                } else {
                    splits += 2;
                }
            }

            // The hole's number is the sum of its parts' numbers.
            int totalNumber = 0;
            for (int i = 0; i < splits; i++)
            {
                int number = Random.Range(minParts, maxParts + 1);
                TileBlueprint newPart = new TileBlueprint();
                newPart.isHole = false;
                MakeTileByNumber(ref newPart.areas, number);
                tiles.Add(newPart);
                totalNumber += number;
            }
            TileBlueprint newHole = new TileBlueprint();
            newHole.isHole = true;
            MakeTileByNumber(ref newHole.areas, totalNumber);
            tiles.Add(newHole);

            nTiles -= splits + 1;
        }
        if (nTiles < 0) {
            Debug.LogError("Number puzzle has generated more tiles than needed.");
        }
    }

    public override void FillOneToManyList(ref List<TileBlueprint> tiles, int iAreasPool, int nTiles, int iTablePool, NewTileRules newTileRules) {
        Debug.LogError("Numbers rules can't generate an one to many list.");
    }

    public void MakeTileByNumber(ref List<TileArea> newTile, int number)
    {
        if(newTile == null) {
            Debug.LogError("List of areas is null.");
            return;
        }
        // Only two digit places exist, so a number above 99 is shown as 99.
        if (number > 99) {
            Debug.LogError("Number beyond 0-99.");
            number = 99;
        }
        // Example: 42 gives tens 4 and units 2, so areas 14 and 22; 7 gives only area 7. In C#, a
        // negative number has a non-positive remainder, so -5 gives tens 0 and units -5, which is
        // reset to area 0.
        int tens = number / 10;
        int units = number % 10;
        if (units < 0 || units > 9) {
            Debug.LogError("Units beyond 0-9.");
            units = 0;
        }

        if (tens == 0)
        {
            TileArea tileArea = new TileArea(units, areas[units].GetSpriteIndex(), areas[units].GetCoords());
            newTile.Add(tileArea);
        }
        else
        {
            TileArea tileArea = new TileArea(10 + tens, areas[10 + tens].GetSpriteIndex(), areas[10 + tens].GetCoords());
            newTile.Add(tileArea);
            tileArea = new TileArea(20 + units, areas[20 + units].GetSpriteIndex(), areas[20 + units].GetCoords());
            newTile.Add(tileArea);
        }
    }

    public bool MergeTwoTiles(List<int> allParts, ref List<TileArea> newTile)
    {
        int number = 0;
        // Reverses MakeTileByNumber. Areas 0-9 add the digit, 10-19 add ten times the digit, and
        // 20-29 add the digit. Example: areas 14, 22 and 3 give 40+2+3=45.
        foreach (int area in allParts)
        {
            if (area < 0 || area > 29) {
                Debug.LogError("Wrong type of area for the numbers rules.");
                return false;
            }
            if (area < 10)
                number += area;
            else
            if (area < 20)
                number += (area - 10) * 10;
            else
                number += (area - 20);
        }
        // A sum above 99 can't be shown with two digits, so the merge fails and newTile is left
        // unchanged.
        if (number > 99)
            return false;
        MakeTileByNumber(ref newTile, number);
        return true;
    }

    #endregion Puzzle list
}
