/*
 * Builds a 9 by 9 isometric camp map out of sprite GameObjects and reveals campaign progress on it
 * as snow, light and decor layers. Create runs InitMap, which turns mapIndexes and a fixed
 * placement table into CampMapTile descriptors, then CreateMap, which instantiates one tile object
 * per descriptor and replays the progress already shown through ProgressMap. AddLastProgress saves
 * newly earned progress and launches one ball per affected tile from a given point. Update flies
 * the balls for maxFlyBallsTime, then splits each into four, draws the pending progress, and fades
 * the fragments out over maxBallsDestroyTime. mapTiles and campMap share the grid index, and
 * flyBalls pairs by position with flyBallsVectors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class CampMapBeh : MonoBehaviour {
	public Sprite[] sprites;
	public Sprite[] snowSprites;
	public Sprite[] decorSprites;
	public Sprite[] lightSprites;
	public GameObject tileBase;
	public GameObject flyBallBase;

	/// <summary>
	/// Seconds a ball takes to fly from the launch point to its tile; AddLastProgress divides the
	/// distance by it to get the velocity.
	/// </summary>
	private static float maxFlyBallsTime = 2f;
	/// <summary>
	/// Seconds the split fragments take to fade out; Update divides the remaining time by it to get
	/// a fade factor going from 1 down to 0.
	/// </summary>
	private static float maxBallsDestroyTime = 0.5f;
	/// <summary>
	/// Speed of each fragment right after the split; its jittered diagonal direction is normalized
	/// and then multiplied by this.
	/// </summary>
	private static float maxBallsDestroySpeed = 5f;
	/// <summary>
	/// Uniform scale given to each ball and fragment at the split.
	/// </summary>
	private static float maxBallsDestroyScale = 0.25f;

	/// <summary>
	/// Grid width; a tile's grid index is j + i * mapSizeX, so index 43 is row i = 4, column j = 7.
	/// </summary>
	private static int mapSizeX = 9;
	private static int mapSizeY = 9;

	/// <summary>
	/// Tint for tiles switched to their snow sprite; darkColor tints tiles still on their plain
	/// sprite and lightColor tints light overlays.
	/// </summary>
	private Color snowColor = new Color(0.6f, 0.6f, 0.6f);
	private Color darkColor = new Color(0.6f, 0.6f, 0.6f);
	private Color lightColor = new Color(0.7f, 0.7f, 0.7f);
	/// <summary>
	/// Main sprite index for each of the 81 tiles in grid-index order, used with both sprites and
	/// snowSprites, so both arrays need an entry for the largest value here.
	/// </summary>
	private int[] mapIndexes = {5, 6, 2, 12, 6, 16, 12, 5, 5, 6, 18, 2, 10, 15, 14, 9, 11, 4, 0, 0, 2, 17, 23,
		26, 16, 25, 1, 22, 0, 2, 3, 18, 28, 17, 2, 16, 13, 23, 2, 9, 18, 19, 3, 2, 5, 5, 13, 8, 1, 1, 1, 1, 24,
		12, 5, 5, 2, 16, 27, 0, 23, 2, 10, 5, 6, 2, 3, 7, 13, 5, 2, 3, 6, 15, 2, 7, 5, 5, 5, 2, 7};

	/// <summary>
	/// Per-tile descriptors from InitMap: main sprite, optional light sprite and decor list.
	/// </summary>
	private List<CampMapTile> mapTiles = new List<CampMapTile>();

	/// <summary>
	/// Tile objects in grid-index order; ProgressMap reads their sortingOrder to layer lights and
	/// decors above them.
	/// </summary>
	private List<GameObject> campMap = new List<GameObject>();
	private List<GameObject> campMapLights = new List<GameObject>();
	private List<GameObject> campMapDecors = new List<GameObject>();
	/// <summary>
	/// Active balls and their per-second velocities; the two lists must stay the same length and
	/// aligned, which Update checks before moving them.
	/// </summary>
	private List<GameObject> flyBalls = new List<GameObject>();
	private List<Vector3> flyBallsVectors = new List<Vector3>();

	/// <summary>
	/// Progress held by AddLastProgress until the flight ends; null when nothing is pending.
	/// </summary>
	private List<CampProgress> lastProgress = null;

	/// <summary>
	/// Remaining flight time; positive only during the flight phase.
	/// </summary>
	private float flyBallsTime = 0f;
	/// <summary>
	/// Remaining fade time of the fragments; positive only during the fade phase.
	/// </summary>
	private float destroyBallsTime = 0f;

	/// <summary>
	/// Appends one descriptor per mapIndexes entry to mapTiles without resetting it; Clear is what
	/// empties the list before a rebuild.
	/// </summary>
	public void InitMap() {
		for (int iTile = 0; iTile < mapIndexes.Length; iTile++) {
			int iLight = -1;
			// Only these main sprite indices have a light overlay; the value picked is the index
			// into lightSprites, and -1 means the tile gets none.
			switch (mapIndexes[iTile]) {
				case 3: iLight = 0; break;
				case 4: iLight = 1; break;
				case 9: iLight = 2; break;
				case 10: iLight = 3; break;
				case 11: iLight = 4; break;
				case 15: iLight = 5; break;
				case 16: iLight = 6; break;
				case 17: iLight = 7; break;
				case 18: iLight = 8; break;
				case 23: iLight = 9; break;
				case 26: iLight = 10; break;
				case 14: iLight = 11; break;
				case 22: iLight = 12; break;
				case 19: iLight = 13; break;
				case 27: iLight = 14; break;
				case 28: iLight = 15; break;
				default: iLight = -1; break;
			}
			CampMapTile tile = new CampMapTile(mapIndexes[iTile], iLight);
			mapTiles.Add(tile);
			// Decors are keyed by grid index, not by sprite, so each placement belongs to one map
			// cell. Each entry gives a decorSprites index and an offset from the tile's position,
			// and where a cell gets two, the second draws above the first.
			switch (iTile) {
				case 43: {
					CampMapDecor decor = new CampMapDecor(22, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 79: {
					CampMapDecor decor = new CampMapDecor(22, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 2: {
					CampMapDecor decor = new CampMapDecor(21, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 29: {
					CampMapDecor decor = new CampMapDecor(21, new Vector3(-0.2f, 0.1f, 0f));
					tile.decors.Add(decor);
				} break;
				case 74: {
					CampMapDecor decor = new CampMapDecor(21, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 49: {
					CampMapDecor decor = new CampMapDecor(24, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 50: {
					CampMapDecor decor = new CampMapDecor(23, new Vector3(0.4f, 0.2f, 0f));
					tile.decors.Add(decor);
				} break;
				case 5: {
					CampMapDecor decor = new CampMapDecor(2, new Vector3(-0.25f, -0.02f, 0f));
					tile.decors.Add(decor);
				} break;
				case 10: {
					CampMapDecor decor = new CampMapDecor(6, new Vector3(-0.2f, 0.07f, 0f));
					tile.decors.Add(decor);
				} break;
				case 12: {
					CampMapDecor decor = new CampMapDecor(5, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 14: {
					CampMapDecor decor = new CampMapDecor(15, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 15: {
					CampMapDecor decor = new CampMapDecor(13, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 16: {
					CampMapDecor decor = new CampMapDecor(14, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 17: {
					CampMapDecor decor = new CampMapDecor(7, new Vector3(-0.25f, 0.27f, 0f));
					tile.decors.Add(decor);
					decor = new CampMapDecor(18, new Vector3(0.6f, 0.3f, 0f));
					tile.decors.Add(decor);
				} break;
				case 21: {
					CampMapDecor decor = new CampMapDecor(4, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
					decor = new CampMapDecor(3, new Vector3(-0.75f, 0.15f, 0f));
					tile.decors.Add(decor);
				} break;
				case 22: {
					CampMapDecor decor = new CampMapDecor(7, new Vector3(0.2f, 0.07f, 0f));
					tile.decors.Add(decor);
				} break;
				case 23: {
					CampMapDecor decor = new CampMapDecor(10, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 24: {
					CampMapDecor decor = new CampMapDecor(7, new Vector3(0.2f, 0.07f, 0f));
					tile.decors.Add(decor);
				} break;
				case 27: {
					CampMapDecor decor = new CampMapDecor(16, new Vector3(0f, 0.1f, 0f));
					tile.decors.Add(decor);
				} break;
				case 30: {
					CampMapDecor decor = new CampMapDecor(4, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
					decor = new CampMapDecor(0, new Vector3(-0.55f, 0.3f, 0f));
					tile.decors.Add(decor);
				} break;
				case 32: {
					CampMapDecor decor = new CampMapDecor(20, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 33: {
					CampMapDecor decor = new CampMapDecor(6, new Vector3(0.25f, 0.27f, 0f));
					tile.decors.Add(decor);
				} break;
				case 35: {
					CampMapDecor decor = new CampMapDecor(7, new Vector3(0.2f, 0.07f, 0f));
					tile.decors.Add(decor);
				} break;
				case 37: {
					CampMapDecor decor = new CampMapDecor(8, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 39: {
					CampMapDecor decor = new CampMapDecor(9, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 40: {
					CampMapDecor decor = new CampMapDecor(12, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 41: {
					CampMapDecor decor = new CampMapDecor(17, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 42: {
					CampMapDecor decor = new CampMapDecor(11, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 57: {
					CampMapDecor decor = new CampMapDecor(7, new Vector3(0.2f, 0.07f, 0f));
					tile.decors.Add(decor);
				} break;
				case 58: {
					CampMapDecor decor = new CampMapDecor(19, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 60: {
					CampMapDecor decor = new CampMapDecor(8, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 62: {
					CampMapDecor decor = new CampMapDecor(5, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
				} break;
				case 66: {
					CampMapDecor decor = new CampMapDecor(6, new Vector3(0.25f, 0.27f, 0f));
					tile.decors.Add(decor);
					decor = new CampMapDecor(18, new Vector3(-0.5f, 0.25f, 0f));
					tile.decors.Add(decor);
				} break;
				case 71: {
					CampMapDecor decor = new CampMapDecor(4, new Vector3(0f, 0f, 0f));
					tile.decors.Add(decor);
					decor = new CampMapDecor(0, new Vector3(-0.55f, 0.3f, 0f));
					tile.decors.Add(decor);
				} break;
				case 73: {
					CampMapDecor decor = new CampMapDecor(6, new Vector3(-0.2f, 0.07f, 0f));
					tile.decors.Add(decor);
				} break;
				case 80: {
					CampMapDecor decor = new CampMapDecor(3, new Vector3(-0.3f, 0.1f, 0f));
					tile.decors.Add(decor);
				} break;
			}
		}
	}

	/// <summary>
	/// Descriptors must exist before CreateMap, which looks tiles up by grid index.
	/// </summary>
	public void Create(CampMapProgress prog) {
		InitMap();
		CreateMap(prog);
	}

	/// <summary>
	/// Lays out the grid with plain sprites, then applies only the progress already shown; newly
	/// earned progress arrives later through AddLastProgress.
	/// </summary>
	private void CreateMap(CampMapProgress prog) {
		// Cell (i, j) sits at x = startX + i + j, y = (j - i) * 0.5, a diamond layout: with startX
		// = -8, cell (0,0) is at (-8, 0), (0,8) at (0, 4), (8,0) at (0, -4) and (8,8) at (8, 0).
		float startX = -mapSizeX + 1;
		float startY = 0;
		int sortOrder = mapSizeY * mapSizeX * 10;
		for (int i = 0; i < mapSizeY; i++) {
			float baseX = i * 1f;
			float baseY = -i * 0.5f;
			for (int j = 0; j < mapSizeX; j++) {
				// Cells lower on screen draw in front: the order is (i * 9 + 8 - j) * 10, so (0,8)
				// gets 0 and (8,0) gets 800; the step of 10 leaves room for a light at +1 and
				// decors from +2.
				sortOrder = (i * mapSizeX + (mapSizeX - j - 1)) * 10;
				CampMapTile tile = mapTiles[j + i * mapSizeX];
				int iMain = tile.iMain;
				int snow = 0;
				Vector3 basePos = new Vector3(startX + baseX + j * 1f,
					startY + baseY + j * 0.5f, 0f);
				GameObject objTile = Instantiate(tileBase);
				objTile.transform.position = basePos;
				// snow is 0 in this method, so each tile starts on its plain sprite and dark tint
				// until ProgressMap applies Snow units.
				objTile.GetComponent<SpriteRenderer>().sprite = snow == 0 ? sprites[iMain] : snowSprites[iMain];
				objTile.GetComponent<SpriteRenderer>().color = snow == 0 ? darkColor : snowColor;
				objTile.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
				campMap.Add(objTile);
			}
		}

		// Replays each progress entry from its first unit up to GetProgress, without animation.
		foreach (CampProgress p in prog.progress) {
			ProgressMap(p, false);
		}
	}

	private void CreateMap() {
		float startX = -mapSizeX + 1;
		float startY = 0;
		int sortOrder = mapSizeY * mapSizeX * 10;
		for (int i = mapSizeY - 1; i >= 0; i--) {
			float baseX = i * 1f;
			float baseY = -i * 0.5f;
			for (int j = 0; j < mapSizeX; j++) {
				CampMapTile tile = mapTiles[j + i * mapSizeX];
				int iMain = tile.iMain;
				int snow = UnityEngine.Random.Range(0, 2);
				snow = 1;
				Vector3 basePos = new Vector3(startX + baseX + j * 1f,
					startY + baseY + j * 0.5f, 0f);
				GameObject objTile = Instantiate(tileBase);
				objTile.transform.position = basePos;
				objTile.GetComponent<SpriteRenderer>().sprite = snow == 0 ? sprites[iMain] : snowSprites[iMain];
				objTile.GetComponent<SpriteRenderer>().color = snow == 0 ? darkColor : snowColor;
				objTile.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
				campMap.Add(objTile);
				if (tile.iLight != -1) {
					if (tile.iLight >= lightSprites.Length) {
						Debug.LogError("Light index is out of range. " + tile.iLight);
						return;
					}
					GameObject objLight = Instantiate(tileBase);
					objLight.transform.position = basePos;
					objLight.GetComponent<SpriteRenderer>().sprite = lightSprites[tile.iLight];
					objLight.GetComponent<SpriteRenderer>().color = lightColor;
					objLight.GetComponent<SpriteRenderer>().sortingOrder = sortOrder + 1;
					campMapLights.Add(objLight);
				}
				for (int d = 0; d < tile.decors.Count; d++) {
					GameObject objDecor = Instantiate(tileBase);
					objDecor.transform.position = basePos + tile.decors[d].pos;
					objDecor.GetComponent<SpriteRenderer>().sprite = decorSprites[tile.decors[d].index];
					objDecor.GetComponent<SpriteRenderer>().sortingOrder = sortOrder + 2 + d;
					campMapDecors.Add(objDecor);
				}

				sortOrder -= 10;

			}
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Fade phase: runs after the split, moving fragments and lowering their alpha.
		if (destroyBallsTime > 0f) {
			destroyBallsTime -= Time.deltaTime;
			// When the fade time runs out, all balls are destroyed and both lists emptied, ending
			// the animation.
			if (destroyBallsTime <= 0f) {
				destroyBallsTime = 0f;
				foreach (GameObject flyBall in flyBalls) {
					Destroy(flyBall);
				}
				flyBalls.Clear();
				flyBallsVectors.Clear();
			} else {
				if (flyBalls.Count != flyBallsVectors.Count) {
					Debug.LogError("Wrong sizes of flying balls arrays.");
					return;
				}
					
				for (int iFlyBall = 0; iFlyBall < flyBalls.Count; iFlyBall++) {
					// mult falls linearly from 1 to 0; the step is scaled by it and the vertical
					// component by it again, so vertical motion slows faster, and alpha equals
					// mult. At mult 0.5 a velocity of (3.54, 3.54) moves 1.77 units per second
					// horizontally but about 0.88 vertically.
					float mult = destroyBallsTime / maxBallsDestroyTime;
					Vector3 velocity = new Vector3(flyBallsVectors[iFlyBall].x,
						flyBallsVectors[iFlyBall].y * mult, flyBallsVectors[iFlyBall].z);
					flyBalls[iFlyBall].transform.position += velocity * Time.deltaTime * mult;
					Color flyColor = new Color(flyBalls[iFlyBall].GetComponent<SpriteRenderer>().color.r,
						flyBalls[iFlyBall].GetComponent<SpriteRenderer>().color.g,
						flyBalls[iFlyBall].GetComponent<SpriteRenderer>().color.b,
						mult);
					flyBalls[iFlyBall].GetComponent<SpriteRenderer>().color = flyColor;
				}
			}
		} 

		// Flight phase, started by AddLastProgress.
		if (flyBallsTime > 0f) {
			if (flyBalls.Count != flyBallsVectors.Count) {
				Debug.LogError("Wrong sizes of flying balls arrays.");
				return;
			}
			flyBallsTime -= Time.deltaTime;
			// Flight over: each ball turns into four fragments, and the fade phase starts on the
			// next frame because the fade block above already ran this frame.
			if (flyBallsTime <= 0f) {
				flyBallsTime = 0f;

				destroyBallsTime = maxBallsDestroyTime;

				// Count is captured first because the loop appends three new balls per original;
				// only the original balls are split.
				int flyBallsCount = flyBalls.Count;
				for (int iFlyBall = 0; iFlyBall < flyBallsCount; iFlyBall++) {
					flyBalls[iFlyBall].transform.localScale = new Vector3(maxBallsDestroyScale,
						maxBallsDestroyScale, maxBallsDestroyScale);
					Color colorNew = flyBalls[iFlyBall].GetComponent<SpriteRenderer>().color;
					// The original ball is reused as the up-left fragment while three new ones go
					// up-right, down-right and down-left. Each component gets jitter from
					// Random.Range(0, 11) - 5, an integer in -5..5, divided by 100; for example
					// (-0.47, 0.45) normalizes to about (-0.72, 0.69) and becomes about (-3.6,
					// 3.5) after scaling by 5.
					flyBallsVectors[iFlyBall] = new Vector3(-0.5f + (UnityEngine.Random.Range(0, 11) - 5) / 100f,
						0.5f + (UnityEngine.Random.Range(0, 11) - 5) / 100f, 0f);
					flyBallsVectors[iFlyBall] = flyBallsVectors[iFlyBall].normalized;
					flyBallsVectors[iFlyBall] *= maxBallsDestroySpeed;
					GameObject objBallNew = Instantiate(flyBallBase);
					// Fragments start where the original ball is at this moment and keep its
					// color.
					objBallNew.transform.position = flyBalls[iFlyBall].transform.position;
					objBallNew.transform.localScale = new Vector3(maxBallsDestroyScale, maxBallsDestroyScale,
						maxBallsDestroyScale);
					objBallNew.GetComponent<SpriteRenderer>().color = colorNew;
					flyBalls.Add(objBallNew);
					Vector3 velocityNew = new Vector3(0.5f + (UnityEngine.Random.Range(0, 11) - 5) / 100f,
						0.5f + (UnityEngine.Random.Range(0, 11) - 5) / 100f, 0f);
					velocityNew.Normalize();
					velocityNew *= maxBallsDestroySpeed;
					flyBallsVectors.Add(velocityNew);
					objBallNew = Instantiate(flyBallBase);
					objBallNew.transform.position = flyBalls[iFlyBall].transform.position;
					objBallNew.transform.localScale = new Vector3(maxBallsDestroyScale, maxBallsDestroyScale,
						maxBallsDestroyScale);
					objBallNew.GetComponent<SpriteRenderer>().color = colorNew;
					flyBalls.Add(objBallNew);
					velocityNew = new Vector3(0.5f + (UnityEngine.Random.Range(0, 11) - 5) / 100f,
						-0.5f + (UnityEngine.Random.Range(0, 11) - 5) / 100f, 0f);
					velocityNew.Normalize();
					velocityNew *= maxBallsDestroySpeed;
					flyBallsVectors.Add(velocityNew);
					objBallNew = Instantiate(flyBallBase);
					objBallNew.transform.position = flyBalls[iFlyBall].transform.position;
					objBallNew.transform.localScale = new Vector3(maxBallsDestroyScale, maxBallsDestroyScale,
						maxBallsDestroyScale);
					objBallNew.GetComponent<SpriteRenderer>().color = colorNew;
					flyBalls.Add(objBallNew);
					velocityNew = new Vector3(-0.5f + (UnityEngine.Random.Range(0, 11) - 5) / 100f,
						-0.5f + (UnityEngine.Random.Range(0, 11) - 5) / 100f, 0f);
					velocityNew.Normalize();
					velocityNew *= maxBallsDestroySpeed;
					flyBallsVectors.Add(velocityNew);
				}

				// Draws the pending units, then lets each entry apply its delayed progress;
				// ProgressMap reads its range from GetProgress and GetFullProgress, so it runs
				// first for each entry.
				if (lastProgress != null) {
					for (int iProg = 0; iProg < lastProgress.Count; iProg++) {
						ProgressMap(lastProgress[iProg], true);
						lastProgress[iProg].ApplyDelayedProgress();
					}
					// Clear empties the same list object that was passed to AddLastProgress, not a
					// copy.
					lastProgress.Clear();
					lastProgress = null;
				}

				if (GameConfig.soundMng != null)
					GameConfig.soundMng.GetComponent<SoundMngrBeh>().PlayCampProgress();
			} else {
				// Constant velocity, so a ball covers its launch-to-tile distance in about
				// maxFlyBallsTime, give or take the last frame.
				for (int iFlyBall = 0; iFlyBall < flyBalls.Count; iFlyBall++) {
					flyBalls[iFlyBall].transform.position += flyBallsVectors[iFlyBall] * Time.deltaTime;
				}
			}
		}
	}

	/// <summary>
	/// Pending progress whose flight never finished is still applied, without drawing, before the
	/// objects are destroyed.
	/// </summary>
	private void OnDestroy() {
		if (lastProgress != null) {
			for (int iProg = 0; iProg < lastProgress.Count; iProg++) {
				lastProgress[iProg].ApplyDelayedProgress();
			}
			lastProgress.Clear();
			lastProgress = null;
		}
		Clear();
	}

	/// <summary>
	/// Destroys each ball, tile, light and decor object and empties mapTiles, so a later Create
	/// starts from an empty grid.
	/// </summary>
	public void Clear() {
		foreach (GameObject flyBall in flyBalls) {
			Destroy(flyBall);
		}
		flyBalls.Clear();
		flyBallsVectors.Clear();
		foreach (GameObject tile in campMap) {
			Destroy(tile);
		}
		campMap.Clear();
		foreach (GameObject light in campMapLights) {
			Destroy(light);
		}
		campMapLights.Clear();
		foreach (GameObject decor in campMapDecors) {
			Destroy(decor);
		}
		campMapDecors.Clear();
		mapTiles.Clear();
	}

	/// <summary>
	/// Draws a range of each unit's effects onto existing tile objects. With onlyDelayed false the
	/// range is units 0 to GetProgress() - 1; with true it is GetProgress() to GetFullProgress() -
	/// 1, the units earned but not yet shown.
	/// </summary>
	private void ProgressMap(CampProgress prog, bool onlyDelayed) {
		float startX = -mapSizeX + 1;
		float startY = 0;
		int iFrom = (onlyDelayed == false) ? 0 : prog.GetProgress();
		int iTo = prog.GetFullProgress();
		if (onlyDelayed == false)
			iTo = prog.GetProgress();
		for (int iUnit = iFrom; iUnit < iTo; iUnit++) {
			if (iUnit > prog.units.Count - 1 || iUnit < 0) {
				Debug.Log("iUnit = " + iUnit + " units = " + prog.units.Count);
			}
				
			CampProgressUnit punit = prog.units[iUnit];
			foreach (int ind in punit.indexes) {
				// Grid index back to row and column: index 43 gives i = 4, j = 7, matching
				// CreateMap's placement formula.
				int i = ind / mapSizeX;
				int j = ind % mapSizeX;
				float baseX = i * 1f;
				float baseY = -i * 0.5f;
				Vector3 basePos = new Vector3(startX + baseX + j * 1f,
					startY + baseY + j * 0.5f, 0f);
				// Snow swaps the existing tile's sprite for its snow version rather than adding an
				// object.
				if (punit.progType == ProgressType.Snow) {
					int iMain = mapTiles[ind].iMain;
					campMap[ind].GetComponent<SpriteRenderer>().sprite = snowSprites[iMain];
					campMap[ind].GetComponent<SpriteRenderer>().color = snowColor;
				}
				if (punit.progType == ProgressType.Light) {
					// A Light unit on a tile without a light sprite logs and leaves the whole
					// method, so later indexes and units of this call are not drawn.
					if (mapTiles[ind].iLight == -1) {
						Debug.LogError("Wrong light index. Tile: " + ind);
						return;
					}
					GameObject objLight = Instantiate(tileBase);
					objLight.transform.position = basePos;
					objLight.GetComponent<SpriteRenderer>().sprite = lightSprites[mapTiles[ind].iLight];
					objLight.GetComponent<SpriteRenderer>().color = lightColor;
					// Layered from the tile's own order, so lights at +1 and decors at +2 + d stay
					// above the tile they belong to.
					objLight.GetComponent<SpriteRenderer>().sortingOrder = campMap[ind].GetComponent<SpriteRenderer>().sortingOrder + 1;
					campMapLights.Add(objLight);
				}
				if (punit.progType == ProgressType.Decor) {
					for (int d = 0; d < mapTiles[ind].decors.Count; d++) {
						GameObject objDecor = Instantiate(tileBase);
						objDecor.transform.position = basePos + mapTiles[ind].decors[d].pos;
						objDecor.GetComponent<SpriteRenderer>().sprite = decorSprites[mapTiles[ind].decors[d].index];
						objDecor.GetComponent<SpriteRenderer>().sortingOrder = campMap[ind].GetComponent<SpriteRenderer>().sortingOrder + 2 + d;
						campMapDecors.Add(objDecor);
					}
				}
			}
		}
	}

	/// <summary>
	/// Takes newly earned progress and a launch point; an empty list clears pending progress and
	/// starts no animation.
	/// </summary>
	public void AddLastProgress(List<CampProgress> _lastProgress, Vector3 pos) {
		if (_lastProgress.Count == 0) {
			lastProgress = null;
			return;
		}
		lastProgress = _lastProgress;

		// Full progress is saved before the animation, so leaving mid-flight keeps the new units
		// in the save.
		if (GameConfig.gameSaver != null) {
			foreach (CampProgress prog in lastProgress) {
				GameConfig.gameSaver.PrepareLevelToSave(GameConfig.GameCampaign, prog.saveIndex, prog.GetFullProgress());
			}
			GameConfig.gameSaver.Save();
		}

		// startX, startY and the cell formula below repeat CreateMap's, so each ball targets its
		// own tile's position.
		flyBallsTime = maxFlyBallsTime;
		float startX = -mapSizeX + 1;
		float startY = 0;
		foreach (CampProgress prog in lastProgress) {
			int iFrom = prog.GetProgress();
			int iTo = prog.GetFullProgress();
			// One ball per grid index in each unit from GetProgress up to GetFullProgress, the
			// same range ProgressMap draws later with onlyDelayed true.
			for (int iUnit = iFrom; iUnit < iTo; iUnit++) {
				CampProgressUnit punit = prog.units[iUnit];
				foreach (int ind in punit.indexes) {
					int i = ind / mapSizeX;
					int j = ind % mapSizeX;
					float baseX = i * 1f;
					float baseY = -i * 0.5f;
					Vector3 basePos = new Vector3(startX + baseX + j * 1f,
						startY + baseY + j * 0.5f, 0f);
					// Ball color shows the unit type: bluish white for Snow, pale yellow for
					// Light, pink for Decor, white otherwise.
					Color ballColor = new Color(1f, 1f, 1f);
					if (punit.progType == ProgressType.Snow)
						ballColor = new Color(0.9f, 0.9f, 1f);
					if (punit.progType == ProgressType.Light)
						ballColor = new Color32(255, 249, 191, 255);
					if (punit.progType == ProgressType.Decor)
						ballColor = new Color32(250, 165, 165, 255);
					GameObject flyBall = Instantiate(flyBallBase);
					flyBall.transform.position = pos;
					flyBall.GetComponent<SpriteRenderer>().color = ballColor;
					flyBalls.Add(flyBall);
					// Per-second velocity that reaches the tile after maxFlyBallsTime; for a
					// target 4 units right of pos it is 2 units per second along x.
					Vector3 velocity = (basePos - pos) / maxFlyBallsTime;
					flyBallsVectors.Add(velocity);
				}
			}
		}
	}

}
