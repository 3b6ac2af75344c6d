// The campaign map, a finished level's result on it, its saving and loading, free levels, the tutorial and the winter map.
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Campaign numbers for the saver, as Saved and LoadLevel pass them; the map signs and map
    /// sprites used elsewhere are separate numbers.
    /// </summary>
    const int Tutorial = 4, Winter = 2;

    /// <summary>Plays the level to its end, then waits for the map and its animations.</summary>
    static void Win(Play play)
    {
        play.PlayToEnd(400);
        Play.WaitFor(() => Engine.Find<MapLevelBeh>().Count > 0, 3000);
        Engine.Frames(400);
    }

    static float Near(Vector3 a, Vector3 b) => (a - b).magnitude;

    /// <summary>
    /// A level counts as closed only when a closed-level cover is drawn at its exact position
    /// (within 0.01 units).
    /// </summary>
    static bool Covered(int mapSprite) =>
        Play.Drawn("MapLevelBeh.closedMapLevelBase").Any(r => Near(r.transform.position, Play.MapLevel(mapSprite).transform.position) < 0.01f);

    /// <summary>
    /// Substring(7, 4) keeps four characters after a seven-character prefix, so a name such as
    /// HatBeh.hat3Base gives hat3; SingleOrDefault gives null when no hat lies within 1.5 units and
    /// throws if two do.
    /// </summary>
    static string Hat(int mapSprite) =>
        Play.Drawn("HatBeh.hat").Where(r => Near(r.transform.position, Play.MapLevel(mapSprite).transform.position) < 1.5f)
            .Select(r => r.gameObject.name.Substring(7, 4)).SingleOrDefault();

    /// <summary>
    /// The menu counts as shown only once its first button sprite is drawn and every map level is
    /// gone.
    /// </summary>
    static bool MenuShown() => Play.Drawn("GameBeh.buttonBase").Any(r => r.sprite.name == "btnSprites[0]") && Engine.Find<MapLevelBeh>().Count == 0;

    /// <summary>Writes a level's saved time into slot 0, as an earlier game would have.</summary>
    static void Saved(int campaign, int level, int time) { GameConfig.GameSaveSlot = 0; GameConfig.gameSaver.SaveLevel(campaign, level, time); }

    [Fact]
    public void CampaignMapPlacesLevelsScrollsWithinBoundsAndStartsOnlyOpenLevels()
    {
        using Play play = new Play();
        // On a fresh slot the first level is open and the second covered.
        play.ChooseSlot(); play.OpenCampaign(Play.OriginalSign);
        Assert.Equal(Engine.Find<MapLevelBeh>().Count, Play.Drawn("MapLevelBeh.borderBase").Count);
        Assert.NotEmpty(Play.Drawn("MapBeh.mapLink"));
        Assert.False(Covered(1));
        Assert.True(Covered(2));

        // A drag of 8 units to the left moves the map by 8, so level 1 goes from x 0 to x -8 once
        // the 15 frames have run.
        Engine.Drag(new Vector2(4, -4.5f), new Vector2(-4, -4.5f)); Engine.Frames(15);
        Assert.Equal(-8, Play.MapLevel(1).transform.position.x, 1);
        Engine.Drag(new Vector2(-4, -4.5f), new Vector2(4, -4.5f)); Engine.Frames(15);
        Engine.Drag(new Vector2(-4, -4.5f), new Vector2(4, -4.5f)); Engine.Frames(15);
        Assert.Equal(0, Play.MapLevel(1).transform.position.x, 1);
        // Twelve long drags would carry the map far past its end; the map must stop with its
        // rightmost level at x 0.
        for (int i = 0; i < 12; i++) { Engine.Drag(new Vector2(8, -4.5f), new Vector2(-8, -4.5f)); Engine.Frames(15); }
        Assert.Equal(0, Engine.Find<MapLevelBeh>().Max(m => m.transform.position.x), 1);
        // Dragging back as far the other way brings level 1 home before the taps.
        for (int i = 0; i < 12; i++) { Engine.Drag(new Vector2(-8, -4.5f), new Vector2(8, -4.5f)); Engine.Frames(15); }

        // The covered level at x 2 must not start after 120 frames, while the open one at the
        // centre must start within 3000 ms.
        play.Tap(2, 0); Engine.Frames(120);
        Assert.Equal(TableState.NotActive, Play.Table.GetState());
        play.Tap(0, 0);
        Assert.True(Play.WaitFor(() => Play.Table.GetState() == TableState.Playing, 3000));
    }

    [Fact]
    public void ExitButtonLeavesTheMapForTheMenu()
    {
        using Play play = new Play();
        play.ChooseSlot(); play.OpenCampaign(Play.OriginalSign);
        // The exit button sits at the map's top-left corner.
        play.Tap(-8.49f, 4.6f);
        Engine.Frames(120);
        Assert.True(MenuShown());
    }

    [Fact]
    public void FinishedLevelShowsItsHatTimeOpensTheNextAndComesBackAfterARestart()
    {
        using Play play = new Play();
        play.ChooseSlot(); play.OpenCampaign(Play.TutorialSign);
        Assert.True(Covered(95));
        // Winning level 94 must leave a hat and its time digits at the level and uncover level 95.
        play.StartLevel(94); Win(play);
        Assert.NotNull(Hat(94));
        Assert.Contains(Play.Drawn("LevelTimeBeh.digitBase"), r => Near(r.transform.position, new Vector3(0, -0.65f, 0)) < 0.5f);
        Assert.False(Covered(95));
        string hat = Hat(94);

        play.Start();
        Assert.Contains(Play.Drawn("GameBeh.digitBase"), r => r.transform.position.x < -1.5f && r.transform.position.y == -2.5f
            && r.sprite.name != "digitSprites[0]" && r.sprite.name != "digitSprites[12]");
        // After the restart the map is built again from the save: the same hat, 95 still open, 96
        // still covered.
        play.ChooseSlot(); play.OpenCampaign(Play.TutorialSign);
        Assert.Equal(hat, Hat(94));
        Assert.False(Covered(95));
        Assert.True(Covered(96));
    }

    /// <summary>A result no better than the saved one (2 s, gold): the new hat falls off and goes, the level keeps its hat.</summary>
    [Fact]
    public void AResultNoBetterFallsOffAndTheLevelKeepsItsHat()
    {
        using Play play = new Play();
        // The saved 2 s earns hat3, so the new result cannot beat it.
        Saved(Tutorial, 0, 2);
        play.Start(); play.ChooseSlot(); play.OpenCampaign(Play.TutorialSign);
        play.StartLevel(94); Win(play);
        // Up to 1200 ms is allowed for the falling hat to be removed, leaving just the level's
        // own.
        Assert.True(Play.WaitFor(() => Engine.Find<HatBeh>().Count == 1, 1200));
        Assert.Equal("hat3", Hat(94));
    }

    [Theory]
    [InlineData(30, "hat3")]
    [InlineData(50, "hat2")]
    [InlineData(100, "hat1")]
    [InlineData(200, null)]
    public void SavedTimeGivesTheLevelItsHatAndOpensTheNextOnlyWithAMedal(int time, string hat)
    {
        using Play play = new Play();
        // Each saved time picks a hat: 30 s gives hat3, 50 s hat2, 100 s hat1 and 200 s none, and
        // only with a hat does level 95 open.
        Saved(Tutorial, 0, time);
        play.Start(); play.ChooseSlot(); play.OpenCampaign(Play.TutorialSign);
        Assert.Equal(hat, Hat(94));
        Assert.Equal(hat == null, Covered(95));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FinalScoreShowsTimePercentAndAHatOnlyOnceTheFinalLevelIsDone(bool finalDone)
    {
        using Play play = new Play();
        // Levels 0 to 13 are saved at 10 s each; level 14, the final one, only when finalDone.
        for (int i = 0; i < 14; i++) Saved(Tutorial, i, 10);
        if (finalDone) Saved(Tutorial, 14, 10);
        play.Start(); play.ChooseSlot(); play.OpenCampaign(Play.TutorialSign);
        // The time row is read 0.3 below the panel's position and the percent row 0.3 above it.
        Vector3 panel = Play.Drawn("FinalScoreBeh.backBase")[0].transform.position;
        // Each saved level gives its time and, in gold, 3 of the 45 points; an unfinished final level gives its worst time (140 s).
        Assert.Equal(finalDone ? "F 0:02:30" : "F 0:04:40", Play.Row("FinalScoreBeh.digitBase", panel.x, panel.y - 0.3f));
        // 14 × 3 = 42 of 45 points rounds to 93.3%; all 15 levels give 45 of 45.
        Assert.Equal(finalDone ? "100%" : "93.3%", Play.Row("FinalScoreBeh.digitBase", panel.x, panel.y + 0.3f));
        Assert.Equal(finalDone, Play.Drawn("HatBeh.hat3Base").Any(r => Near(r.transform.position, panel) < 1.5f));
    }

    [Fact]
    public void FreeLevelsAreAllOpenAndAnyOneStarts()
    {
        using Play play = new Play();
        play.ChooseSlot(); play.OpenFreeLevels();
        // The free-level map has nine levels and no covers, so any of them can be started straight
        // away.
        Assert.Equal(9, Engine.Find<MapLevelBeh>().Count);
        Assert.Empty(Play.Drawn("MapLevelBeh.closedMapLevelBase"));
        play.StartLevel(75);
        Assert.Equal(TableState.Playing, Play.Table.GetState());
    }

    [Fact]
    public void WinterLevelAddsItsProgressToTheWinterMapAndKeepsItAfterARestart()
    {
        using Play play = new Play();
        play.ChooseSlot(); play.OpenCampaign(Play.WinterSign);
        // A fresh winter map has no snow tiles; winning level 76 must add some.
        Assert.DoesNotContain(Play.Drawn("CampMapBeh.tileBase"), r => r.sprite.name.StartsWith("snow"));
        play.StartLevel(76); Win(play);
        int snow = Play.Drawn("CampMapBeh.tileBase").Count(r => r.sprite.name.StartsWith("snow"));
        Assert.True(snow > 0);

        // After a restart the snow count must match exactly, and the saver must hold a nonzero
        // winter value.
        play.Start(); play.ChooseSlot(); play.OpenCampaign(Play.WinterSign);
        Assert.Equal(snow, Play.Drawn("CampMapBeh.tileBase").Count(r => r.sprite.name.StartsWith("snow")));
        Assert.NotNull(Hat(76));
        Assert.NotEqual(0, GameConfig.gameSaver.LoadLevel(Winter, 1000));
    }
}
