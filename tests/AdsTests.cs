// Ads through the ads SDK stand-in: the banner at start, the interstitial every 5 started levels or
// 15 minutes, shown once as the map closes, then the level starts.
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdsTests
{
    /// <summary>Starts the first duel level from its map and leaves it with Escape, back to the map.</summary>
    static void StartAndLeave(Play play, int shownBefore, bool adExpected)
    {
        play.StartLevel(66);
        Assert.Equal(TableState.Playing, Play.Table.GetState());
        Assert.Equal(shownBefore + (adExpected ? 1 : 0), InterstitialAd.Shown);
        play.Key();
        Play.WaitFor(() => Engine.Find<MapBeh>()[0].GetState() == MapState.Active, 600);
    }

    [Theory]
    [InlineData(0, 5)]          // the 5th started level
    [InlineData(15 * 3600, 1)]  // 15 minutes of play at 60 frames a second, then one level
    public void InterstitialShownOnceThenLevelStarts(int framesOnMap, int startsToAd)
    {
        int requested = BannerView.Requested;
        using Play play = new Play();
        Assert.Equal(requested + 1, BannerView.Requested);
        play.ChooseSlot(); play.OpenDuels();
        Engine.Frames(framesOnMap);
        int shown = InterstitialAd.Shown;
        for (int i = 1; i < startsToAd; i++) StartAndLeave(play, shown, false);
        StartAndLeave(play, shown, true);
        // The counters start again: four more levels show no ad.
        for (int i = 0; i < 4; i++) StartAndLeave(play, shown + 1, false);
        Assert.Empty(Engine.Errors);
    }
}
