/*
 * Mutable integer board position or offset. Equality compares both fields by value, through both
 * the operators and Equals. The arithmetic operators return a new instance and leave their
 * operands unchanged. ChangeToOpposite and Normalize change the instance in place.
 */
using UnityEngine;

// Coords for tile on board
public class BoardCoords
{
    public int x;
    public int y;

    public BoardCoords(int _x, int _y)
    {
        x = _x;
        y = _y;
    }

    public BoardCoords(BoardCoords coords)
    {
        this.x = coords.x;
        this.y = coords.y;
    }

    public void ChangeToOpposite()
    {
        this.x = -this.x;
        this.y = -this.y;
    }

    /// <summary>
    /// Reduces an axis-aligned offset to a single step, in place. A non-zero x becomes its sign and
    /// y is kept; otherwise y becomes its sign. For example, (0, -3) becomes (0, -1).
    /// </summary>
    public void Normalize()
    {
        if (this.x != 0)
        {
            this.x = this.x > 0 ? 1 : -1;
        }
        else
        {
            this.y = this.y > 0 ? 1 : -1;
        }
    }

    public static bool operator ==(BoardCoords c1, BoardCoords c2)
    {
        return (c1.x == c2.x) && (c1.y == c2.y);
    }

    public static bool operator !=(BoardCoords c1, BoardCoords c2)
    {
        return !(c1 == c2);
    }

    public override bool Equals(System.Object obj)
    {
        // If parameter is null return false.
        if (obj == null)
        {
            return false;
        }

        // If parameter cannot be cast to BoardCoords return false.
        BoardCoords p = obj as BoardCoords;
        if ((object)p == null)
        {
            return false;
        }

        // Return true if the fields match:
        return (x == p.x) && (y == p.y);
    }

    /// <summary>
    /// Equal coordinates always give equal sums, which keeps this hash consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return x + y;
    }

    public static BoardCoords operator -(BoardCoords c1, BoardCoords c2)
    {
        return new BoardCoords(c1.x - c2.x, c1.y - c2.y);
    }

    public static BoardCoords operator +(BoardCoords c1, BoardCoords c2)
    {
        return new BoardCoords(c1.x + c2.x, c1.y + c2.y);
    }
}
