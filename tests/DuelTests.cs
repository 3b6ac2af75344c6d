// Duel on one device (Multiplayer): both players tap their own area in the same frames; the winner's
// point reaches the map's duel score.
using System.Linq;
using UnityEngine;
using Xunit;

public class DuelTests
{
    /// <summary>The map's duel score as drawn: player 0's digit, the separator, player 1's digit.</summary>
    static string Score() => string.Join(" ", Play.Drawn("LevelTimeBeh.digitBase").OrderBy(r => r.transform.position.x).Select(r => r.sprite.name));

    /// <summary>
    /// Plays the duel level at (0, 1): the winner (player 0 blue, 1 red, -1 nobody) fills holes while the
    /// other player, in the same frames, taps one of its own tiles on and off; then waits for the map.
    /// </summary>
    static void PlayDuel(Play play, int winner)
    {
        play.Tap(0, 1);
        Play.WaitFor(() => Play.Table.GetState() == TableState.Playing, 3000);
        while (Play.Table.GetState() == TableState.Playing)
        {
            var tiles = Play.Tiles(inChains: true);
            var own = tiles.Where(t => t.GetPlayerIndex() == winner).ToList();
            var shape = own.FirstOrDefault(s => !s.isHole && own.Any(h => h.isHole && Play.Types(h).SequenceEqual(Play.Types(s))));
            TileBeh other = tiles.FirstOrDefault(t => t.GetPlayerIndex() == 1 - winner);
            if (shape == null || other == null) { Engine.Frames(10); continue; }
            TileBeh hole = own.First(h => h.isHole && Play.Types(h).SequenceEqual(Play.Types(shape)));
            play.Tap(other.transform.position, shape.transform.position);
            play.Tap(other.transform.position, hole.transform.position);
        }
        Play.WaitFor(() => Engine.Find<MapBeh>()[0].GetState() == MapState.Active, 3000);
    }

    [Theory]
    [InlineData(0, "digitSprites[1] digitSprites[10] digitSprites[0]")]
    [InlineData(1, "digitSprites[0] digitSprites[10] digitSprites[1]")]
    [InlineData(-1, "digitSprites[0] digitSprites[10] digitSprites[0]")]
    public void DuelWinnerScoresOnMap(int winner, string score)
    {
        using Play play = new Play();
        play.ChooseSlot(); play.OpenDuels();
        PlayDuel(play, winner);
        Assert.Equal(score, Score());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EscapeLeavesDuelUnscored_LeavingMapResetsScore()
    {
        using Play play = new Play();
        play.ChooseSlot(); play.OpenDuels();
        PlayDuel(play, 0);
        play.Tap(0, 1);
        Play.WaitFor(() => Play.Table.GetState() == TableState.Playing, 3000);
        play.Key();
        Assert.True(Play.WaitFor(() => Engine.Find<MapBeh>()[0].GetState() == MapState.Active, 600));
        Assert.Equal("digitSprites[1] digitSprites[10] digitSprites[0]", Score());
        play.Key(); Play.WaitFor(() => Play.Drawn("GameBeh.buttonBase").Count > 0, 600);
        play.OpenDuels();
        Assert.Equal("digitSprites[0] digitSprites[10] digitSprites[0]", Score());
    }
}
