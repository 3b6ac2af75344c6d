/*
 * Moves a line of tile objects toward a target board cell, one cell apart along a direction, and
 * refills it from a stack of spare tiles. Tiles are gathered with AddTile while NotActive, then
 * StartMoving orders them by distance, hands each to its TileBeh and puts the chain in Moving.
 * From then on PushTile, MoveTarget and FindAndRemoveTile reassign every tile's cell through
 * UpdateCoordsInChain. Each frame UpdateMoving steers the tiles and reports completion. The
 * geometry tests let callers compare this chain's target and direction with another chain's.
 */
using System.Collections.Generic;
using UnityEngine;

public class TilesMoveChain
{
	/// <summary>
	/// A stable chain never reaches Done: UpdateMoving keeps returning false and its tiles are
	/// never released, even once all have arrived.
	/// </summary>
	private bool isStable; // tiles chain always try to move in it with max speed.

	public List<GameObject> tiles; // first tile is a last in the buffer.

	private BoardCoords targetCoords; // first tile of a chain target.
	public Direction dir;
	private Vector3 targetPosition; // first tile of a chain target position.
	
	private GameObject boardArea;
	private TilesMoveChainState state;

	private List<GameObject> refillTiles;
	/// <summary>
	/// This default is always replaced by the constructor argument.
	/// </summary>
	private float moveMaxSpeed = 4.0f;

	// Debug.
	private GameObject debugChainHeadBase;
	private GameObject debugChainBodyBase;
	private GameObject debugChainHead;
	private List<GameObject> debugChainBodies;


	public TilesMoveChain(CardinalDir _dir, BoardCoords _targetCoords, Vector3 _targetPosition, GameObject _boardArea, bool _isStable, float _moveMaxSpeed)
	{
		state = TilesMoveChainState.NotActive;

		tiles = new List<GameObject>();
		refillTiles = new List<GameObject>();

		isStable = _isStable;
		targetCoords = _targetCoords;
		targetPosition = _targetPosition;
		boardArea = _boardArea;
		moveMaxSpeed = _moveMaxSpeed;

		// A chain with no direction would have no cell offset for its tiles, so it is forced to
		// West and logged.
		if(_dir == CardinalDir.None)
		{
			Debug.LogError("Empty direction of tiles chain. Changed to west.");
			_dir = CardinalDir.West;
		}

		dir = new Direction(_dir);
		
		if(GameConfig.inDebug) 
		{
			debugChainHeadBase = boardArea.GetComponent<BoardAreaBeh>().debugChainHeadBase;
			debugChainBodyBase = boardArea.GetComponent<BoardAreaBeh>().debugChainBodyBase;

			debugChainBodies = new List<GameObject>();
		}
	}

	/// <summary>
	/// Tiles in the chain belong to the board and are only released from chain movement; refill
	/// tiles are owned here and destroyed.
	/// </summary>
	public void Clear()
	{
		foreach(GameObject tile in tiles)
		{
			if(tile != null)
			{
				tile.GetComponent<TileBeh>().StopMoveInChain();
			}
		}
		tiles.Clear();

		foreach(GameObject tile in refillTiles)
		{
			UnityEngine.Object.Destroy(tile);
		}
		refillTiles.Clear();

		if(GameConfig.inDebug) ClearDebug();
	}

	public GameObject GetLastTile()
	{
		if(tiles.Count < 1) return null;

		return tiles[tiles.Count-1];
	}

	/// <summary>
	/// Refill tiles form a stack: the most recently pushed tile comes out first, and an empty stack
	/// gives null.
	/// </summary>
	public GameObject PopRefillTile()
	{
		if(refillTiles.Count <= 0) return null;

		GameObject result = refillTiles[refillTiles.Count-1];
		refillTiles.Remove(result);

		return result;
	}

	public void PushRefillTile(GameObject tile)
	{
		if(refillTiles.Contains(tile))
		{
			Debug.LogError("Refill tiles list already contains the tile.");
			return;
		}
		refillTiles.Add(tile);
	}

	/// <summary>
	/// A tile inserted at the front is popped only after every tile already in the stack.
	/// </summary>
	public void PushFrontRefillTile(GameObject tile)
	{
		if(refillTiles.Contains(tile))
		{
			Debug.LogError("Refill tiles list already contains the tile.");
			return;
		}
		refillTiles.Insert(0, tile);
	}

	public bool IsRefillEmpty()
	{
		return refillTiles.Count < 1;
	}

	/// <summary>
	/// The result is a new BoardCoords, so a caller changing it leaves the chain's target as it
	/// was.
	/// </summary>
	public BoardCoords GetTargetCoords()
	{
		return new BoardCoords(targetCoords.x, targetCoords.y);
	}
	
	public Direction GetDirection()
	{
		return dir;
	}

	/// <summary>
	/// Tiles can only be collected before moving starts; a tile already in the chain is skipped
	/// without a log.
	/// </summary>
	public void AddTile(GameObject tile)
	{
		if(tile.GetComponent<TileBeh>() == null)
		{
			Debug.LogError("Wrong tile object for a tiles chain.");
			return;
		}

		if(state != TilesMoveChainState.NotActive)
		{
			Debug.LogError("Trying to add a new tile to a tiles chain not in NotActive state.");
			return;
		}

		if(!tiles.Contains(tile))
		{
			tiles.Add(tile);
		}
	}

	// Like adding a new tile to the tail.
	public void PushTile(GameObject tile)
	{
		// The new tail is started with the same max speed, then every tile's cell is recomputed so
		// the tail gets the cell after the current last one.
		if(state != TilesMoveChainState.Moving)
		{
			Debug.LogError("Trying to push a new tile to a tiles chain not in Moving state.");
			return;
		}

		tiles.Add(tile);
		tile.GetComponent<TileBeh>().StartMoveInChain(this, moveMaxSpeed);

		UpdateCoordsInChain();
	}

	private int CompareTilesDistToTarget(GameObject tile1, GameObject tile2)
	{
		float dist1 = (targetPosition - tile1.GetComponent<TileBeh>().GetPosition()).magnitude;
		float dist2 = (targetPosition - tile2.GetComponent<TileBeh>().GetPosition()).magnitude;
	
		if(dist1 < dist2) return -1;
		if(dist1 > dist2) return 1;
		return 0;
	}

	/// <summary>
	/// Index 0 gets the target cell and each next tile one cell further opposite the direction;
	/// with target (3,5) and a step of (0,1), the tiles get (3,5), (3,4), (3,3). Each tile's speed
	/// is set from its distance to its new cell.
	/// </summary>
	public void UpdateCoordsInChain()
	{
		BoardCoords currCoords = new BoardCoords(targetCoords);
		BoardCoords offset = dir.ToBoardCoords();
		offset.Normalize();
		offset.ChangeToOpposite();

		foreach(GameObject currTile in tiles)
		{
			currTile.GetComponent<TileBeh>().SetBoardCoords(currCoords);

			Vector3 trgPos = boardArea.GetComponent<BoardAreaBeh>().CalcTilePosition(currCoords);
			Vector3 currPos = currTile.GetComponent<TileBeh>().GetPosition();

			// Speed scales with distance in tile units, so tiles farther from their cell catch up:
			// two tiles away with max speed 4 gives 8.
			float speed = (trgPos - currPos).magnitude / GameConfig.tileSizeScale * moveMaxSpeed;
			currTile.GetComponent<TileBeh>().SetSpeedInChain(speed);

			currCoords += offset;
		}
	}

	public Vector3 GetTargetPos()
	{
		return targetPosition;
	}

	/// <summary>
	/// Setting the same target does nothing; any other target shifts every tile's cell and speed at
	/// once.
	/// </summary>
	public void MoveTarget(BoardCoords newTarget, Vector3 newTargetPos)
	{
		if(newTarget == targetCoords) return;

		targetCoords = newTarget;
		targetPosition = newTargetPos;
		
		UpdateCoordsInChain();
	}

	/// <summary>
	/// Sorting nearest-first makes the tile closest to the target the head, so the cells given next
	/// match where the tiles already are.
	/// </summary>
	public void StartMoving()
	{
		tiles.Sort(CompareTilesDistToTarget);

		foreach(GameObject currTile in tiles)
		{
			currTile.GetComponent<TileBeh>().StartMoveInChain(this, moveMaxSpeed);
		}

		UpdateCoordsInChain();

		state = TilesMoveChainState.Moving;
	}

	/// <summary>
	/// Only the state changes; tiles keep their chain movement until Clear or UpdateMoving releases
	/// them.
	/// </summary>
	public void StopMoving()
	{
		state = TilesMoveChainState.NotActive;
	}

	public TilesMoveChainState GetState()
	{
		return state;
	}

	/// <summary>
	/// True when the cell is the target itself, or lies in the target's column (for North or South)
	/// or row (for East or West) on the side where y or x is not past the target. For a North chain
	/// at (2,6), (2,4) is inside and (2,7) is not.
	/// </summary>
	public bool ContainsAnotherTarget(BoardCoords anotherTarget)
	{
		if(anotherTarget.x != targetCoords.x 
			&& anotherTarget.y != targetCoords.y) return false;

		if(anotherTarget.x == targetCoords.x 
			&& anotherTarget.y == targetCoords.y) return true;

		if(anotherTarget.x == targetCoords.x)
		{
			if(dir.GetDir() == CardinalDir.North && anotherTarget.y <= targetCoords.y) return true;
			if(dir.GetDir() == CardinalDir.South && anotherTarget.y >= targetCoords.y) return true;
			return false;
		}

		if(dir.GetDir() == CardinalDir.East && anotherTarget.x <= targetCoords.x) return true;
		if(dir.GetDir() == CardinalDir.West && anotherTarget.x >= targetCoords.x) return true;
		return false;
	}

	/// <summary>
	/// Two chains overlap when they share a column and both point North or both South, or share a
	/// row and both point West or both East, without the other's target being inside this chain.
	/// </summary>
	public bool OverlappedWith(BoardCoords anotherTarget, CardinalDir anotherDir)
	{
		if(ContainsAnotherTarget(anotherTarget)) return false;

		if(anotherTarget.x == targetCoords.x)
		{
			if((dir.GetDir() == CardinalDir.North && anotherDir == CardinalDir.North)
				|| (dir.GetDir() == CardinalDir.South && anotherDir == CardinalDir.South))
			{
				return true;
			}
			return false;
		}

		if(anotherTarget.y == targetCoords.y)
		{
			if((dir.GetDir() == CardinalDir.West && anotherDir == CardinalDir.West)
				|| (dir.GetDir() == CardinalDir.East && anotherDir == CardinalDir.East))
			{
				return true;
			}
			return false;
		}

		return false;
	}

	/// <summary>
	/// Checks run from strongest to weakest, so an inside target never reports Overlap.
	/// Intersection needs the other target to lie on this chain's body side of the head, off its
	/// line and pointing away from it: for a North chain at (2,6), a target at (4,5) heading East
	/// intersects.
	/// </summary>
	public ChainCollisionResult HasCollisionsWith(BoardCoords anotherTarget, CardinalDir anotherDir)
	{
		if(ContainsAnotherTarget(anotherTarget)) return ChainCollisionResult.Inside;
		if(OverlappedWith(anotherTarget, anotherDir)) return ChainCollisionResult.Overlap;

		if(dir.GetDir() == CardinalDir.North)
		{
			if(anotherTarget.y <= targetCoords.y)
			{
				if((anotherTarget.x > targetCoords.x && anotherDir == CardinalDir.East)
					|| (anotherTarget.x < targetCoords.x && anotherDir == CardinalDir.West))
				{
					return ChainCollisionResult.Intersection;
				}
			}
		}
		else if(dir.GetDir() == CardinalDir.South)
		{
			if(anotherTarget.y >= targetCoords.y)
			{
				if((anotherTarget.x > targetCoords.x && anotherDir == CardinalDir.East)
					|| (anotherTarget.x < targetCoords.x && anotherDir == CardinalDir.West))
				{
					return ChainCollisionResult.Intersection;
				}
			}
		}
		else if(dir.GetDir() == CardinalDir.West)
		{
			if(anotherTarget.x >= targetCoords.x)
			{
				if((anotherTarget.y > targetCoords.y && anotherDir ==  CardinalDir.North)
					|| (anotherTarget.y < targetCoords.y && anotherDir == CardinalDir.South))
				{
					return ChainCollisionResult.Intersection;
				}
			}
		}
		else if(dir.GetDir() == CardinalDir.East)
		{
			if(anotherTarget.x <= targetCoords.x)
			{
				if((anotherTarget.y > targetCoords.y && anotherDir ==  CardinalDir.North)
					|| (anotherTarget.y < targetCoords.y && anotherDir == CardinalDir.South))
				{
					return ChainCollisionResult.Intersection;
				}
			}
		}
		else
		{
			Debug.LogError("Wrong direction of chain.");
		}

		return ChainCollisionResult.Clear;
	}

	/// <summary>
	/// Removing a tile shifts all later tiles one cell toward the target.
	/// </summary>
	public bool FindAndRemoveTile(GameObject remTile)
	{
		if(tiles.Contains(remTile))
		{
			remTile.GetComponent<TileBeh>().StopMoveInChain();
			tiles.Remove(remTile);

			UpdateCoordsInChain();

			return true;
		}
		return false;
	}

	/// <summary>
	/// The new target must lie along the chain's own direction; tile cells and speeds are not
	/// recomputed here.
	/// </summary>
	public void ExtendChain(BoardCoords newTarget, Vector3 newTargetPosition)
	{
		if(newTarget == targetCoords) 
		{
			Debug.LogError("Try to extend chain with the same target.");
			return;
		}

		BoardCoords dirCoords = dir.ToBoardCoords();
		BoardCoords diffCoords = newTarget - targetCoords;
		diffCoords.Normalize();
		if(diffCoords != dirCoords)
		{
			Debug.LogError("Wrong extension of chain.");
			return;
		}

		targetCoords = newTarget;
		targetPosition = newTargetPosition;
	}
	
	private void ClearDebug()
	{
		UnityEngine.Object.Destroy(debugChainHead);

		if(debugChainBodies != null)
		{
			foreach(GameObject currBody in debugChainBodies)
			{
				UnityEngine.Object.Destroy(currBody);
			}
			debugChainBodies.Clear();
		}
	}

	/// <summary>
	/// Returns true only once every tile reached its place and the chain is not stable; NotActive
	/// returns false without moving anything.
	/// </summary>
	public bool UpdateMoving(float deltaTime)
	{
		if(state == TilesMoveChainState.Done) 
		{
			if(GameConfig.inDebug) ClearDebug();
			return true;
		}

		if(state == TilesMoveChainState.NotActive) 
		{
			if(GameConfig.inDebug) ClearDebug();
			return false;
		}

		// Debug markers are rebuilt every frame: a head at the target and one body marker per tile
		// counted opposite the direction, all turned to face the direction.
		if(GameConfig.inDebug && debugChainHeadBase != null && debugChainBodyBase != null)
		{
			ClearDebug();

			debugChainHead = UnityEngine.Object.Instantiate(debugChainHeadBase);
			debugChainHead.transform.position = boardArea.GetComponent<BoardAreaBeh>().CalcTilePosition(targetCoords);
			
			int numberInDir = boardArea.GetComponent<BoardAreaBeh>().CountTilesInDir(targetCoords, dir.GetOppositeDir());
			if(numberInDir > 0)
			{
				BoardCoords offset = dir.ToBoardCoords();
				offset.ChangeToOpposite();
				offset.Normalize();

				BoardCoords currCoords = new BoardCoords(targetCoords);
				for(int i = 0; i < numberInDir; ++i)
				{
					currCoords += offset;
					GameObject currBody = UnityEngine.Object.Instantiate(debugChainBodyBase);
					currBody.transform.position = boardArea.GetComponent<BoardAreaBeh>().CalcTilePosition(currCoords);		
					debugChainBodies.Add(currBody);
				}

			}

			float angle = 0;
			switch(dir.GetDir())
			{
				case CardinalDir.North:
					angle = 0;
					break;
				case CardinalDir.East:
					angle = -90;
					break;
				case CardinalDir.South:
					angle = -180;
					break;
				case CardinalDir.West:
					angle = -270;
					break;
				default:
					break;
			}
			debugChainHead.transform.Rotate(0, 0, angle);
			foreach(GameObject currBody in debugChainBodies)
			{
				currBody.transform.Rotate(0, 0, angle);
			}
		}


		bool allDone = true;

		// Each tile follows the one before it: the head aims at the target position, and every
		// next tile aims one tile size behind the previous tile's current position.
		Vector3 prevPos = targetPosition;
		foreach(GameObject currTile in tiles)
		{
			bool done = currTile.GetComponent<TileBeh>().MoveInChain(prevPos, dir, deltaTime);

			if(!done) allDone = false;

			prevPos = currTile.GetComponent<TileBeh>().GetPosition() - dir.ToVector3()*GameConfig.tileSizeScale;
		}

		// Finished tiles are released from chain movement before the chain becomes Done, so later
		// calls return true at once.
		if(allDone && !isStable)
		{
			foreach(GameObject currTile in tiles)
			{
				currTile.GetComponent<TileBeh>().StopMoveInChain();
			}
			
			state = TilesMoveChainState.Done;
		}

		return (allDone && !isStable);
	}
}
