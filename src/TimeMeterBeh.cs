/*
 * Drives a level's vertical time gauge or, in score mode, a single score label. Create must run
 * first. In time mode it splits the gauge into three stacked segments sized by the three time
 * thresholds, and it places the hat, the optional mark and the elapsed-time label. After
 * StartTimer, Update adds frame time to timeSpent, shrinks the segment for the current interval
 * and lowers the hat. It swaps in a lower-grade hat as thresholds pass, and it sets failed once
 * time1 is exceeded. GetCompleteHat and GetCompleteTime hand objects to the caller and null their
 * fields, so OnDestroy does not destroy them.
 */
using UnityEngine;

public class TimeMeterBeh : MonoBehaviour
{
	public GameObject TimerHatBase;
	public GameObject time1Base;
	public GameObject time2Base;
	public GameObject time3Base;
	public GameObject timeGoneBase;
	public GameObject timeUpBase;
	public GameObject timeDownBase;
	public GameObject timeMarkBase;
	public GameObject levelTimeBase;

	private GameObject hat;
	private LevelCompleteStatus hatType;
	private GameObject fallHat;

	private GameObject levelTime;
	private GameObject time1Obj;
	private GameObject time2Obj;
	private GameObject time3Obj;
	private GameObject timeGoneObj;
	private GameObject timeUpObj;
	private GameObject timeDownObj;
	private GameObject timeMarkObj;

	private GameObject soundMng;

	private bool scoreMeter;

	private float time1;
	private float time2;
	private float time3;
	private float timeSpent;
	private int	score;

	private float time1MaxHeight;
	private float time2MaxHeight;
	private float time3MaxHeight;

	private float time1StartCenter;
	private float time2StartCenter;
	private float time3StartCenter;

	private static float heightRatio = 0.7f;
	private static float levelTimeVerShift = -0.7f;
	private static float distFromLeftSideOfScreen = 0.45f;
	private static float scoreDistFromTopSideOfScreen = 0.3f;
	private static float gaugeVerShift = -0.2f;

	private bool failed;
	private bool started;

	/// <summary>
	/// Expects time1 &gt; 0 and time3 ≤ time2 ≤ time1. Any violation is logged and clamped. time2
	/// is clamped before time3 is checked, so time3 is compared with the corrected time2.
	/// </summary>
	public void Create(float _time1, float _time2, float _time3, float timeMark, bool _scoreMeter, GameObject _soundMng, TimeMeterPosition meterPos)
	{
		scoreMeter = _scoreMeter;
		failed = false;
		started = false;
		timeSpent = 0f;
		score = 0;
		soundMng = _soundMng;

		// width is half the visible world width, so x = distFromLeftSideOfScreen - width sits 0.45
		// units in from the left edge.
		float width = Camera.main.orthographicSize * Camera.main.aspect;
		float height = Camera.main.orthographicSize;

		if (!scoreMeter) {
			time1 = _time1;
			time2 = _time2;
			time3 = _time3;

			if (time1 <= 0) {
				Debug.LogError("Time1 less or equal to zero.");
                time1 = 1;
			}
			if (time2 > time1) {
				Debug.LogError("Time2 more than Time1 in Time meter.");
				time2 = time1;
			}
			if (time3 > time2) {
				Debug.LogError("Time3 more than Time2 in Time meter.");
				time3 = time2;
			}

			float maxMeterHeight = height * 2f * heightRatio;

			// Example with orthographicSize 5 and times 60/40/20: maxMeterHeight = 7 and each
			// segment is 2.333. The centres are time1 -2.533 (bottom), time2 -0.2 and time3 2.133
			// (top).
			time3MaxHeight = maxMeterHeight * (time3 / time1);
			time2MaxHeight = maxMeterHeight * (time2 / time1) - time3MaxHeight;
			time1MaxHeight = maxMeterHeight - time2MaxHeight - time3MaxHeight;

			time1StartCenter = time1MaxHeight / 2f - maxMeterHeight / 2f + gaugeVerShift;
			time3StartCenter = maxMeterHeight / 2f - time3MaxHeight / 2f + gaugeVerShift;
			time2StartCenter = maxMeterHeight / 2f - time3MaxHeight - time2MaxHeight / 2f + gaugeVerShift;

			timeGoneObj = Instantiate(timeGoneBase, new Vector3(distFromLeftSideOfScreen - width, 0f + gaugeVerShift, 0f), Quaternion.identity) as GameObject;
			// Heights are turned into y scale with a factor of 10, and Update uses the same
			// factor.
			timeGoneObj.transform.localScale = new Vector3(1f, (maxMeterHeight) * 10f, 1f);

			time1Obj = Instantiate(time1Base, new Vector3(distFromLeftSideOfScreen - width, time1StartCenter, 0f), Quaternion.identity) as GameObject;
			time1Obj.transform.localScale = new Vector3(1f, time1MaxHeight * 10f, 1f);

			time2Obj = Instantiate(time2Base, new Vector3(distFromLeftSideOfScreen - width, time2StartCenter, 0f), Quaternion.identity) as GameObject;
			time2Obj.transform.localScale = new Vector3(1f, time2MaxHeight * 10f, 1f);

			time3Obj = Instantiate(time3Base, new Vector3(distFromLeftSideOfScreen - width, time3StartCenter, 0f), Quaternion.identity) as GameObject;
			time3Obj.transform.localScale = new Vector3(1f, time3MaxHeight * 10f, 1f);

			timeUpObj = Instantiate(timeUpBase, new Vector3(distFromLeftSideOfScreen - width, maxMeterHeight / 2f + 0.1f + gaugeVerShift, 0f), Quaternion.identity) as GameObject;
			timeDownObj = Instantiate(timeDownBase, new Vector3(distFromLeftSideOfScreen - width, -maxMeterHeight / 2f + gaugeVerShift, 0f), Quaternion.identity) as GameObject;

			levelTime = Instantiate(levelTimeBase) as GameObject;
			levelTime.GetComponent<LevelTimeBeh>().Create(new Vector3(distFromLeftSideOfScreen - width, levelTimeVerShift - maxMeterHeight / 2f, 0f), false, scoreMeter, new Vector3(0f, 0f, 0f), new Color(1f, 1f, 1f));
			levelTime.GetComponent<LevelTimeBeh>().SetTime(timeSpent);

			if (timeMark > 0) {
				// Uses the hat's mapping: time t sits at maxMeterHeight/2 - t/time1*maxMeterHeight
				// + gaugeVerShift. No mark is made unless timeMark is positive.
				timeMarkObj = Instantiate(timeMarkBase, new Vector3(distFromLeftSideOfScreen - width, gaugeVerShift - timeMark / time1 * maxMeterHeight + maxMeterHeight / 2f, 0), Quaternion.identity) as GameObject;
			}

			hatType = LevelCompleteStatus.Gold;
			float hatHeight = maxMeterHeight / 2f + gaugeVerShift;

			hat = Instantiate(TimerHatBase) as GameObject;
			hat.GetComponent<HatBeh>().Create(hatType, new Vector3(distFromLeftSideOfScreen - width, hatHeight, 0f), 0f, false, GameConfig.GameCampaign);
		} else {
			Vector3 rot;
			Vector3 pos;
			Color txtColor;

			// Only the score label is created in this branch. The gauge fields stay null, so
			// Update skips its time logic for score meters.
			switch (meterPos) {
				case TimeMeterPosition.Player1:
					rot = new Vector3(0f, 0f, -90f);
					pos = new Vector3(-0.2f, -height + scoreDistFromTopSideOfScreen + 0.8f, 0f);
					txtColor = new Color(0.6f, 0.6f, 1f);
					break;
				case TimeMeterPosition.Player2:
					rot = new Vector3(0f, 0f, 90f);
					pos = new Vector3(0.2f, height - scoreDistFromTopSideOfScreen - 0.8f, 0f);
					txtColor = new Color(1f, 0.6f, 0.6f);
					break;
				default:
					pos = new Vector3(0f, height - scoreDistFromTopSideOfScreen, 0f);
					rot = new Vector3(0f, 0f, 0f);
					txtColor = new Color(1f, 1f, 1f);
					break;
			}

			levelTime = Instantiate(levelTimeBase) as GameObject;
			levelTime.GetComponent<LevelTimeBeh>().Create(pos, false, scoreMeter, rot, txtColor);
			levelTime.GetComponent<LevelTimeBeh>().SetScore(score);
		}
	}

	/// <summary>
	/// Fields already handed out through GetCompleteHat or GetCompleteTime are null here, so the
	/// objects the caller took are left alone.
	/// </summary>
	void OnDestroy() {
		Destroy(time1Obj);
		Destroy(time2Obj);
		Destroy(time3Obj);
		Destroy(timeGoneObj);
		Destroy(timeUpObj);
		Destroy(timeDownObj);
		Destroy(timeMarkObj);
		Destroy(hat);
		Destroy(fallHat);
		Destroy(levelTime);

		levelTime = null;
	}

	public bool IsOutOfTime() {
		return failed;
	}

	/// <summary>
	/// Only the upper bound is clamped. The label must still be held, meaning GetCompleteTime has
	/// not yet taken it.
	/// </summary>
	public void AddScore(int value) {
		score += value;
		if (score > GameConfig.maxScore) {
			score = GameConfig.maxScore;
		}
		
		levelTime.GetComponent<LevelTimeBeh>().SetScore(score);
	}
	
	/// <summary>
	/// Stays true once timeSpent passes time1 - leftInSec, including after time1. With time1 60 and
	/// leftInSec 5 it is true from 55 onward.
	/// </summary>
	public bool IsAlmostTimeOut(int leftInSec) {
		if (timeSpent > (time1 - leftInSec)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only strictly inside the leftInSec window before one of the thresholds. With time3 20
	/// and leftInSec 3 it is true for 17 &lt; t &lt; 20.
	/// </summary>
	public bool IsAlmostHatFail(int leftInSec) {
		if ((timeSpent > (time3 - leftInSec)) && (timeSpent < time3)) {
			return true;
		} else if ((timeSpent > (time2 - leftInSec)) && (timeSpent < time2)) {
			return true;
		} else if ((timeSpent > (time1 - leftInSec)) && (timeSpent < time1)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Leaves timeSpent unchanged, so a StopTimer and StartTimer pair pauses and resumes the count.
	/// </summary>
	public void StartTimer() {
		if ((levelTime != null) && !scoreMeter) {
			levelTime.GetComponent<LevelTimeBeh>().SetTime(timeSpent);
		}
		started = true;
	}

	public void StopTimer() {
		if (levelTime != null) {
			if (scoreMeter) {
				levelTime.GetComponent<LevelTimeBeh>().SetScore(score);
			} else {
				levelTime.GetComponent<LevelTimeBeh>().SetTime(timeSpent);
			}
		}
		started = false;
	}
	
	/// <summary>
	/// Clears only the elapsed time and leaves the other fields as they are.
	/// </summary>
	public void ResetTimer() {
		timeSpent = 0f;
	}

	public void HatCelebration() {
		if (hat) {
			hat.GetComponent<HatBeh>().Celebrate();
		}
		if (levelTime) {
			levelTime.GetComponent<LevelTimeBeh>().Celebrate();
		}
	}

	/// <summary>
	/// Boundaries are inclusive: exactly 20 with time3 20 gives Completed3.
	/// </summary>
	public LevelResult GetTimeResult()
	{
		if (scoreMeter) {
			return LevelResult.Exited;
		}

		if (timeSpent <= time3) {
			return LevelResult.Completed3;
		} else if (timeSpent <= time2) {
			return LevelResult.Completed2;
		} else if (timeSpent <= time1) {
			return LevelResult.Completed;
		}

		return LevelResult.Failed;
	}

	/// <summary>
	/// Hands over ownership of the current hat after stamping it with the finish time. Returns null
	/// in score mode or once time1 is exceeded, and null on a second call.
	/// </summary>
	public GameObject GetCompleteHat()
	{
		if (scoreMeter || timeSpent > time1) {
			return null;
		}
		GameObject result = hat;
		result.GetComponent<HatBeh>().SetCompleteTime(timeSpent);

		hat = null;

		return result;
	}

	/// <summary>
	/// In score mode it always hands over the label. In time mode it returns null once time1 is
	/// exceeded. Later calls return null because the field is cleared.
	/// </summary>
	public GameObject GetCompleteTime()
	{
		if (scoreMeter) {
			GameObject result = levelTime;
			levelTime = null;
			return result;
		} else if (timeSpent > time1) {
			return null;
		}
		GameObject completeTime = levelTime;

		levelTime = null;

		return completeTime;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing advances until StartTimer runs, and everything stops for good once failed is
		// set.
		if (!failed && started) {
			if (!scoreMeter) {
				// The previous hat keeps falling until its own state reaches Done, and only then
				// is it destroyed.
				if (fallHat && (fallHat.GetComponent<HatBeh>().GetState() == HatState.Done)) {
					Destroy(fallHat);
				}

				timeSpent += Time.deltaTime;

				if (levelTime) {
					levelTime.GetComponent<LevelTimeBeh>().SetTime(timeSpent);
				}

				bool changeHat = false;

				// The two checks run in sequence, so one long frame that jumps past both time3 and
				// time2 goes straight from Gold to Bronze with a single fall.
				if ((hatType == LevelCompleteStatus.Gold)
				    && (timeSpent > time3)) {
					changeHat = true;
					hatType = LevelCompleteStatus.Silver;
				}
				if ((hatType == LevelCompleteStatus.Silver)	
				    && (timeSpent > time2)) {
					changeHat = true;
					hatType = LevelCompleteStatus.Bronze;
				}

				if (changeHat) {
					// Any earlier hat that is still falling is removed before fallHat is
					// reassigned.
					Destroy(fallHat);
					fallHat = hat;
					fallHat.GetComponent<HatBeh>().Fall();
					soundMng.GetComponent<SoundMngrBeh>().PlayHatFall(0f);

					hat = Instantiate(TimerHatBase) as GameObject;
					// The new hat starts where the old one was and is moved to the right height
					// later in this same frame.
					hat.GetComponent<HatBeh>().Create(hatType, fallHat.transform.position, 0f, false, GameConfig.GameCampaign);
				}

				float width = Camera.main.orthographicSize * Camera.main.aspect;

				// Each factor is the fraction of its segment still left: 1 before its interval
				// starts and 0 after it ends. With times 20/40 and t = 30, thirdPartTime3 is 0 and
				// rest_time3_time2 is 0.5.
				float thirdPartTime3;
				if (timeSpent >= time3) {
					thirdPartTime3 = 0f;
				} else {
					thirdPartTime3 = 1f - (timeSpent) / (time3);
				}

				float rest_time3_time2;
				if (timeSpent <= time3) {
					rest_time3_time2 = 1f;
				} else if (timeSpent >= time2) {
					rest_time3_time2 = 0f;
				} else {
					rest_time3_time2 = 1f - (timeSpent - time3) / (time2 - time3);
				}
								
				float rest_time2_time1;
				if (timeSpent <= time2) {
					rest_time2_time1 = 1f;
				} else if (timeSpent >= time1) {
					rest_time2_time1 = 0f;
				} else {
					rest_time2_time1 = 1f - (timeSpent - time2) / (time1 - time2);
				}

				// The centre drops by half the lost height, which keeps each segment's bottom edge
				// fixed while it shrinks from the top.
				time1Obj.transform.position = new Vector3(distFromLeftSideOfScreen - width, time1StartCenter - ((time1MaxHeight - time1MaxHeight * rest_time2_time1) / 2f), 0f);
				time1Obj.transform.localScale = new Vector3(1f, time1MaxHeight * rest_time2_time1 * 10f, 1f);

				time2Obj.transform.position = new Vector3(distFromLeftSideOfScreen - width, time2StartCenter - ((time2MaxHeight - time2MaxHeight * rest_time3_time2) / 2f), 0f);
				time2Obj.transform.localScale = new Vector3(1f, time2MaxHeight * rest_time3_time2 * 10f, 1f);

				time3Obj.transform.position = new Vector3(distFromLeftSideOfScreen - width, time3StartCenter - ((time3MaxHeight - time3MaxHeight * thirdPartTime3) / 2f), 0f);
				time3Obj.transform.localScale = new Vector3(1f, time3MaxHeight * thirdPartTime3 * 10f, 1f);

				float height = Camera.main.orthographicSize;
				
				float maxMeterHeight = height * 2f * heightRatio;

				// The hat falls linearly from the gauge top at t = 0 to the bottom at time1. With
				// t = 30 of 60 and maxMeterHeight 7 this gives 3.5 - 3.5 - 0.2 = -0.2.
				float hatHeight = (1f - timeSpent / time1) * maxMeterHeight - maxMeterHeight / 2f + gaugeVerShift;
				hat.GetComponent<HatBeh>().SetPosition(new Vector3(distFromLeftSideOfScreen - width, hatHeight, 0f));

				// Setting failed stops all further updates, and IsOutOfTime reports it.
				if (timeSpent > time1) {
					failed = true;
				}
			}
		}
	}
}
