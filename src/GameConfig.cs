/*
 * Holds global settings and shared runtime objects as static fields that other classes read and
 * write directly. It also converts a fraction into a list of digit sprite indices for on-screen
 * percent display.
 */
using System.Collections.Generic;
using UnityEngine;
public class GameConfig {    

    //Debug    
    public static bool inDebug = false;
    public static bool debugColors = false;    
    public static bool debugTime = true;
    public static int debugNDoneTiles = 0;

    public static int debugNDestTiles = 0;

    public static int maxScore = 65535;
    
    //How many sprites to keep in a tile object
    public static int nSpritesToKeep = 50;

    public static bool blueComboUnlocked = false;

	public static bool showHintsOnLoading = false;

    public static float tileSizeScale = 1.28f;

    public static float epsilon = 0.001f;

    public static GameLevel level = null;
    public static Campaign campaign = null;
    public static GameObject gameTile = null;
    public static PartSpritesManager sprites = null;
    public static List<TileMaterial> materials = new List<TileMaterial>();
    public static List<GameObject> borders = new List<GameObject>();

    public static float screenHeightUnits = 10;

    public static int pulsateBeforeOutOfTimeInSec = 10;

    public static int pulsateBeforeHatFailTimeInSec = 5;

    public static GameObject soundMng = null;
    
    public static bool useTouchTime = true;

    public static GameSaver gameSaver = null;

    public static int GameSaveSlot = 0;
    public static int GameCampaign = 0;

    public static float volumeMain = 1.0f; //From 0 to 1.0
    public static bool enableMusic = true;
    public static bool enableSound = true;

    /// <summary>
    /// Appends to procSprites and does not clear it. A value of 0 gives [0, 12], and anything at or
    /// above 0.999 gives [1, 0, 0, 12].
    /// </summary>
    public static void ProcentToDigits(List<int> procSprites, float procent) 
    {
        if (procent == 0.0f)
            procSprites.Add(0);        
        else if (procent >= 1 - epsilon)
        {            
            procSprites.Add(1);
            procSprites.Add(0);
            procSprites.Add(0);
        }
        else
        {
            // Each digit is what remains after the higher digits are taken away. For 0.125: tenths
            // = 1, hundredths = (int)(12.5 - 10) = 2, thousandths = 125 - 100 - 20 = 5, so the
            // list gets [1, 2, 11, 5, 12]. For 0.25 it gets [2, 5, 12].
            int tenths = (int)(procent * 10);
            int hundredths = (int)(procent * 100 - tenths * 10);
            int thousandths = (int)(procent * 1000 - tenths * 100 - hundredths * 10);

            // A zero tenths digit is left out, while hundredths is always written.
            if (tenths > 0)
                procSprites.Add(tenths);
            procSprites.Add(hundredths);
            if (thousandths > 0)
            {
                procSprites.Add(11);
                procSprites.Add(thousandths);
            }
        }
        
        // The percent entry ends every result. Static initialization gives procentIndex its value
        // before any call, even though it is declared below.
        procSprites.Add(procentIndex);
    }

    private static int procentIndex = 12;

    public static float digitWidth = 0.15f;
}
