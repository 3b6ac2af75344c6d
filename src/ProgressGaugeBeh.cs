/*
 * Drives a tube-shaped gauge that fills as tiles are scored. Create builds back, fluid, glass,
 * connection and end-cap sprites along a cardinal direction, then calls UpdateGauge, which sizes
 * the fluid from value and records its top point. Add raises value, tracks quick tile streaks for
 * blue combos and sends a FlyingStars group from the scored point to the fluid top. With an arrow
 * scheme, Update drains value while the arrow reads zero and sheds single stars; it also ticks
 * every star group and drops finished ones.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns one burst of stars sent from start to end; each StarBeh gets this object, and the group
/// counts as finished once Update has removed every star that reports itself finished.
/// </summary>
public class FlyingStars
{
  //Data
  private static float arriveTime = 1f;

  //Attributes
  private GameObject starBase;
  private List<GameObject> stars;
  private Vector3 start;
  private Vector3 end;
  private bool finished;

  /// <summary>
  /// Every star moves at distance / arriveTime, so it reaches end in about one second whatever the
  /// distance; e.g. start (0,0,0) and end (3,4,0) give speed 5. maxShift is passed doubled to each
  /// star.
  /// </summary>
  public FlyingStars(StarType starType, GameObject _base, Vector3 _start, Vector3 _end, float maxShift,
           bool fade, bool useShadow, int nStars, bool trail)
  {
    starBase = _base;
    start = _start;
    end = _end;
    finished = false;

    stars = new List<GameObject>();
    for (int i = 0; i < nStars; i++)
    {
      GameObject star = Object.Instantiate(starBase, start, Quaternion.identity);
      Vector3 dist = end - start;
      float speed = dist.magnitude / arriveTime;

      //Move and destroy
      star.GetComponent<StarBeh>().CreateDestMove(starType, start, maxShift * 2f, end, speed, true, this, useShadow, fade, trail);

      //Add
      stars.Add(star);
    }
  }

  public bool IsFinished()
  {
    return finished;
  }

  /// <summary>
  /// Finished stars are gathered first and removed afterwards, because removing from stars inside
  /// its foreach would break the enumeration. With nStars of 0 the group is marked finished on its
  /// first Update.
  /// </summary>
  public void Update()
  {
    List<GameObject> destroy = new List<GameObject>();

    //Destroy
    foreach (GameObject star in stars)
    {
      if (star.GetComponent<StarBeh>().IsFinished() == true)
      {
        destroy.Add(star);
      }
    }

    foreach (GameObject elem in destroy)
    {
      stars.Remove(elem);
      elem.GetComponent<StarBeh>().Clear();
      Object.Destroy(elem);
    }

    //Number of stars = 0
    if (stars.Count < 1)
    {
      finished = true;
    }
  }

  public void Clear()
  {
    foreach (GameObject star in stars)
    {
      Object.Destroy(star);
    }

    stars.Clear();
  }
}

public class ProgressGaugeBeh : MonoBehaviour
{
    public GameObject baseStar;
    public GameObject baseBlueStar;
    public GameObject baseTubeStartVer;
    public GameObject baseTubeEndVer;
    public GameObject baseTubeStartHor;
    public GameObject baseTubeEndHor;
    public GameObject gaugeBaseObject;
    public GameObject arrowBaseObject;

    //Sprites
    public Sprite backSprite;
    public Sprite fluidSprite;
    public Sprite glassSprite;
    public Sprite connectionSprite;

    //Geometry
    private Vector3 start;
    private Vector3 end;
    private Vector3 unitVector;
    private Vector3 fluidHighPoint; //is start + scheme.tilesToComplete * unitVector
    private float len;
    private CardinalDir dir;
    private bool isHor;

    //Logic data
    private ComboRules comboRules;
    /// <summary>
    /// Quick consecutive tiles needed before a blue combo; Create sets it to 3, or 6 when
    /// comboRules is Double.
    /// </summary>
    private int numberOfTilesForBlueCombo = 3;
    private int comboCounter;
    private float prevTileTime;

    //Attributes
    private GaugeScheme scheme;
    private float value;    //Value
    private float timeForNewFallStar;
    private float timeUntilNextFallStar;
    private bool created;

    //Game Objects
    private GameObject gaugeBack;
    private GameObject gaugeFluid;
    private GameObject gaugeGlass;
    private GameObject gaugeStart;
    private GameObject gaugeEnd;
    private GameObject connection;
    private GameObject arrowGauge;

    //Stars
    private List<FlyingStars> stars = new List<FlyingStars>();

    //Data
    private static int numberOfStars = 6;
    private static float fallStarDistance = 2.5f;
    private static int defaultNumberOfTilesForBlueCombo = 3;
    private static float timeForCombo = 0.8F; // time between clicks for blue combo

    /// <summary>
    /// Each early return leaves created false, so UpdateGauge then does nothing and no gauge
    /// sprites exist.
    /// </summary>
    public void Create(Vector3 _start, float _len, CardinalDir _dir, GaugeScheme _scheme,
                         bool connectionLeft, ComboRules _comboRules)
    {
      //Fill start data
      start = _start;
      len = _len;
      scheme = _scheme;
      value = 0.0f;
      dir = _dir;
      comboRules = _comboRules;

      //Set numberOfTilesForBlueCombo
      numberOfTilesForBlueCombo = defaultNumberOfTilesForBlueCombo;
      if ( comboRules == ComboRules.Double )
      {
        numberOfTilesForBlueCombo *= 2;
      }

      //Set combo data
      prevTileTime = 0f;
      comboCounter = 0;

      //Check
      if (len < GameConfig.epsilon)
      {
        Debug.LogError("Progress gauge is too short and wasn't created.");
        return;
      }

      if (scheme.tilesToComplete < 1)
      {
        Debug.LogError("Max value of a progress gauge is less than 1.");
        return;
      }

      //Create end point
      end = start;
      isHor = true;

      //Switch direction
      switch (dir)
      {
        case CardinalDir.West:
          end.x -= len;
          break;
        case CardinalDir.East:
          end.x += len;
          break;
        case CardinalDir.North:
          end.y += len;
          isHor = false;
          break;
        case CardinalDir.South:
          end.y -= len;
          isHor = false;
          break;
        default:
          Debug.LogError("Direction of gauge is not defined.");
          return;
      }

      //Create unit vector
      unitVector = end - start;
      unitVector.Normalize();

      //Create gauge back
      float height = len;
      // Back and glass sit at the gauge middle, stretched along local y by len; the horizontal
      // branch rotates them by -90 degrees so that length lies along x. Sorting orders 0, 1, 2
      // draw the fluid between back and glass.
      Vector3 posBack = start + (end - start) / 2f;
      gaugeBack = Instantiate(gaugeBaseObject, posBack, Quaternion.identity);
      gaugeBack.transform.localScale = new Vector3(1f, height, 1f);
      gaugeBack.GetComponent<SpriteRenderer>().sprite = backSprite;
      gaugeBack.GetComponent<SpriteRenderer>().sortingOrder = 0;

      //Create glass
      gaugeGlass = Instantiate(gaugeBaseObject, posBack, Quaternion.identity);
      gaugeGlass.transform.localScale = new Vector3(1f, height, 1f);
      gaugeGlass.GetComponent<SpriteRenderer>().sprite = glassSprite;
      gaugeGlass.GetComponent<SpriteRenderer>().sortingOrder = 2;

      //Create gauge
      gaugeFluid = Instantiate(gaugeBaseObject, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
      gaugeFluid.GetComponent<SpriteRenderer>().sprite = fluidSprite;
      gaugeFluid.GetComponent<SpriteRenderer>().sortingOrder = 1;

      //Create connection
      Vector3 connectionPos = new Vector3(posBack.x, posBack.y, posBack.z);
      float connLen = 0.25f;
      if (isHor == true)
      {
        // The connection sits 0.25 off the axis: above a horizontal gauge when connectionLeft is
        // true, below otherwise; left of a vertical gauge when true, right otherwise.
        connectionPos.y += connectionLeft == true ? connLen : -connLen;
      }
      else
      {
        connectionPos.x += connectionLeft == true ? -connLen : connLen;
      }
      connection = Instantiate(gaugeBaseObject);
      connection.transform.position = connectionPos;
      connection.transform.localScale = new Vector3(1f, height, 1f);
      connection.GetComponent<SpriteRenderer>().sprite = connectionSprite;
      connection.GetComponent<SpriteRenderer>().sortingOrder = 0;

      // create start and end parts
      Vector3 arrowPos;
      Vector3 arrowRotation;
      if ( isHor == true )
      {
        // create start part
        Vector3 endP = end + new Vector3(0.1f, 0f, 0f);
        // The end cap sits 0.1 past end along +x here (+y in the vertical branch) and the arrow
        // 0.15 back from the cap. Horizontal gauges reuse the vertical tube pieces turned by -90
        // degrees.
        arrowPos = endP + new Vector3(-0.15f, 0f, 0f);
        arrowRotation = new Vector3(0, 0, -90f);

        gaugeStart = Instantiate(baseTubeStartVer, start + new Vector3(-0.1f, -0f, 0f), Quaternion.identity);
        gaugeEnd = Instantiate(baseTubeEndVer, endP, Quaternion.identity);

        gaugeStart.transform.Rotate(0f, 0f, -90f);
        gaugeEnd.transform.Rotate(0f, 0f, -90f);

        // rotate back and others
        gaugeBack.transform.Rotate(0f, 0f, -90f);
        gaugeFluid.transform.Rotate(0f, 0f, -90f);
        gaugeGlass.transform.Rotate(0f, 0f, -90f);
        connection.transform.Rotate(0f, 0f, -90f);
      } else {
        // create start and end parts
        Vector3 endP = end + new Vector3(0f, 0.1f, 0f);
        arrowPos = endP + new Vector3(0, -0.15f, 0f);
        arrowRotation = new Vector3(0, 0, 0);

        gaugeStart = Instantiate(baseTubeStartVer, start + new Vector3(0f, -0.1f, 0f), Quaternion.identity);
        gaugeEnd = Instantiate(baseTubeEndVer, endP, Quaternion.identity);
      }

      //Set falling data
      if (scheme.useArrow == true)
      {
        // While draining, a star is shed every 2 × fluidFallInSec seconds; the timer starts at
        // zero so the first one appears on the first draining frame.
        timeForNewFallStar = scheme.fluidFallInSec * 2.0f;
        timeUntilNextFallStar = 0.0f;

        // create arrow gauge
        arrowGauge = Instantiate(arrowBaseObject, arrowPos, Quaternion.identity);
        arrowGauge.GetComponent<ArrowGaugeBeh>().Create(arrowPos, arrowRotation, 0.0f, scheme.arrowFallInSec, 63f, 117f);
      }

      //Set created
      created = true;

      //Update
      UpdateGauge();
    }

    public void UpdateGauge()
    {
      //Check if created
      if (created == false)
      {
        return;
      }

      //Value update
      float targetLen = value / scheme.tilesToComplete * len;
      // Fluid length is proportional to value: value 3, tilesToComplete 12 and len 4 give
      // targetLen 1, the fluid centred 0.5 along unitVector from start and fluidHighPoint 1 along
      // it.
      float height = targetLen;

      //Update gauge
      Vector3 gaugePos = start + unitVector * targetLen / 2f;
      fluidHighPoint = start + unitVector * targetLen;
      gaugeFluid.transform.position = gaugePos;
      gaugeFluid.transform.localScale = new Vector3(1f, height, 1f);
    }

    public void Add(int addValue, Vector3 point)
    {
      //Combo counter update
      if (comboCounter == 0)
      {
        comboCounter = 1;
      }
      else
      {
        // A tile within timeForCombo (0.8 s) of the previous one extends the streak, a later one
        // restarts it: tiles at 0, 0.5 and 1.0 s give counts 1, 2, 3, while one at 2.0 s resets to
        // 1.
        if (Time.time - prevTileTime <= timeForCombo)
        {
          comboCounter++;
        }
        else
        {
          comboCounter = 1;
        }
      }

      prevTileTime = Time.time;

      //IsBlueCombo
      StarType starType = StarType.Gold;
      // From the threshold on, every further quick tile also qualifies, each adding one extra unit
      // and using blue stars.
      if ( GameConfig.blueComboUnlocked == true && comboCounter >= numberOfTilesForBlueCombo )
      {
        addValue ++;
        starType = StarType.Blue;
      }

      //Create flying star (from point to fluidHighPoint with an amplitude from zero up to tileSizeScale / 2f)
      //numberOfStars
      FlyingStars st = new FlyingStars(starType, baseStar, point, fluidHighPoint, GameConfig.tileSizeScale / 2f, false, true, numberOfStars, true);
      // These stars were aimed at fluidHighPoint before value changes, so they fly to the old
      // fluid top; UpdateGauge at the end moves that point.
      stars.Add(st);

      //Change value
      value += addValue;

      //Check for value
      if (value > scheme.tilesToComplete)
      {
        // Clamping keeps value within [0, tilesToComplete]; a negative addValue can lower the
        // gauge but not below empty.
        value = scheme.tilesToComplete;
      }

      if (value < 0f)
      {
        value = 0f;
      }

      //Refill arrow
      if (arrowGauge != null)
      {
        // Any added tile refills the arrow, which stops the drain in Update until the arrow reads
        // zero again.
        arrowGauge.GetComponent<ArrowGaugeBeh>().Maximize();
      }

      //Update gauge
      UpdateGauge();
    }

    public bool IsComplete()
    {
      return (value >= scheme.tilesToComplete);
    }

    private void OnDestroy()
    {
      Clear();
    }

    public void Clear()
    {
      //All stars destroy
      foreach (FlyingStars star in stars)
      {
        star.Clear();
      }

      stars.Clear();

      //Destroy
      Destroy(gaugeBack);
      Destroy(gaugeFluid);
      Destroy(gaugeGlass);
      Destroy(gaugeStart);
      Destroy(gaugeEnd);
      Destroy(arrowGauge);
      Destroy(connection);
    }

    // Use this for initialization
    void Start () {
	  }

	  // Update is called once per frame
	  void Update () {

      //Fluid falls while the arrow value is zero
      if (scheme.useArrow == true)
      {
        // Drain happens only while the arrow reads zero: value falls by fluidFallInSec per second
        // and the fluid is resized each frame.
        if (arrowGauge != null && arrowGauge.GetComponent<ArrowGaugeBeh>().IsZero() == true)
        {
          //Timer changes
          timeUntilNextFallStar -= Time.deltaTime;
          if (timeUntilNextFallStar <= 0.0f)
          {
            // When the arrow is not zero the timer is reset to 0, so each new draining period
            // sheds a star at once if value is above 0.
            timeUntilNextFallStar = timeForNewFallStar;

            //If gauge has scored
            //Create falling stars
            if (value > 0f)
            {
              //Create star
              float shift = ((float)Random.Range(1, 10) - 5f) / 50f; //from [-0.08, 0.08]
              // A single gold star flies fallStarDistance (2.5) from the fluid top along +x for a
              // horizontal gauge or +y for a vertical one, offset sideways by shift, with fade on
              // and no shadow or trail.
              FlyingStars st = new FlyingStars(StarType.Gold, baseStar,
                                             fluidHighPoint + (isHor == true ? new Vector3(0f, shift, 0f) : new Vector3(shift, 0f, 0f)),
                                             fluidHighPoint + (isHor == true ? new Vector3(fallStarDistance, shift, 0f) : new Vector3(shift, fallStarDistance, 0f)),
                                             0f,
                                             true, false, 1, false);
              stars.Add(st);
            }
          }

          //Change
          value -= scheme.fluidFallInSec * Time.deltaTime;
          if (value < 0.0f)
          {
            value = 0.0f;
          }

          UpdateGauge();
        }
        else
        {
          //Zero timer
          timeUntilNextFallStar = 0.0f;
        }
      }

      //All stars update
      List<FlyingStars> destroy = new List<FlyingStars>();
      foreach (FlyingStars elem in stars)
      {
        //Update
        elem.Update();

        //Destroy
        if (elem.IsFinished() == true)
        {
          destroy.Add(elem);
        }
      }

      //Destroy
      foreach (FlyingStars elem in destroy)
      {
        // Finished groups are removed after the loop for the same enumeration reason as in
        // FlyingStars.Update.
        stars.Remove(elem);
      }
    }
}
