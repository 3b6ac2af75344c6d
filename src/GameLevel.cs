/*
 * Holds one level's setup and the player's progress on it: its generation rules and board areas,
 * medal time limits for mouse and touch input, its place on the map, and links to the levels it
 * unlocks. Timed levels grade a completion time against three descending limits (time1 ≥ time2 ≥
 * time3) to get Bronze, Silver or Gold, while untimed levels store the time with no medal.
 * SetLoadedTime restores saved progress, and SetCompleteTime and SetStatus record a new result.
 * OpenNextLevels then opens each linked level whose required status has been reached. Reset and
 * ResetStatus clear progress but keep the links and settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLevel {
    private bool available = true; // Open or not.
    /// <summary>
    /// Set by the constructor: true with the three-time constructor, false with the untimed one. It
    /// decides how SetLoadedTime and SetCompleteTime treat a time.
    /// </summary>
    private bool timeLevel = true; // Any status or time is only zero.
    public int index = -1; // Index of this level.

    /// <summary>
    /// Half-width of the hat rotation range; RandomHatRotation picks a value from -10 to +10
    /// degrees.
    /// </summary>
    private static float hatRandomRotation = 10.0f; // Random rotation of chef's hat.

    public GameRules rules; // Rules of this level: it contains tiles templates and areas.
    /// <summary>
    /// Board areas in the order added; AddBoardArea refuses any area that overlaps one already
    /// here.
    /// </summary>
    public List<BoardAreaScheme> brdAreas;

    // Hint for level completion.
    private bool showHint; // Show hint for this level or not.

    // Time for levels: bread gold silver.
    private float time1;
    private float time2;
    private float time3;
    private float time1mouse;
    private float time2mouse;
    private float time3mouse;
    /// <summary>
    /// Stay -1 until AddTouchTime is called.
    /// </summary>
    private float time1touch;
    private float time2touch;
    private float time3touch;

    /// <summary>
    /// Parallel to statusToOpen: entry i of each list describes the same link. AddNextLevel is the
    /// only place that adds to both, so the two lists keep the same length.
    /// </summary>
    private List<GameLevel> nextLevels; // Link to next levels.
    private List<LevelCompleteStatus> statusToOpen; // Complete status of previous level to open a next level.

    public Vector3 mapCoords; // Coordinates on the map.
    private float hatRotation; // Random rotation of chef hat's on the map in degrees.
    public int iMapSprite; // Index of selected map sprite (for level complete, it can be changed to start point sprite).

    // Progress.
    private bool open; // Has it been open or not.
    private LevelCompleteStatus completeStatus; // Has it been complete or not.
    /// <summary>
    /// Pool index passed to the constructor; AddProgressRules accepts window rules only when this
    /// is -1.
    /// </summary>
    private int rulesPool;
    private BackImageType backImage;
    private HintType hint;
    /// <summary>
    /// Recorded time in whole seconds; 0 means no time yet, which SetCompleteTime relies on to
    /// accept the first result.
    /// </summary>
    private int completeTime;

    private LevelMusic lvlMusic; // Music for a level.

    // Back button.
    private bool showBackButton = true; // Show back button on board scene during the gameplay.

    // Multiplayer.
    private bool multiplayer = false;

    // Tile window.
    private bool useProgress;
    private int tilesWndSize;
    private float tilesWndStartChange;
    private float tilesWndEndChange;

    /// <summary>
    /// Builds a timed level. The limits are checked in order and clamped so that time1 &gt; 0 and
    /// time1 ≥ time2 ≥ time3; for example 30, 40, 20 logs an error and becomes 30, 30, 20. Touch
    /// limits start at -1, and progress starts closed and not completed.
    /// </summary>
    public GameLevel(GameRules _rules, int _rulesPool, BackImageType _backImage, LevelMusic _lvlMusic,
        Vector3 _mapCoords, int _iMapSprite, float _time1, float _time2, float _time3) {
        timeLevel = true;

        rules = _rules;
        mapCoords = _mapCoords;
        iMapSprite = _iMapSprite;
        rulesPool = _rulesPool;
        backImage = _backImage;
        lvlMusic = _lvlMusic;

        time1mouse = _time1;
        time2mouse = _time2;
        time3mouse = _time3;

        time1touch = -1;
        time2touch = -1;
        time3touch = -1;

        time1 = time1mouse;
        time2 = time2mouse;
        time3 = time3mouse;

        if (time1 <= 0) {
            Debug.LogError("Time 1 is less or equal zero.");
            time1 = 1;
        }
        // Each check compares against the previous limit after it has already been clamped, so the
        // order of these checks matters.
        if (time2 > time1) {
            Debug.LogError("Time 2 more than time 1.");
            time2 = time1;
        }
        if (time3 > time2) {
            Debug.LogError("Time 3 more than time 2.");
            time3 = time2;
        }

        RandomHatRotation();

        brdAreas = new List<BoardAreaScheme>();

        nextLevels = new List<GameLevel>();
        statusToOpen = new List<LevelCompleteStatus>();
        open = false;
        useProgress = false;
        completeStatus = LevelCompleteStatus.NotCompleted;
        completeTime = 0;

        hint = HintType.None;
    }

    /// <summary>
    /// Builds an untimed level: every time limit is -1 and results are stored without a medal.
    /// </summary>
    public GameLevel(GameRules _rules, int _rulesPool, BackImageType _backImage, LevelMusic _lvlMusic,
        Vector3 _mapCoords, int _iMapSprite) {
        timeLevel = false;

        rules = _rules;
        mapCoords = _mapCoords;
        iMapSprite = _iMapSprite;
        rulesPool = _rulesPool;
        backImage = _backImage;
        lvlMusic = _lvlMusic;

        time1mouse = -1;
        time2mouse = -1;
        time3mouse = -1;

        time1touch = -1;
        time2touch = -1;
        time3touch = -1;

        time1 = time1mouse;
        time2 = time2mouse;
        time3 = time3mouse;

        RandomHatRotation();

        brdAreas = new List<BoardAreaScheme>();

        nextLevels = new List<GameLevel>();
        statusToOpen = new List<LevelCompleteStatus>();
        open = false;
        useProgress = false;
        completeStatus = LevelCompleteStatus.NotCompleted;
        completeTime = 0;

        hint = HintType.None;
    }

    public void SetMultiplayer(bool mult) {
        multiplayer = mult;
    }

    public bool IsMultiplayer() {
        return multiplayer;
    }

    public void SetShowBackButton(bool _showBack) {
        showBackButton = _showBack;
    }

    public bool GetShowBackButton() {
        return showBackButton;
    }

    public void SetShowHint(bool _showHint) {
        showHint = _showHint;
    }

    public bool GetShowHint() {
        return showHint;
    }

    public void AddHint(HintType newHint) {
        hint = newHint;
    }

    public HintType GetHint() {
        return hint;
    }

    public void SetAvailable(bool value) {
        available = value;
    }

    public bool IsAvailable() {
        return available;
    }

    /// <summary>
    /// Links a level that can be opened from this one once this level reaches neededStatus. Null
    /// and already linked levels are rejected with an error, so each next level appears only once.
    /// </summary>
    public void AddNextLevel(GameLevel lvl, LevelCompleteStatus neededStatus = LevelCompleteStatus.Bronze) {
        if (lvl == null) {
            Debug.LogError("Trying to add an empty next level.");
            return;
        }
        if (nextLevels.Contains(lvl)) {
            Debug.LogError("Next level is already added.");
            return;
        }
        nextLevels.Add(lvl);
        statusToOpen.Add(neededStatus);
    }

    public int GetNextLevelsCount() {
        return nextLevels.Count;
    }

    public GameLevel GetNextLevel(int iLvl) {
        if (iLvl < 0 || iLvl >= nextLevels.Count) {
            Debug.LogError("Index of next level is out of range.");
            return null;
        }
        return nextLevels[iLvl];
    }

    /// <summary>
    /// An out-of-range index logs an error and returns Gold.
    /// </summary>
    public LevelCompleteStatus GetStatusToOpen(int iLvl) {
        if (iLvl < 0 || iLvl >= statusToOpen.Count) {
            Debug.LogError("Index of next level is out of range.");
            return LevelCompleteStatus.Gold;
        }
        return statusToOpen[iLvl];
    }

    public LevelMusic GetLevelMusic() {
        return lvlMusic;
    }

    public bool IsTimeLevel() {
        return timeLevel;
    }

    /// <summary>
    /// Applies the same clamping as the timed constructor, but to the touch limits. They become the
    /// active limits only if GameConfig.useTouchTime is set at the time of this call; otherwise
    /// they are only stored.
    /// </summary>
    public void AddTouchTime(int _time1, int _time2, int _time3) {
        time1touch = _time1;
        time2touch = _time2;
        time3touch = _time3;

        if (time1touch <= 0) {
            Debug.LogError("Time touch 1 is less or equal zero.");
            time1touch = 1;
        }
        if (time2touch > time1touch) {
            Debug.LogError("Time touch 2 more than time 1.");
            time2touch = time1touch;
        }
        if (time3touch > time2touch) {
            Debug.LogError("Time touch 3 more than time 2.");
            time3touch = time2touch;
        }

        if (GameConfig.useTouchTime) {
            time1 = time1touch;
            time2 = time2touch;
            time3 = time3touch;
        }
    }

    /// <summary>
    /// Clears progress and closes the level again; links, limits and board areas are kept.
    /// </summary>
    public void Reset() {
        open = false;
        completeStatus = LevelCompleteStatus.NotCompleted;
        completeTime = 0;
    }

    public float GetTime1() {
        return time1;
    }

    public float GetTime2() {
        return time2;
    }

    public float GetTime3() {
        return time3;
    }

    /// <summary>
    /// Stores the tile window settings and turns useProgress on only if the size is at least 1,
    /// both changes are non-negative and rulesPool is -1. If any check fails, the values stay
    /// stored but useProgress keeps its previous value.
    /// </summary>
    public void AddProgressRules(int _tilesWndSize, float _tilesWndStartChange, float _tilesWndEndChange) {
        tilesWndSize = _tilesWndSize;
        tilesWndStartChange = _tilesWndStartChange;
        tilesWndEndChange = _tilesWndEndChange;

        if (tilesWndSize < 1) {
            Debug.LogError("Size of tiles window is out of range.");
            return;
        }
        if ((tilesWndStartChange < 0) || (tilesWndEndChange < 0)) {
            Debug.LogError("Tiles window change is less than zero.");
            return;
        }
        if (rulesPool != -1) {
            Debug.LogError("Trying to use a tiles progress rule with a not full pool.");
            return;
        }

        useProgress = true;
    }

    public void RandomHatRotation() {
        // Random.Range on floats returns a value from 0 to 20 here, so subtracting 10 gives a
        // rotation from -10 to +10 degrees.
        hatRotation = Random.Range(0, hatRandomRotation * 2) - hatRandomRotation;
    }

    public float GetHatRotation() {
        return hatRotation;
    }

    public BackImageType GetBackImageType() {
        return backImage;
    }

    /// <summary>
    /// Compares the new area with every stored area through CheckAreasOverlap, using the new area's
    /// start and end; the first overlap rejects the new area.
    /// </summary>
    public void AddBoardArea(BoardAreaScheme newArea) {
        foreach (BoardAreaScheme area in brdAreas) {
            if (area.CheckAreasOverlap(newArea.GetStart(), newArea.GetEnd())) {
                Debug.LogError("New board area has overlaps with already added areas.");
                return;
            }
        }

        brdAreas.Add(newArea);
    }

    public int GetRulesPool() {
        return rulesPool;
    }

    /// <summary>
    /// Rebuilds the status from a saved time. For a timed level with limits 60, 40, 20, a time of
    /// 15 gives Gold, 30 gives Silver and 50 gives Bronze, while 70 or anything below 2 clears the
    /// result to 0 and NotCompleted. An untimed level keeps the time and is always NotCompleted.
    /// </summary>
    public void SetLoadedTime(int newTime) {
        if (timeLevel) {
            if (newTime < 2 || newTime > time1) {
                completeTime = 0;
                completeStatus = LevelCompleteStatus.NotCompleted;
                return;
            }
            completeTime = newTime;
            if (completeTime <= time3) {
                completeStatus = LevelCompleteStatus.Gold;
                return;
            }
            if (completeTime <= time2) {
                completeStatus = LevelCompleteStatus.Silver;
                return;
            }
            completeStatus = LevelCompleteStatus.Bronze;
        } else {
            completeStatus = LevelCompleteStatus.NotCompleted;
            completeTime = newTime;
        }
    }

    public LevelCompleteStatus GetStatus() {
        return completeStatus;
    }

    /// <summary>
    /// Fractions are dropped, so 12.9 is stored as 12. A timed level keeps the lowest time seen and
    /// accepts any time when none is stored yet; an untimed level overwrites the time with the
    /// latest one.
    /// </summary>
    public void SetCompleteTime(float newTime) {
        int intTime = (int)newTime;
        if (timeLevel) {
            if ((intTime < completeTime) || (completeTime == 0)) {
                completeTime = intTime;
            }
        } else {
            completeTime = intTime;
        }
    }

    /// <summary>
    /// Only raises the status by enum order, so a worse result never replaces a better one.
    /// </summary>
    public void SetStatus(LevelCompleteStatus newStatus) {
        if (newStatus > completeStatus) {
            completeStatus = newStatus;
        }
    }

    public void ResetStatus() {
        completeStatus = LevelCompleteStatus.NotCompleted;
        completeTime = 0;
    }

    public int GetCompleteTime() {
        return completeTime;
    }

    public int GetWorstTime() {
        return (int)time1;
    }

    /// <summary>
    /// Returns the number of medal steps a time earns. With limits 60, 40, 20, a time of 20 gives
    /// 3, 35 gives 2, 60 gives 1 and 61 gives 0.
    /// </summary>
    public int GetCompleteProcent(int time) {
        if (time <= time3) {
            return 3;
        }
        if (time <= time2) {
            return 2;
        }
        if (time <= time1) {
            return 1;
        }
        return 0;
    }

    public void Open() {
        open = true;
    }

    public bool IsOpen() {
        return open;
    }

    public void OpenNextLevels(List<GameLevel> recentlyOpenLevels) {
        OpenNextLevelsByStatus(recentlyOpenLevels, completeStatus);
    }

    /// <summary>
    /// Opens each linked level that is still closed when openWithStatus is at least its required
    /// status by enum order. Levels that are already open are skipped, so recentlyOpenLevels
    /// receives only the levels opened by this call; pass null when that list is not needed.
    /// </summary>
    public void OpenNextLevelsByStatus(List<GameLevel> recentlyOpenLevels, LevelCompleteStatus openWithStatus) {
        for (int iLvl = 0; iLvl < nextLevels.Count; iLvl++) {
            if (!nextLevels[iLvl].IsOpen() && openWithStatus >= statusToOpen[iLvl]) {
                nextLevels[iLvl].Open();
                if (recentlyOpenLevels != null) {
                    recentlyOpenLevels.Add(nextLevels[iLvl]);
                }
            }
        }
    }
}
