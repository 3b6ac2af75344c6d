/*
 * Builds a score panel from sprites: a background, a centred row showing a time given in seconds
 * as hours, minutes and seconds, a centred row for a percentage, and optionally a hat. Create
 * instantiates every piece and keeps references to them. ChangePosition shifts all pieces by the
 * same delta, and destroying this component destroys them through Clear. Each row entry is an
 * index into digitSprites; the index constants below select the non-digit glyphs.
 */
using UnityEngine;
using System.Collections.Generic;

public class FinalScoreBeh : MonoBehaviour
{
    static int colonIndex = 10;
    static int procentIndex = 12;
    static int flagIndex = 13;
    static int spaceIndex = 14;
    static float timeVerShift = -0.3f;
    static float procVerShift = 0.3f;
    static float hatVerShift = 1.0f;
    static float blueStarVerShift = -1.0f;
    static float scale = 1.5f;
    static float backScale = 4.0f;

    public GameObject backBase;
    public GameObject digitBase;
    public GameObject blueStarBase;
    public Sprite[] digitSprites;

    public GameObject hat1;
    public GameObject hat2;
    public GameObject hat3;
    public GameObject hatBase;

    GameObject back;
    GameObject hat;
    GameObject blueStar;
    Vector3 position;
    List<GameObject> procentObjs = new List<GameObject>();
    List<GameObject> timeObjs = new List<GameObject>();

    public void Create(float procent, int time, Vector3 pos, LevelCompleteStatus showHat, int campId)
    {
        position = pos;

        back = GameObject.Instantiate(backBase);
        back.transform.position = position;
        back.transform.localScale = new Vector3(backScale, backScale, backScale);

        List<int> digits = new List<int>();
        // Splits the seconds into parts; for example, time 3725 gives hour 1, minute 2 and sec 5.
        int hour = time / 3600;
        int minute = (time - hour * 3600) / 60;
        int sec = time - (hour * 3600) - (minute * 60);
        digits.Add(flagIndex);
        digits.Add(spaceIndex);
        // Hours are not zero-padded, while minutes and seconds always take two slots. So 3725
        // yields flag, space, 1, colon, 0, 2, colon, 0, 5.
        if (hour >= 10)
        {
            int tens = hour / 10;
            digits.Add(tens);
            int ones = hour - (tens * 10);
            digits.Add(ones);
        }
        else
        {
            digits.Add(hour);
        }
        digits.Add(colonIndex);
        if (minute >= 10)
        {
            int tens = minute / 10;
            digits.Add(tens);
            int ones = minute - (tens * 10);
            digits.Add(ones);
        }
        else
        {
            digits.Add(0);
            digits.Add(minute);
        }
        digits.Add(colonIndex);
        if (sec >= 10)
        {
            int tens = sec / 10;
            digits.Add(tens);
            int ones = sec - (tens * 10);
            digits.Add(ones);
        }
        else
        {
            digits.Add(0);
            digits.Add(sec);
        }

        // Centre of the first glyph: half the row width left of position.x, plus half a glyph,
        // which centres the row. With 9 glyphs, the first one sits 4 glyph widths left of centre.
        float shift = position.x - GameConfig.digitWidth * scale * digits.Count / 2 + GameConfig.digitWidth * scale / 2;
        foreach (var digit in digits)
        {
            // An index with no sprite logs an error and ends Create here. Glyphs made so far stay
            // in the lists and are still removed by Clear, but the later rows and the hat are not
            // built.
            if ((digit < 0) || (digit >= digitSprites.Length))
            {
                Debug.LogError("Index of digit is out of range.");
                return;
            }

            var objDigit = GameObject.Instantiate(digitBase);
            objDigit.GetComponent<SpriteRenderer>().sprite = digitSprites[digit];
            objDigit.transform.position = new Vector3(shift, position.y + timeVerShift, position.z);
            objDigit.transform.localScale = new Vector3(scale, scale, scale);
            timeObjs.Add(objDigit);

            shift += GameConfig.digitWidth * scale;
        }
        digits.Clear();

        List<int> procentDigits = new List<int>();
        // The helper fills the list with glyph indices for the percentage. That row is checked and
        // laid out the same way as the time row, at procVerShift.
        GameConfig.ProcentToDigits(procentDigits, procent);
        shift = position.x - GameConfig.digitWidth * scale * procentDigits.Count / 2 + GameConfig.digitWidth * scale / 2;
        foreach (var digit in procentDigits)
        {
            if ((digit < 0) || (digit >= digitSprites.Length))
            {
                Debug.LogError("Index of digit is out of range.");
                return;
            }

            var objDigit = GameObject.Instantiate(digitBase);
            objDigit.GetComponent<SpriteRenderer>().sprite = digitSprites[digit];
            objDigit.transform.position = new Vector3(shift, position.y + procVerShift, position.z);
            objDigit.transform.localScale = new Vector3(scale, scale, scale);
            procentObjs.Add(objDigit);

            shift += GameConfig.digitWidth * scale;
        }
        procentDigits.Clear();

        // The hat is built only for a completed status and is placed hatVerShift above the panel
        // centre.
        if (showHat != LevelCompleteStatus.NotCompleted)
        {
            hat = GameObject.Instantiate(hatBase);
            hat.GetComponent<HatBeh>().Create(showHat, new Vector3(position.x, position.y + hatVerShift, position.z), 0.0f, true, campId);
        }
        else
            hat = null;
    }

    /// <summary>
    /// Every piece created in Create has to be moved here too, or it stays behind when the panel
    /// moves. The hat moves through its own DeltaPos.
    /// </summary>
    public void ChangePosition(Vector3 delta)
    {
        if (back != null)
        {
            back.transform.position += delta;
        }
        if (blueStar != null)
        {
            blueStar.transform.position += delta;
        }
        if (hat != null)
        {
            hat.GetComponent<HatBeh>().DeltaPos(delta);
        }
        foreach (var procentObj in procentObjs)
        {
            procentObj.transform.position += delta;
        }
        foreach (var timeObj in timeObjs)
        {
            timeObj.transform.position += delta;
        }
    }

    /// <summary>
    /// Runs from OnDestroy. Destroys each spawned object and empties both lists.
    /// </summary>
    void Clear()
    {
        GameObject.Destroy(back);
        GameObject.Destroy(hat);
        foreach (var obj in procentObjs)
        {
            GameObject.Destroy(obj);
        }
        procentObjs.Clear();
        foreach (var obj in timeObjs)
        {
            GameObject.Destroy(obj);
        }
        timeObjs.Clear();
        GameObject.Destroy(blueStar);
    }

    void OnDestroy()
    {
        Clear();
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
