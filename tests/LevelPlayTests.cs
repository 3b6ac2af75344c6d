// A level of each rule set played through the scene that the host builds, as a player taps its tiles.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelPlayTests
{
    /// <summary>Plays the level to its end and gives the table states it passed through.</summary>
    static List<TableState> PlayThrough(Play play)
    {
        List<TableState> seen = new List<TableState> { Play.Table.GetState() };
        play.PlayToEnd(400);
        Play.WaitFor(() =>
        {
            if (seen.Last() != Play.Table.GetState()) seen.Add(Play.Table.GetState());
            return Play.Table.GetState() == TableState.NotActive;
        }, 3000);
        return seen;
    }

    /// <summary>The tiles that the area's gauge shows: its fluid's length over its glass's, times the tiles it holds.</summary>
    static float Gauge()
    {
        float Length(string sprite) => Play.Drawn("ProgressGaugeBeh.gaugeBaseObject").Single(r => r.sprite.name == sprite).transform.localScale.y;
        return Length("ProgressGaugeBeh.fluidSprite") / Length("ProgressGaugeBeh.glassSprite")
            * Engine.Find<TileBeh>()[0].brdAreaScheme.GetGaugeScheme().tilesToComplete;
    }

    [Fact]
    public void GeometryShapesFillHolesNewTilesMoveInAndTheFullGaugeWinsGold()
    {
        using Play play = new Play();
        play.ChooseSlot();
        play.OpenCampaign(Play.OriginalSign);
        play.StartLevel(1);
        int tiles = Play.Tiles().Count;

        var match = Play.FullMatch().Value;
        play.TapTile(match.shape);
        play.TapTile(match.hole);
        Assert.Equal(TileState.Removing, match.shape.state);
        Assert.Equal(TileState.PartsFlyBeforeRemove, match.hole.state);
        Assert.True(Play.WaitFor(() => Mathf.Abs(Gauge() - 2f) < 0.001f, 60)); // one for each tile, the hole's once its parts land
        Play.WaitFor(() => Play.Tiles().Count == tiles, 300);
        Assert.Equal(tiles, Play.Tiles().Count);

        Assert.Equal(new[] { TableState.Playing, TableState.Finishing, TableState.NotActive }, PlayThrough(play));
        Assert.Equal(LevelResult.Completed, Play.Table.GetLevelResult());
        Assert.Contains(Engine.Find<HatBeh>(), h => h.GetHatType() == LevelCompleteStatus.Gold);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GeometryPartsCutOutOfHolesInANonStrictAreaAndWin()
    {
        using Play play = new Play();
        play.ChooseSlot();
        play.Scene.Game.DebugButtonOpenAllLevels();
        play.OpenCampaign(Play.OriginalSign);
        play.StartLevel(29);

        var cut = Play.PartialMatch().Value;
        List<int> left = Play.Types(cut.hole).Except(Play.Types(cut.shape)).ToList();
        play.TapTile(cut.shape);
        play.TapTile(cut.hole);
        Assert.Equal(left, Play.Types(cut.hole));
        Assert.Equal(TileState.Active, cut.hole.state);
        Assert.Equal(TileState.Removing, cut.shape.state);
        Assert.Equal(0f, Gauge());

        Assert.Equal(new[] { TableState.Playing, TableState.Finishing, TableState.NotActive }, PlayThrough(play));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Numbers (39: parts merge by sum, a number fills its hole; a gauge), sudoku (50: a puzzle
    /// area, complete when empty), squares (55: non-conflicting parts merge, a full set completes; a gauge).</summary>
    [Theory]
    [InlineData(39)]
    [InlineData(50)]
    [InlineData(55)]
    public void MergingRuleSetsPlayToAWin(int level)
    {
        using Play play = new Play();
        play.ChooseSlot();
        play.Scene.Game.DebugButtonOpenAllLevels();
        play.OpenCampaign(Play.OriginalSign);
        play.StartLevel(level);
        Assert.Equal(TableState.Playing, Play.Table.GetState());
        Assert.False(Engine.Find<BoardAreaBeh>().Single().IsComplete());

        Assert.Equal(new[] { TableState.Playing, TableState.Finishing, TableState.NotActive }, PlayThrough(play));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheTimerHatDropsToSilverAndBronzeAtTheLevelsTimesAndTimeOutLoses()
    {
        using Play play = new Play();
        play.ChooseSlot();
        play.OpenCampaign(Play.OriginalSign);
        play.StartLevel(1); // Gold up to 45 s, Silver to 55 s, Bronze to 100 s.
        LevelCompleteStatus Hat() => Engine.Find<HatBeh>().Last().GetHatType();

        Assert.Equal(LevelCompleteStatus.Gold, Hat());
        Engine.Frames(44 * 60);
        Assert.Equal(LevelCompleteStatus.Gold, Hat());
        Engine.Frames(2 * 60);
        Assert.Equal(LevelCompleteStatus.Silver, Hat());
        Engine.Frames(10 * 60);
        Assert.Equal(LevelCompleteStatus.Bronze, Hat());
        Assert.True(Play.WaitFor(() => Play.Table.GetState() == TableState.Failing, 50 * 60));
        Assert.True(Play.WaitFor(() => Play.Table.GetState() == TableState.NotActive, 600));
        Assert.Equal(LevelResult.Failed, Play.Table.GetLevelResult());
        Assert.NotNull(Play.MapLevel(1));
    }

    [Fact]
    public void AFailedAreaLosesTheLevel()
    {
        using Play play = new Play();
        play.ChooseSlot();
        play.OpenFreeLevels();
        play.StartLevel(66); // a spring area whose tiles push in until they overflow

        Assert.True(Play.WaitFor(() => Play.Table.GetState() != TableState.Playing, 600 * 60));
        Assert.True(Engine.Find<BoardAreaBeh>().Single().IsFailed());
        Assert.Equal(TableState.Failing, Play.Table.GetState());
        Assert.True(Play.WaitFor(() => Play.Table.GetState() == TableState.NotActive, 600));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheExitButtonOrEscapeLeavesTheLevelForTheMap(bool escape)
    {
        using Play play = new Play();
        play.ChooseSlot();
        play.OpenFreeLevels();
        play.StartLevel(69);

        if (escape) play.Key(); else play.Tap(-8.49f, 4.6f);
        Play.WaitFor(() => Play.Table.GetState() == TableState.NotActive, 300);
        Assert.Empty(Engine.Find<TileBeh>());
        Assert.True(Play.WaitFor(() => Play.MapLevel(69) != null, 300));
    }
}
