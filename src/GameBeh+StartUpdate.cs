/*
 * Drives the game's startup and its per-frame state handling. Start prepares the screen, the fade
 * screen, the progress meter and ads, then sets a countdown. Each frame while in Starting, Update
 * runs one setup step, and steps 10 down to 1 load colors, tiles, sprite parts and rules into
 * GameConfig. At zero, the setup finishes by building the map and save data. After that, Update
 * routes Escape and button presses, then moves between the map and a level, handling ads, medals
 * and duel scores at each switch.
 */
using UnityEngine;

public partial class GameBeh : MonoBehaviour 
{    
    private static int singleLevelsCampaign = 1;
    private static int winterCampaign = 2;
    private static int multiplayerCampaign = 3;
    private static int tutorialCampaign = 4;

    /// <summary>
    /// Locks the display to landscape-left by enabling only that autorotation target and setting
    /// the orientation directly.
    /// </summary>
    private void ScreenSetup()
    {
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.LandscapeLeft;				
	}  
    
    /// <summary>
    /// Counts setup frames; it also sets the meter's denominator, so progress climbs in tenths.
    /// </summary>
    private static int gameSetupNumberOfSteps = 10;
        
	private void GameSetupUpdate()
	{		
        // One branch runs per frame as the counter falls from 10; steps 9, 8 and 6 do no work and
        // only advance the meter.
        if (gameSetupStep == 10)
            BaseColorsSetup();

        if (gameSetupStep == 7)
            BaseTilesSetup();
        
        if (gameSetupStep == 5) //Tiles Simple
        {
            // The sprite manager is created here, at step 5, because steps 4, 3 and 2 add parts to
            // this same instance, and the countdown makes step 5 run first.
            GameConfig.sprites = new PartSpritesManager(GameConfig.materials);

            for (int i = 0; i < simpleTileSprites.Length; i++)
            {
                // Border arrays may be shorter than tile arrays; with 8 tile sprites and 6
                // borders, tiles 6 and 7 are added with a null border.
                Sprite bs = null;
                if (i < simpleBorderSprites.Length)
                    bs = simpleBorderSprites[i];

                GameConfig.sprites.AddPart(simpleTileSprites[i], bs);
            }

            for (int i = 0; i < notesTileSprites.Length; i++)
            {
                Sprite bs = null;
                if (i < notesBorderSprites.Length)
                    bs = notesBorderSprites[i];

                GameConfig.sprites.AddPart(notesTileSprites[i], bs);
            }
        }

        if (gameSetupStep == 4) //Tiles Young
        {            
            for (int i = 0; i < youngTileSprites.Length; i++)
            {
                Sprite bs = null;
                if (i < youngBorderSprites.Length)
                    bs = youngBorderSprites[i];

                GameConfig.sprites.AddPart(youngTileSprites[i], bs);
            }

            for (int i = 0; i < artTileSprites.Length; i++)
            {
                Sprite bs = null;
                if (i < artBorderSprites.Length)
                    bs = artBorderSprites[i];

                GameConfig.sprites.AddPart(artTileSprites[i], bs);
            }            
        }

        if (gameSetupStep == 3)
        {
            // These sets and the step-2 sets are added with no border at all.
            foreach(Sprite s in spritePartsBases)
                GameConfig.sprites.AddPart(s, null);

            foreach(Sprite s in orangeTileSprites)
                GameConfig.sprites.AddPart(s, null);
            
            foreach(Sprite s in digitsTileSprites)
                GameConfig.sprites.AddPart(s, null);            

            foreach(Sprite s in sudokuTileSprites)
                GameConfig.sprites.AddPart(s, null);            

            foreach(Sprite s in nuevoTileSprites)
                GameConfig.sprites.AddPart(s, null);     

            for (int i = 0; i < finalTileSprites.Length; i++)
            {
                Sprite fs = null;
                if (i < finalBorderSprites.Length)
                    fs = finalBorderSprites[i];

                GameConfig.sprites.AddPart(finalTileSprites[i], fs);
            }   
        }

        if (gameSetupStep == 2)
        {
            for (int i = 0; i < snowflakesTileSprites.Length; i++)
            {
                GameConfig.sprites.AddPart(snowflakesTileSprites[i], null);
            }

            for (int i = 0; i < giftsTileSprites.Length; i++)
            {
                GameConfig.sprites.AddPart(giftsTileSprites[i], null);
            }

            for (int i = 0; i < cookiesTileSprites.Length; i++)
            {
                GameConfig.sprites.AddPart(cookiesTileSprites[i], null);
            }

            for (int i = 0; i < cookDecTileSprites.Length; i++)
            {
                GameConfig.sprites.AddPart(cookDecTileSprites[i], null);
            }
        }

        if (gameSetupStep == 1)
            RulesSetup();

        // Runs once when the counter reaches 0, then the decrement makes it negative; the state
        // change away from Starting is expected to happen inside this block, or it would repeat
        // every frame.
        if (gameSetupStep <= 0)
        {
            // The fade screen was created faded in Start and is only lightened once setup ends, so
            // loading stays hidden.
            fadeScreen.GetComponent<FadeScreenBeh>().StartLightening();

            map.GetComponent<MapBeh>().Create(campaigns[originalCampaign]);

            // With the meter destroyed and nulled, the progress update below is skipped from here
            // on.
            Destroy(genMeter);
            genMeter = null;

            GameConfig.gameSaver = new GameSaver(true);

            ChangeGameButton();

            soundMng.GetComponent<SoundMngrBeh>().PlayMenuMusic(0);
        }

        // The decrement comes after the step's work. After step 10 the counter is 9, and the meter
        // shows 1 - 9/10 = 0.1.
        gameSetupStep--;

        if (genMeter)
            genMeter.GetComponent<GenerateMeterBeh>().SetProgress(1 - (float)gameSetupStep / (float)gameSetupNumberOfSteps);
	}

    void Start()
    {
        ScreenSetup();
        
        cnvSaves.SetActive(false);
        cnvMenu.SetActive(false);
        cnvSettings.SetActive(false);

        GameConfig.soundMng = soundMng;

        // The first Update therefore runs step 10.
        gameSetupStep = gameSetupNumberOfSteps;

		CameraSetup();

        soundMng.GetComponent<SoundMngrBeh>().InitFromSettings();
        backImage.GetComponent<BackImageBeh>().SetImage(BackImageType.Hats, null);

        fadeScreen = Instantiate(fadeScreenBase);
        fadeScreen.GetComponent<FadeScreenBeh>().CreateFaded();

        // The meter starts at 0 and is advanced by GameSetupUpdate each frame.
        genMeter = Instantiate(genMeterBase);
        genMeter.GetComponent<GenerateMeterBeh>().Create(
            HintType.None,
            adMng);
        genMeter.GetComponent<GenerateMeterBeh>().SetProgress(0);

        adMng.GetComponent<AdMngBeh>().Create();
        adMng.GetComponent<AdMngBeh>().StartBanner();
    }    

    void Update() 
    {
        // CameraSetup reruns whenever the current screen size differs from the stored screenWidth
        // and screenHeight.
        if (Screen.width != screenWidth || Screen.height != screenHeight)        
            CameraSetup();         

        // The fade screen object is destroyed once its fade reports Done, and the null makes later
        // frames skip this check.
        if (fadeScreen && fadeScreen.GetComponent<FadeScreenBeh>().GetState() == FadeScreenState.Done)
        {
            Destroy(fadeScreen);
            fadeScreen = null;
        }
            
        // Returning here ignores Escape and buttons until setup has finished.
        if (state == GameState.Starting)
        {
            GameSetupUpdate();

            return;
        }

        // Escape is turned into the same pressed-button flag as an on-screen button, so it is
        // dispatched in this frame's block below. It quits from save slots, leaves the menu
        // through ChangeGameButton, and goes back to the menu from settings or campaigns; other
        // states ignore it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {            
            if (state == GameState.SaveSlots)            
                Application.Quit();
            else if (state == GameState.Menu)
            {
                buttonIsPressed = true;
                pressedButtonType = ButtonType.BackFromMenu;
            }
            else if (state == GameState.Settings || state == GameState.Campaigns)
            {
                buttonIsPressed = true;
                pressedButtonType = ButtonType.BackFromSettings;
            }
        }

        if (buttonIsPressed)
        {
            // The flag is cleared before dispatch, so each press is handled only once.
            buttonIsPressed = false;
            ClearButtons();

            switch (pressedButtonType)
            {
                case ButtonType.Campaign:
                    StartCampaignButton();
                    break;
                case ButtonType.Multiplayer:
                    StartMultiplayerButton();
                    break;
                case ButtonType.Levels:
                    StartLevelsButton();
                    break;                    
                case ButtonType.Settings:
                    SettingsButton();
                    break;
                case ButtonType.BackFromSettings:
                    SwitchToMenuState();
                    break;
                case ButtonType.BackFromMenu:
                    ChangeGameButton();
                    break;
                case ButtonType.Slot1:
                    SaveSlot0Button();
                    break;
                case ButtonType.Slot2:
                    SaveSlot1Button();
                    break;
                case ButtonType.Slot3:
                    SaveSlot2Button();
                    break;                    
            }

            // A button press uses up the frame, and map and level handling wait for the next one.
            return;
        }

        if (state == GameState.Map)
        {
            if (map.GetComponent<MapBeh>().GetState() == MapState.SelectedLevel)
            {
                // The chosen level is stored globally before the map closes. Each started level is
                // counted, and a full-screen ad is prepared once AdMngBeh reports it is due.
                GameConfig.level = map.GetComponent<MapBeh>().GetSelectedLevel();
                soundMng.GetComponent<SoundMngrBeh>().StopMusic();
                map.GetComponent<MapBeh>().Close();

                adMng.GetComponent<AdMngBeh>().IncLevelsStarted();
                if (adMng.GetComponent<AdMngBeh>().IsTimeForFull())
                    adMng.GetComponent<AdMngBeh>().PrepareFullScreen();
            }
            else if (map.GetComponent<MapBeh>().GetState() == MapState.Done)
            {
                // While a full-screen ad is showing, the frame returns so the level does not start
                // underneath it.
                if (adMng.GetComponent<AdMngBeh>().GetFullState() == AdState.Showing)
                    return;

                if (adMng.GetComponent<AdMngBeh>().GetFullState() == AdState.ReadyToShow)
                {
                    // If ShowFull returns true, the level start waits for a later frame. If it
                    // returns false, the level starts at once without the ad.
                    if (adMng.GetComponent<AdMngBeh>().ShowFull())                    
                        return;                                                            
                }
                
                map.GetComponent<MapBeh>().Clear();

                state = GameState.Level;
                table.GetComponent<TableBeh>().StartLevel();
            }
            else if (map.GetComponent<MapBeh>().GetState() == MapState.Exited)
            {
                map.GetComponent<MapBeh>().Clear();

                // Leaving the map resets the current campaign's duel score before returning to the
                // menu.
                campaigns[GameConfig.GameCampaign].ResetDuelScore();

                SwitchToMenuState();
            }
        }
        else if (state == GameState.Level)
        {
            if (table.GetComponent<TableBeh>().GetState() == TableState.Completed)
            {
                // The banner is shown when a level completes, and play is stopped before results
                // are read.
                adMng.GetComponent<AdMngBeh>().ShowBanner();

                table.GetComponent<TableBeh>().StopPlaying();                

                // In multiplayer the hat and time stay null, and those nulls are passed on to the
                // map's Setup.
                GameObject hat = null;
                GameObject time = null;
                if (GameConfig.level.IsMultiplayer())
                {
                    DuelResult duelResult = table.GetComponent<TableBeh>().GetDuelResult(); 
                    // A blue win and a red win go to players 0 and 1; a draw adds no score.
                    if (duelResult == DuelResult.BlueWins)
                        campaigns[GameConfig.GameCampaign].IncPlayerScore(0);
                    if (duelResult == DuelResult.RedWins)
                        campaigns[GameConfig.GameCampaign].IncPlayerScore(1);
                }
                else
                {
                    hat = table.GetComponent<TableBeh>().GetCompleteHat();
                    time = table.GetComponent<TableBeh>().GetCompleteTime();
                    
                    // Medal progress is recorded only when the campaign keeps map progress and the
                    // table produced a hat; a NotCompleted hat records nothing.
                    if (campaigns[GameConfig.GameCampaign].GetMapProgress() != null && hat != null)
                    {
                        LevelCompleteStatus status = hat.GetComponent<HatBeh>().GetHatType();

                        if (status != LevelCompleteStatus.NotCompleted)
                        {
                            // Medal to map state: Gold 3, Silver 2, any other medal 1.
                            int indState = 1;
                            if (status == LevelCompleteStatus.Gold)
                                indState = 3;
                            else if (status == LevelCompleteStatus.Silver)
                                indState = 2;

                            campaigns[GameConfig.GameCampaign].GetMapProgress().LevelComplete(GameConfig.level.index, indState);                        
                        }
                    }
                }
                
                // The game switches back to the map state before the map is set up with the result
                // of the finished level.
                state = GameState.Map;
                map.GetComponent<MapBeh>().Setup(hat, time, GameConfig.level);

                soundMng.GetComponent<SoundMngrBeh>().PlayMenuMusic(5);
            }
        }
    }        
}
