/*
 * Shows a tile's board coordinates as two sprites beside the tile, refreshed every frame. Create
 * must run first to supply the tile and spawn both sprite objects; until then Update does nothing.
 * OnDestroy removes both objects.
 */
using UnityEngine;

public class DebugCoordsBeh : MonoBehaviour
{
    public GameObject DebugCoordBase;
    public Sprite[] coordsSprites;

    GameObject tile;
    GameObject x;
    GameObject y;

    public void Create(GameObject _tile)
    {
        tile = _tile;
        x = GameObject.Instantiate(DebugCoordBase);
        y = GameObject.Instantiate(DebugCoordBase);
    }

    void OnDestroy()
    {
        GameObject.Destroy(x);
        GameObject.Destroy(y);
    }

    void Start()
    {

    }

    void Update()
    {
        if (tile != null)
        {
            BoardCoords coords = tile.GetComponent<TileBeh>().GetBoardCoords();
            // The sign is dropped, so (-3, 2) shows 3 and 2. Each absolute value must be a valid
            // index into coordsSprites.
            int index = Mathf.Abs(coords.x);
            x.GetComponent<SpriteRenderer>().sprite = coordsSprites[index];

            index = Mathf.Abs(coords.y);
            y.GetComponent<SpriteRenderer>().sprite = coordsSprites[index];

            x.transform.position = tile.transform.position + new Vector3(-0.1f, 0.0f, 0.0f);
            y.transform.position = tile.transform.position + new Vector3(0.1f, 0.0f, 0.0f);
        }
    }
}
