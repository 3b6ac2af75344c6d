/*
 * Keeps a color in both RGB and HSV form, with hue in degrees and saturation and value from 0 to
 * 1. It also keeps a darker shade at 66% of the value and three rendering flags. Each constructor
 * fills one form from the other using the two static converters. GetChangedColor recolors an input
 * by keeping its saturation and value, scaled by the two factors, while taking this color's hue.
 */
using UnityEngine;

public class HSVColor
{
    float h = 0.0f;
    float s = 0.0f;
    float v = 0.0f;
    float sKoef = 1.0f;
    float vKoef = 1.0f;
    Color color;
    Color darkColor;
    bool addVolume;
    bool addShadow;
    bool useBorder;

    public HSVColor(float _h, float _s, float _v)
    {
        Create(_h, _s, _v, 1.0f, 1.0f);
    }

    public HSVColor(float _h, float _s, float _v, float _sKoef, float _vKoef,
        bool _useBorder, bool _addVolume, bool _addShadow)
    {
        addVolume = _addVolume;
        addShadow = _addShadow;
        useBorder = _useBorder;
        Create(_h, _s, _v, _sKoef, _vKoef);
    }

    public HSVColor(Color _color, float _sKoef, float _vKoef,
        bool _useBorder, bool _addVolume, bool _addShadow)
    {
        color = _color;
        sKoef = _sKoef;
        vKoef = _vKoef;
        addVolume = _addVolume;
        addShadow = _addShadow;
        useBorder = _useBorder;
        // The given RGB is kept as is; only the HSV fields are derived from it.
        RGBtoHSV(ref h, ref s, ref v, color);
        darkColor = HSVtoRGB(h, s, v * 0.66f);
    }

    public HSVColor(Color _color)
    {
        color = _color;
        sKoef = 1.0f;
        vKoef = 1.0f;
        RGBtoHSV(ref h, ref s, ref v, color);
        darkColor = HSVtoRGB(h, s, v * 0.66f);
        useBorder = true;
        addVolume = true;
        addShadow = false;
    }

    void Create(float _h, float _s, float _v, float _sKoef, float _vKoef)
    {
        h = _h;
        s = _s;
        v = _v;
        sKoef = _sKoef;
        vKoef = _vKoef;
        color = HSVtoRGB(h, s, v);
        darkColor = HSVtoRGB(h, s, v * 0.66f);
    }

    public Color GetColor()
    {
        return color;
    }

    public Color GetDarkColor()
    {
        return darkColor;
    }

    /// <summary>
    /// Example: with hue 200 and sKoef 0.8, an input with saturation 0.5 and value 0.6 comes back
    /// with hue 200, saturation 0.4 and value 0.6 times vKoef.
    /// </summary>
    public Color GetChangedColor(Color inputColor)
    {
        float inputH, inputS, inputV;
        Color.RGBToHSV(inputColor, out inputH, out inputS, out inputV);
        return HSVtoRGB(h, inputS * sKoef, inputV * vKoef);
    }

    public bool DoUseBorder()
    {
        return useBorder;
    }

    public bool DoAddShadow()
    {
        return addShadow;
    }

    public bool DoAddVolume()
    {
        return addVolume;
    }

    static void RGBtoHSV(ref float h, ref float s, ref float v, Color input)
    {
        float r = input.r;
        float g = input.g;
        float b = input.b;

        float max = Mathf.Max(r, g, b);
        float min = Mathf.Min(r, g, b);

        // Black has no hue or saturation, and returning here also avoids dividing by max.
        if (max == 0)
        {
            h = 0.0f;
            s = 0.0f;
            v = 0.0f;
            return;
        }
        v = max;
        float delta = max - min;
        // Greys have no hue, and returning here keeps the hue formulas from dividing by a
        // near-zero delta.
        if (delta < 0.00001f)
        {
            s = 0.0f;
            h = 0.0f;
            return;
        }
        s = delta / max;

        // The largest channel picks a sector offset of 0, 2 or 4, plus a fraction, which is then
        // scaled to degrees. Blue (0, 0, 1) gives 4 * 60 = 240. Red (1, 0, 0.5) gives -30, which
        // wraps to 330.
        if (r >= max)
            h = (g - b) / delta;
        else if (g >= max)
            h = 2f + (b - r) / delta;
        else
            h = 4f + (r - g) / delta;

        h *= 60f;

        if (h < 0.0f)
            h += 360f;
    }

    static Color HSVtoRGB(float h, float s, float v)
    {
        // Zero saturation gives a grey at level v, whatever the hue.
        if (s <= 0f)
            return new Color(v, v, v);

        float hue = h;
        if (hue >= 360.0f)
            hue = 0.0f;
        // Splits the hue into a 60-degree sector i and a fraction f. For example, h 90 with s 1
        // and v 1 gives i 1, f 0.5, p 0 and q 0.5, and case 1 yields (0.5, 1, 0).
        hue /= 60;
        int i = (int)hue;
        float f = hue - i;
        float p = v * (1f - s);
        float q = v * (1f - s * f);
        float t = v * (1f - s * (1f - f));

        float pr = 0.0f, pg = 0.0f, pb = 0.0f;

        switch (i)
        {
            case 0:
                pr = v; pg = t; pb = p;
                break;
            case 1:
                pr = q; pg = v; pb = p;
                break;
            case 2:
                pr = p; pg = v; pb = t;
                break;
            case 3:
                pr = p; pg = q; pb = v;
                break;
            case 4:
                pr = t; pg = p; pb = v;
                break;
            default:
                pr = v; pg = p; pb = q;
                break;
        }

        return new Color(pr, pg, pb);
    }
}
