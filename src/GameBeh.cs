/*
 * Drives the title-screen navigation: a save-slot button loads that slot's levels and builds the
 * main menu, and the menu leads to settings, campaign choice or the level map. The `state` field
 * records which screen is active, and every entry handler sets it. Menu buttons report clicks
 * through `PressButton`, which handles sound toggles at once but only records navigation clicks in
 * `buttonIsPressed` and `pressedButtonType`. Spawned buttons, digits and campaign signs are kept
 * in lists so each screen change can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameBeh : MonoBehaviour {
    /// <summary>
    /// Index of the main campaign in `campaigns`; it also becomes the current campaign after
    /// `ChangeGameButton`.
    /// </summary>
    private static int originalCampaign = 0;
    private static float verShiftForAd;

    public GameObject soundMng, backImage, borderBase, genMeterBase, buttonBase;
    public Sprite[] tileBackBases, tileEmptyBases, tileBorderBases, spritePartsBases;
    public Sprite[] tileTables;
    public Sprite[] simpleTileSprites, simpleBorderSprites, notesTileSprites, notesBorderSprites,
        youngTileSprites, youngBorderSprites, artTileSprites, artBorderSprites, orangeTileSprites;
    public Sprite[] digitsTileSprites, sudokuTileSprites, nuevoTileSprites, finalTileSprites, finalBorderSprites;
    public Sprite[] snowflakesTileSprites, giftsTileSprites, cookiesTileSprites, cookDecTileSprites;
    public GameObject digitBase; public Sprite[] digitSprites;
    public GameObject map, table, cnvSaves, cnvMenu, cnvSettings, cnvCredits;
    public GameObject slotButton0, slotButton1, slotButton2;
    public GameObject fadeScreenBase; public GameObject campSignBase; public Sprite[] campSignSprites;
    public GameObject campDifBase; public Sprite[] campDifSprites;
    public GameObject adMng;
    private List<GameRules> rules = new List<GameRules>();
    private List<Campaign> campaigns = new List<Campaign>();
    private List<Palette> palettes = new List<Palette>();
    private float defChainSpeed = 4f;
    /// <summary>
    /// Starts as `Starting`; each screen handler below overwrites it with the screen it opens.
    /// </summary>
    private GameObject genMeter; private GameState state = GameState.Starting;
    private int fullAreaPool = -1;
    /// <summary>
    /// Set together by `PressButton` for navigation buttons; sound and music buttons never set
    /// them.
    /// </summary>
    private bool buttonIsPressed; private ButtonType pressedButtonType;
    /// <summary>
    /// Every sign and difficulty badge created in `StartCampaignButton` is added here so it can be
    /// destroyed when leaving the campaign screen.
    /// </summary>
    private List<GameObject> campSigns = new List<GameObject>();
    private List<GameObject> buttons = new List<GameObject>();
    private List<GameObject> digits = new List<GameObject>();
    private int screenWidth, screenHeight;
    private GameObject fadeScreen;
    private int gameSetupStep;

    /// <summary>
    /// Destroys the scene objects, then empties the lists so stale references are neither destroyed
    /// twice nor kept growing across screens.
    /// </summary>
    private void ClearButtons() {
        foreach (GameObject button in buttons) Destroy(button); buttons.Clear();
        foreach (GameObject digit in digits) Destroy(digit); digits.Clear();
    }
    /// <summary>
    /// Sound and music toggles act immediately and leave the pressed flag alone. Navigation types
    /// only store the press. Any type not listed falls through with no effect.
    /// </summary>
    private void PressButton(ButtonType bType) {
        switch (bType) {
            case ButtonType.Campaign: case ButtonType.Levels: case ButtonType.Settings: 
            case ButtonType.BackFromMenu: case ButtonType.BackFromSettings: case ButtonType.Multiplayer:
            case ButtonType.Slot1: case ButtonType.Slot2: case ButtonType.Slot3:
                buttonIsPressed = true; pressedButtonType = bType; break;
            case ButtonType.Music: soundMng.GetComponent<SoundMngrBeh>().SwitchMusic(); break;
            case ButtonType.Sounds: soundMng.GetComponent<SoundMngrBeh>().SwitchSounds(); break;
        }
    }

    /// <summary>
    /// Lays out three campaign signs, each with a difficulty badge 2.1 units to its right. For
    /// example, the sign at x = -3 gets its badge at -0.9, and the sign at x = 3 gets its badge at
    /// 5.1. Badge sprite indices are 2 for the main campaign, 1 for winter and 0 for the tutorial.
    /// </summary>
    public void StartCampaignButton() {
        state = GameState.Campaigns;
        cnvSaves.SetActive(false); cnvCredits.SetActive(false); campSigns.Clear();
        GameObject campSign = Instantiate(campSignBase); campSign.GetComponent<SpriteRenderer>().sprite = campSignSprites[0];
        // The sign receives its campaign and `PressCampSign` as its click callback, which switches
        // to that campaign's map.
        campSign.GetComponent<CampSignBeh>().Create(new Vector3(-3f, 0f), campaigns[originalCampaign], PressCampSign); campSigns.Add(campSign);
        campSign = Instantiate(campDifBase); campSign.GetComponent<SpriteRenderer>().sprite = campDifSprites[2]; campSign.transform.position = new Vector3(-0.9f, 0f); campSigns.Add(campSign);
        campSign = Instantiate(campSignBase); campSign.GetComponent<SpriteRenderer>().sprite = campSignSprites[1];
        campSign.GetComponent<CampSignBeh>().Create(new Vector3(3f, 0f), campaigns[winterCampaign], PressCampSign); campSigns.Add(campSign);
        campSign = Instantiate(campDifBase); campSign.GetComponent<SpriteRenderer>().sprite = campDifSprites[1]; campSign.transform.position = new Vector3(5.1f, 0f); campSigns.Add(campSign);
        campSign = Instantiate(campSignBase); campSign.GetComponent<SpriteRenderer>().sprite = campSignSprites[2];
        campSign.GetComponent<CampSignBeh>().Create(new Vector3(0f, 2.5f), campaigns[tutorialCampaign], PressCampSign); campSigns.Add(campSign);
        campSign = Instantiate(campDifBase); campSign.GetComponent<SpriteRenderer>().sprite = campDifSprites[0]; campSign.transform.position = new Vector3(2.1f, 2.5f); campSigns.Add(campSign);
        // The back button uses the `BackFromSettings` type and goes through `PressButton` like the
        // other menu buttons.
        GameObject button = Instantiate(buttonBase); button.GetComponent<ButtonBeh>().Create(ButtonType.BackFromSettings, new Vector3(0f, -2.5f), PressButton); buttons.Add(button);
    }
    /// <summary>
    /// Clears the chosen level and the blue-combo unlock, then resets the map before giving it the
    /// single-levels campaign and calling `Setup` with no arguments.
    /// </summary>
    public void StartLevelsButton() {
        GameConfig.level = null; GameConfig.GameCampaign = singleLevelsCampaign; GameConfig.blueComboUnlocked = false;
        state = GameState.Map; map.GetComponent<MapBeh>().Reset();
        map.GetComponent<MapBeh>().SetCampaign(campaigns[singleLevelsCampaign]);
        map.GetComponent<MapBeh>().Setup(null, null, null); cnvSaves.SetActive(false);
    }
    public void StartMultiplayerButton() {
        GameConfig.level = null; GameConfig.GameCampaign = multiplayerCampaign; GameConfig.blueComboUnlocked = false;
        state = GameState.Map; map.GetComponent<MapBeh>().Reset();
        map.GetComponent<MapBeh>().SetCampaign(campaigns[multiplayerCampaign]);
        map.GetComponent<MapBeh>().Setup(null, null, null); cnvSaves.SetActive(false);
    }
    /// <summary>
    /// Resets progress in every campaign first, then reopens only the first level of the three
    /// story campaigns and all levels of the single and multiplayer campaigns. Reversing the order
    /// would let the reset close the levels just opened.
    /// </summary>
    public void ChangeGameButton() {
        foreach (Campaign campaign in campaigns) campaign.ResetLevels(); 
        campaigns[originalCampaign].GetLevel(0).Open(); campaigns[winterCampaign].GetLevel(0).Open();
        campaigns[tutorialCampaign].GetLevel(0).Open(); campaigns[singleLevelsCampaign].OpenLevels();
        campaigns[multiplayerCampaign].OpenLevels(); GameConfig.GameCampaign = originalCampaign; GameConfig.level = null;
        map.GetComponent<MapBeh>().Reset(); InitSlotsMenu(); backImage.GetComponent<BackImageBeh>().SetImage(BackImageType.Title, null);
        this.state = GameState.SaveSlots;
    }
    public void ExitGameButton() {
        // Plays the click before calling `Application.Quit`, which Unity ignores when running
        // inside the editor.
        this.soundMng.GetComponent<SoundMngrBeh>().PlayButtonClick(); Application.Quit();
    }
    public void SettingsButton() {
        // Appends the sound, music and back buttons to `buttons` so `ExitSettingsButton` can
        // remove them.
        state = GameState.Settings; GameObject button;
        button = Instantiate(buttonBase); button.GetComponent<ButtonBeh>().Create(ButtonType.Sounds, new Vector3(-2.5f, -1f), PressButton); buttons.Add(button);
        button = Instantiate(buttonBase); button.GetComponent<ButtonBeh>().Create(ButtonType.Music, new Vector3(2.5f, -1f), PressButton); buttons.Add(button);
        button = Instantiate(buttonBase); button.GetComponent<ButtonBeh>().Create(ButtonType.BackFromSettings, new Vector3(0f, -3.5f), PressButton); buttons.Add(button);
        cnvSaves.SetActive(false);
    }
    public void ExitSettingsButton() {
        // Clears first because `SwitchToMenuState` adds its own five buttons; without this, the
        // settings buttons would stay on screen beside them.
        ClearButtons(); SwitchToMenuState();
    }
    /// <summary>
    /// Destroys any campaign signs, then builds two rows of buttons: three at y = -1 spaced 2.5
    /// apart, and two at y = -3.5. It also re-enables the credits canvas that the campaign screens
    /// hide.
    /// </summary>
    private void SwitchToMenuState() {
        foreach (GameObject campSign in campSigns) Destroy(campSign); campSigns.Clear();
        backImage.GetComponent<BackImageBeh>().SetImage(BackImageType.Title, null); state = GameState.Menu;
        GameObject button;
        button = Instantiate(buttonBase); button.GetComponent<ButtonBeh>().Create(ButtonType.Campaign, new Vector3(-2.5f, -1f), PressButton); buttons.Add(button);
        button = Instantiate(buttonBase); button.GetComponent<ButtonBeh>().Create(ButtonType.Levels, new Vector3(0f, -1f), PressButton); buttons.Add(button);
        button = Instantiate(buttonBase); button.GetComponent<ButtonBeh>().Create(ButtonType.Multiplayer, new Vector3(2.5f, -1f), PressButton); buttons.Add(button);
        button = Instantiate(buttonBase); button.GetComponent<ButtonBeh>().Create(ButtonType.Settings, new Vector3(-1.5f, -3.5f), PressButton); buttons.Add(button);
        button = Instantiate(buttonBase); button.GetComponent<ButtonBeh>().Create(ButtonType.BackFromMenu, new Vector3(1.5f, -3.5f), PressButton); buttons.Add(button);
        cnvSaves.SetActive(false); cnvCredits.SetActive(true);
    }
    /// <summary>
    /// `campId` indexes `campaigns` and becomes `GameConfig.GameCampaign`. Every menu button, sign
    /// and canvas is removed before the map is reset and set up for that campaign.
    /// </summary>
    private void PressCampSign(int campId) {
        soundMng.GetComponent<SoundMngrBeh>().PlayButtonClick();
        ClearButtons(); foreach (GameObject campSign in campSigns) Destroy(campSign); campSigns.Clear();
        cnvMenu.SetActive(false); cnvSaves.SetActive(false); cnvSettings.SetActive(false); cnvCredits.SetActive(false);
        GameConfig.level = null; GameConfig.GameCampaign = campId; GameConfig.blueComboUnlocked = false;
        state = GameState.Map; map.GetComponent<MapBeh>().Reset(); 
        map.GetComponent<MapBeh>().SetCampaign(campaigns[campId]);
        map.GetComponent<MapBeh>().Setup(null, null, null);
    }

    /// <summary>
    /// The three slot handlers differ only in the slot number, which is stored in
    /// `GameConfig.GameSaveSlot` before `LoadLevels` runs.
    /// </summary>
    public void SaveSlot0Button() {
        soundMng.GetComponent<SoundMngrBeh>().PlayButtonClick(); GameConfig.GameSaveSlot = 0; LoadLevels(); 
        cnvSaves.SetActive(false); SwitchToMenuState();
    }
    public void SaveSlot1Button() {
        soundMng.GetComponent<SoundMngrBeh>().PlayButtonClick(); GameConfig.GameSaveSlot = 1; LoadLevels();
        cnvSaves.SetActive(false); SwitchToMenuState();
    }
    public void SaveSlot2Button() {
        soundMng.GetComponent<SoundMngrBeh>().PlayButtonClick(); GameConfig.GameSaveSlot = 2; LoadLevels();
        cnvSaves.SetActive(false); SwitchToMenuState();
    }
}
