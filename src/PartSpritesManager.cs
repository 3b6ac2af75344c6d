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
