/*
 * Keeps an ordered list of sprites plus one separate "empty" sprite, and destroys the sprites it
 * drops. Setting a new empty sprite destroys the previous one. Clear destroys every listed sprite
 * and the empty one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatPalette {
    List<Sprite> sprites;
    Sprite empty;

    public MatPalette() {
        sprites = new List<Sprite>();
    }

    /// <summary>
    /// A null argument is logged and ignored, so the current empty sprite stays in place.
    /// </summary>
    public void SetEmpty(Sprite newEmpty) {
        if (newEmpty == null) {
            Debug.LogError("Trying to add a null sprite.");
            return;
        }
        if (empty != null) {
            Object.Destroy(empty);
        }
        empty = newEmpty;
    }

    public void AddSprite(Sprite newSprite) {
        if (newSprite == null) {
            Debug.LogError("Trying to add a null sprite.");
            return;
        }
        sprites.Add(newSprite);
    }

    public void Clear() {
        foreach (Sprite curSprite in this.sprites) {
            Object.Destroy(curSprite);
        }
        sprites.Clear();
        Object.Destroy(empty);
    }

    /// <summary>
    /// An out-of-range index is logged and gives null, so callers must handle a null sprite.
    /// </summary>
    public Sprite GetSprite(int index) {
        if ((index < 0) || (index >= sprites.Count)) {
            Debug.LogError("Index of sprite is out of range.");
            return null;
        }
        return (sprites[index]);
    }

    public Sprite GetEmpty() {
        return empty;
    }
}
