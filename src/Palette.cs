/*
 * Collects HSVColor entries together with under, shadow and glow colors, volume levels and a flag
 * for borders in holes, and hands out colors at random or by index. Add wraps each RGB color in an
 * HSVColor carrying its factors and flags. On an empty list or a bad index, GetRandomHSVColor,
 * GetRandomColorIndex and GetHSVColor log an error and return null or -1.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

// Define custom colors
public class Palette
{
    List<HSVColor> colors;
    Color underColor;
    Color shadowColor;
    Color glowColor;
    int innerVolume;
    int outerVolume;
    bool borderInHoles;

    public Palette(Color _underColor, Color _shadowColor, Color _glowColor, int _innerVolume, int _outerVolume, bool _borderInHoles)
    {
        underColor = _underColor;
        shadowColor = _shadowColor;
        glowColor = _glowColor;
        innerVolume = _innerVolume;
        outerVolume = _outerVolume;
        borderInHoles = _borderInHoles;
        colors = new List<HSVColor>();
    }

    /// <summary>
    /// Fills the list from newColors using Add's default factors and flags. Glow, both volumes and
    /// the holes flag keep their default values.
    /// </summary>
    public Palette(Color _underColor, Color _shadowColor, float sKoef, float vKoef, Color[] newColors)
    {
        underColor = _underColor;
        shadowColor = _shadowColor;
        colors = new List<HSVColor>();
        foreach(var color in newColors)
        {
            Add(color);
        }
    }

    public void Add(Color color)
    {
        // Defaults are factors of 1, border and volume on, and shadow off.
        Add(color, 1.0f, 1.0f, true, true, false);
    }

    public void Add(Color color, float sKoef, float vKoef, bool useBorder, bool addVolume, bool addShadow)
    {
        var newColor = new HSVColor(color, sKoef, vKoef, useBorder, addVolume, addShadow);
        if (newColor != null)
            colors.Add(newColor);
    }

    public int GetInnerVolume()
    {
        return innerVolume;
    }

    public int GetOuterVolume()
    {
        return outerVolume;
    }

    public bool useBordersInHoles()
    {
        return borderInHoles;
    }

    public HSVColor GetRandomHSVColor()
    {
        if (colors.Count < 1)
        {
            Debug.LogError("Color list is empty.");
            return null;
        }
        return colors[GetRandomColorIndex()];
    }

    public Color GetRandomColor()
    {
        var color = GetRandomHSVColor();
        return color.GetColor();
    }

    public int GetRandomColorIndex()
    {
        if (colors.Count < 1)
        {
            Debug.LogError("Color list is empty.");
            return -1;
        }
        // Unity's integer Random.Range excludes its upper bound, so the index is always valid for
        // the list.
        return Random.Range(0, colors.Count);
    }

    public HSVColor GetHSVColor(int index)
    {
        if (index < 0 || index >= colors.Count)
        {
            Debug.LogError("Index of color is out of range");
            return null;
        }
        return colors[index];
    }

    public int Count()
    {
        return colors.Count;
    }

    public Color GetUnderColor()
    {
        return underColor;
    }

    public Color GetShadow()
    {
        return shadowColor;
    }

    public Color GetGlow()
    {
        return glowColor;
    }
}
