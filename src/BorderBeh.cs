/*
 * Builds a rectangular frame of sprite tiles around an area. Create picks a block of eight sprites
 * from borderBases, starting at index * 8. The colored overload makes recolored copies of them
 * through HSVColor, replacing the color of every non-transparent pixel and keeping its alpha.
 * MakeBorder then spawns eight borderTile objects: four edges stretched along the sides and four
 * unscaled corners. It records them in borders so Clear can destroy them. Create must run before
 * MakeBorder or Clear, because it sets borders and borderSprites, and a second Create is refused
 * once sprites exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class BorderBeh : MonoBehaviour
{
    /// <summary>
    /// Flat array of base sprites in blocks of eight per border style, where block k occupies
    /// indexes k*8 to k*8+7; MakeBorder reads the slots of a block in a fixed order.
    /// </summary>
    public Sprite[] borderBases;
    public GameObject borderTile;
    /// <summary>
    /// The eight sprites of the chosen block: either references into borderBases or generated
    /// copies, as shown by changed.
    /// </summary>
    Sprite[] borderSprites;

    int index;
    /// <summary>
    /// True only when Create generated new sprites and textures, which OnDestroy must then destroy.
    /// </summary>
    bool changed;

    /// <summary>
    /// Tile objects spawned by MakeBorder, kept so Clear can destroy them.
    /// </summary>
    List<GameObject> borders;

    Color borderColor;
    float koefSaturation;
    float koefValue;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //Without color
    public void Create(int _index)
    {
        // Block _index needs (_index + 1) * 8 sprites; with 16 bases, index 1 needs 16 and passes,
        // while index 2 needs 24 and is rejected.
        if (_index < 0 || (_index + 1) * 8 > borderBases.Length)
        {
            Debug.LogError("Index of border bases is out of range.");
            return;
        }
        // borderSprites stays null until the first successful Create and holds eight entries
        // afterwards, so any later call stops here.
        if (borderSprites != null)
        {
            if (borderSprites.Length > 0)
            {
                Debug.LogError("Double creation of border.");
                return;
            }
        }
        borders = new List<GameObject>();
        index = _index;

        // These sprites belong to borderBases, so OnDestroy must leave them alone.
        changed = false;

        borderSprites = new Sprite[8];
        for (int i = 0; i < 8; i++)
        {
            // Only references are copied; for example index 2 takes borderBases[16] to
            // borderBases[23].
            borderSprites[i] = borderBases[i + index * 8];
        }
    }

    //With color
    public void Create(int _index, Color newColor, float sKoef, float vKoef)
    {
        if (_index < 0 || (_index + 1) * 8 > borderBases.Length)
        {
            Debug.LogError("Index of border bases is out of range.");
            return;
        }
        if (borderSprites != null)
        {
            if (borderSprites.Length > 0)
            {
                Debug.LogError("Double creation of border.");
                return;
            }
        }
        borders = new List<GameObject>();
        index = _index;

        // Set so that OnDestroy frees the sprites and textures created below.
        changed = true;

        // The target color and the two factors go to HSVColor, whose GetChangedColor maps each
        // visible pixel in the loop.
        HSVColor newHSVc = new HSVColor(newColor, sKoef, vKoef, false, false, false);
        borderSprites = new Sprite[8];
        for (int i = 0; i < 8; i++)
        {
            Sprite orig = borderBases[i + index * 8];
            Rect origRect = orig.rect;
            // The texture matches the sprite rect in size and the source texture in format, with
            // no mipmaps; point filtering and clamping keep scaled tiles from blending or wrapping
            // pixels at their edges.
            Texture2D tex2d = new Texture2D(Mathf.FloorToInt(origRect.width), Mathf.FloorToInt(origRect.height), orig.texture.format, false);
            tex2d.filterMode = FilterMode.Point;
            tex2d.wrapMode = TextureWrapMode.Clamp;
            Graphics.CopyTexture(orig.texture, tex2d);
            // The rect covers the whole new texture, because the copy starts at its origin.
            Rect newRect = new Rect(0f, 0f, origRect.width, origRect.height);

            {
                Color32[] color32s = tex2d.GetPixels32();
                for (int j = 0; j < color32s.Length; j++)
                {
                    // Fully transparent pixels are skipped so the tile keeps its outline.
                    if (color32s[j].a > 0)
                    {
                        Color32 newColor32 = (Color32)newHSVc.GetChangedColor(color32s[j]);
                        // The original alpha is put back so that semi-transparent pixels stay as
                        // transparent as before.
                        newColor32.a = color32s[j].a;
                        color32s[j] = newColor32;
                    }
                }
                tex2d.SetPixels32(color32s);
            }

            // Apply uploads the edited pixels; the sprite is centered on its pivot at 100 pixels
            // per unit.
            tex2d.Apply();
            Sprite newSprite = Sprite.Create(tex2d, newRect, new Vector2(0.5f, 0.5f), 100);
            newSprite.texture.Apply();
            borderSprites[i] = newSprite;
        }
    }

    /// <summary>
    /// Destroys every tile made by MakeBorder and empties the list, but keeps the sprites so
    /// MakeBorder can run again; needs a prior Create, which makes the list.
    /// </summary>
    public void Clear()
    {
        foreach (var el in borders)
        {
            Destroy(el);
        }
        borders.Clear();
    }

    void OnDestroy()
    {
        
        // Only generated sprites are destroyed here, never the shared borderBases assets.
        if (changed)
        {
            // Destroying a sprite leaves its texture in place, so the generated textures are
            // destroyed with their sprites.
            foreach (var el in borderSprites)
            {
                Destroy(el.texture);
                Destroy(el);
            }
        }
    }

    /// <summary>
    /// start is the position of the area's bottom-left tile, and xSize and ySize count tiles of
    /// GameConfig.tileSizeScale world units; every border piece sits one tile outside the area.
    /// Create must have run first.
    /// </summary>
    public void MakeBorder(Vector2 start, int xSize, int ySize)
    {
        if (borderSprites.Length < 8)
        {
            Debug.LogError("Border sprites are not ready.");
            return;
        }

        int i = 0;
        // The slot names follow the block order; each side below picks its slot by role, not by
        // name.
        Sprite upDown = borderSprites[i + 0];
        Sprite upDownInverse = borderSprites[i + 1];
        Sprite leftRight = borderSprites[i + 2];
        Sprite rightLeft = borderSprites[i + 3];
        Sprite upLeft = borderSprites[i + 4];
        Sprite upRight = borderSprites[i + 5];
        Sprite downRight = borderSprites[i + 6];
        Sprite downLeft = borderSprites[i + 7];

        //Left
        float currTileX = -1 * GameConfig.tileSizeScale + start.x;
        float currTileY = ySize * GameConfig.tileSizeScale + start.y;
        // Vertical midpoint of rows 0 to ySize-1; with ySize 4, scale 1 and start.y 0 it gives (2
        // - 0.5) = 1.5, halfway between rows 0 and 3.
        float centerTileY = ((ySize / 2f) - 0.5f) * GameConfig.tileSizeScale + start.y;
        var locFirstTile = Instantiate(borderTile, new Vector3(currTileX, centerTileY, 0), Quaternion.identity);
        locFirstTile.GetComponent<SpriteRenderer>().sprite = rightLeft;
        // A single tile scaled by ySize covers the full height instead of one tile per row.
        locFirstTile.transform.localScale = new Vector3(1, ySize, 1);
        borders.Add(locFirstTile);

        //Right
        currTileX = xSize * GameConfig.tileSizeScale + start.x;
        // The right edge goes in column xSize, one past the last column xSize-1, at the same
        // vertical midpoint.
        var locLastTile = Instantiate(borderTile, new Vector3(currTileX, centerTileY, 0), Quaternion.identity);
        locLastTile.GetComponent<SpriteRenderer>().sprite = upDownInverse;
        locLastTile.transform.localScale = new Vector3(1, ySize, 1);
        borders.Add(locLastTile);


        //Down
        currTileY = -1 * GameConfig.tileSizeScale + start.y;
        // Horizontal midpoint of columns 0 to xSize-1; xSize 6 gives 2.5 tiles from start.x.
        currTileX = ((xSize / 2f) - 0.5f) * GameConfig.tileSizeScale + start.x;
        var locDownTile = Instantiate(borderTile, new Vector3(currTileX, currTileY, 0), Quaternion.identity);
        locDownTile.GetComponent<SpriteRenderer>().sprite = leftRight;
        locDownTile.transform.localScale = new Vector3(xSize, 1, 1);
        borders.Add(locDownTile);

        //Up
        currTileY = ySize * GameConfig.tileSizeScale + start.y;
        // The top edge goes in row ySize and shares the horizontal midpoint and width with the
        // bottom edge.
        var locUpTile = Instantiate(borderTile, new Vector3(currTileX, currTileY, 0), Quaternion.identity);
        locUpTile.GetComponent<SpriteRenderer>().sprite = upDown;
        locUpTile.transform.localScale = new Vector3(xSize, 1, 1);
        borders.Add(locUpTile);




        // Corner tiles are not scaled; with xSize 6, ySize 4, scale 1 and start at the origin, the
        // four corners land at (-1,-1), (6,-1), (6,4) and (-1,4) in that order.
        currTileY = -1 * GameConfig.tileSizeScale + start.y;
        currTileX = -1 * GameConfig.tileSizeScale + start.x;
        var locUpLeftTile = Instantiate(borderTile, new Vector3(currTileX, currTileY, 0), Quaternion.identity);
        locUpLeftTile.GetComponent<SpriteRenderer>().sprite = downRight;
        borders.Add(locUpLeftTile);

        currTileY = -1 * GameConfig.tileSizeScale + start.y;
        currTileX = xSize * GameConfig.tileSizeScale + start.x;
        var locUpRightTile = Instantiate(borderTile, new Vector3(currTileX, currTileY, 0), Quaternion.identity);
        locUpRightTile.GetComponent<SpriteRenderer>().sprite = downLeft;
        borders.Add(locUpRightTile);

        currTileY = ySize * GameConfig.tileSizeScale + start.y;
        currTileX = xSize * GameConfig.tileSizeScale + start.x;
        var locDownRightTile = Instantiate(borderTile, new Vector3(currTileX, currTileY, 0), Quaternion.identity);
        locDownRightTile.GetComponent<SpriteRenderer>().sprite = upRight;
        borders.Add(locDownRightTile);

        currTileY = ySize * GameConfig.tileSizeScale + start.y;
        currTileX = -1 * GameConfig.tileSizeScale + start.x;
        var locDownLeftTile = Instantiate(borderTile, new Vector3(currTileX, currTileY, 0), Quaternion.identity);
        locDownLeftTile.GetComponent<SpriteRenderer>().sprite = upLeft;
        borders.Add(locDownLeftTile);
    }
}
