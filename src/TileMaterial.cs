/*
 * Builds and caches recolored copies of a tile's sprites for each palette. AddPalette creates a
 * MatPalette holding one backdrop sprite, where pure white pixels take the palette's under color,
 * plus one recolored copy of the base sprite's region for each palette color. These are stored
 * under that palette as the key. The getters only work for palettes already added; otherwise they
 * log an error and return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileMaterial
{
    Sprite baseSprite;
    Sprite empty;
    Sprite border;
    Dictionary<Palette, MatPalette> matPalettes;

    public TileMaterial(Sprite _baseSprite, Sprite _empty, Sprite _border)
    {
        baseSprite = _baseSprite;
        empty = _empty;
        border = _border;
        matPalettes = new Dictionary<Palette, MatPalette>();
    }

    /// <summary>
    /// Releases each palette's sprites through MatPalette.Clear before the dictionary itself is
    /// emptied.
    /// </summary>
    public void Clear()
    {
        foreach (Palette p in matPalettes.Keys)
        {
            MatPalette matPalette = matPalettes[p];
            matPalette.Clear();
        }
        matPalettes.Clear();
    }

    public Rect GetRect() {  return baseSprite.textureRect;  }

    public void AddPalette(Palette newPalette)
    {
        if (newPalette == null)
        {
            Debug.LogError("Trying to add a null palette.");
            return;
        }
        // A palette that is already present is skipped, so its sprites are built only once.
        if (matPalettes.ContainsKey(newPalette))
            return;

        MatPalette matPalette = new MatPalette();

        // 밑그림 스프라이트 만들기.
        Rect emptyRect = empty.rect;
        Texture2D emptyTexture = new Texture2D(Mathf.FloorToInt(emptyRect.width), Mathf.FloorToInt(emptyRect.height), empty.texture.format, false);
        // The pixels are copied into a separate texture, so the recoloring below leaves the shared
        // empty texture unchanged.
        Graphics.CopyTexture(empty.texture, emptyTexture);

        Rect rect = new Rect(0, 0, emptyRect.width, emptyRect.height);
        Color32 underColor = (Color32)newPalette.GetUnderColor();
        Color32[] emptyCols = emptyTexture.GetPixels32();
        for (int i = 0; i < emptyCols.Length; i++)
        {
            // Only exact white matches, whatever its alpha; the alpha is replaced by the under
            // color's alpha.
            if (emptyCols[i].r == 255 && emptyCols[i].g == 255 && emptyCols[i].b == 255)
                emptyCols[i] = underColor;
        }
        emptyTexture.SetPixels32(emptyCols);
        emptyTexture.Apply();
        Sprite emptySprite = Sprite.Create(emptyTexture, rect, new Vector2(0.5f, 0.5f));
        emptySprite.texture.Apply();

        matPalette.SetEmpty(emptySprite);

        // 배경 스프라이트 만들기.
        Color32[] mainCols = baseSprite.texture.GetPixels32();
        Rect rect_all = baseSprite.rect;
        Rect rect_all_new = new Rect(0, 0, rect_all.width, rect_all.height);
        int pixelCount = (int)(rect_all_new.width * rect_all_new.height);
        int srcX = (int)rect_all.x;
        int srcY = (int)rect_all.y;
        int width = (int)rect_all_new.width;
        // This buffer is reused for every color, and each pass overwrites all of its entries.
        Color32[] cols = new Color32[pixelCount];
        // Sprites are added in palette order, so sprite index i matches color index i in
        // GetColoredSprite.
        for (int iColor = 0; iColor < newPalette.Count(); iColor++)
        {
            Texture2D texture = new Texture2D(Mathf.FloorToInt(rect_all.width), Mathf.FloorToInt(rect_all.height), baseSprite.texture.format, false);
            HSVColor hsv = newPalette.GetHSVColor(iColor);

            for (int y = 0; y < (int)rect_all_new.yMax; y++)
            {
                // Converts to the row start in the full texture; e.g. a rect at (32,16) in a
                // 256-wide texture gives row 2 at (2+16)*256+32 = 4640.
                int old_loc = (y + srcY) * baseSprite.texture.width + srcX;
                int new_loc = y * width;
                for (int x = 0; x < (int)rect_all_new.xMax; x++)
                {
                    Color32 col_old = mainCols[old_loc + x];
                    cols[new_loc + x] = (Color32)hsv.GetChangedColor(col_old);
                }
            }

            texture.SetPixels32(cols);
            texture.Apply();
            Sprite newSprite = Sprite.Create(texture, rect_all_new, new Vector2(0.5f, 0.5f));
            newSprite.texture.Apply();

            matPalette.AddSprite(newSprite);
        }

        matPalettes.Add(newPalette, matPalette);
    }

    /// <summary>
    /// Returns the sprite built for iColor by AddPalette, which must have been called for this
    /// palette first.
    /// </summary>
    public Sprite GetColoredSprite(Palette palette, int iColor)
    {
        if(!matPalettes.ContainsKey(palette))
        {
            Debug.LogError("Material doesn't contain prepared palette.");
            return null;
        }
        MatPalette matPalette = matPalettes[palette];
        return matPalette.GetSprite(iColor);
    }

    public Sprite GetEmptySprite(Palette palette)
    {
        if (!matPalettes.ContainsKey(palette))
        {
            Debug.LogError("Material doesn't contain prepared palette.");
            return null;
        }
        MatPalette matPalette = matPalettes[palette];
        return matPalette.GetEmpty();
    }

    public Sprite GetBorderSprite() { return border;  }
}
