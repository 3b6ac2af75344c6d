/*
 * Keeps tiles in three lists: done, postponed and to be destroyed. MoveDoneTiles sends done tiles
 * to the destroy list and makes postponed tiles the new done tiles. Update destroys a queued tile
 * only once its TileBeh state is Done.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyManager
{
  public List<GameObject> doneTiles;
  public List<GameObject> destTiles;
  public List<GameObject> postponedTiles;

  public DestroyManager()
  {
    doneTiles = new List<GameObject>();
    destTiles = new List<GameObject>();
    postponedTiles = new List<GameObject>();
  }

  public void AddTile(GameObject newTile)
  {
    doneTiles.Add(newTile);
  }

  public void AddTileToDestroy(GameObject newTile)
  {
    destTiles.Add(newTile);
  }

  public void PostponeTile(GameObject tile)
  {
    // Only a tile that is currently done can be postponed; any other tile is ignored.
    if (doneTiles.Contains(tile))
    {
      postponedTiles.Add(tile);
      doneTiles.Remove(tile);
    }
  }

  public void PostponeAllTiles()
  {
    foreach (var tile in doneTiles)
      postponedTiles.Add(tile);

    doneTiles.Clear();
  }

  public void MoveDoneTiles()
  {
    foreach (var doneTile in doneTiles)
      destTiles.Add(doneTile);

    doneTiles.Clear();

    // A postponed tile skips one move and is sent for destruction on the next MoveDoneTiles call.
    foreach (var tile in postponedTiles)
      doneTiles.Add(tile);

    postponedTiles.Clear();

    GameConfig.debugNDoneTiles += doneTiles.Count;
    GameConfig.debugNDestTiles += destTiles.Count;
  }

  public void Update()
  {
    // Matching tiles are collected first because destTiles cannot be changed while it is being
    // looped over.
    List<GameObject> removeList = new List<GameObject>();

    foreach (var tile in destTiles)
      if (tile.GetComponent<TileBeh>().state == TileState.Done)
        removeList.Add(tile);

    foreach (var tile in removeList)
    {
      destTiles.Remove(tile);
      Object.Destroy(tile);
    }

    removeList.Clear();
  }

  // execute on clear level
  public void Clear()
  {
    // Done tiles are only dropped from the list here, while queued tiles are destroyed at once;
    // postponed tiles are kept.
    doneTiles.Clear();

    foreach (var tile in destTiles)
      Object.Destroy(tile);

    destTiles.Clear();
  }
}
