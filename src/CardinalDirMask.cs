/*
 * Holds one boolean flag for each of the four cardinal directions and offers counting, combining
 * and random selection over them. Every constructor goes through Create, so the dictionary always
 * holds exactly North, East, South and West. And, Or and Reverse rewrite this mask in place and
 * read the other mask only through GetValue. GetRandomTrue draws uniformly among the directions
 * currently set.
 */
using UnityEngine;
using System.Collections.Generic;

// Mask for cardinal directions
public class CardinalDirMask
{
    /// <summary>
    /// Keyed by direction. SetValue and GetValue reject any key beyond the four added in Create and
    /// log an error.
    /// </summary>
    private Dictionary<CardinalDir, bool> mask;
    
    public CardinalDirMask()
    {
        Create(false, false, false, false);
    }

    /// <summary>
    /// Copies the values, not the dictionary, so later changes to either mask leave the other
    /// untouched.
    /// </summary>
    public CardinalDirMask(CardinalDirMask anotherMask)
    {
        Create(anotherMask.GetValue(CardinalDir.North), anotherMask.GetValue(CardinalDir.East), anotherMask.GetValue(CardinalDir.South), anotherMask.GetValue(CardinalDir.West));
    }

    public CardinalDirMask(bool north, bool east, bool south, bool west)
    {
        Create(north, east, south, west);
    }

    /// <summary>
    /// Allocates a new dictionary on each call, so the Add calls never collide with keys added
    /// earlier.
    /// </summary>
    void Create(bool north, bool east, bool south, bool west)
    {
        mask = new Dictionary<CardinalDir, bool>();
        mask.Add(CardinalDir.North, north);
        mask.Add(CardinalDir.East, east);
        mask.Add(CardinalDir.South, south);
        mask.Add(CardinalDir.West, west);
    }

    public void SetValue(CardinalDir dir, bool value)
    {
        if (mask.ContainsKey(dir))
            mask[dir] = value;
        else
            Debug.LogError("No such direction in cardinal direction mask.");
    }

    /// <summary>
    /// An unknown direction such as None logs an error and counts as false instead of throwing.
    /// </summary>
    public bool GetValue(CardinalDir dir)
    {
        if (mask.ContainsKey(dir))
            return mask[dir];
        Debug.LogError("No such direction in cardinal direction mask.");
        return false;
    }

    public int CountOfTrue()
    {
        return (GetValue(CardinalDir.North) ? 1 : 0) + (GetValue(CardinalDir.East) ? 1 : 0) + (GetValue(CardinalDir.South) ? 1 : 0) + (GetValue(CardinalDir.West) ? 1 : 0); 
    }

    public int CountOfFalse()
    {
        return 4 - CountOfTrue();
    }

    public bool AreAllTrue()
    {
        return CountOfTrue() == 4;
    }

    public bool AreAllFalse()
    {
        return CountOfTrue() == 0;
    }

    /// <summary>
    /// Draws a random position among the set flags, then walks North, East, South and West,
    /// counting only set flags until it reaches that position. Example: with only East and West set
    /// the count is 2; a draw of 1 skips East (counter becomes 1) and returns West. Returns None
    /// when nothing is set.
    /// </summary>
    public CardinalDir GetRandomTrue()
    {
        if (AreAllFalse()) return CardinalDir.None;

        // Unity's integer Random.Range excludes its upper bound, so rnd lies in 0 to CountOfTrue()
        // - 1.
        int rnd = Random.Range(0, CountOfTrue());
        int counter = 0;
        if(mask[CardinalDir.North])
        {
            if (counter == rnd)
                return CardinalDir.North;
            else
                counter++;
        }

        if (mask[CardinalDir.East])
        {
            if (counter == rnd)
                return CardinalDir.East;
            else
                counter++;
        }

        if (mask[CardinalDir.South])
        {
            if (counter == rnd)
                return CardinalDir.South;
            else
                counter++;
        }

        if (mask[CardinalDir.West])
        {
            if (counter == rnd)
                return CardinalDir.West;
            else
                counter++;
        }

        Debug.LogError("Can't find random cardinal direction.");
        return CardinalDir.None;
    }

    public void And(CardinalDirMask mask2)
    {
        mask[CardinalDir.North] = mask[CardinalDir.North] && mask2.GetValue(CardinalDir.North);
        mask[CardinalDir.East] = mask[CardinalDir.East] && mask2.GetValue(CardinalDir.East);
        mask[CardinalDir.South] = mask[CardinalDir.South] && mask2.GetValue(CardinalDir.South);
        mask[CardinalDir.West] = mask[CardinalDir.West] && mask2.GetValue(CardinalDir.West);
    }

    public void Or(CardinalDirMask mask2)
    {
        mask[CardinalDir.North] = mask[CardinalDir.North] || mask2.GetValue(CardinalDir.North);
        mask[CardinalDir.East] = mask[CardinalDir.East] || mask2.GetValue(CardinalDir.East);
        mask[CardinalDir.South] = mask[CardinalDir.South] || mask2.GetValue(CardinalDir.South);
        mask[CardinalDir.West] = mask[CardinalDir.West] || mask2.GetValue(CardinalDir.West);
    }

    public void Reverse()
    {
        mask[CardinalDir.North] = !mask[CardinalDir.North];
        mask[CardinalDir.East] = !mask[CardinalDir.East];
        mask[CardinalDir.South] = !mask[CardinalDir.South];
        mask[CardinalDir.West] = !mask[CardinalDir.West];
    }
}
