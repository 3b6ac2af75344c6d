/*
 * Shows a campaign sign at a given point: its completion percent as a centered row of digit
 * sprites below it and, when the campaign reports a completion status, a hat above it. Create
 * stores the campaign and the click callback, so it must run before a click; OnMouseDown passes
 * the campaign id to that callback. Digits and hat are destroyed along with the sign.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class CampSignBeh : MonoBehaviour {
	public GameObject hatBase;
	public GameObject digitBase;
	public Sprite[] digitSprites;

	private Campaign campaign;
	private PressedCampSign pressFunc;

	private GameObject hat;
	private List<GameObject> digits = new List<GameObject>();

	/// <summary>
	/// pos anchors the digit row 0.7 below it and the hat 0.95 above it.
	/// </summary>
	public void Create(Vector3 pos, Campaign camp, PressedCampSign newPressFunc) {
		if (newPressFunc == null) {
			Debug.LogError("Press function is null.");
		}
		transform.position = pos;
		campaign = camp;
		pressFunc = newPressFunc;

		int finalTime = 0;
		float progress = 0f;
		LevelCompleteStatus complete = LevelCompleteStatus.NotCompleted;
		campaign.GetTimeAndProgress(out finalTime, out progress, out complete);
		AddProcentDigits(pos + new Vector3(0f, -0.7f, 0f), 1f, progress, new Color32(255, 255, 255, 255));

		if (complete != LevelCompleteStatus.NotCompleted) {
			hat = Instantiate(hatBase);
			hat.GetComponent<HatBeh>().Create(complete, pos + new Vector3(0f, 0.95f, 0f), 0f, true, campaign.GetId());
		}

		if (campaign.Count() > 0) {
		}
	}
		
	private void AddProcentDigits(Vector3 pos, float scale, float value, Color color) {
		List<int> digitsProcent = new List<int>();
		GameConfig.ProcentToDigits(digitsProcent, value);
		// Centers the row on pos.x: with three digits and digitWidth * scale = 1, startX = pos.x -
		// 1, placing digits at -1, 0 and +1.
		float startX = pos.x - GameConfig.digitWidth * scale * digitsProcent.Count / 2f + 
			GameConfig.digitWidth * scale / 2f;
		foreach (int dig in digitsProcent) {
			// An out-of-range digit stops the row, keeping the digits already placed.
			if (dig < 0 || dig >= digitSprites.Length) {
				Debug.LogError("Index of digit is out of range.");
				return;
			}
			GameObject objDigit = Instantiate(digitBase);
			objDigit.GetComponent<SpriteRenderer>().sprite = digitSprites[dig];
			objDigit.GetComponent<SpriteRenderer>().color = color;
			objDigit.transform.position = new Vector3(startX, pos.y, pos.z);
			objDigit.transform.localScale = new Vector3(scale, scale, scale);
			digits.Add(objDigit);
			startX += GameConfig.digitWidth * scale;
		}
		digitsProcent.Clear();
	}

	private void Clear() {
		foreach (GameObject dig in digits) {
			Destroy(dig);
		}
		Destroy(hat);
	}

	private void OnDestroy() {
        Clear();
	}

	// Use this for initialization
	void Start () {
	
	}

	void OnMouseDown() {
		pressFunc(campaign.GetId());
	}

	// Update is called once per frame
	void Update () {
		
	}
}
