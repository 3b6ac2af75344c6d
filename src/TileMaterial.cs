using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds and caches, per palette, a tinted blank sprite and one recoloured sprite per palette
/// colour; a palette must be added before its sprites are requested.
/// </summary>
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
        // A palette already prepared is kept as is, so adding it again builds nothing new.
        if (matPalettes.ContainsKey(newPalette))
            return;

        MatPalette matPalette = new MatPalette();

        // 밑그림 스프라이트 만들기.
        Rect p = empty.rect;
        // CopyTexture copies the whole source texture, so the new texture must match its size and
        // format; this assumes the empty sprite fills its texture.
        Texture2D emptyTexture = new Texture2D(Mathf.FloorToInt(p.width), Mathf.FloorToInt(p.height), empty.texture.format, false);
        Graphics.CopyTexture(empty.texture, emptyTexture);

        Rect rect = new Rect(0, 0, p.width, p.height);
        Color32 ccc = (Color32)newPalette.GetUnderColor();
        Color32[] aCols = emptyTexture.GetPixels32();
        for (int iii = 0; iii < aCols.Length; iii++)
        {
            // Only pure white pixels take the palette's under colour, and alpha keeps the palette
            // colour's value; any other pixel is left as drawn.
            if (aCols[iii].r == 255 && aCols[iii].g == 255 && aCols[iii].b == 255)
                aCols[iii] = ccc;
        }
        emptyTexture.SetPixels32(aCols);
        emptyTexture.Apply();
        Sprite emptySprite = Sprite.Create(emptyTexture, rect, new Vector2(0.5f, 0.5f));
        emptySprite.texture.Apply();

        matPalette.SetEmpty(emptySprite);

        // 배경 스프라이트 만들기.
        Color32[] mainCols = baseSprite.texture.GetPixels32();
        Rect rect_all = baseSprite.rect;
        Rect rect_all_new = new Rect(0, 0, rect_all.width, rect_all.height);
        int iWidth = (int)(rect_all_new.width * rect_all_new.height);
        int xxx = (int)rect_all.x;
        int yyy = (int)rect_all.y;
        int plus = (int)rect_all_new.width;
        // One buffer is reused for every colour; each pass overwrites all width*height entries
        // before SetPixels32, so no stale pixels carry over.
        Color32[] cols = new Color32[iWidth];
        for (int ii = 0; ii < newPalette.Count(); ii++)
        {
            Texture2D texture = new Texture2D(Mathf.FloorToInt(rect_all.width), Mathf.FloorToInt(rect_all.height), baseSprite.texture.format, false);
            HSVColor hsv = newPalette.GetHSVColor(ii);

            for (int iii = 0; iii < (int)rect_all_new.yMax; iii++)
            {
                // Row offset into the whole source texture: baseSprite may be an atlas region, so
                // its rect x/y shift every read. A 32x32 sprite at (64,16) in a 256-wide texture
                // reads row 0 from index 16*256+64 = 4160.
                int old_loc = (int)((iii + yyy) * baseSprite.texture.width + xxx);
                int new_loc = (int)(iii * plus);
                for (int jjj = 0; jjj < (int)rect_all_new.xMax; jjj++)
                {
                    Color32 col_old = mainCols[old_loc + jjj];
                    cols[new_loc + jjj] = (Color32)hsv.GetChangedColor(col_old);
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
    /// Returns null, with an error logged, if the palette was never added.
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
