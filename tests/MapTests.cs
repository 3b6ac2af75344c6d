// The campaign map, a finished level's result on it, its saving and loading, free levels, the tutorial and the winter map.
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    const int Tutorial = 4, Winter = 2;

    /// <summary>From the main menu: Campaign, then the sign at (x, y); its map opens.</summary>
    static void OpenCampaign(Play p, float x, float y) { p.Tap(-2.5f, -1); Engine.Frames(60); p.Tap(x, y); Engine.Frames(60); }

    /// <summary>Fills holes with the shapes that fit until the level ends, then waits for the map and its animations.</summary>
    static void Win(Play p)
    {
        while (Play.Table.GetState() == TableState.Playing)
        {
            var pair = Play.FullMatch();
            if (pair != null) { p.TapTile(pair.Value.shape); p.TapTile(pair.Value.hole); }
            else Engine.Frames(10);
        }
        Play.WaitFor(() => Engine.Find<MapLevelBeh>().Count > 0, 3000);
        Engine.Frames(400);
    }

    static float Near(Vector3 a, Vector3 b) => (a - b).magnitude;

    static bool Covered(int mapSprite) =>
        Play.Drawn("MapLevelBeh.closedMapLevelBase").Any(r => Near(r.transform.position, Play.MapLevel(mapSprite).transform.position) < 0.01f);

    static string Hat(int mapSprite) =>
        Play.Drawn("HatBeh.hat").Where(r => Near(r.transform.position, Play.MapLevel(mapSprite).transform.position) < 1.5f)
            .Select(r => r.gameObject.name.Substring(7, 4)).SingleOrDefault();

    static bool MenuShown() => Play.Drawn("GameBeh.buttonBase").Any(r => r.sprite.name == "btnSprites[0]") && Engine.Find<MapLevelBeh>().Count == 0;

    /// <summary>Writes a level's saved time into slot 0, as an earlier game would have.</summary>
    static void Saved(int campaign, int level, int time) { GameConfig.GameSaveSlot = 0; GameConfig.gameSaver.SaveLevel(campaign, level, time); }

    [Fact]
    public void CampaignMapPlacesLevelsScrollsWithinBoundsAndStartsOnlyOpenLevels()
    {
        using var p = new Play();
        p.ChooseSlot(); p.OpenOriginalCampaign();
        Assert.Equal(Engine.Find<MapLevelBeh>().Count, Play.Drawn("MapLevelBeh.borderBase").Count);
        Assert.NotEmpty(Play.Drawn("MapBeh.mapLink"));
        Assert.False(Covered(1));
        Assert.True(Covered(2));

        Engine.Drag(new Vector2(4, -4.5f), new Vector2(-4, -4.5f)); Engine.Frames(15);
        Assert.Equal(-8, Play.MapLevel(1).transform.position.x, 1);
        Engine.Drag(new Vector2(-4, -4.5f), new Vector2(4, -4.5f)); Engine.Frames(15);
        Engine.Drag(new Vector2(-4, -4.5f), new Vector2(4, -4.5f)); Engine.Frames(15);
        Assert.Equal(0, Play.MapLevel(1).transform.position.x, 1);
        for (int i = 0; i < 12; i++) { Engine.Drag(new Vector2(8, -4.5f), new Vector2(-8, -4.5f)); Engine.Frames(15); }
        Assert.Equal(0, Engine.Find<MapLevelBeh>().Max(m => m.transform.position.x), 1);
        for (int i = 0; i < 12; i++) { Engine.Drag(new Vector2(-8, -4.5f), new Vector2(8, -4.5f)); Engine.Frames(15); }

        p.Tap(2, 0); Engine.Frames(120);
        Assert.Equal(TableState.NotActive, Play.Table.GetState());
        p.Tap(0, 0);
        Assert.True(Play.WaitFor(() => Play.Table.GetState() == TableState.Playing, 3000));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ExitButtonOrEscapeLeavesTheMapForTheMenu(bool button)
    {
        using var p = new Play();
        p.ChooseSlot(); p.OpenOriginalCampaign();
        if (button) p.Tap(-8.49f, 4.6f); else p.Key();
        Engine.Frames(120);
        Assert.True(MenuShown());
    }

    [Fact]
    public void FinishedLevelShowsItsHatTimeOpensTheNextAndComesBackAfterARestart()
    {
        using var p = new Play();
        p.ChooseSlot(); OpenCampaign(p, 0, 2.5f);
        Assert.True(Covered(95));
        p.StartLevel(94); Win(p);
        Assert.NotNull(Hat(94));
        Assert.Contains(Play.Drawn("LevelTimeBeh.digitBase"), r => Near(r.transform.position, new Vector3(0, -0.65f, 0)) < 0.5f);
        Assert.False(Covered(95));
        string hat = Hat(94);

        p.Start();
        Assert.Contains(Play.Drawn("GameBeh.digitBase"), r => r.transform.position.x < -1.5f && r.transform.position.y == -2.5f
            && r.sprite.name != "digitSprites[0]" && r.sprite.name != "digitSprites[12]");
        p.ChooseSlot(); OpenCampaign(p, 0, 2.5f);
        Assert.Equal(hat, Hat(94));
        Assert.False(Covered(95));
        Assert.True(Covered(96));
    }

    [Theory]
    [InlineData(30, "hat3")]
    [InlineData(50, "hat2")]
    [InlineData(100, "hat1")]
    [InlineData(200, null)]
    [InlineData(1, null)]
    public void SavedTimeGivesTheLevelItsHatAndOpensTheNextOnlyWithAMedal(int time, string hat)
    {
        using var p = new Play();
        Saved(Tutorial, 0, time);
        p.Start(); p.ChooseSlot(); OpenCampaign(p, 0, 2.5f);
        Assert.Equal(hat, Hat(94));
        Assert.Equal(hat == null, Covered(95));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FinalScoreShowsTimePercentAndAHatOnlyOnceTheFinalLevelIsDone(bool finalDone)
    {
        using var p = new Play();
        for (int i = 0; i < 14; i++) Saved(Tutorial, i, 10);
        if (finalDone) Saved(Tutorial, 14, 10);
        p.Start(); p.ChooseSlot(); OpenCampaign(p, 0, 2.5f);
        var digits = Play.Drawn("FinalScoreBeh.digitBase");
        Assert.Contains(digits, r => r.sprite.name == "digitSprites[13]");
        Assert.Contains(digits, r => r.sprite.name == "digitSprites[12]");
        Assert.Equal(finalDone, Play.Drawn("HatBeh.hat3Base").Any(r => Near(r.transform.position, Play.Drawn("FinalScoreBeh.backBase")[0].transform.position) < 1.5f));
    }

    [Fact]
    public void FreeLevelsAreAllOpenAndAnyOneStarts()
    {
        using var p = new Play();
        p.ChooseSlot(); p.OpenFreeLevels();
        Assert.Equal(9, Engine.Find<MapLevelBeh>().Count);
        Assert.Empty(Play.Drawn("MapLevelBeh.closedMapLevelBase"));
        p.StartLevel(75);
        Assert.Equal(TableState.Playing, Play.Table.GetState());
    }

    [Fact]
    public void WinterLevelAddsItsProgressToTheWinterMapAndKeepsItAfterARestart()
    {
        using var p = new Play();
        p.ChooseSlot(); OpenCampaign(p, 3, 0);
        Assert.DoesNotContain(Play.Drawn("CampMapBeh.tileBase"), r => r.sprite.name.StartsWith("snow"));
        p.StartLevel(76); Win(p);
        int snow = Play.Drawn("CampMapBeh.tileBase").Count(r => r.sprite.name.StartsWith("snow"));
        Assert.True(snow > 0);

        p.Start(); p.ChooseSlot(); OpenCampaign(p, 3, 0);
        Assert.Equal(snow, Play.Drawn("CampMapBeh.tileBase").Count(r => r.sprite.name.StartsWith("snow")));
        Assert.NotNull(Hat(76));
        Assert.NotEqual(0, GameConfig.gameSaver.LoadLevel(Winter, 1000));
    }
}
