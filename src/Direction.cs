/*
 * Wraps a single cardinal direction, where None means undefined, and converts it to its opposite
 * or to a unit offset. Both vector conversions are built from the board offset, so all three
 * agree.
 */
using UnityEngine;

public class Direction
{
    private CardinalDir dir;
    
    public Direction(CardinalDir _dir)
    {
        dir = _dir;
    }

    public CardinalDir GetDir()
    {
        return dir;
    }

    public void SetDir(CardinalDir _dir)
    {
        dir = _dir;
    }

    public bool IsEqual(CardinalDir _dir)
    {
        return dir == _dir;
    }

    public bool IsDefined()
    {
        return dir != CardinalDir.None;
    }

    public CardinalDir GetOppositeDir()
    {
        switch (dir)
        {
            case CardinalDir.North:
                return CardinalDir.South;
            case CardinalDir.East:
                return CardinalDir.West;
            case CardinalDir.South:
                return CardinalDir.North;
            case CardinalDir.West:
                return CardinalDir.East;
            // None, and any other value, has no opposite.
            default:
                return CardinalDir.None;
        }
    }

    public BoardCoords ToBoardCoords()
    {
        // East and West map to x = 1 and -1, North and South map to y = 1 and -1, and None gives
        // (0, 0).
        var coords = new BoardCoords((dir == CardinalDir.East ? 1 : (dir == CardinalDir.West ? -1 : 0)), (dir == CardinalDir.North ? 1 : (dir == CardinalDir.South ? -1 : 0)));
        return coords;
    }

    public Vector2 ToVector2()
    {
        var coords = ToBoardCoords();
        return new Vector2(coords.x, coords.y);
    }

    public Vector3 ToVector3()
    {
        var vector = ToVector2();
        return new Vector3(vector.x, vector.y, 0.0f);
    }
}
