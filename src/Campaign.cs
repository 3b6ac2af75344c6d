/*
 * Keeps campaign data. Campaign holds an ordered list of GameLevel objects, its settings, a
 * two-player duel score and an optional CampMapProgress for map upgrades. CampMapProgress owns
 * CampProgress groups; each group is tied to level indexes and lists CampProgressUnit steps, each
 * a ProgressType with map cell indexes. LevelComplete stages progress as delayed in the matching
 * groups and records which ones changed, and ApplyDelayedProgress moves it into committed
 * progress. Load restores committed progress from GameConfig.gameSaver by each group's save slot.
 * WinterCampMap fills one map, and CampMapDecor and CampMapTile hold plain tile data.
 */
using System.Collections.Generic;
using UnityEngine;

public class Campaign
{
    int id;
    List<GameLevel> levels;

    BackImageType background;
    bool showFinalScore;
    bool blueComboEnabled;
    /// <summary>
    /// -1 means no explicit final level, so GetTimeAndProgress uses the last level added instead.
    /// </summary>
    int iFinalLevel;
    int iClosedSprite;
    CampaignType campType;

    /// <summary>
    /// Duel scores for two players, capped at 99 by IncPlayerScore.
    /// </summary>
    int player1Score;
    int player2Score;

    /// <summary>
    /// May be null, in which case Load does nothing and GetTimeAndProgress keeps its level-based
    /// percentage.
    /// </summary>
    CampMapProgress campMap;

    public Campaign(CampaignType _campType, int _id, BackImageType _back, bool _showFinalScore = false, bool blueCombo = false, CampMapProgress newCampMap = null, int _iClosedSprite = 0)
    {
        levels = new List<GameLevel>();
        campType = _campType;
        id = _id;
        background = _back;
        showFinalScore = _showFinalScore;
        blueComboEnabled = blueCombo;
        iClosedSprite = _iClosedSprite;
        campMap = newCampMap;

        // The final level can only be set after its level exists, so it starts unset.
        iFinalLevel = -1;
        ResetDuelScore();
    }

    public void ResetDuelScore()
    {
        player1Score = 0;
        player2Score = 0;
    }
    public int GetPlayerScore(int iPlayer)
    {
        // Any index other than 0 reads player 2.
        return (iPlayer == 0) ? player1Score : player2Score;
    }
    /// <summary>
    /// Any iPlayer other than 0 counts for player 2, and scores stop at 99, so a win at 99 leaves
    /// 99.
    /// </summary>
    public void IncPlayerScore(int iPlayer)
    {
        if (iPlayer == 0)
        {
            player1Score++;
            if (player1Score > 99)
            {
                player1Score = 99;
            }
        }
        else
        {
            player2Score++;
            if (player2Score > 99)
            {
                player2Score = 99;
            }
        }
    }

    public CampaignType GetCampaignType()
    {
        return campType;
    }
    public CampMapProgress GetMapProgress()
    {
        return campMap;
    }

    /// <summary>
    /// Stamps each level with its position in the list, which is also the value returned.
    /// </summary>
    public int AddLevel(GameLevel newLevel)
    {
        int iLevel = levels.Count;
        newLevel.index = iLevel;
        levels.Add(newLevel);
        return levels.Count - 1;
    }
    /// <summary>
    /// Must be called after AddLevel has added the level it names.
    /// </summary>
    public void AddFinalLevelIndex(int iFinal)
    {
        if (iFinal < 0 || iFinal >= levels.Count)
        {
            Debug.LogError("Last level index is out of range.");
            return;
        }
        iFinalLevel = iFinal;
    }

    public int GetClosedSpriteIndex()
    {
        return iClosedSprite;
    }

    public int GetFinalLevelIndex()
    {
        return iFinalLevel;
    }

    public int GetId()
    {
        return id;
    }

    public int Count()
    {
        return levels.Count;
    }

    public GameLevel GetLevel(int index)
    {
        if (index < 0 || index >= levels.Count)
        {
            Debug.LogError("Level index is out of range.");
            return null;
        }
        return levels[index];
    }
    public GameLevel GetLastLevel()
    {
        if (levels.Count == 0)
        {
            Debug.LogError("List of levels is empty.");
            return null;
        }
        return levels[levels.Count - 1];
    }

    public BackImageType GetBackType()
    {
        return background;
    }

    /// <summary>
    /// Makes this campaign the current one through the GameConfig globals.
    /// </summary>
    public void Activate()
    {
        GameConfig.GameCampaign = id;
        GameConfig.campaign = this;
    }

    public bool ShowFinalScore()
    {
        return showFinalScore;
    }

    public void ResetLevels()
    {
        foreach (GameLevel level in levels)
        {
            level.Reset();
        }
    }
    public void OpenLevels()
    {
        foreach (GameLevel level in levels)
        {
            level.Open();
        }
    }
    //Time, complete procent, final hat
    public void GetTimeAndProgress(out int finalTime, out float procent, out LevelCompleteStatus finalHat)
    {
        // Levels that are not completed add their worst time; completed ones add their completion
        // time and a completion share based on that time.
        finalTime = 0;
        procent = 0;
        foreach (GameLevel level in levels)
        {
            if (level.GetStatus() == LevelCompleteStatus.NotCompleted)
            {
                finalTime += level.GetWorstTime();
            }
            else
            {
                int currTime = level.GetCompleteTime();
                finalTime += currTime;
                procent += level.GetCompleteProcent(currTime);
            }
        }
        // The sum is divided by three per level; four levels with shares 3, 3, 2 and 0 give 8/12 ≈
        // 0.67, which earns Silver below. The campaign needs at least one level, because
        // GetLastLevel returns null when the list is empty.
        procent = procent / (levels.Count * 3);
        finalHat = LevelCompleteStatus.NotCompleted;

        GameLevel lastLevel = GetLastLevel();
        // An explicit final level overrides the last added level when choosing the medal.
        if (iFinalLevel != -1)
        {
            lastLevel = levels[iFinalLevel];
        }
        // A medal is given only when the final level is completed (its status is not NotCompleted):
        // Gold from 0.8, Silver from 0.5, otherwise Bronze.
        if (lastLevel.GetStatus() != LevelCompleteStatus.NotCompleted)
        {
            finalHat = LevelCompleteStatus.Bronze;
            if (procent >= 0.8)
            {
                finalHat = LevelCompleteStatus.Gold;
            }
            else if (procent >= 0.5)
            {
                finalHat = LevelCompleteStatus.Silver;
            }
        }

        // With a map, the returned percentage is replaced by map progress, counting staged units
        // too, while the medal stays based on the level percentage; a map with no units gives 1.
        if (campMap != null)
        {
            int unitCount = 0;
            int progr = 0;
            foreach (CampProgress el in campMap.progress)
            {
                progr += el.GetFullProgress();
                unitCount += el.units.Count;
            }
            if (unitCount == progr)
            {
                procent = 1f;
            }
            else
            {
                if (unitCount > 0 && progr > 0)
                {
                    // For example, 35 of 70 units done gives 0.5.
                    procent = (float)progr / unitCount;
                }
                else
                {
                    procent = 0;
                }
            }

        }
    }

    /// <summary>
    /// Reads saved map progress for this campaign id; a campaign without a map has nothing to load.
    /// </summary>
    public void Load()
    {
        if (campMap != null)
        {
            campMap.LoadProgress(id);
        }
    }
}


/// <summary>
/// One step of a map change: a ProgressType and the map cell indexes it affects.
/// </summary>
public class CampProgressUnit
{
    public ProgressType progType;
    public List<int> indexes = new List<int>();

    /// <summary>
    /// The indexes are copied into the unit's own list, so later changes to the array do not affect
    /// it.
    /// </summary>
    public CampProgressUnit(ProgressType _progType, int[] _indexes)
    {
        progType = _progType;
        foreach (var index in _indexes)
        {
            indexes.Add(index);
        }
    }

    ~CampProgressUnit()
    {
        indexes.Clear();
    }
}

/// <summary>
/// A group of units revealed one at a time, counted as committed progress plus staged (delayed)
/// progress and never more than units.Count.
/// </summary>
public class CampProgress
{
    private int progress;
    private int delayed;

    /// <summary>
    /// -1 until CampMapProgress.AddProgress assigns a save slot.
    /// </summary>
    public int saveIndex;

    public List<CampProgressUnit> units = new List<CampProgressUnit>();
    /// <summary>
    /// Level indexes whose completion advances this group.
    /// </summary>
    public List<int> levels = new List<int>();

    public CampProgress()
    {
        progress = 0;
        delayed = 0;

        saveIndex = -1;
    }

    ~CampProgress()
    {
        units.Clear();
        levels.Clear();
    }

    public void AddUnit(CampProgressUnit newUnit)
    {
        if (newUnit == null)
        {
            Debug.LogError("Null progress unit.");
            return;
        }
        units.Add(newUnit);
    }

    /// <summary>
    /// Duplicate indexes are logged and skipped, so each level appears at most once.
    /// </summary>
    public void AddLevels(int[] newLevels)
    {
        foreach (var level in newLevels)
        {
            if (levels.Contains(level))
            {
                Debug.LogError("Double level index.");
                continue;
            }
            levels.Add(level);
        }
    }

    public int GetFullProgress()
    {
        return progress + delayed;
    }

    public int GetProgress()
    {
        return progress;
    }
    public int GetDelayed()
    {
        return delayed;
    }
    /// <summary>
    /// Commits the staged amount, clamping to the unit count.
    /// </summary>
    public void ApplyDelayedProgress()
    {
        progress += delayed;
        delayed = 0;

        if (progress > units.Count)
        {
            Debug.Log("Progress overflow");
            progress = units.Count;
        }
    }
    /// <summary>
    /// Used when loading: clamps the value into 0 to units.Count and drops any staged amount.
    /// </summary>
    public void SetProgress(int newProgress)
    {
        if (newProgress < 0)
        {
            Debug.LogError("Wrong progress value.");
            newProgress = 0;
        }
        if (newProgress > units.Count)
        {
            newProgress = units.Count;
        }
        progress = newProgress;
        delayed = 0;
    }

    

    /// <summary>
    /// Stages at most the remaining units and replaces, not adds to, any earlier staged amount.
    /// With 9 units and progress 7, a value of 3 stages 2 and returns 2. A full group returns 0 and
    /// keeps delayed unchanged.
    /// </summary>
    public int MakeProgress(int value)
    {
        int delta = units.Count - progress;
        if (delta <= 0)
        {
            return 0;
        }
        if (delta < value)
        {
            delayed = delta;
        }
        else
        {
            delayed = value;
        }
        return delayed;
    }

    /// <summary>
    /// Returns the fraction done including staged units, or -1 when the group is not tied to this
    /// level.
    /// </summary>
    public float GetLevelProgress(int iLvl)
    {
        if (levels.Contains(iLvl))
        {
            return (float)(progress + delayed) / units.Count;
        }
        return -1;
    }
}

public class CampMapProgress
{
    /// <summary>
    /// Groups get save slots in the order they are added: the first gets 1000, the next 1001.
    /// </summary>
    static int saveIndexStart = 1000;

    public List<CampProgress> progress = new List<CampProgress>();

    /// <summary>
    /// lastProgress and lastProgressValue are parallel lists: the groups changed by the latest
    /// LevelComplete and the amount staged in each.
    /// </summary>
    public List<CampProgress> lastProgress = new List<CampProgress>();
    public List<int> lastProgressValue = new List<int>();

    public CampMapProgress()
    {

    }
    ~CampMapProgress()
    {
        ClearLastProgress();
    }

    public void ClearLastProgress()
    {
        lastProgress.Clear();
        lastProgressValue.Clear();
    }

    public void AddProgress(CampProgress newProgress)
    {
        newProgress.saveIndex = saveIndexStart + progress.Count;
        progress.Add(newProgress);
    }

    /// <summary>
    /// Clears the previous record, then stages value in every group tied to the level; only groups
    /// that actually advanced are recorded. In WinterCampMap, LevelComplete(4, 2) on a fresh map
    /// stages 2 of the 3 Light units of level 4's group.
    /// </summary>
    public void LevelComplete(int index,int value)
    {
        ClearLastProgress();
        foreach (var group in progress)
        {
            if (group.levels.Contains(index))
            {
                int newVal = group.MakeProgress(value);
                if (newVal > 0)
                {
                    lastProgress.Add(group);
                    lastProgressValue.Add(newVal);
                }
            }
        }
    }
    /// <summary>
    /// Averages the fractions over the groups tied to the level, and returns 0 when none are.
    /// </summary>
    public float GetLevelProgress(int iLvl)
    {
        float res = 0;
        int cnt = 0;
        foreach (var el in progress)
        {
            float groupProgress = el.GetLevelProgress(iLvl);
            if (groupProgress != -1)
            {
                res += groupProgress;
                cnt++;
            }
        }
        if (cnt == 0)
        {
            return 0;
        }
        return res / cnt;
    }
    /// <summary>
    /// Loads one saved value per group by its save slot, clamped by SetProgress.
    /// </summary>
    public void LoadProgress(int iCampaign)
    { 
        foreach (var el in progress)
        {
            int pr = GameConfig.gameSaver.LoadLevel(iCampaign, el.saveIndex);
            el.SetProgress(pr);
        }
    }
}



/// <summary>
/// Builds 13 groups, one for each level index 0 to 12, in save slots 1000 to 1012. Levels 0 to 3
/// add Snow units, 4 to 7 Light units and 8 to 12 Decor units.
/// </summary>
public class WinterCampMap : CampMapProgress
{
    public WinterCampMap() : base()
    {
        CampProgress newUnit = new CampProgress();

        CampProgressUnit tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 18, 19, 27, 28 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 0, 1, 9});
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 36, 45, 46 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 54, 55, 63 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 64, 72, 73 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 2, 11, 20 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 29, 38, 47});
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 56, 65, 74 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 10, 37 });
        newUnit.AddUnit(tmp);
        // Level 0's group has 9 units, so a completion with a value of 9 or more fills it at once.
        newUnit.AddLevels(new int[] { 0 });
        this.AddProgress(newUnit);


        newUnit = new CampProgress();
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 76, 77, 78 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 67,68 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 58, 59 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 48, 49, 50, 51 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 60, 69 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 57, 66, 75 });
        newUnit.AddUnit(tmp);
        newUnit.AddLevels(new int[] { 1 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();

        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 7, 8 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 44, 53, 80});
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 25, 26, 34, 43 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 52, 61, 70, 79 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 16, 17, 35 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 62,71 });
        newUnit.AddUnit(tmp);

        newUnit.AddLevels(new int[] { 2 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();

        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 3, 4, 5 , 6});
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 12, 21, 30, 39 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 15, 24, 33, 42 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 13, 22, 31, 40 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 32, 41 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Snow, new int[] { 14, 23 });
        newUnit.AddUnit(tmp);

        newUnit.AddLevels(new int[] { 3 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();

        // From here the groups hold Light units.
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 73 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 10,37 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 27 });
        newUnit.AddUnit(tmp);
        newUnit.AddLevels(new int[] { 4 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();

        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 32, 41 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 58 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 60 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 57 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 66 });
        newUnit.AddUnit(tmp);

        newUnit.AddLevels(new int[] { 5 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();

        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 16 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 17, 35 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 62 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 71 });
        newUnit.AddUnit(tmp);

        newUnit.AddLevels(new int[] { 6 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();

        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 12, 21 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 30, 39 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 15, 24 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 33, 42 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 5, 14 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Light, new int[] { 22, 23 });
        newUnit.AddUnit(tmp);

        newUnit.AddLevels(new int[] { 7 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();

        // From here the groups hold Decor units.
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 58 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 57 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 60 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 66 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 49, 50 });
        newUnit.AddUnit(tmp);
        newUnit.AddLevels(new int[] { 8 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 10 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 37});
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 73 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 18, 19, 27, 28 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 2, 29, 74 });
        newUnit.AddUnit(tmp);
        newUnit.AddLevels(new int[] { 9 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 16, 35 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 17 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 62 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 71, 80 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 43, 79 });
        newUnit.AddUnit(tmp);

        newUnit.AddLevels(new int[] { 10 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();

        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 12, 30 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 21 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 15, 22 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 24, 33 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 39, 40 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 42 });
        newUnit.AddUnit(tmp);

        newUnit.AddLevels(new int[] { 11 });
        this.AddProgress(newUnit);

        newUnit = new CampProgress();

        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 5, 14 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 23 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 41 });
        newUnit.AddUnit(tmp);
        tmp = new CampProgressUnit(ProgressType.Decor, new int[] { 32 });
        newUnit.AddUnit(tmp);

        newUnit.AddLevels(new int[] { 12 });
        this.AddProgress(newUnit);
    }
}
/// <summary>
/// A decoration index with its position.
/// </summary>
public class CampMapDecor
{
    public int index;
    public Vector3 pos;

    public CampMapDecor(int _index, Vector3 _pos)
    {
        index = _index;
        pos = _pos;
    }
}

/// <summary>
/// Main and light sprite indexes of a map tile, plus its decorations.
/// </summary>
public class CampMapTile
{
    public int iMain;
    public int iLight;

    public List<CampMapDecor> decors = new List<CampMapDecor>();

    public CampMapTile(int _iMain, int _iLight)
    {
        iMain = _iMain;
        iLight = _iLight;
    }
}
