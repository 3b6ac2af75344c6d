// The part and hole sprites that PartSpritesManager draws from a shape, a material and a palette.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PartSpritesManagerTests
{
    /// <summary>A size x size sprite: the colour inside a margin, transparent around it.</summary>
    static Sprite Square(int size, int margin, Color32 colour)
    {
        Color32[] cols = new Color32[size * size];
        for (int i = 0; i < cols.Length; i++)
        {
            int x = i % size, y = i / size;
            if (x >= margin && y >= margin && x < size - margin && y < size - margin) cols[i] = colour;
        }
        Texture2D texture = new Texture2D(size, size, TextureFormat.RGBA32, false);
        texture.SetPixels32(cols);
        return Sprite.Create(texture, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
    }

    static float Hue(Color colour)
    {
        Color.RGBToHSV(colour, out float h, out float s, out float v);
        return h;
    }

    [Fact]
    public void PartsTakeEachColourAndHolesShowTheEmptyColourInsideTheShapeOnly()
    {
        Engine.Errors.Clear();
        Color32 white = new Color32(255, 255, 255, 255);
        // As BaseTilesSetup and BaseColorsSetup: a material of a tile back, an empty tile and a
        // border; a palette with its under and shadow colours, glow, volumes and two colours.
        Sprite back = Square(32, 0, new Color32(200, 60, 60, 255));
        TileMaterial material = new TileMaterial(back, Square(32, 0, white), back);
        Palette palette = new Palette(new Color32(45, 45, 45, 255), new Color32(30, 30, 30, 255), new Color(1, 1, 1), 2, 2, false);
        palette.Add(new Color32(0, 180, 55, 0xff), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(0x00, 0x00, 0xbb, 0xff), 1.0f, 1.0f, true, true, false);
        PartSpritesManager sprites = new PartSpritesManager(new List<TileMaterial> { material });
        Sprite shape = Square(24, 4, white);
        sprites.AddPart(shape, null);

        // As TableBeh's level setup: the material's palette first, then the part's.
        material.AddPalette(palette);
        sprites.AddPalette(0, 0, palette);

        Color32[] shapeCols = shape.texture.GetPixels32();
        for (int iColor = 0; iColor < 2; iColor++)
        {
            Color32[] part = sprites.GetSprite(0, 0, palette, iColor, false).texture.GetPixels32();
            Color32[] hole = sprites.GetSprite(0, 0, palette, iColor, true).texture.GetPixels32();
            int centre = 12 * 24 + 12, rim = 12 * 24 + 4;

            Assert.Equal(Hue(palette.GetHSVColor(iColor).GetColor()), Hue(part[centre]), 2);
            Assert.Equal(255, part[centre].a);
            Assert.Equal(new Color32(45, 45, 45, 255), hole[centre]);
            // The rims shade towards the colour's dark tone.
            Assert.True(part[rim].r + part[rim].g + part[rim].b < part[centre].r + part[centre].g + part[centre].b);
            Assert.NotEqual(hole[centre], hole[rim]);
            for (int i = 0; i < shapeCols.Length; i++)
            {
                if (shapeCols[i].a == 0) Assert.True(part[i].a == 0 && hole[i].a == 0, "pixel " + i + " outside the shape");
            }
        }

        // Clear empties the history too: the set made again counts once.
        sprites.Clear();
        sprites.AddPalette(0, 0, palette);
        Assert.Equal(1, sprites.GetHistorySize());
        Assert.Empty(Engine.Errors);
    }
}
