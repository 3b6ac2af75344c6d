/*
 * Shows five digit sprites as a minutes:seconds clock, a score with dimmed leading zeros, or a
 * two-player duel score, and animates them through a small state machine. Create builds the digits
 * (plus a backing sprite for a score that is not on a level) and picks the starting state.
 * SetTime, SetScore and SetDuelScore only swap sprites or visibility. Fall, Celebrate and
 * MoveToMapLevel switch the state, and Update then plays the animation: fading and dropping,
 * growing toward a fixed point, or sliding and resizing toward a map position. showValue holds the
 * displayed value and lets the setters skip unchanged input.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelTimeBeh : MonoBehaviour {
    static Vector3 scoreBackScale = new Vector3(1.0f, 1.0f, 1.0f);
    static Color zeroColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    static float digitWidth = 0.15f;
    static float digitScoreWidth = 0.18f;
    static float fallTime = 2.0f;
    static float maxFallSpeed = -1.0f;
    static float onLevelSizeDefault = 1.0f;
    static float scoreModeSize = 1.5f;
    static float celebrateMoveTime = 1.0f;
    static float celebrateSize = 2.0f;
    static Vector3 celebratePos = new Vector3(0, -2, 0);
    static float toLevelTime = 1.0f;

    public GameObject digitBase;
    public GameObject glowBase;
    public Sprite[] digitSprites;
    public GameObject scoreBackBase;

    /// <summary>
    /// Slot 2 is the middle one. Positions and sizes are measured from it, and in time mode it
    /// holds sprite 10, which SetTime never touches.
    /// </summary>
    GameObject[] digits = new GameObject[5];
    /// <summary>
    /// One downward speed per digit, set by Fall so the digits drift apart as they drop.
    /// </summary>
    float[] fallSpeed = new float[5];
    LevelTimeState state;
    float showValue;
    /// <summary>
    /// This is read during Create, so SetOnLevelSize must be called before Create for the new size
    /// to apply at creation. MoveToMapLevel also uses it as its target size.
    /// </summary>
    float onLevelSize = onLevelSizeDefault;

    Vector3 center;
    GameObject scoreBack;
    bool onLevel;
    bool scoreMode;
    float size;

    float time;
    Vector3 celebrateMoveVector;
    Vector3 toLevelMoveVector;
    Vector3 toLevelDest;
    float toLevelSizeChange;

    Vector3 scoreRotation;

    List<GameObject> glows = new List<GameObject>();

    public void Create(Vector3 centerTop, bool _onLevel, bool _scoreMode, Vector3 newRotation,
                        Color backColor) {
        onLevel = _onLevel;
        scoreMode = _scoreMode;
        scoreRotation = newRotation;

        center = new Vector3(centerTop.x, centerTop.y, centerTop.z);
        showValue = 0;

        // Destroys the digits, backing sprite and glows from an earlier Create, so calling Create
        // again rebuilds the display instead of duplicating it.
        Clear();

        // Update ignores SitsOnLevel, so a display on a level stays still until an animation
        // method changes the state.
        state = onLevel ? LevelTimeState.SitsOnLevel : LevelTimeState.Active;

        scoreBack = null;
        // Create basic score display elements
        if (scoreMode && !onLevel) {
            scoreBack = Instantiate(scoreBackBase);
            scoreBack.transform.localScale = scoreBackScale;
            scoreBack.transform.SetParent(transform);
            scoreBack.GetComponent<SpriteRenderer>().color = backColor;
        }
        // The slots are laid out centred on slot 2, e.g. in score mode at x = -0.36, -0.18, 0,
        // 0.18, 0.36. They move with this object when its position is set below.
        for (int i = 0; i < digits.Length; i++) {
            digits[i] = Instantiate(digitBase);
            digits[i].transform.SetParent(transform);
            if (scoreMode)
                digits[i].transform.position = new Vector3((i - 2) * digitScoreWidth, 0, 0);
            else
                digits[i].transform.position = new Vector3((i - 2) * digitWidth, 0, 0);
            digits[i].GetComponent<SpriteRenderer>().sprite = digitSprites[0];
            if (scoreMode)
                digits[i].GetComponent<SpriteRenderer>().color = zeroColor;
        }

        // Size 1 needs no rescale. A score that is not on a level always uses 1.5.
        if (onLevel || !scoreMode) {
            size = onLevelSize;
            if(size != 1.0f)
                ChangeSize(size);
        }
        else {
            size = scoreModeSize;
            ChangeSize(size);
        }

        // The parent is positioned and rotated after its child digits are placed, so the whole row
        // moves and turns around the centre.
        transform.position = center;
        transform.Rotate(scoreRotation);

        // showValue is still 0 here, so SetScore(0) and SetTime(0) return at their equality
        // checks. The zero sprites and colours set in the loop above stay as they are.
        if (scoreMode)
            SetScore((int)showValue);
        else {
            digits[2].GetComponent<SpriteRenderer>().sprite = digitSprites[10];
            SetTime(showValue);
        }
    }

    public void SetOnLevelSize(float newSize) {
        onLevelSize = newSize;
    }

    public void SetTime(float timeInSec) {  // real values are allowed only
        // Only whole seconds are compared, so a new fraction within the same second leaves
        // showValue at the earlier value.
        if ((int)showValue == (int)timeInSec) return;

        showValue = timeInSec;
        // e.g. 125.7 s gives minutes 2 and seconds 5, shown as 0,2 and 0,5. Larger values are
        // clamped to 99:59.
        int minutes = (int)(timeInSec / 60f);
        int seconds = (int)(timeInSec % 60f);
        if (minutes > 99) {
            minutes = 99;
            Debug.LogError("More than 99 minutes.");
        }
        if (seconds > 59) {
            seconds = 59;
            Debug.LogError("More than 59 seconds.");
        }

        int tenMinutes = minutes / 10;
        int minute = minutes - tenMinutes * 10;
        int tenSeconds = seconds / 10;
        int second = seconds - tenSeconds * 10;

        digits[0].GetComponent<SpriteRenderer>().sprite = digitSprites[tenMinutes < 10 ? tenMinutes : 9];
        digits[1].GetComponent<SpriteRenderer>().sprite = digitSprites[minute >= 0 ? minute : 0];
        digits[3].GetComponent<SpriteRenderer>().sprite = digitSprites[tenSeconds < 10 ? tenSeconds : 9];
        digits[4].GetComponent<SpriteRenderer>().sprite = digitSprites[second >= 0 ? second : 0];
    }

    // Real values only, no fraction remainder
    public void SetScore(int showScore) {
        // This check runs before the clamp below, so a repeated over-limit score is clamped and
        // redrawn each time.
        if ((int)showValue == showScore) return;

        if (showScore > GameConfig.maxScore)
            showScore = GameConfig.maxScore;
        showValue = showScore;

        // Stays true while only leading zeros have been seen; those zeros are drawn in the dimmed
        // colour.
        bool bNoDigits = true;
        float curOrder = 10000;
        int total = 0;
        // Peels digits from the 10000s place downward. For 305 the slots get 0,0,3,0,5: the first
        // two dimmed, the rest white, including the inner zero.
        for (int d = 0; d < 5; d++) {
            // total is the part of the value already shown, so the subtraction leaves the
            // remainder for this place.
            int curDigit = (int)((showValue - total) / curOrder);

            digits[d].GetComponent<SpriteRenderer>().sprite = digitSprites[curDigit < 10 ? curDigit : 9];

            if (curDigit == 0 && bNoDigits)
                digits[d].GetComponent<SpriteRenderer>().color = zeroColor;
            else {
                digits[d].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                bNoDigits = false;
            }

            total += curDigit * (int)curOrder;
            curOrder /= 10;
        }
    }

    public void SetDuelScore(int p1, int p2) {  // 0-99
        if (p1 < 0 || p2 < 0 || p1 > 99 || p2 > 99) {
            Debug.LogError("Duel score value is out of range.");
            return;
        }

        int p1Ten = p1 / 10;
        int p1Single = p1 - p1Ten * 10;
        int p2Ten = p2 / 10;
        int p2Single = p2 - p2Ten * 10;

        // Player 1 uses slots 0-1 and player 2 uses slots 3-4. A zero tens digit is hidden, and
        // player 2's single digit moves into slot 3, so both numbers sit next to the middle. e.g.
        // 7 vs 12 hides slot 0 and shows 7, then 1,2. showValue is not changed here.
        if (p1Ten == 0) {
            digits[0].GetComponent<SpriteRenderer>().enabled = false;
            digits[1].GetComponent<SpriteRenderer>().sprite = digitSprites[p1Single >= 0 ? p1Single : 0];
        }
        else {
            digits[0].GetComponent<SpriteRenderer>().enabled = true;
            digits[0].GetComponent<SpriteRenderer>().sprite = digitSprites[p1Ten < 10 ? p1Ten : 9];
            digits[1].GetComponent<SpriteRenderer>().sprite = digitSprites[p1Single >= 0 ? p1Single : 0];
        }

        if (p2Ten == 0) {
            digits[3].GetComponent<SpriteRenderer>().sprite = digitSprites[p2Single >= 0 ? p2Single : 0];
            digits[4].GetComponent<SpriteRenderer>().enabled = false;
        }
        else {
            digits[3].GetComponent<SpriteRenderer>().sprite = digitSprites[p2Ten < 10 ? p2Ten : 9];
            digits[4].GetComponent<SpriteRenderer>().enabled = true;
            digits[4].GetComponent<SpriteRenderer>().sprite = digitSprites[p2Single >= 0 ? p2Single : 0];
        }
    }

    public void IncScore(int value) {
        // Adds to the whole part of the shown value; SetScore then clamps the result and redraws.
        int nValue = (int)showValue;
        nValue += value;
        SetScore(nValue);
    }

    public float GetTime() {
        return showValue;
    }

    public int GetTimeInSeconds() {
        return (int)showValue;
    }

    /// <summary>
    /// Also shifts the destination, so a move to a map level lands at the shifted target when it
    /// snaps at the end.
    /// </summary>
    public void DeltaPos(Vector3 delta) {
        foreach (GameObject item in digits)
            item.transform.position += delta;
        toLevelDest += delta;
    }

    public LevelTimeState GetState() {
        return state;
    }

    public void Fall() {
        state = LevelTimeState.Falling;
        Object.Destroy(scoreBack);
        if (!scoreMode)
            SetColor(new Color(1, 1, 1, 1));
        for (int i = 0; i < digits.Length; i++) {
            digits[i].GetComponent<SpriteRenderer>().sortingOrder = 1;
            // Each digit falls at a speed between 0.5 and 1.0 units per second.
            fallSpeed[i] = Random.Range(maxFallSpeed / 2, maxFallSpeed);
        }
    }

    public void Celebrate() {
        // A repeat call is ignored, so the motion and timer are not restarted partway through.
        if (state == LevelTimeState.Celebrating) return;

        Object.Destroy(scoreBack);
        if (!scoreMode)
            SetColor(new Color(1, 1, 1, 1));

        time = 0f;
        // This speed carries slot 2 to celebratePos in exactly celebrateMoveTime seconds.
        celebrateMoveVector = (celebratePos - digits[2].transform.position) / celebrateMoveTime;
        MoveOnInterLevelLayer();
        state = LevelTimeState.Celebrating;
    }

    public void MoveToMapLevel(Vector3 coords) {
        if (state == LevelTimeState.ToLevel) return;

        Object.Destroy(scoreBack);
        if (!scoreMode)
            SetColor(new Color(1, 1, 1, 1));

        time = 0f;
        toLevelDest = coords;
        MoveOnInterLevelLayer();
        // Both rates are per second, so slot 2 reaches the destination and onLevelSize after
        // toLevelTime seconds.
        toLevelMoveVector = (toLevelDest - digits[2].transform.position) / toLevelTime;
        toLevelSizeChange = (onLevelSize - digits[2].transform.localScale.x) / toLevelTime;
        state = LevelTimeState.ToLevel;
    }

    public void SetPosition(Vector3 newPos) {
        // Spacing grows with the current scale, e.g. score mode at size 1.5 gives 0.27 between
        // slots.
        float step = (scoreMode ? digitScoreWidth : digitWidth) * digits[2].transform.localScale.x;
        for (int i = 0; i < digits.Length; i++) {
            digits[i].transform.position = newPos + new Vector3((i - 2) * step, 0, 0);
        }
    }

    /// <summary>
    /// Rescales every digit, then re-spaces them around slot 2's current position, so the middle
    /// stays fixed while the row widens.
    /// </summary>
    void ChangeSize(float newSize) {
        Vector3 size = new Vector3(newSize, newSize, newSize);
        foreach (var item in digits)
            item.transform.localScale = size;
        SetPosition(digits[2].transform.position);
    }

    void SetColor(Color newColor) {
        foreach (GameObject item in digits)
            item.GetComponent<SpriteRenderer>().color = newColor;
    }

    void MoveOnInterLevelLayer() {
        foreach (var item in digits) {
            item.GetComponent<SpriteRenderer>().sortingLayerName = "InterLevel";
            item.GetComponent<SpriteRenderer>().sortingOrder = 2;
        }
    }

    void Clear() {
        for (int i = 0; i < digits.Length; i++)
            Destroy(digits[i]);
        Destroy(scoreBack);
        ClearGlows();
    }

    void ClearGlows() {
        foreach (var item in glows)
            Destroy(item);
        glows.Clear();
    }

    void OnDestroy() {
        Clear();
    }

    void Start() {
    }

    void Update() {
        // These states have no animation to play.
        if (state == LevelTimeState.NotActive || state == LevelTimeState.Done || state == LevelTimeState.SitsOnLevel)
            return;
        time += Time.deltaTime;

        if (state == LevelTimeState.Celebrating) {
            // At the end the row snaps to the point and to its base size plus 2, e.g. 1.5 becomes
            // 3.5. The size field itself is left unchanged.
            if (time >= celebrateMoveTime) {
                SetPosition(celebratePos);
                float sz = size + celebrateSize;
                ChangeSize(sz);
                time = 0;
                state = LevelTimeState.NotActive;
                return;
            }
            foreach (var item in digits)
                item.transform.position += celebrateMoveVector * Time.deltaTime;
            // Grows linearly from size to size + 2 over the move.
            float fSize = size + celebrateSize * time / celebrateMoveTime;
            ChangeSize(fSize);
        }
        else if (state == LevelTimeState.ToLevel) {
            if (time >= toLevelTime) {
                // Updating size makes onLevelSize the base for any later celebration. The digits
                // then return to the TileBorder layer.
                size = onLevelSize;
                ChangeSize(size);
                SetPosition(toLevelDest);
                time = 0;
                foreach (var item in digits) {
                    item.GetComponent<SpriteRenderer>().sortingLayerName = "TileBorder";
                    item.GetComponent<SpriteRenderer>().sortingOrder = 2;
                }
                state = LevelTimeState.NotActive;
                return;
            }
            foreach (var item in digits)
                item.transform.position += toLevelMoveVector * Time.deltaTime;
            // Grows from the current scale each frame instead of from a stored start.
            float fSize = digits[2].transform.localScale.x + toLevelSizeChange * Time.deltaTime;
            ChangeSize(fSize);
        }
        else if (state == LevelTimeState.Falling) {
            // Alpha fades linearly from 1 to 0 over 2 seconds. After that the state becomes Done,
            // which Update skips, and the last frame is drawn with alpha 0.
            float alpha = 0;
            if (time > fallTime) {
                time -= fallTime;
                state = LevelTimeState.Done;
            }
            else
                alpha = 1f - time / fallTime;

            SetColor(new Color(1, 1, 1, alpha));

            for (int i = 0; i < digits.Length; i++)
                digits[i].transform.position += new Vector3(0, fallSpeed[i] * Time.deltaTime, 0);
        }
    }
}
