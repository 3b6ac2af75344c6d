/*
 * Builds and runs the scrollable campaign map. Setup clears earlier objects, places a marker per
 * level and a link per connection, then adds the final score, the duel scoreboard, the exit button
 * and a fade-in. Everything is drawn shifted left by xShift. DragChange, called by the slide
 * screen, clamps that shift between 0 and the rightmost level's x and moves all markers, links and
 * the final score by the change. MapState ties the flow together: Update waits for each fade
 * before leaving Opening, Closing or Exiting, while StartLevel, Close and OnPressExit set states
 * that other code reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapBeh : MonoBehaviour {
    static float lblScoreVertShift = -0.4f;

    public GameObject soundMng;
    public GameObject adMng;
    public GameObject backImage;
    public GameObject mapLevelBase;
    public GameObject mapLink1Base;
    public GameObject mapLink2Base;
    public GameObject mapLink3Base;
    public GameObject mapLinkHat2;
    public GameObject mapLinkHat3;
    public Sprite[] mapLevelSprites;
    public GameObject fadeScreenBase;
    public GameObject slideScreenBase;
    public GameObject finalScoreBase;
    public GameObject btnExitBase;
    public GameObject lblScoreBase;
    public GameObject timeBase;

    GameObject finalScore;
    GameObject btnExit;

    Campaign campaign;
    MapState state;
    GameLevel selectedLevel;

    /// <summary>
    /// Largest level x, used as the upper bound for xShift.
    /// </summary>
    float xMaxShift;
    float xShift;
    float yMaxShift;
    float yShift;

    GameObject completeHat;
    GameObject completeTime;

    List<GameObject> mapLevels = new List<GameObject>();
    List<GameObject> mapLinks = new List<GameObject>();
    GameObject fadeScreen;
    GameObject slideScreen;
    GameObject lblScore;
    GameObject score;

    public void Create(Campaign camp) {
        state = MapState.NotActive;
        SetCampaign(camp);
    }

    public void SetCampaign(Campaign camp) {
        if (camp == null) {
            Debug.LogError("Null campaign for a map.");
            return;
        }
        campaign = camp;
    }

    public MapState GetState() {
        return state;
    }

    public void Reset() {
        // Setup overwrites xShift whenever GameConfig.level is set, so this zero is used only when
        // it is not.
        xShift = 0;
    }

    /// <summary>
    /// Also used by Setup, so everything Setup creates is destroyed before it rebuilds.
    /// </summary>
    public void Clear() {
        state = MapState.NotActive;
        foreach(GameObject item in mapLevels)
            Destroy(item);
        mapLevels.Clear();
        foreach (GameObject item in mapLinks)
            Destroy(item);
        mapLinks.Clear();
        Destroy(slideScreen);
        Destroy(completeHat);
        Destroy(completeTime);
        Destroy(finalScore);
        Destroy(btnExit);
        Destroy(fadeScreen);
        Destroy(lblScore);
        Destroy(score);
    }

    void OnDestroy() {
        Clear();
    }

    public void Setup(GameObject _completeHat, GameObject _completeTime, GameLevel completeLevel) {
        state = MapState.Opening;

        // Clear sets the state to NotActive, so Opening is set again near the end of Setup.
        Clear();

        // The hat and time objects are destroyed by the next Clear.
        completeHat = _completeHat;
        completeTime = _completeTime;


        backImage.GetComponent<BackImageBeh>().SetImage(campaign.GetBackType(), campaign);

        // Scrolls so the last played level appears at screen x 0.
        if (GameConfig.level != null)
            xShift = GameConfig.level.mapCoords.x;

        List<GameLevel> levelsToOpen = new List<GameLevel>();

        // A hat with a medal opens further levels; those are then marked as newly opened on their
        // markers.
        if (completeHat && completeHat.GetComponent<HatBeh>().GetHatType() != LevelCompleteStatus.NotCompleted)
            GameConfig.level.OpenNextLevelsByStatus(levelsToOpen, completeHat.GetComponent<HatBeh>().GetHatType());

        Destroy(slideScreen);
        slideScreen = Instantiate(slideScreenBase);
        // Drags on the slide screen call DragChange; its click checks are passed on to every
        // marker.
        slideScreen.GetComponent<SlideScreenBeh>().Create(DragChange);

        GameObject foundLevel = null;
        xMaxShift = 0;

        for (int i = 0; i < campaign.Count(); i++) {
            GameLevel level = campaign.GetLevel(i);

            if (level.mapCoords.x > xMaxShift)
                xMaxShift = level.mapCoords.x;

            Vector3 scrPos = level.mapCoords + new Vector3(- xShift, 0, 0);
            GameObject mapLevel = Instantiate(mapLevelBase, scrPos, Quaternion.identity);

            if (level == completeLevel) {
                if (foundLevel != null) Debug.LogError("Level already found.");
                foundLevel = mapLevel;
            }

            // We have a couple of sprites that are common to all maps of a specific campaign type,
            // and we can also specify sprites for specific campaigns
            int iSprite = 0;
            // An out-of-range sprite index is logged and falls back to sprite 0.
            if (level.iMapSprite < 0 || level.iMapSprite >= mapLevelSprites.Length)
                Debug.LogError("Sprite index " + level.iMapSprite + " of level is outside of the sprites array.");
            else
                iSprite = level.iMapSprite;
            mapLevel.GetComponent<SpriteRenderer>().sprite = mapLevelSprites[iSprite];

            mapLevel.GetComponent<MapLevelBeh>().Create(campaign, level, gameObject, levelsToOpen.Contains(level),
                            slideScreen.GetComponent<SlideScreenBeh>().Click,
                            slideScreen.GetComponent<SlideScreenBeh>().IsClickNotScroll,
                            soundMng, mapLevelSprites[campaign.GetClosedSpriteIndex()]);
            mapLevels.Add(mapLevel);

            for (int j = 0; j < level.GetNextLevelsCount(); j++) {
                GameLevel nextLevel = level.GetNextLevel(j);
                LevelCompleteStatus status = level.GetStatusToOpen(j);

                Vector3 nextScrPos = nextLevel.mapCoords + new Vector3(-xShift, 0, 0);
                // The endpoints are ordered left to right, and the link is placed at the midpoint
                // and stretched to their distance. e.g. (0,0) to (3,4) gives length 5, centre
                // (1.5,2) and an angle of about 53 degrees, rotated positively because the right
                // end is higher.
                Vector3 firstPos = nextScrPos.x >= scrPos.x ? scrPos : nextScrPos;
                Vector3 secondPos = nextScrPos.x >= scrPos.x ? nextScrPos : scrPos;
                Vector3 delta = secondPos - firstPos;
                float length = delta.magnitude;
                Vector3 newPos = delta / 2 + firstPos;
                GameObject mapLink;
                    GameObject hat = null;
                // Gold and Silver links also get a hat at the midpoint. It is stored in mapLinks,
                // so it scrolls and is cleared with the links.
                if(status == LevelCompleteStatus.Gold) {
                    mapLink = Instantiate(mapLink3Base, newPos, Quaternion.identity);
                    hat = Instantiate(mapLinkHat3, newPos, Quaternion.identity);
                }
                else if (status == LevelCompleteStatus.Silver) {
                    mapLink = Instantiate(mapLink2Base, newPos, Quaternion.identity);
                    hat = Instantiate(mapLinkHat2, newPos, Quaternion.identity);
                }
                else
                    mapLink = Instantiate(mapLink1Base, newPos, Quaternion.identity);
                mapLink.transform.localScale = new Vector3(length, 1, 1);
                float angle = Mathf.Rad2Deg * Mathf.Atan2(Mathf.Abs(delta.y), Mathf.Abs(delta.x));
                if (secondPos.y > firstPos.y)
                    mapLink.transform.Rotate(0, 0, angle);
                else if (secondPos.y < firstPos.y)
                    mapLink.transform.Rotate(0, 0, -angle);
                mapLinks.Add(mapLink);
                if (hat != null)
                    mapLinks.Add(hat);
            }
        }
        // Only the completed level's marker receives the hat and time, and the background records
        // its position.
        if(foundLevel) {
            foundLevel.GetComponent<MapLevelBeh>().AddCompleteHat(completeHat, completeTime);
            backImage.GetComponent<BackImageBeh>().AddLastProgress(campaign, foundLevel.transform.position);
        }

        int time = 0;
        float progress = 0;
        LevelCompleteStatus finalHat = LevelCompleteStatus.NotCompleted;
        campaign.GetTimeAndProgress(out time, out progress, out finalHat);
        if (campaign.Count() > 0 && campaign.ShowFinalScore()) {
            finalScore = Instantiate(finalScoreBase);
            // The board is placed 3 units right of the rightmost level, in screen coordinates.
            finalScore.GetComponent<FinalScoreBeh>().Create(progress,
                                                            time,
                                                            new Vector3(xMaxShift - xShift + 3, 0, 0),
                                                            finalHat,
                                                            campaign.GetId());
        }

        // Create score boards for duel mode
        if (campaign.GetCampaignType() == CampaignType.Duel)
            ShowDuelScore();

        btnExit = Instantiate(btnExitBase);
        btnExit.GetComponent<btnExitBeh>().Create(OnPressExit);

        state = MapState.Opening;
        Destroy(fadeScreen);
        fadeScreen = Instantiate(fadeScreenBase);
        fadeScreen.GetComponent<FadeScreenBeh>().Create(false);
    }

    void ShowDuelScore() {
        // orthographicSize is half the view height, so with the camera at y 0 this is the top
        // edge.
        float screenHeight = Camera.main.orthographicSize;

        lblScore = Instantiate(lblScoreBase);
        lblScore.transform.position = new Vector3(0, screenHeight + lblScoreVertShift, 0);

        score = Instantiate(timeBase);
        Vector3 pos = new Vector3(0, screenHeight + lblScoreVertShift * 3, 0);
        // The size is set before Create so it applies at creation. onLevel true and scoreMode
        // false give a time-style layout that stays still.
        score.GetComponent<LevelTimeBeh>().SetOnLevelSize(3.0f);
        score.GetComponent<LevelTimeBeh>().Create(pos, true, false,
                                                    new Vector3(0, 0, 0), new Color(1, 1, 1));
        score.GetComponent<LevelTimeBeh>().SetDuelScore(campaign.GetPlayerScore(0), campaign.GetPlayerScore(1));
    }

    void OnPressExit() {
        // Ignored while a full-screen ad is showing or the map is not yet Active.
        if (adMng.GetComponent<AdMngBeh>().GetFullState() == AdState.Showing) return;
        if (state != MapState.Active) return;
        soundMng.GetComponent<SoundMngrBeh>().PlayButtonClick();
        Destroy(fadeScreen);
        fadeScreen = Instantiate(fadeScreenBase);
        fadeScreen.GetComponent<FadeScreenBeh>().Create(true);
        state = MapState.Exiting;
    }

    void DragChange(Vector2 delta) {
        if (state == MapState.Closing || state == MapState.Done || state == MapState.NotActive ||
            state == MapState.SelectedLevel || state == MapState.Exiting)
            return;
        // Dragging left increases xShift. e.g. with xShift 2 and xMaxShift 10, a drag of -3 raises
        // xShift to 5 and moves every object 3 units left.
        delta.x = -delta.x;

        if (delta.x + xShift < 0)
            delta.x = -xShift;

        if (delta.x + xShift > xMaxShift)
            delta.x = xMaxShift - xShift;

        xShift += delta.x;

        Vector3 changePos = new Vector3(-delta.x, 0, 0);
        foreach (GameObject item in mapLevels)
            item.GetComponent<MapLevelBeh>().ChangePosition(changePos);

        foreach (GameObject item in mapLinks)
            item.transform.position += new Vector3(-delta.x, 0, 0);

        if(finalScore != null)
            finalScore.GetComponent<FinalScoreBeh>().ChangePosition(changePos);
    }

    /// <summary>
    /// A null level is ignored. SelectedLevel also stops dragging and exiting.
    /// </summary>
    public void StartLevel(GameLevel level) {
        if (level != null) {
            soundMng.GetComponent<SoundMngrBeh>().PlayButtonClick();
            selectedLevel = level;
            state = MapState.SelectedLevel;
        }
    }

    public GameLevel GetSelectedLevel() {
        return selectedLevel;
    }

    public void Close() {
        Destroy(fadeScreen);
        fadeScreen = Instantiate(fadeScreenBase);
        fadeScreen.GetComponent<FadeScreenBeh>().Create(true);
        state = MapState.Closing;
    }

    void Start () {
	}
	
	void Update () {
        // Escape acts like the exit button, but only while Active.
        if (Input.GetKeyDown(KeyCode.Escape) && state == MapState.Active)
            OnPressExit();

        // Opening, Closing and Exiting each wait for the fade screen to report Done before moving
        // on. The early returns skip the later checks in the same frame.
        if(state == MapState.Opening) {
            if (fadeScreen.GetComponent<FadeScreenBeh>().GetState() == FadeScreenState.Done)
                state = MapState.Active;
            return;
        }
        if (state == MapState.Closing) {
            if (fadeScreen.GetComponent<FadeScreenBeh>().GetState() == FadeScreenState.Done)
                state = MapState.Done;
            return;
        }
        if (state == MapState.Exiting) {
            if (fadeScreen.GetComponent<FadeScreenBeh>().GetState() == FadeScreenState.Done)
                state = MapState.Exited;
            return;
        }
    }
}
