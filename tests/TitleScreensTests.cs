// The title screens as a player meets them, through the scene that the host builds: the save slots,
// the main menu, settings, the campaign signs, back and quit, and the debug handlers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleScreensTests
{
    // Where the game puts its buttons (GameBeh.InitSlotsMenu, SwitchToMenuState, SettingsButton,
    // StartCampaignButton) and which btnSprites entry each draws (ButtonBeh.Create).
    static readonly Vector2 Slot1 = new Vector2(-3f, -1f), Slot2 = new Vector2(0f, -1f), Slot3 = new Vector2(3f, -1f);
    static readonly Vector2 CampaignButton = new Vector2(-2.5f, -1f), SettingsButton = new Vector2(-1.5f, -3.5f),
        MenuBack = new Vector2(1.5f, -3.5f);
    static readonly Vector2 SoundsToggle = new Vector2(-2.5f, -1f), MusicToggle = new Vector2(2.5f, -1f),
        SettingsBack = new Vector2(0f, -3.5f);
    static readonly Vector2 SignsBack = new Vector2(0f, -2.5f);
    static readonly string[] SlotButtons = { "btnSprites[9]", "btnSprites[10]", "btnSprites[11]" };
    static readonly string[] MenuButtons = { "btnSprites[0]", "btnSprites[1]", "btnSprites[8]", "btnSprites[2]", "btnSprites[3]" };

    /// <summary>The sprites of the drawn title buttons, each with its place.</summary>
    static List<(string sprite, Vector2 at)> Buttons() =>
        Play.Drawn("GameBeh.buttonBase").Select(r => (r.sprite.name, (Vector2)r.transform.position)).ToList();

    static List<string> ButtonSprites() => Buttons().Select(b => b.sprite).ToList();

    static string Text(GameObject button) => button.GetComponentInChildren<Text>().text;

    static void WaitForFades() => Engine.Frames(70);

    [Fact]
    public void SetupEndsOnTheSaveSlotsWithEachSlotsTutorialOriginalAndWinterPercentages()
    {
        using Play play = new Play();
        // The middle slot's save holds the first original level and the first tutorial level
        // beaten in gold time, and one step of the winter map's first group (save index 1000);
        // the other slots are empty.
        GameConfig.GameSaveSlot = 1;
        GameConfig.gameSaver.SaveLevel(0, 0, 40);
        GameConfig.gameSaver.SaveLevel(4, 0, 35);
        GameConfig.gameSaver.SaveLevel(2, 1000, 1);
        play.Start();
        WaitForFades();

        Assert.Equal(new[] { (SlotButtons[0], Slot1), (SlotButtons[1], Slot2), (SlotButtons[2], Slot3) }, Buttons());
        Assert.Equal(new[] { "lblSprites[7]", "lblSprites[8]", "lblSprites[9]" },
            Play.Drawn("ButtonBeh.labelBase").Select(r => r.sprite.name));
        foreach (float x in new[] { -3f, 3f })
            foreach (float y in new[] { -2.5f, -3f, -3.5f })
                Assert.Equal("0%", Play.Row("GameBeh.digitBase", x, y));
        // One gold level of 15 in the tutorial, of 65 in the original; one of the winter map's 70 steps.
        Assert.Equal("6.6%", Play.Row("GameBeh.digitBase", 0f, -2.5f));
        Assert.Equal("1.5%", Play.Row("GameBeh.digitBase", 0f, -3f));
        Assert.Equal("1.4%", Play.Row("GameBeh.digitBase", 0f, -3.5f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TappingASlotLoadsThatSlotAndShowsTheMainMenu()
    {
        using Play play = new Play();
        GameConfig.GameSaveSlot = 1;
        GameConfig.gameSaver.SaveLevel(0, 0, 40);
        play.Start();

        play.Tap(Slot2);

        Assert.Equal(1, GameConfig.GameSaveSlot);
        Assert.Equal(MenuButtons, ButtonSprites());
        Assert.Empty(Play.Drawn("GameBeh.digitBase"));
        // The slot's progress is loaded: its campaign sign shows the beaten level.
        play.Tap(CampaignButton);
        Assert.Equal("1.5%", Play.Row("CampSignBeh.digitBase", Play.OriginalSign.x, Play.OriginalSign.y - 0.7f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackOnTheMenuReturnsToTheSlotsAndEscapeOnTheSlotsQuits()
    {
        using Play play = new Play();
        play.Tap(Slot1);
        play.Tap(MenuBack);
        Assert.Equal(SlotButtons, ButtonSprites());
        Assert.Equal(9 * 2, Play.Drawn("GameBeh.digitBase").Count);

        play.Tap(Slot2);
        play.Key();
        Assert.Equal(SlotButtons, ButtonSprites());
        Assert.False(Engine.QuitRequested);

        play.Key();
        Assert.True(Engine.QuitRequested);

        play.Start();
        Assert.False(Engine.QuitRequested);
        play.Scene.Game.ExitGameButton();
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SettingsTogglesFlipSpriteTextMusicAndPrefsAndComeBackAtTheNextStart()
    {
        using Play play = new Play();
        SoundMngrBeh sound = play.Scene.Sound;
        play.Tap(Slot1);
        play.Tap(SettingsButton);
        Assert.Equal(new[] { ("btnSprites[4]", SoundsToggle), ("btnSprites[6]", MusicToggle), ("btnSprites[3]", SettingsBack) }, Buttons());
        Assert.True(sound.srcMusic.isPlaying);

        play.Tap(MusicToggle);
        play.Tap(SoundsToggle);
        Assert.Equal(new[] { "btnSprites[5]", "btnSprites[7]", "btnSprites[3]" }, ButtonSprites());
        Assert.Equal("MUSIC: OFF", Text(sound.btnMusic));
        Assert.Equal("SOUNDS: OFF", Text(sound.btnSounds));
        Assert.False(sound.srcMusic.isPlaying);
        play.Key();
        Assert.Equal(MenuButtons, ButtonSprites());

        // A new start reads both back from PlayerPrefs: no menu music, both toggles off.
        play.Start();
        sound = play.Scene.Sound;
        Assert.False(sound.srcMusic.isPlaying);
        Assert.Equal("MUSIC: OFF", Text(sound.btnMusic));
        Assert.Equal("SOUNDS: OFF", Text(sound.btnSounds));
        play.Tap(Slot1);
        play.Tap(SettingsButton);
        Assert.Equal(new[] { "btnSprites[5]", "btnSprites[7]", "btnSprites[3]" }, ButtonSprites());

        play.Tap(MusicToggle);
        Assert.Equal("MUSIC: ON", Text(sound.btnMusic));
        Assert.Equal(sound.musMenu, sound.srcMusic.clip);
        Assert.True(sound.srcMusic.isPlaying);
        play.Tap(SettingsBack);
        Assert.Equal(MenuButtons, ButtonSprites());
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("music", -1), PlayerPrefs.GetInt("sounds", -1)));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ExitSettingsButtonLeavesOnlyTheMenuButtons()
    {
        using Play play = new Play();
        play.Tap(Slot1);
        play.Tap(SettingsButton);
        play.Scene.Game.ExitSettingsButton();
        Engine.Frames(1);
        Assert.Equal(MenuButtons, ButtonSprites());
    }

    [Fact]
    public void CampaignShowsTheThreeSignsAndEachSignOpensItsMap()
    {
        using Play play = new Play();
        play.Tap(Slot1);
        play.Tap(CampaignButton);
        Assert.Equal(new[] { "campSignSprites[0]", "campSignSprites[1]", "campSignSprites[2]" },
            Play.Drawn("GameBeh.campSignBase").Select(r => r.sprite.name));
        Assert.Equal(new[] { ("campDifSprites[2]", new Vector2(-0.9f, 0f)), ("campDifSprites[1]", new Vector2(5.1f, 0f)), ("campDifSprites[0]", new Vector2(2.1f, 2.5f)) },
            Play.Drawn("GameBeh.campDifBase").Select(r => (r.sprite.name, (Vector2)r.transform.position)));
        Assert.Equal(new[] { ("btnSprites[3]", SignsBack) }, Buttons());

        play.Key();
        Assert.Equal(MenuButtons, ButtonSprites());
        Assert.Empty(Play.Drawn("GameBeh.campSignBase"));
        Assert.Empty(Play.Drawn("GameBeh.campDifBase"));
        Assert.Empty(Play.Drawn("CampSignBeh.digitBase"));

        play.Tap(CampaignButton);
        play.Tap(SignsBack);
        Assert.Equal(MenuButtons, ButtonSprites());
        Assert.Empty(Play.Drawn("GameBeh.campSignBase"));

        // Original (id 0, 65 levels), winter (id 2, 13), tutorial (id 4, 15): each sign opens
        // its map in place of the signs, and Escape on the map comes back to the menu.
        foreach ((Vector2 sign, int id, int levels) in new[] { (Play.OriginalSign, 0, 65), (Play.WinterSign, 2, 13), (Play.TutorialSign, 4, 15) })
        {
            play.OpenCampaign(sign);
            Assert.Equal(id, GameConfig.GameCampaign);
            Assert.Equal(levels, Play.Drawn("MapBeh.mapLevelBase").Count);
            Assert.Empty(Play.Drawn("GameBeh.campSignBase"));
            Assert.Empty(Play.Drawn("GameBeh.campDifBase"));
            Assert.Empty(Buttons());
            play.Key();
            WaitForFades();
            Assert.Equal(MenuButtons, ButtonSprites());
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DebugHandlersOpenEveryCampaignLevelAndShowTileCoordinates()
    {
        using Play play = new Play();
        play.Tap(Slot1);
        play.Scene.Game.DebugButtonOpenAllLevels();
        Engine.Frames(1);
        foreach (Vector2 sign in new[] { Play.OriginalSign, Play.WinterSign, Play.TutorialSign })
        {
            play.OpenCampaign(sign);
            Assert.NotEmpty(Play.Drawn("MapBeh.mapLevelBase"));
            Assert.Empty(Play.Drawn("MapLevelBeh.closedMapLevelBase"));
            play.Key();
            WaitForFades();
        }

        // Debug on: the first original level's tiles each show their coordinates.
        play.Scene.Game.DebugButtonSwitchDebug();
        Engine.Frames(1);
        Assert.True(GameConfig.inDebug);
        play.OpenCampaign(Play.OriginalSign);
        play.StartLevel(1);
        int tiles = Engine.Find<TileBeh>().Count;
        Assert.True(tiles > 0);
        Assert.Equal(tiles, Engine.Find<DebugCoordsBeh>().Count);
        Assert.Equal(2 * tiles, Play.Drawn("DebugCoordsBeh.DebugCoordBase").Count);

        // Debug off again: back on the map, the same level shows none.
        play.Key();
        Play.WaitFor(() => Play.MapLevel(1) != null, 300);
        play.Scene.Game.DebugButtonSwitchDebug();
        Engine.Frames(1);
        Assert.False(GameConfig.inDebug);
        play.StartLevel(1);
        Assert.NotEmpty(Engine.Find<TileBeh>());
        Assert.Empty(Engine.Find<DebugCoordsBeh>());
        Assert.Empty(Engine.Errors);
    }
}
