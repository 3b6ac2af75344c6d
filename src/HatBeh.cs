/*
 * Drives one medal hat sprite through a small state machine. The hat either appears by sliding
 * down and fading in, or starts tilted on a map level, and can later celebrate, fly to a level or
 * fall off. Callers switch states with Celebrate, MoveToMapLevel and Fall, while Update animates
 * the current state each frame. NotActive, Moving, Done and SitsOnLevel are idle states. The hat
 * object and its glows are owned here and destroyed with this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class HatBeh : MonoBehaviour
{
    //настройки шляпки тут
    static private float hatHeightDelta = 0.3f;

    /// <summary>
    /// These are uniform scales: 0.8 for a hat shown with the timer and 1 on a level.
    /// MoveToMapLevel eases toward the level size.
    /// </summary>
    static private float hatTimerSize = 0.8f;
    static private float hatOnLevelSize = 1f;

    static private float rotateTime = 0.5f;
    static private float horShiftOnRotation = 0.3f; //шляпа соскальзывает
    static private float fallTime = 2;
    static private float fallSpeed = -1;

    static private float appearHeight = 2;
    static private float appearSpeed = -4; //unit per second 

    static private float celebrateMoveTime = 1f;
    static private Vector3 celebratePos = new Vector3(0, 1.5f, 0);

    static private float celebrateSize = 2;

    static private float toLevelTime = 1f;
    // end шляпка

    public GameObject hat1Base; //шляпка типа 1 (бронза)
    public GameObject hat2Base; //серебро
    public GameObject hat3Base; //золото

    //спрайты привязанные к текущей кампании
    public Sprite[] hat1Sprites; //шляпа типа 1 (бронза)
    public Sprite[] hat2Sprites; //серебро
    public Sprite[] hat3Sprites; //золото

    public GameObject hatGlowBase;
    private List<GameObject> hatGlows = new List<GameObject>();

    private float completeTime;

    private GameObject hat;
    private LevelCompleteStatus hatType;
    private float hatSize;

    private float time;

    private float heightShift; //от текущего положения
    private Vector3 celebrateMoveVector;
    private Vector3 toLevelMoveVector;
    private Vector3 toLevelDest;
    private float toLevelSizeChange;
    private bool fallAfterToLevel;

    private float rotationOnLevel;

    private HatState state;

    // Use this for initialization
    public void Create(LevelCompleteStatus _hatType, Vector3 position, float _rotationOnLevel, bool onLevel, int campId)
    {
        completeTime = 0;
        rotationOnLevel = _rotationOnLevel;

        hatType = _hatType;

        // NotCompleted has no hat; it falls back to bronze.
        if (hatType == LevelCompleteStatus.NotCompleted)
        {
            Debug.LogError("Wrong type of the timer hat.");
            hatType = LevelCompleteStatus.Bronze;
        }

        // campId indexes the sprite arrays, so each array needs an entry for every campaign id
        // used. Any type other than bronze or silver gets the gold hat.
        switch (hatType)
        {
            case LevelCompleteStatus.Bronze:
                hat = Instantiate(hat1Base);
                hat.GetComponent<SpriteRenderer>().sprite = hat1Sprites[campId];
                break;

            case LevelCompleteStatus.Silver:
                hat = Instantiate(hat2Base);
                hat.GetComponent<SpriteRenderer>().sprite = hat2Sprites[campId];
                break;

            case LevelCompleteStatus.Gold:
            default:
                hat = Instantiate(hat3Base);
                hat.GetComponent<SpriteRenderer>().sprite = hat3Sprites[campId];
                break;
        }

        if (onLevel)
        {
            heightShift = 0;
            // On a level the hat moves left by one hundredth of its tilt in degrees and is turned
            // by that tilt; for example, a 10° tilt shifts it 0.1 to the left.
            hat.transform.position = position + new  Vector3(-rotationOnLevel / 100, 0, 0);

            hat.transform.Rotate(0, 0, rotationOnLevel);
            hatSize = hatOnLevelSize;
            state = HatState.SitsOnLevel;
        } else
        {
            // Starts appearHeight above its normal spot so that Update can slide it down.
            heightShift = appearHeight;
            SetPosition(position);
            hatSize = hatTimerSize;
            state = HatState.Appearing;
        }

        hat.transform.localScale = new Vector3(hatSize, hatSize, hatSize);

        time = 0;
    }

    public float GetCompleteTime()
    {
        return completeTime;
    }

    public void SetCompleteTime(float newTime)
    {
        // Non-positive times are rejected and the old value is kept; completeTime stays 0 until it
        // is set.
        if (newTime <= 0)
        {
            Debug.LogError("Complete time less or equal zero.");
            return;
        }

        completeTime = newTime;
    }

    public void DeltaPos(Vector3 delta)
    {
        // The destination moves as well, so a flight in progress still lands at the same place
        // relative to the shifted scene.
        hat.transform.position += delta;
        toLevelDest += delta;
    }

    public void SetRotationOnLevel(float newRotation)
    {
        rotationOnLevel = newRotation;
    }

    //glows are destroying 
    private void ClearGlows()
    {
        foreach (GameObject hatGlow in hatGlows)
        {
            Destroy(hatGlow);
        }

        hatGlows.Clear();
    }

    private void OnDestroy()
    {
        ClearGlows();

        // The hat is a separate instantiated object, so it is destroyed together with this
        // component.
        Destroy(hat);
    }

    public HatState GetState()
    {
        return state;
    }

    public LevelCompleteStatus GetHatType()
    {
        return hatType;
    }

    public void Fall()
    {
        //если пошла шляпка, то она без свечений уже
        ClearGlows();

        // Full opacity is restored before the rotate-then-fade sequence that Update runs.
        hat.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

        state = HatState.Rotating;

        hat.GetComponent<SpriteRenderer>().sortingOrder = 2;
    }

    public void Celebrate()
    {
        // A second call is ignored, so glows are not stacked twice.
        if (state == HatState.Celebrating)
        {
            return;
        }

        hat.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        heightShift = 0;

        time = 0;

        // This velocity reaches celebratePos exactly after celebrateMoveTime seconds.
        celebrateMoveVector = (celebratePos - hat.transform.position) / celebrateMoveTime;

        bool isSmall = true;

        // Twelve glows are placed one every 30 degrees, alternating between the 0.6 and 1 values.
        for (int i = 0; i < 12; i++)
        {
            GameObject newGlow = Instantiate(hatGlowBase);
            newGlow.GetComponent<HatGlowBeh>().Create(hat, true, i * 360 / 12, 60f, isSmall ? 0.6f : 1f, 0.6f, 1f);

            hatGlows.Add(newGlow);

            isSmall = !isSmall;
        }

        hat.GetComponent<SpriteRenderer>().sortingLayerName = "InterLevel";
        hat.GetComponent<SpriteRenderer>().sortingOrder = 2;

        state = HatState.Celebrating;
    }

    public void MoveToMapLevel(Vector3 coords, bool andFall)
    {
        // Ignored while a flight is already under way, so its velocity and target are not reset.
        if (state == HatState.ToLevel)
        {
            return;
        }

        hat.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        heightShift = 0;

        time = 0;

        toLevelDest = coords;
        if (andFall)
        {
            // When a fall follows, the target is lowered by 0.8 units.
            toLevelDest.y -= 0.8f;
        }
        fallAfterToLevel = andFall;

        hat.GetComponent<SpriteRenderer>().sortingLayerName = "InterLevel";
        hat.GetComponent<SpriteRenderer>().sortingOrder = 2;

        toLevelMoveVector = (toLevelDest - hat.transform.position) / toLevelTime;
        // This scale rate brings the current x scale to the on-level size over toLevelTime.
        // Example: starting from 0.8, the hat grows by 0.2 per second.
        toLevelSizeChange = (hatOnLevelSize - hat.transform.localScale.x) / toLevelTime;

        state = HatState.ToLevel;
    }

    public void SetPosition(Vector3 newPos)
    {
        // The height above newPos is hatHeightDelta plus the remaining appear offset.
        hat.transform.position = newPos + new Vector3(0, hatHeightDelta + heightShift, 0);
    }

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        if (state == HatState.NotActive || state == HatState.Moving || state == HatState.Done || state == HatState.SitsOnLevel)
        {
            return;
        }

        if (state == HatState.Appearing)
        {
            float deltaShift = appearSpeed * Time.deltaTime;
            float alpha = 1f;

            // The hat descends 4 units per second, and the last step is cut to land exactly on 0
            // before moving to the idle Moving state. Alpha rises as the offset shrinks: at a
            // heightShift of 1 out of 2 it is 0.5, and the whole slide takes 0.5 seconds.
            if (-deltaShift >= heightShift)
            {
                deltaShift = -heightShift;
                heightShift = 0;

                state = HatState.Moving;
            } else
            {
                heightShift += deltaShift;
                alpha = 1f - (heightShift / appearHeight);
            }

            hat.transform.position += new Vector3(0, deltaShift, 0);
            hat.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alpha);

            return;
        }

        // time advances only for the timed states below; the appear slide above tracks heightShift
        // instead.
        time += Time.deltaTime;

        if (state == HatState.Celebrating)
        {
            if (time >= celebrateMoveTime)
            {
                hat.transform.position = celebratePos;

                // The final size is based on hatSize (the size at creation or after the last
                // flight), not on the scale when the celebration began.
                float newCelebSize = hatSize + celebrateSize;
                hat.transform.localScale = new Vector3(newCelebSize, newCelebSize, newCelebSize);

                time = 0;
                state = HatState.NotActive;
                return;
            }

            hat.transform.position += celebrateMoveVector * Time.deltaTime;

            float newSize = hatSize + celebrateSize * time / celebrateMoveTime;
            hat.transform.localScale = new Vector3(newSize, newSize, newSize);

            return;
        }

        if (state == HatState.ToLevel)
        {
            //завершить анимацию двежения на уровень
            if (time >= toLevelTime)
            {
                hat.transform.position = toLevelDest;
                hatSize = hatOnLevelSize;

                hat.transform.localScale = new Vector3(hatSize, hatSize, hatSize);

                time = 0;

                // On arrival the hat moves to the TileBorder layer and either starts the fall with
                // sorting order 3 or takes its level tilt.
                hat.GetComponent<SpriteRenderer>().sortingLayerName = "TileBorder";
                state = HatState.NotActive;

                ClearGlows();

                if (fallAfterToLevel)
                {
                    Fall();
                    hat.GetComponent<SpriteRenderer>().sortingOrder = 3;
                } else
                {
                    hat.transform.position += new Vector3(-rotationOnLevel / 100, 0, 0);

                    hat.transform.Rotate(0, 0, rotationOnLevel);
                    hat.GetComponent<SpriteRenderer>().sortingOrder = 2;
                }

                return;
            }

            hat.transform.position += toLevelMoveVector * Time.deltaTime;

            float newSize = hat.transform.localScale.x + toLevelSizeChange * Time.deltaTime;

            hat.transform.localScale = new Vector3(newSize, newSize, newSize);

            return;
        }

        if (state == HatState.Rotating)
        {
            // The hat slides 0.3 units right and turns 180° clockwise over rotateTime. After that,
            // the leftover time carries into Falling in the same frame, and in that frame the turn
            // drops to 1° per second. Both Rotating and Falling also drop the hat 1 unit per
            // second at the end of Update.
            float deltaShift = horShiftOnRotation / rotateTime * Time.deltaTime;
            float deltaRotate = 1f;

            //завершить фазу вращения перехода в падение
            if (time > rotateTime)
            {
                time -= rotateTime;
                state = HatState.Falling;
            }
            else
            {
                deltaRotate = 180f / rotateTime ;
            }

            hat.transform.position += new Vector3(deltaShift, 0, 0);
            hat.transform.Rotate(0, 0, -deltaRotate * Time.deltaTime);
        }

        if (state == HatState.Falling)
        {
            // Alpha fades linearly from 1 to 0 over fallTime. After that the state becomes Done
            // with alpha 0, and the early return at the top of Update stops all motion.
            float alpha = 0;

            //завершить фазу переход в полное исчезновение
            if (time > fallTime)
            {
                time -= fallTime;
                state = HatState.Done;
            }
            else
            {
                alpha = 1f - (time / fallTime);
            }

            hat.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alpha);
        }

        //движение
        hat.transform.position += new Vector3(0, fallSpeed * Time.deltaTime, 0);
    }
}
