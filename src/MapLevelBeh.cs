using UnityEngine;

/// <summary>
/// Map tile for one campaign level. It owns the border, lock cover, hat, time or score label and
/// progress bar it creates, keeps them aligned when the map scrolls, and destroys them with itself.
/// </summary>
public class MapLevelBeh : MonoBehaviour
{
    public Sprite[] borderSprites;
    public GameObject borderBase;
    public GameObject borderInfBase;
    public GameObject closedMapLevelBase;
    public GameObject notAvailableMapLevelBase;
    public GameObject hatBase;
    public GameObject levelTimeBase;
    public GameObject progressBase;

    // SoundMng object
    private GameObject soundMng;

    //Level on stage
    private GameLevel level;

    //Map
    private GameObject map;

    //Objects on stage
    private GameObject border;
    private GameObject closedLevel;
    private GameObject hat;
    private GameObject levelTime;
    private GameObject progress;

    // Open animation (true if we need it)
    private float openTime;

    //Fall off animation
    private GameObject fallHat;
    private GameObject fallTime;

    //Delegates
    private MapSlideClick mapSlideClick;
    private IsGoodClick isGoodClick;

    //Data
    private static float openTimeFull = 3.5f;
    private static float completeHatHeight = 0.9f;
    private static float levelTimeVerShift = -0.65f;
    private static float hatSoundDelay = 0.8f;
    private static float progressVerShift = -0.8f;

    /// <summary>
    /// Must be called once right after instantiation; Update and Click use level and map without
    /// null checks.
    /// </summary>
    public void Create(Campaign camp, GameLevel _level, GameObject _map, bool openAnimation,
                         MapSlideClick newMapSlideClick, IsGoodClick newIsGoodClick, GameObject _soundMng,
                         Sprite closedSprite)
    {
      level = _level;
      map = _map;
      mapSlideClick = newMapSlideClick;
      isGoodClick = newIsGoodClick;
      soundMng = _soundMng;

      //Is level available
      if ( level.IsAvailable() == true )
      {
        //Creation closed level (if level isn't open or we open it, we create it)
        if ( level.IsOpen() == false || openAnimation == true )
        {
          // The cover is still created for a level being opened so that Update can fade it out
          // over openTimeFull seconds.
          closedLevel = Instantiate(closedMapLevelBase, transform.position, Quaternion.identity);
          closedLevel.GetComponent<SpriteRenderer>().sprite = closedSprite;
        }

        //This is open animation
        if ( openAnimation == true )
        {
          // A non-zero openTime starts the fade in Update; 3.5 s runs alpha from 1 down to 0.
          openTime = openTimeFull;
        }
      }
      else
      {
        closedLevel = Instantiate(notAvailableMapLevelBase, transform.position, Quaternion.identity);
      }

      //Border creation
      border = Instantiate(borderBase, transform.position, Quaternion.identity);
      // Campaign id indexes borderSprites directly, so every campaign id needs a sprite in the
      // array.
      border.GetComponent<SpriteRenderer>().sprite = borderSprites[camp.GetId()];

      //Creation of other objects
      hat = null;
      levelTime = null;
      // Multiplayer levels never show a hat, time or score on the map.
      if ( level.IsMultiplayer() == false )
      {
        //Level has status
        if ( level.GetStatus() != LevelCompleteStatus.NotCompleted )
        {
          //Create complete hat
          hat = Instantiate(hatBase);
          hat.GetComponent<HatBeh>().Create(level.GetStatus(), transform.position +
                                              new Vector3(0.0f, completeHatHeight, 0.0f),
                                              level.GetHatRotation(), true, GameConfig.GameCampaign);

          //Create complete level time
          levelTime = Instantiate(levelTimeBase);
          levelTime.GetComponent<LevelTimeBeh>().Create(transform.position + new Vector3(0.0f, levelTimeVerShift, 0.0f),
                                        true, false, new Vector3(0f, 0f, 0f), new Color(1.0f, 1.0f, 1.0f));

          //Set time
          levelTime.GetComponent<LevelTimeBeh>().SetTime(level.GetCompleteTime());
        }
        //Level hasn't status, but it is complete (create only complete level time)
        else if ( level.IsTimeLevel() == false )
        {
          //Create
          levelTime = Instantiate(levelTimeBase);
          // The third argument true builds a score label; a level that is not a time level shows
          // its stored result as a score.
          levelTime.GetComponent<LevelTimeBeh>().Create(transform.position + new Vector3(0.0f, levelTimeVerShift,
                                                0.0f), true, true, new Vector3(0f, 0f, 0f), new Color(1.0f, 1.0f, 1.0f));

          //Set time
          levelTime.GetComponent<LevelTimeBeh>().SetScore(level.GetCompleteTime());
        }
      }

      //Creation of progress (bar on map level)
      if ( camp.GetMapProgress() != null )
      {
        // Progress is expected in [0, 1]; MapLevelProgBeh logs and draws no cover outside that
        // range.
        float prog = camp.GetMapProgress().GetLevelProgress(level.index);
        progress = Instantiate(progressBase);
        progress.GetComponent<MapLevelProgBeh>().Create(transform.position + new Vector3(0.0f, progressVerShift,
                                                                          0.0f), prog);
      }
      else
      {
        progress = null;
      }
    }

    /// <summary>
    /// Takes the hat and time or score objects earned in a finished level, keeps the better result
    /// on the tile and drops the worse one. Either argument may be null.
    /// </summary>
    public void AddCompleteHat(GameObject cHat, GameObject cTime)
    {
      bool needToSaveResult = false;

      //Complete time update
      if ( cTime != null )
      {
        //Complete hat updates randomly
        level.RandomHatRotation();

        //Destroy all falling components
        Destroy(fallTime);
        // Any label still falling from an earlier result is destroyed first, because fallTime is
        // reused for the new loser.
        fallTime = null;

        // For time levels a smaller value is better; for score levels a larger value is better.
        if ( level.IsTimeLevel() == true )
        {
          //New time <= previous time
          if (levelTime == null || level.GetCompleteTime() >
                cTime.GetComponent<LevelTimeBeh>().GetTime())
          {
            soundMng.GetComponent<SoundMngrBeh>().PlayBetterTime(hatSoundDelay);

            if (levelTime != null)
            {
              // The old label is set to fall before levelTime is replaced, so the tile never holds
              // two resting labels.
              fallTime = levelTime;
            }

            //No complete time
            if ( cTime == null )
            {
              //Create complete level time
              levelTime = Instantiate(levelTimeBase);
              levelTime.GetComponent<LevelTimeBeh>().Create(transform.position + new Vector3(0.0f, levelTimeVerShift,
                                                  0.0f), true, false, new Vector3(0f, 0f, 0f),
                                                  new Color(1.0f, 1.0f, 1.0f));

              //Set time
              levelTime.GetComponent<LevelTimeBeh>().SetTime(cTime.GetComponent<LevelTimeBeh>().GetTime());

              // This branch only logs an error; the object is rebuilt from cTime.
              Debug.LogError("No time object.");
            }
            else
            {
              levelTime = cTime;
            }

            //Move time on level
            levelTime.GetComponent<LevelTimeBeh>().MoveToMapLevel(transform.position +
                      new Vector3(0.0f, levelTimeVerShift, 0.0f));

            //Save level play if needed
            if ( GameConfig.gameSaver != null && level.IsMultiplayer() == false )
            {
              GameConfig.gameSaver.SaveLevel(GameConfig.GameCampaign, level.index,
                                        cTime.GetComponent<LevelTimeBeh>().GetTimeInSeconds());
            }

            //Save result on level
            level.SetCompleteTime(cTime.GetComponent<LevelTimeBeh>().GetTime());

            // Once a better time or score is stored, the new hat replaces the old one even if it
            // is not a higher rank.
            needToSaveResult = true;
          }
          //New time > prev time
          else
          {
            if  ( levelTime != null && level.GetCompleteTime() <=
                                         cTime.GetComponent<LevelTimeBeh>().GetTime() )
            {
              soundMng.GetComponent<SoundMngrBeh>().PlayBadTimeOrScore(hatSoundDelay);
            }

            // The worse result drops from its place and Update destroys it when its fall state is
            // Done.
            fallTime = cTime;
          }
        }
        else
        {
          //New score >= prev score
          if (levelTime == null || level.GetCompleteTime() <
                cTime.GetComponent<LevelTimeBeh>().GetTime())
          {
            // Score results play the sound with no delay, while time results wait hatSoundDelay.
            soundMng.GetComponent<SoundMngrBeh>().PlayBetterTime(0f);

            if (levelTime != null)
            {
              fallTime = levelTime;
            }

            //No complete time
            if ( cTime == null )
            {
              //Create complete level time
              levelTime = Instantiate(levelTimeBase);
              levelTime.GetComponent<LevelTimeBeh>().Create(transform.position + new Vector3(0.0f, levelTimeVerShift,
                                                  0.0f), true, true, new Vector3(0f, 0f, 0f),
                                                  new Color(1.0f, 1.0f, 1.0f));

              //Set time
              levelTime.GetComponent<LevelTimeBeh>().SetScore((int)cTime.GetComponent<LevelTimeBeh>().GetTime());

              Debug.LogError("No time object.");
            }
            else
            {
              levelTime = cTime;
            }

            //Move time on level
            levelTime.GetComponent<LevelTimeBeh>().MoveToMapLevel(transform.position +
                      new Vector3(0.0f, levelTimeVerShift, 0.0f));


            //Save level play if needed
            if ( GameConfig.gameSaver != null && level.IsMultiplayer() == false )
            {
              GameConfig.gameSaver.SaveLevel(GameConfig.GameCampaign, level.index,
                                        cTime.GetComponent<LevelTimeBeh>().GetTimeInSeconds());
            }

            //Save result on level
            level.SetCompleteTime(cTime.GetComponent<LevelTimeBeh>().GetTime());

            needToSaveResult = true;
          }
          else
          {
            if  ( levelTime != null && level.GetCompleteTime() >=
                                         cTime.GetComponent<LevelTimeBeh>().GetTime() )
            {
              soundMng.GetComponent<SoundMngrBeh>().PlayBadTimeOrScore(0f);
            }

            fallTime = cTime;
          }
        }

        if ( fallTime != null )
        {
          // fallTime is either the replaced label or the rejected new one.
          fallTime.GetComponent<LevelTimeBeh>().Fall();
        }
      }

      //Complete hat
      if ( cHat != null )
      {
        //Delete old falling hat
        Destroy(fallHat);

        //Set new falling hat
        fallHat = hat;

        //Set new hat
        hat = cHat;

        //Position and rotation
        Vector3 newHatPos = transform.position + new Vector3(0.0f, completeHatHeight, 0.0f);

        //Set hat rotation
        hat.GetComponent<HatBeh>().SetRotationOnLevel(level.GetHatRotation());

        //Compare to new hat and needToSave
        if ( cHat.GetComponent<HatBeh>().GetHatType() > level.GetStatus() || needToSaveResult == true )
        {
          //Move to level
          hat.GetComponent<HatBeh>().MoveToMapLevel(newHatPos, false);

          //Fall old hat
          if (fallHat != null)
          {
            // The earlier hat falls only when the new one is kept; otherwise MoveToMapLevel(..,
            // true) handles the new hat instead.
            fallHat.GetComponent<HatBeh>().Fall();
          }

          //Add status
          level.SetStatus(hat.GetComponent<HatBeh>().GetHatType());
        }
        //Not
        else
        {
          //Move to level
          hat.GetComponent<HatBeh>().MoveToMapLevel(newHatPos, true);

          //Keep the old hat; the new one falls
          hat = fallHat;
          fallHat = cHat;
        }
      }
    }

    /// <summary>
    /// Child visuals are separate scene objects, not children of this transform, so they are
    /// destroyed here by hand.
    /// </summary>
    private void OnDestroy()
    {
      Destroy(border);
      Destroy(closedLevel);
      Destroy(hat);
      Destroy(fallHat);
      Destroy(levelTime);
      Destroy(fallTime);
      Destroy(progress);
    }

    // Use this for initialization
    void Start () {
	  }

	  // Update is called once per frame
	  void Update () {

      //Destroy fall hat
      if ( fallHat != null && fallHat.GetComponent<HatBeh>().GetState() == HatState.Done )
      {
        // A fallen hat is removed once its animation is Done, which keeps Update from checking it
        // every frame.
        Destroy(fallHat);
        fallHat = null;
      }

      //Destroy fall time
      if ( fallTime != null && fallTime.GetComponent<LevelTimeBeh>().GetState() ==
                                 LevelTimeState.Done )
      {
        Destroy(fallTime);
        fallTime = null;
      }

      //Opening animation in progress
      if ( openTime > 0.0f )
      {
        //Decrease opening time
        openTime -= Time.deltaTime;

        //Open animation didn't finished
        if ( openTime > 0.0f )
        {
          //Change transparency
          closedLevel.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, openTime / openTimeFull);
        }
        //Open animation finished
        else
        {
          // openTime is clamped to zero so the fade branch does not run again.
          openTime = 0.0f;
          Destroy(closedLevel);
        }
      }
	  }

    /// <summary>
    /// Scroll step for the tile. Every owned object is shifted by the same delta, so anything added
    /// to the tile must also be moved here.
    /// </summary>
    public void ChangePosition(Vector3 delta)
    {
      transform.position += delta;

      if ( border != null )
      {
        border.transform.position = transform.position;
      }

      if ( closedLevel != null )
      {
        closedLevel.transform.position = transform.position;
      }

      if ( hat != null )
      {
        // Hats and labels may be mid-animation, so they are moved by delta rather than snapped to
        // this position.
        hat.GetComponent<HatBeh>().DeltaPos(delta);
      }

      if ( fallHat != null )
      {
        fallHat.GetComponent<HatBeh>().DeltaPos(delta);
      }

      if ( levelTime != null )
      {
        levelTime.GetComponent<LevelTimeBeh>().DeltaPos(delta);
      }

      if ( fallTime != null )
      {
        fallTime.GetComponent<LevelTimeBeh>().DeltaPos(delta);
      }

      if ( progress != null )
      {
        progress.GetComponent<MapLevelProgBeh>().DeltaPos(delta);
      }
    }

    /// <summary>
    /// Starts the level only when it is available and open and the map is Active or Opening.
    /// </summary>
    public void Click()
    {
      //Only active map can be clicked or double-clicked
      if (level.IsAvailable() == true)
      {
        if (map.GetComponent<MapBeh>().GetState() == MapState.Active ||
            map.GetComponent<MapBeh>().GetState() == MapState.Opening)
        {
          //Only open map can be clicked or double-clicked
          if (level.IsOpen() == true)
          {
            map.GetComponent<MapBeh>().StartLevel(level);
          }
        }
      }
    }

    private void OnMouseUpAsButton()
    {
      // isGoodClick decides whether the release was a click or the end of a drag.
      if ( isGoodClick != null && isGoodClick(gameObject) == true )
      {
        Click();
      }
    }

    private void OnMouseDown()
    {
      //Call a map slide function
      if ( mapSlideClick != null )
      {
        // Mouse-down is passed to the map so that a drag can start on top of a level tile.
        mapSlideClick(gameObject);
      }
    }
}
