using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds the per-palette sprite sets of one material for one tile part; a palette must be added
/// before its sprites can be fetched.
/// </summary>
public class TilePartMaterial
{
	private Dictionary<Palette, TilePartMatPalette> partsPalette; 
	private Sprite baseSprite;
	private Sprite borderSprite;
	private TileMaterial material;

	public TilePartMaterial(Sprite _baseSprite, Sprite _borderSprite, TileMaterial _material)
	{
		partsPalette = new Dictionary<Palette, TilePartMatPalette>();
		baseSprite = _baseSprite;
		borderSprite = _borderSprite;
		material = _material;
	}

	public void Clear()
	{
		// Each palette set is cleared before the dictionary itself, so no set is dropped without
		// its own Clear.
		foreach(Palette currPalette in partsPalette.Keys)
		{
			partsPalette[currPalette].Clear();
		}
		partsPalette.Clear();
	}
	
	public Sprite GetPart(Palette palette, int iColor)
	{
		// Getters never create a palette on demand; a missing palette logs an error and returns
		// null.
		if(!partsPalette.ContainsKey(palette))
		{
			Debug.LogError("Trying to get a sprite of a part for a not created palette.");
			return null;
		}

		return partsPalette[palette].GetPart(iColor);
	}

	public Sprite GetHole(Palette palette, int iColor)
	{
		if(!partsPalette.ContainsKey(palette))
		{
			Debug.LogError("Trying to get a sprite of a hole for a not created palette.");
			return null;
		}

		return partsPalette[palette].GetHole(iColor);
	}

	public void ClearPalette(Palette oldPalette)
	{
		if(!partsPalette.ContainsKey(oldPalette)) return;

		partsPalette[oldPalette].Clear();
		partsPalette.Remove(oldPalette);
	}

	public void AddPalette(Palette newPalette)
	{
		// Adding an existing palette is a no-op, so repeated AddPalette calls keep the first set.
		if(partsPalette.ContainsKey(newPalette)) return;

		TilePartMatPalette currSprites = new TilePartMatPalette(baseSprite, borderSprite, material, newPalette);
		if(currSprites == null) return;

		partsPalette.Add(newPalette, currSprites);
	}

	public bool HasPalette(Palette newPalette)
	{
		return partsPalette.ContainsKey(newPalette);
	}
	
}

/// <summary>
/// The part and hole sprites of one tile part in one material, two per palette colour, all built
/// at once. A part shows the tile in colour i cut to the part's shape; a hole shows the empty tile
/// through the same shape. Pixels outside the shape stay transparent.
/// </summary>
public class TilePartMatPalette
{
	private List<Sprite> parts;
	private List<Sprite> holes;

	public TilePartMatPalette(Sprite baseSprite, Sprite borderSprite, TileMaterial material, Palette palette)
	{
		parts = new List<Sprite>();
		holes = new List<Sprite>();

		// The material's palette must be added first; GetEmptySprite has logged it if not.
		Sprite emptySprite = material.GetEmptySprite(palette);
		if(emptySprite == null) return;

		int width = Mathf.FloorToInt(baseSprite.rect.width);
		int height = Mathf.FloorToInt(baseSprite.rect.height);
		// The part is read from the middle of the tile, as if it sat at the tile's centre.
		Rect tileRect = material.GetRect();
		int tileX = (Mathf.FloorToInt(tileRect.width) - width) / 2;
		int tileY = (Mathf.FloorToInt(tileRect.height) - height) / 2;
		Color32[] shapeCols = baseSprite.texture.GetPixels32();
		Color32[] borderCols = borderSprite != null ? borderSprite.texture.GetPixels32() : null;
		Color32[] emptyCols = emptySprite.texture.GetPixels32();

		// Distance of each shape pixel to the nearest pixel outside the shape (the sprite's own
		// edge counts as outside), looked for only as far as the widest volume.
		int limit = System.Math.Max(palette.GetInnerVolume(), palette.GetOuterVolume());
		bool[] inShape = new bool[width * height];
		for(int i = 0; i < inShape.Length; ++i)
		{
			inShape[i] = PixelAt(baseSprite, shapeCols, i % width, i / width).a > 0;
		}
		float[] edge = new float[width * height];
		for(int i = 0; i < edge.Length; ++i)
		{
			if(!inShape[i]) continue;

			int best = (limit + 1) * (limit + 1);
			for(int dy = -limit; dy <= limit; ++dy)
			{
				for(int dx = -limit; dx <= limit; ++dx)
				{
					int x = i % width + dx;
					int y = i / width + dy;
					if(x < 0 || y < 0 || x >= width || y >= height || !inShape[y * width + x]) best = System.Math.Min(best, dx * dx + dy * dy);
				}
			}
			edge[i] = (float)System.Math.Sqrt(best);
		}

		for(int iColor = 0; iColor < palette.Count(); ++iColor)
		{
			HSVColor hsv = palette.GetHSVColor(iColor);
			Sprite coloredSprite = material.GetColoredSprite(palette, iColor);
			Color32[] coloredCols = coloredSprite.texture.GetPixels32();
			Color32[] partCols = new Color32[width * height];
			Color32[] holeCols = new Color32[width * height];
			for(int y = 0; y < height; ++y)
			{
				for(int x = 0; x < width; ++x)
				{
					int i = y * width + x;
					Color32 shape = PixelAt(baseSprite, shapeCols, x, y);
					Color32 border = borderSprite != null ? PixelAt(borderSprite, borderCols, x, y) : new Color32(0, 0, 0, 0);
					partCols[i] = Paint(GetPixelType(shape, border, edge[i], false, hsv, palette), shape, border, PixelAt(coloredSprite, coloredCols, x + tileX, y + tileY), edge[i], hsv, palette);
					holeCols[i] = Paint(GetPixelType(shape, border, edge[i], true, hsv, palette), shape, border, PixelAt(emptySprite, emptyCols, x + tileX, y + tileY), edge[i], hsv, palette);
				}
			}
			parts.Add(CreateSprite(partCols, width, height, baseSprite.texture.format));
			holes.Add(CreateSprite(holeCols, width, height, baseSprite.texture.format));
		}
	}

	/// <summary>
	/// A part shades its own rim inside the edge (inner volume); a hole shows, inside its edge, the
	/// wall of the tile around it (outer volume) and, for colours with a shadow, the shadow below.
	/// Borders lie over both where the colour uses them, in holes only if the palette says so.
	/// Coloured (not grey) pixels of the shape are a picture drawn on the part.
	/// </summary>
	private static PixelType GetPixelType(Color32 shape, Color32 border, float edge, bool isHole, HSVColor hsv, Palette palette)
	{
		if(shape.a == 0) return PixelType.Transparent;
		if(border.a > 0 && hsv.DoUseBorder() && (!isHole || palette.useBordersInHoles())) return PixelType.Border;
		if(!isHole)
		{
			if(shape.r != shape.g || shape.g != shape.b) return PixelType.Picture;
			if(hsv.DoAddVolume() && edge <= palette.GetInnerVolume()) return PixelType.VolumeInside;
			return PixelType.Body;
		}
		if(hsv.DoAddVolume() && edge <= palette.GetOuterVolume()) return PixelType.VolumeOutside;
		if(hsv.DoAddShadow()) return PixelType.HoleOnlyShadow;
		return PixelType.Body;
	}

	/// <summary>
	/// fill is the tile's pixel behind this one: the coloured tile for a part, the empty one for a
	/// hole. Volumes go from the colour's dark tone at the edge to the fill at their width.
	/// </summary>
	private static Color32 Paint(PixelType type, Color32 shape, Color32 border, Color32 fill, float edge, HSVColor hsv, Palette palette)
	{
		Color32 result;
		switch(type)
		{
			case PixelType.Transparent:
				return new Color32(0, 0, 0, 0);
			case PixelType.Border:
				result = Mix(fill, (Color32)hsv.GetChangedColor(border), border.a / 255f);
				break;
			case PixelType.VolumeInside:
				result = Mix((Color32)hsv.GetDarkColor(), fill, edge / (palette.GetInnerVolume() + 1));
				break;
			case PixelType.VolumeOutside:
				result = Mix((Color32)hsv.GetDarkColor(), fill, edge / (palette.GetOuterVolume() + 1));
				break;
			case PixelType.HoleOnlyShadow:
				result = (Color32)palette.GetShadow();
				break;
			case PixelType.Picture:
				result = shape;
				break;
			default:
				result = fill;
				break;
		}
		// The shape's alpha is kept, so soft edges stay as they were drawn.
		result.a = shape.a;
		return result;
	}

	private static Color32 Mix(Color32 from, Color32 to, float t)
	{
		return new Color32((byte)(from.r + (to.r - from.r) * t), (byte)(from.g + (to.g - from.g) * t), (byte)(from.b + (to.b - from.b) * t), (byte)(from.a + (to.a - from.a) * t));
	}

	/// <summary>
	/// The pixel at x, y of the sprite's rect (the sprite may be a region of a bigger texture);
	/// a point outside the rect takes the nearest pixel on its edge.
	/// </summary>
	private static Color32 PixelAt(Sprite sprite, Color32[] cols, int x, int y)
	{
		Rect rect = sprite.rect;
		x = System.Math.Min(System.Math.Max(x, 0), Mathf.FloorToInt(rect.width) - 1);
		y = System.Math.Min(System.Math.Max(y, 0), Mathf.FloorToInt(rect.height) - 1);
		return cols[(y + (int)rect.y) * sprite.texture.width + x + (int)rect.x];
	}

	private static Sprite CreateSprite(Color32[] cols, int width, int height, TextureFormat format)
	{
		Texture2D texture = new Texture2D(width, height, format, false);
		texture.SetPixels32(cols);
		texture.Apply();
		return Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
	}

	public Sprite GetPart(int iColor)
	{
		if(iColor < 0 || iColor >= parts.Count)
		{
			Debug.LogError("Index of part sprite is out of range.");
			return null;
		}

		return parts[iColor];
	}

	public Sprite GetHole(int iColor)
	{
		if(iColor < 0 || iColor >= holes.Count)
		{
			Debug.LogError("Index of hole sprite is out of range.");
			return null;
		}

		return holes[iColor];
	}

	public void Clear()
	{
		// The textures were made here too, so they go with their sprites.
		foreach(Sprite currSprite in parts)
		{
			Object.Destroy(currSprite.texture);
			Object.Destroy(currSprite);
		}
		foreach(Sprite currSprite in holes)
		{
			Object.Destroy(currSprite.texture);
			Object.Destroy(currSprite);
		}
		parts.Clear();
		holes.Clear();
	}
}

/// <summary>
/// One tile part across every material; matParts keeps the order of the materials list, so iMat
/// indexes that list.
/// </summary>
public class TilePartSprite
{
	private List<TilePartMaterial> matParts;

	public TilePartSprite(Sprite shapeSprite, Sprite borderSprite, List<TileMaterial> materials)
	{
		matParts = new List<TilePartMaterial>();
		
		foreach(TileMaterial currMat in materials)
		{
			TilePartMaterial currPalSprites = new TilePartMaterial(shapeSprite, borderSprite, currMat);

			matParts.Add(currPalSprites);
		}
	}

	public void Clear()
	{
		// Clears only the palettes inside each material; the material entries stay, so indices
		// remain valid.
		foreach(TilePartMaterial currPalSprites in matParts)
		{
			currPalSprites.Clear();
		}
	}

	public void ClearPalette(int iMat, Palette palette)
	{
		if(iMat < 0 || iMat >= matParts.Count)
		{
			Debug.LogError("Index of material is out of range.");
			return;
		}

		matParts[iMat].ClearPalette(palette);
	}

	public void AddPalette(int iMat, Palette palette)
	{
		if(iMat < 0 || iMat >= matParts.Count)
		{
			Debug.LogError("Index of material is out of range.");
			return;
		}

		matParts[iMat].AddPalette(palette);
	}

	public bool HasPalette(int iMat, Palette palette)
	{
		// No range check here, unlike the other members; an out-of-range iMat throws.
		return matParts[iMat].HasPalette(palette);
	}

	public Sprite GetSprite(int iMat, Palette palette, int iColor, bool isHole)
	{
		if(matParts.Count < 1)
		{
			Debug.LogError("Sprites list is empty.");
			return null;	
		}

		if(iMat < 0 || iMat >= matParts.Count)
		{
			Debug.LogError("Material index " + iMat + " is out of range.");
			return null;
		}

		if(isHole) return matParts[iMat].GetHole(palette, iColor);

		return matParts[iMat].GetPart(palette, iColor);
	}
		
}

/// <summary>
/// Key of one created palette set in the history: part, material and palette.
/// </summary>
public class CreatedSprite
{
	public int iPart;
	public int iMat;
	public Palette palette;

	public CreatedSprite(int _iPart, int _iMat, Palette _palette)
	{
		iPart = _iPart;
		iMat = _iMat;
		palette = _palette;
	}
}

// Feed this manager of a agame with materials.
// Get sprites from it.
public class PartSpritesManager
{
	private List<TilePartSprite> sprites; // Parts with all materials.
	private List<TileMaterial> materials;
	
	/// <summary>
	/// Oldest created sets sit at index 0 and are dropped first when the cache grows past its
	/// limit.
	/// </summary>
	private List<CreatedSprite> history; // history of created sprites.

	public PartSpritesManager(List<TileMaterial> _materials)
	{
		materials = _materials;
		sprites = new List<TilePartSprite>();
		history = new List<CreatedSprite>();
	}

	public void Clear()
	{
		foreach(TilePartSprite currSpr in sprites)
		{
			currSpr.Clear();
		}
		history.Clear();
	}
	
	public void AddPart(Sprite shapeSprite, Sprite borderSprite)
	{
		TilePartSprite currPart = new TilePartSprite(shapeSprite, borderSprite, materials);
		sprites.Add(currPart);
	}

	public Sprite GetSprite(int iPart, int iMat, Palette palette, int iColor, bool isHole)
	{
		if(sprites.Count < 1)
		{
			Debug.LogError("Sprites list is empty.");
			return null;	
		}

		if(iPart < 0 || iPart >= sprites.Count)
		{
			Debug.LogError("Part index " + iPart + " is out of range 0-" + (sprites.Count-1));
			return null;
		}

		// A null result is only logged; the caller still gets null.
		Sprite result = sprites[iPart].GetSprite(iMat, palette, iColor, isHole);
		if(result == null)
		{
			Debug.Log("Sprite " + iPart + " mat " + iMat + " not found.");
		}

		return sprites[iPart].GetSprite(iMat, palette, iColor, isHole);
	}

	/// <summary>
	/// Moves a matching entry to the end so it becomes the newest and is evicted last.
	/// </summary>
	public void LiftUpInHistory(int iPart, int iMat, Palette palette)
	{
		for(int i = 0; i < history.Count; ++i)
		{
			if(history[i].iPart == iPart
				&& history[i].iMat == iMat
				&& history[i].palette == palette)
			{
				CreatedSprite save = history[i];
				history.RemoveAt(i);
				history.Add(save);
				return;
			}
		}

		Debug.Log("Not found sprite to lift in history.");
	}

	public void AddPalette(int iPart, int iMat, Palette palette)
	{
		if(sprites.Count < 1)
		{
			Debug.LogError("Sprites list is empty.");
			return;	
		}

		if(iPart < 0 || iPart >= sprites.Count)
		{
			Debug.LogError("Part index " + iPart + " is out of range 0-" + (sprites.Count-1));
			return;
		}

		// An already created set is neither recreated nor moved in history; call LiftUpInHistory
		// to mark it as recently used.
		if(HasPalette(iPart, iMat, palette)) return;

		// Eviction runs before the new set is added, so the history can reach nSpritesToKeep + 1
		// entries. With a limit of 10 and 11 entries, one is dropped and one added, leaving 11.
		while(history.Count > GameConfig.nSpritesToKeep)
		{
			CreatedSprite deleted = history[0];
			sprites[deleted.iPart].ClearPalette(deleted.iMat, deleted.palette);
			history.RemoveAt(0);
		}

		sprites[iPart].AddPalette(iMat, palette);

		CreatedSprite toAdd = new CreatedSprite(iPart, iMat, palette);
		history.Add(toAdd);
	}

	public int GetHistorySize()
	{
		return history.Count;
	}

	public int GetHistoryNumberOfSprites()
	{
		int result = 0;
		foreach(CreatedSprite currSprite in history)
		{
			// Two sprites per palette colour, so a 5-colour palette counts 10.
			result += currSprite.palette.Count()*2; // Shape and border sprites. 
		}

		return result;
	}

	public bool HasPalette(int iPart, int iMat, Palette palette)
	{
		// No range check; an out-of-range iPart throws.
		return sprites[iPart].HasPalette(iMat, palette);
	}

	public int Count()
	{
		return sprites.Count;
	}
}
