/*
 * Runs one level of the tile game as a per-frame state machine in Update. StartLevel puts up a
 * faded screen and moves the table from NotActive to Starting, where LevelSetupUpdate spreads
 * palette generation and board area creation over several frames. Once every area reports Playing,
 * the timers start and the table plays: touches are routed to tiles, areas are updated each frame,
 * and completion or failure leads to Finishing or to the curtain animation of Failing. Both paths
 * end in Clear, which destroys the spawned objects after the hat, time, duel and level results are
 * stored for the getters. Escape or the exit button goes straight to Completed with an Exited
 * result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TableBeh : MonoBehaviour {

	/// <summary>
	/// Seconds the two failure curtains take to close; compared against time summed from
	/// Time.deltaTime.
	/// </summary>
	private static float failingTimePhase1 = 0.5f;
	/// <summary>
	/// Seconds the closed curtains take to fade from curtainFailedAlpha to fully opaque.
	/// </summary>
	private static float failingTimePhase2 = 0.5f;
	/// <summary>
	/// Opacity the failure curtains start with; the second phase raises it toward 1.
	/// </summary>
	private static float curtainFailedAlpha = 0.7f;

	public GameObject soundMng;
	public GameObject adMng;
	public GameObject backImage;
	public GameObject gameTile;
	public GameObject boardArea;
	public GameObject timerBase;
	public GameObject fadeScreenBase;
	public GameObject btnExitBase;
	public GameObject duelResultBase;
	public Sprite[] duelResultSprites;
	public GameObject curtainBase;
	public GameObject genMeterBase;
	public GameObject txtTileCount;
	public GameObject txtDestroyerCount;
	/// <summary>
	/// Board areas spawned during setup. They belong to this table and are destroyed only by Clear.
	/// </summary>
	private List<GameObject> boardAreas;
	private GameObject timer1;
	private GameObject timer2;
	private GameObject fadeScreen;
	private GameObject btnExit;
	private GameObject genMeter;
	/// <summary>
	/// Setup progress in the 0 to 1 range. It rises by setupProgressPerOne for each palette
	/// generated and is forced to 1 when the last area is built.
	/// </summary>
	private float startProgress;
	private TableState state;
	private LevelResult levelResult;
	private GameObject completeHat;
	private GameObject completeTime;
	private GameObject curtainUp;
	private GameObject curtainDown;
	/// <summary>
	/// Seconds spent in the current failing sub-state. Leftover time is carried into the next
	/// sub-state rather than reset.
	/// </summary>
	private float stateTime;
	/// <summary>
	/// Failure animation step: 0 waits for the areas to finish, 1 closes the curtains, 2 darkens
	/// them, and above 2 ends the level.
	/// </summary>
	private int failingSubState;
	/// <summary>
	/// Survives Clear, so the result of the last duel can be read after the table is back to
	/// Completed.
	/// </summary>
	private DuelResult duelResult = DuelResult.Draw;
	private GameObject duelResultSign;

	public TableBeh() {
		state = TableState.NotActive;
		boardAreas = new List<GameObject>();
		// LevelSetupStart assigns this global again, so each level starts from the inspector
		// value.
		GameConfig.gameTile = gameTile;
	}
	
	// Use this for initialization
	void Start () {
	}

	public TableState GetState() {
		return state;
	}

	/// <summary>
	/// With no timer (already cleared or never created) the stored result of the last level is
	/// given: Completed, Failed or Exited.
	/// </summary>
	public LevelResult GetLevelResult() {
		if (timer1) {
			return timer1.GetComponent<TimeMeterBeh>().GetTimeResult();
		}
		return levelResult;
	}

	public DuelResult GetDuelResult() {
		return duelResult;
	}

	public GameObject GetCompleteHat() {
		return completeHat;
	}

	public GameObject GetCompleteTime() {
		return completeTime;
	}
	
	public void StartLevel() {
		completeHat = null;
		completeTime = null;
		duelResultSign = null;
		// The fade screen covers the board while setup runs. Update destroys it once all areas are
		// playing.
		fadeScreen = Instantiate(fadeScreenBase);
		fadeScreen.GetComponent<FadeScreenBeh>().CreateFaded();
		LevelSetupStart();
		// From here Update drives setup one slice per frame through LevelSetupUpdate.
		state = TableState.Starting;
	}

	public void StopPlaying() {
		state = TableState.NotActive;
		Clear();
	}

	private void Clear() {
		// Each area clears its own content before its GameObject is destroyed.
		foreach (GameObject boardArea in boardAreas) {
			boardArea.GetComponent<BoardAreaBeh>().Clear();
			Destroy(boardArea);
		}
		boardAreas.Clear();
		Destroy(genMeter);
		Destroy(timer1);
		Destroy(timer2);
		Destroy(fadeScreen);
		Destroy(btnExit);
		Destroy(curtainUp);
		Destroy(curtainDown);
		Destroy(duelResultSign);
		// Rule pools added during setup are dropped, so the next level starts without them.
		GameConfig.level.rules.Reset();
	}

	/// <summary>
	/// Callback given to each board area. In non-time levels the tile value is added as score to
	/// the scoring player's timer. A non-negative iAreaUnitsChange names the area whose units grow
	/// by the same value; out-of-range indexes are logged and ignored.
	/// </summary>
	private void CompletedTileEvent(int value, int player, int iAreaUnitsChange) {
		if (!GameConfig.level.IsTimeLevel()) {
			if (player == 0 && timer1) {
				timer1.GetComponent<TimeMeterBeh>().AddScore(value);
			} else if (player == 1 && timer2) {
				timer2.GetComponent<TimeMeterBeh>().AddScore(value);
			}
		}
		if (iAreaUnitsChange >= 0) {
			if (iAreaUnitsChange >= boardAreas.Count) {
				Debug.LogError("Index of area to increase difficulty is out of range.");
				return;
			}
			boardAreas[iAreaUnitsChange].GetComponent<BoardAreaBeh>().IncUnits(value);
		}
	}

	/// <summary>
	/// Cursor that lets setup resume across frames: the sprite list to process, the current area,
	/// and the position within that list.
	/// </summary>
	List<int> setupSpriteIndexes;
	int setupIArea;
	int setupISprite;
	float setupProgressPerOne;

	/// <summary>
	/// Counts the area and sprite pairs that still lack a palette, and shows a progress meter only
	/// when more than one must be generated. For example, 2 areas with 4 missing pairs give
	/// setupProgressPerOne = 0.25.
	/// </summary>
	private void LevelSetupStart() {
		GameConfig.gameTile = gameTile;
		backImage.GetComponent<BackImageBeh>().SetImage(GameConfig.level.GetBackImageType());
		setupSpriteIndexes = GameConfig.level.rules.GetAllSpriteIndexes(GameConfig.level.GetRulesPool());
		int nSetup = 0;
		foreach (BoardAreaScheme areaScheme in GameConfig.level.brdAreas) {
			foreach (int iSprite in setupSpriteIndexes) {
				if (!GameConfig.sprites.HasPalette(iSprite, areaScheme.GetMatIndex(), areaScheme.GetPalette())) {
					nSetup++;
				}
			}
		}
		startProgress = 0;
		if (nSetup > 1) {
			genMeter = Instantiate(genMeterBase);
			HintType hintType = GameConfig.level.GetHint();
			genMeter.GetComponent<GenerateMeterBeh>().Create(hintType, adMng);
			genMeter.GetComponent<GenerateMeterBeh>().SetProgress(startProgress);
		} else {
			genMeter = null;
		}
		setupProgressPerOne = 1.0f / nSetup;
		setupIArea = 0;
		setupISprite = 0;
	}

	/// <summary>
	/// Minimum progress gain per frame slice, taken from the same 0 to 1 scale as startProgress.
	/// </summary>
	const float LevelSetupStep = 0.03f;
	
	/// <summary>
	/// Returns true only on the call after every area has been built, and removes the meter then.
	/// Each call works until it has gained at least LevelSetupStep of progress and spent at least
	/// 0.1 real seconds, or until the last area is finished. Pairs that already have a palette add
	/// no progress, so they only end a slice by reaching that final area.
	/// </summary>
	private bool LevelSetupUpdate() {
		if (setupIArea >= GameConfig.level.brdAreas.Count) {
			if (genMeter != null) {
				Destroy(genMeter);
			}
			return true;
		}
		float prevProgress = startProgress;
		float startTime = Time.realtimeSinceStartup;
		while (((startProgress - prevProgress) < LevelSetupStep) || ((Time.realtimeSinceStartup - startTime) < 0.1f)) {
			BoardAreaScheme areaScheme = GameConfig.level.brdAreas[setupIArea];
			// The material palette is added once per area, on the first sprite.
			if (setupISprite == 0) {
				GameConfig.materials[areaScheme.GetMatIndex()].AddPalette(areaScheme.GetPalette());
			}
			int iSprite = setupSpriteIndexes[setupISprite];
			if (!GameConfig.sprites.HasPalette(iSprite, areaScheme.GetMatIndex(), areaScheme.GetPalette())) {
				GameConfig.sprites.AddPalette(iSprite, areaScheme.GetMatIndex(), areaScheme.GetPalette());
				startProgress += setupProgressPerOne;
				if (genMeter != null) {
					genMeter.GetComponent<GenerateMeterBeh>().SetProgress(startProgress);
				}
			} else {
				// An existing palette is reused and moved up in the sprite store's history instead
				// of being generated again.
				GameConfig.sprites.LiftUpInHistory(iSprite, areaScheme.GetMatIndex(), areaScheme.GetPalette());
			}
			// After the last sprite of an area, the area's pool joins the rules and its board is
			// spawned before the cursor moves to the next area.
			if (setupISprite == setupSpriteIndexes.Count - 1) {
				setupISprite = 0;
				GameConfig.level.rules.AddPool(areaScheme.GetPool());
				GameObject newBoardArea = Instantiate(boardArea, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
				newBoardArea.GetComponent<BoardAreaBeh>().Create(areaScheme, true, true, CompletedTileEvent);
				boardAreas.Add(newBoardArea);
				// Finishing the last area builds the rest of the table: the areas are started, one
				// timer is created (or one per player in multiplayer), the exit button is added if
				// the level asks for it, and the screen starts to lighten.
				if (setupIArea == GameConfig.level.brdAreas.Count - 1) {
					adMng.GetComponent<AdMngBeh>().HideBanner();
					foreach (GameObject brdArea in boardAreas) {
						brdArea.GetComponent<BoardAreaBeh>().StartArea();
					}
					if (!GameConfig.level.IsMultiplayer()) {
						timer1 = Instantiate(timerBase);
						timer1.GetComponent<TimeMeterBeh>().Create(GameConfig.level.GetTime1(), GameConfig.level.GetTime2(), GameConfig.level.GetTime3(), GameConfig.level.GetCompleteTime(), !GameConfig.level.IsTimeLevel(), soundMng, TimeMeterPosition.Normal);
					} else {
						timer1 = Instantiate(timerBase);
						timer1.GetComponent<TimeMeterBeh>().Create(GameConfig.level.GetTime1(), GameConfig.level.GetTime2(), GameConfig.level.GetTime3(), GameConfig.level.GetCompleteTime(), !GameConfig.level.IsTimeLevel(), soundMng, TimeMeterPosition.Player1);
						timer2 = Instantiate(timerBase);
						timer2.GetComponent<TimeMeterBeh>().Create(GameConfig.level.GetTime1(), GameConfig.level.GetTime2(), GameConfig.level.GetTime3(), GameConfig.level.GetCompleteTime(), !GameConfig.level.IsTimeLevel(), soundMng, TimeMeterPosition.Player2);
					}
					if (GameConfig.level.GetShowBackButton()) {
						btnExit = Instantiate(btnExitBase);
						btnExit.GetComponent<btnExitBeh>().Create(OnPressExit);
					}
					startProgress = 1;
					if (genMeter != null) {
						genMeter.GetComponent<GenerateMeterBeh>().SetProgress(startProgress);
					}
					fadeScreen.GetComponent<FadeScreenBeh>().StartLightening();
					soundMng.GetComponent<SoundMngrBeh>().PlayGameStart();
					// Moving past the last area makes the next call hit the early return with
					// true.
					setupIArea++;
					return false;
				} else {
					setupIArea++;
				}
			} else {
				setupISprite++;
			}
		}
		return false;
	}

	/// <summary>
	/// Stops sound, pulsation and timers, and keeps the complete time only for single-player
	/// non-time levels. It then clears the table and reports Exited; the duel result is reset to
	/// Draw.
	/// </summary>
	private void OnPressExit() {
		soundMng.GetComponent<SoundMngrBeh>().PlayButtonClick();
		backImage.GetComponent<BackImageBeh>().StopPulsation();
		soundMng.GetComponent<SoundMngrBeh>().StopPlayLastSeconds();
		soundMng.GetComponent<SoundMngrBeh>().StopMusic();
		if (timer1) {
			timer1.GetComponent<TimeMeterBeh>().StopTimer();
		}
		if (timer2) {
			timer2.GetComponent<TimeMeterBeh>().StopTimer();
		}
		completeHat = null;
		if (!GameConfig.level.IsTimeLevel() && timer1 && !GameConfig.level.IsMultiplayer()) {
			completeTime = timer1.GetComponent<TimeMeterBeh>().GetCompleteTime();
		} else {
			completeTime = null;
		}
		duelResult = DuelResult.Draw;
		Clear();
		levelResult = LevelResult.Exited;
		state = TableState.Completed;
	}

	/// <summary>
	/// Casts a ray downward from the touched world point and returns the hit object only if it is
	/// tagged BaseTile.
	/// </summary>
	private GameObject ClickRay(Vector2 screenPos) {
		Vector3 pt = Camera.main.ScreenToWorldPoint(screenPos);
		Vector2 ptGlobal = new Vector2(pt.x, pt.y);
		RaycastHit2D raycastHit2D = Physics2D.Raycast(ptGlobal, - Vector2.up);
		if (raycastHit2D.collider != null && raycastHit2D.collider.gameObject.tag == "BaseTile") {
			GameObject tile = raycastHit2D.collider.gameObject;
			return tile;
		}
		return null;
	}

	/// <summary>
	/// Only touches that begin this frame count. At most one tile per player is clicked each frame,
	/// the first one in touch order, and clicks are sent after all touches are scanned.
	/// </summary>
	private void TouchUpdate() {
		GameObject candidateToClick1 = null;
		GameObject candidateToClick2 = null;
		for (int iTouch = 0; iTouch < Input.touchCount; iTouch++) {
			if (Input.GetTouch(iTouch).phase == TouchPhase.Began) {
				GameObject tile = ClickRay(Input.GetTouch(iTouch).position);
				if (tile != null) {
					int playerIndex = tile.GetComponent<TileBeh>().GetPlayerIndex();
					if (playerIndex == 0 && candidateToClick1 == null) {
						candidateToClick1 = tile;
					}
					if (playerIndex == 1 && candidateToClick2 == null) {
						candidateToClick2 = tile;
					}
				}
			}
		}
		if (candidateToClick1 != null) {
			candidateToClick1.GetComponent<TileBeh>().Click();
		}
		if (candidateToClick2 != null) {
			candidateToClick2.GetComponent<TileBeh>().Click();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Exit runs Clear and sets Completed, so none of the later state blocks run this frame.
		if (Input.GetKeyDown(KeyCode.Escape) && state == TableState.Playing) {
			OnPressExit();
		}
		if (state == TableState.Starting) {
			// While setup is unfinished, the rest of Update waits.
			if (!LevelSetupUpdate()) {
				return;
			}
			// Setup may be done before the areas have finished generating, so play waits until
			// every area reports Playing.
			bool generated = true;
			foreach (GameObject brdArea in boardAreas) {
				if (brdArea.GetComponent<BoardAreaBeh>().GetState() != BoardAreaState.Playing) {
					generated = false;
				}
			}
			if (generated) {
				Destroy(fadeScreen);
				state = TableState.Playing;
				if (timer1) {
					timer1.GetComponent<TimeMeterBeh>().StartTimer();
				}
				if (timer2) {
					timer2.GetComponent<TimeMeterBeh>().StartTimer();
				}
				soundMng.GetComponent<SoundMngrBeh>().PlayLevelMusic(GameConfig.level.GetLevelMusic(), 0);
			}
		}
		if (state == TableState.Playing) {
			TouchUpdate();
			// These debug counters are reset here each frame.
			GameConfig.debugNDoneTiles = 0;
			GameConfig.debugNDestTiles = 0;
			int totTiles = 0;
			foreach (GameObject brdArea in boardAreas) {
				brdArea.GetComponent<BoardAreaBeh>().UpdateArea();
				totTiles += brdArea.GetComponent<BoardAreaBeh>().GetTilesCount();
			}
			bool failed = false;
			bool failed1 = false;
			bool failed2 = false;
			// Only time levels can fail by running out of time. The background pulses and the
			// last-seconds sound plays once, when the remaining time drops below the configured
			// threshold.
			if (GameConfig.level.IsTimeLevel() && timer1) {
				failed = timer1.GetComponent<TimeMeterBeh>().IsOutOfTime();
				if (!backImage.GetComponent<BackImageBeh>().IsPulsating() && timer1.GetComponent<TimeMeterBeh>().IsAlmostTimeOut(GameConfig.pulsateBeforeOutOfTimeInSec)) {
					backImage.GetComponent<BackImageBeh>().Pulsate(GameConfig.pulsateBeforeOutOfTimeInSec);
					soundMng.GetComponent<SoundMngrBeh>().PlayLastSeconds(GameConfig.pulsateBeforeOutOfTimeInSec);
				}
				bool shaking = timer1.GetComponent<TimeMeterBeh>().IsAlmostHatFail(GameConfig.pulsateBeforeHatFailTimeInSec);
				foreach (GameObject brdArea in boardAreas) {
					brdArea.GetComponent<BoardAreaBeh>().SetShaking(shaking);
				}
			}
			// Completion needs every area complete and is checked before failure, so a frame with
			// both counts as a win.
			bool completed = true;
			foreach (GameObject brdArea in boardAreas) {
				if (brdArea.GetComponent<BoardAreaBeh>().IsComplete() == false) {
					completed = false;
				}
				if (brdArea.GetComponent<BoardAreaBeh>().IsFailed() == true) {
					int playerIndex = brdArea.GetComponent<BoardAreaBeh>().GetScheme().GetPlayerIndex();
					if (playerIndex == 0) {
						failed1 = true;
					}
					if (playerIndex == 1) {
						failed2 = true;
					}
					failed = true;
				}
			}
			if (completed) {
				if (timer1) {
					timer1.GetComponent<TimeMeterBeh>().HatCelebration();
					timer1.GetComponent<TimeMeterBeh>().StopTimer();
					soundMng.GetComponent<SoundMngrBeh>().PlayGameWin();
				}
				foreach (GameObject brdArea in boardAreas) {
					brdArea.GetComponent<BoardAreaBeh>().FinishArea();
				}
				state = TableState.Finishing;
				Destroy(fadeScreen);
				fadeScreen = Instantiate(fadeScreenBase);
				fadeScreen.GetComponent<FadeScreenBeh>().Create(true);
			} else {
				if (failed) {
					if (timer1) {
						if (!GameConfig.level.IsTimeLevel() && !GameConfig.level.IsMultiplayer()) {
							timer1.GetComponent<TimeMeterBeh>().HatCelebration();
						}
						timer1.GetComponent<TimeMeterBeh>().StopTimer();
					}
					// The sprite index doubles as the outcome: 1 when only player 0 failed
					// (RedWins), 0 when only player 1 failed (BlueWins), and 2 otherwise,
					// including a time-out with no failed area.
					if (GameConfig.level.IsMultiplayer()) {
						duelResultSign = Instantiate(duelResultBase);
						int ires = 2;
						duelResult = DuelResult.Draw;
						if (failed1 && !failed2) {
							ires = 1;
							duelResult = DuelResult.RedWins;
						}
						if (!failed1 && failed2) {
							ires = 0;
							duelResult = DuelResult.BlueWins;
						}
						duelResultSign.GetComponent<SpriteRenderer>().sprite = duelResultSprites[ires];
						duelResultSign.transform.position = new Vector3(0, 0, 0);
						if (duelResult == DuelResult.Draw) {
							soundMng.GetComponent<SoundMngrBeh>().PlayGameLose();
						} else {
							soundMng.GetComponent<SoundMngrBeh>().PlayGameWin();
						}
					}
					foreach (GameObject brdArea in boardAreas) {
						brdArea.GetComponent<BoardAreaBeh>().FailArea();
					}
					stateTime = 0f;
					failingSubState = 0;
					state = TableState.Failing;
					// Returning skips the Failing block until the next frame.
					return;
				}
			}
		}
		// Music and pulsation are stopped on every frame of this state. The table waits for every
		// area to reach Done.
		if (state == TableState.Finishing) {
			backImage.GetComponent<BackImageBeh>().StopPulsation();
			soundMng.GetComponent<SoundMngrBeh>().StopPlayLastSeconds();
			soundMng.GetComponent<SoundMngrBeh>().StopMusic();
			bool completed = true;
			foreach (GameObject brdArea in boardAreas) {
				if (brdArea.GetComponent<BoardAreaBeh>().GetState() != BoardAreaState.Done) {
					completed = false;
				}
			}
			if (completed) {
				if (timer1) {
					timer1.GetComponent<TimeMeterBeh>().StopTimer();
					// The hat and time are read before Clear destroys the timer.
					completeHat = timer1.GetComponent<TimeMeterBeh>().GetCompleteHat();
					completeTime = timer1.GetComponent<TimeMeterBeh>().GetCompleteTime();
				} else {
					completeHat = null;
					completeTime = null;
				}
				Clear();
				levelResult = LevelResult.Completed;
				state = TableState.Completed;
			}
		}
		if (state == TableState.Failing) {
			backImage.GetComponent<BackImageBeh>().StopPulsation();
			soundMng.GetComponent<SoundMngrBeh>().StopPlayLastSeconds();
			soundMng.GetComponent<SoundMngrBeh>().StopMusic();
			// Sub-state 0 waits for every area to reach Done. It then stores the hat and time only
			// for single-player non-time levels and spawns two thin curtains at the top and bottom
			// edges.
			if (failingSubState == 0) {
				bool done = true;
				foreach (GameObject brdArea in boardAreas) {
					if (brdArea.GetComponent<BoardAreaBeh>().GetState() != BoardAreaState.Done) {
						done = false;
					}
				}
				if (done) {
					// The sub-state checks run in order within one Update, so the curtains start
					// closing on the same frame.
					failingSubState++;
					stateTime = 0;
					completeHat = null;
					completeTime = null;
					if (timer1) {
						timer1.GetComponent<TimeMeterBeh>().StopTimer();
						if (!GameConfig.level.IsTimeLevel() && !GameConfig.level.IsMultiplayer()) {
							completeHat = timer1.GetComponent<TimeMeterBeh>().GetCompleteHat();
							completeTime = timer1.GetComponent<TimeMeterBeh>().GetCompleteTime();
						}
					} else {
					}
					if (curtainUp) {
						Destroy(curtainUp);
					}
					if (curtainDown) {
						Destroy(curtainDown);
					}
					float realScreenHeight = Camera.main.orthographicSize * GameConfig.tileSizeScale * 2.0f;
					float realScreenWidth = Camera.main.orthographicSize * Camera.main.aspect * GameConfig.tileSizeScale * 2.0f;
					float fullCurtainHeight = realScreenHeight / 2.0f;
					float curtainWeight = 0.01f;
					curtainUp = Instantiate(curtainBase);
					curtainUp.transform.position = new Vector3(0, -(fullCurtainHeight - curtainWeight / 2f) * GameConfig.tileSizeScale, 0);
					curtainUp.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, curtainFailedAlpha);
					curtainUp.transform.localScale = new Vector3(realScreenWidth, curtainWeight * 10, 1);
					curtainDown = Instantiate(curtainBase);
					curtainDown.transform.position = new Vector3(0, (fullCurtainHeight - curtainWeight / 2f) * GameConfig.tileSizeScale, 0);
					curtainDown.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, curtainFailedAlpha);
					curtainDown.transform.localScale = new Vector3(realScreenWidth, curtainWeight * 10, 1);
				}
			}
			// Curtain height grows linearly to half the screen height over failingTimePhase1. At
			// 0.25 s it is half of fullCurtainHeight. Each centre sits at ±(fullCurtainHeight −
			// height / 2) scaled by tileSizeScale.
			if (failingSubState == 1) {
				float realScreenHeight = Camera.main.orthographicSize * GameConfig.tileSizeScale * 2.0f;
				float realScreenWidth = Camera.main.orthographicSize * Camera.main.aspect * GameConfig.tileSizeScale * 2.0f;
				float curtainHeight;
				float fullCurtainHeight = realScreenHeight / 2.0f;
				stateTime += Time.deltaTime;
				if (stateTime > failingTimePhase1) {
					curtainHeight = fullCurtainHeight;
					stateTime -= failingTimePhase1;
					failingSubState += 1;
					soundMng.GetComponent<SoundMngrBeh>().PlayFailShut1();
				} else {
					curtainHeight = ((fullCurtainHeight / failingTimePhase1) * stateTime);
				}
				if (curtainUp && curtainDown) {
					curtainUp.transform.localScale = new Vector3(realScreenWidth, curtainHeight, 1);
					curtainUp.transform.position = new Vector3(0, -(fullCurtainHeight - curtainHeight / 2f) * GameConfig.tileSizeScale, 0);
					curtainDown.transform.localScale = new Vector3(realScreenWidth, curtainHeight, 1);
					curtainDown.transform.position = new Vector3(0, (fullCurtainHeight - curtainHeight / 2f) * GameConfig.tileSizeScale, 0);
				}
			}
			// Alpha rises linearly from 0.7 to 1 over failingTimePhase2; at 0.25 s it is 0.7 + 0.6
			// × 0.25 = 0.85.
			if (failingSubState == 2) {
				stateTime += Time.deltaTime;
				if (stateTime > failingTimePhase2) {
					stateTime -= failingTimePhase2;
					failingSubState += 1;
				} else {
					if (curtainUp && curtainDown) {
						float curtainAlpha = curtainFailedAlpha + ((1f - curtainFailedAlpha) / failingTimePhase2) * stateTime;
						curtainUp.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, curtainAlpha);
						curtainDown.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, curtainAlpha);
					}		
				}
			}
			// In multiplayer no lose sound plays here, since the duel sound has already played.
			// The complete time stored in sub-state 0 is kept only for single-player non-time
			// levels.
			if (failingSubState > 2) {
				if (GameConfig.level.IsMultiplayer()) {
				} else {
					soundMng.GetComponent<SoundMngrBeh>().PlayGameLose();
				}
				completeHat = null;
				if (GameConfig.level.IsTimeLevel() || GameConfig.level.IsMultiplayer()) {
					completeTime = null;
				}
				Clear();
				levelResult = LevelResult.Failed;
				state = TableState.Completed;
				// The curtain fields are set to null after Clear so later checks see no curtain.
				if (curtainUp) {
					Destroy(curtainUp);
					curtainUp = null;
				}
				if (curtainDown) {
					Destroy(curtainDown);
					curtainDown = null;
				}
			}
		}
	}
}
