/*
 * Builds the shared setup data for GameBeh and the save-slot menu. Colour palettes and tile
 * materials are built from inline colours and the sprite arrays, and the orthographic camera size
 * is picked from the screen aspect ratio. Saved level times are read into the campaigns, and three
 * slot buttons are drawn, each with percentage digits under it. The slot menu and LoadLevels share
 * GameConfig.GameSaveSlot: InitSlotsMenu sets the slot, loads that slot's levels into the
 * campaigns to read progress, then resets the campaigns before moving to the next slot. Created
 * buttons and digit objects are kept in the buttons and digits lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameBeh : MonoBehaviour
{
    /// <summary>
    /// Appends 20 palettes to palettes, each built by the constructor and its Add calls. A
    /// palette's index is its position in this sequence, so inserting, removing or reordering a
    /// block changes which palette any stored index selects. Calling this method twice appends a
    /// second copy of every palette.
    /// </summary>
    void BaseColorsSetup()
    {
        // Plain white, passed only to the palette built below with the final constructor flag set
        // to true.
        Color colorOfEmpty = new Color(1, 1, 1);

        // Colours written as 1.0f * fraction are ordinary 0..1 float components. Color32 values
        // use 0..255 bytes and convert implicitly to Color, so both forms sit side by side in
        // these calls.
        Palette palette = new Palette(new Color32(180, 180, 180, 255), new Color32(120, 120, 120, 255), new Color(1, 1.0f * 0.99512196f, 1.0f * 0.27317074f), 7, 6, false);
        palette.Add(new Color(1.0f * 0.8627451f, 0, 0), 1, 1, true, true, false);
        palette.Add(new Color(1.0f * 0.15686275f, 1.0f * 0.7058824f, 0), 1, 0.90f, true, true, false);
        palette.Add(new Color(1.0f * 0.20784314f, 1.0f * 0.20784314f, 1), 1, 1, true, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.7882353f, 1.0f * 0.05490196f), 1, 1, true, true, false);
        palette.Add(new Color(0, 1.0f * 0.63529414f, 1.0f * 0.9098039f), 1, 0.95f, true, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.5f, 1.0f * 0.15294118f), 1, 1, true, true, false);
        palettes.Add(palette);
        // Reassigning the local variable starts a new palette object; the one just added to
        // palettes stays in the list unchanged.
        palette = new Palette(new Color32(180, 180, 180, 255), new Color32(120, 120, 120, 255), new Color(1, 1.0f * 0.99512196f, 1.0f * 0.27317074f), 7, 6, false);
        palette.Add(new Color(1.0f * 0.39215687f, 1.0f * 0.39215687f, 1.0f * 0.39215687f), 1, 0.1f, true, true, false);
        palette.Add(new Color(1.0f * 0.8627451f, 0, 0), 1, 1, true, true, false);
        palette.Add(new Color(1.0f * 0.15686275f, 1.0f * 0.7058824f, 0), 1, 0.90f, true, true, false);
        palette.Add(new Color(1.0f * 0.20784314f, 1.0f * 0.20784314f, 1), 1, 1, true, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.7882353f, 1.0f * 0.05490196f), 1, 1, true, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.5f, 1.0f * 0.15294118f), 1, 1, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(45, 45, 45, 255), new Color32(30, 30, 30, 255), new Color(1, 1, 1), 7, 6, false);
        palette.Add(new Color(1.0f * 0.8627451f, 0f, 0f), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color(1.0f * 0.15686275f, 1.0f * 0.7058824f, 0), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color(1.0f * 0.20784314f, 1.0f * 0.20784314f, 1), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.7882353f, 1.0f * 0.05490196f), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color(0, 1.0f * 0.63529414f, 1.0f * 0.9098039f), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color(1.0f * 0.6392157f, 1.0f * 0.28627452f, 1.0f * 0.6431373f), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.5f, 1.0f * 0.15294118f), 1.0f, 1.0f, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(30, 30, 30, 255), new Color32(10, 10, 10, 255), new Color(1, 1, 1), 0, 0, false);
        palette.Add(new Color(0.2f, 0.2f, 0.2f), 1.5f, 1, false, true, false);
        palette.Add(new Color32(178, 34, 34, 255), 1.0f, 1.0f, true, false, true);
        palette.Add(new Color32(255, 20, 147, 255), 1.0f, 1.0f, true, false, true);
        palette.Add(new Color32(255, 165, 0, 255), 1.0f, 1.0f, true, false, true);
        palette.Add(new Color32(100, 149, 237, 255), 1.0f, 1.0f, true, false, true);
        palette.Add(new Color32(0, 100, 0, 255), 1.0f, 1.0f, true, false, true);
        palette.Add(new Color32(0, 128, 128, 255), 1.0f, 1.0f, true, false, true);
        palettes.Add(palette);
        palette = new Palette(new Color32(30, 30, 30, 255), new Color32(40, 40, 40, 255), new Color(1, 1, 1), 6, 6, false);
        palette.Add(new Color(1.0f * 0.99215686f, 1.0f * 0.8156863f, 1.0f * 0.09019608f), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color(1.0f * 0.7490196f, 1.0f * 0.7294118f, 1.0f * 0.25882354f), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color(1.0f * 0.955f, 1.0f * 0.637f, 1.0f * 0.538f), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color(1.0f * 0.6f, 1.0f * 0.6f, 1.0f * 0.8f), 0.3f, 1.0f, true, true, false);
        palette.Add(new Color(1.0f * 0.6f, 1.0f * 0.8f, 1.0f * 0.6f), 0.3f, 1.0f, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color(1.0f * 0.11764706f, 1.0f * 0.11764706f, 1.0f * 0.11764706f), new Color(1.0f * 0.15686275f, 1.0f * 0.15686275f, 1.0f * 0.15686275f), colorOfEmpty, 0, 0, true);
        // coef and coefa hold the two float arguments shared by a group of Add calls. They are
        // reassigned further down and keep their last value across palette blocks, so moving a
        // block can silently change its arguments.
        float coef = 1.0f;
        float coefa = 0.6f;
        palette.Add(new Color32(255, 215, 50, 255), coef, coefa, true, true, false);
        palette.Add(new Color32(79, 202, 255, 255), coef, coefa, true, true, false);
        palette.Add(new Color32(222, 73, 219, 255), coef, coefa, true, true, false);
        palette.Add(new Color32(255, 128, 39, 255), coef, coefa, true, true, false);
        palette.Add(new Color32(181, 240, 29, 255), coef, coefa, true, true, false);
        palette.Add(new Color32(255, 128, 159, 255), coef, coefa, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(50, 50, 50, 255), new Color(1.0f * 0.15686275f, 1.0f * 0.15686275f, 1.0f * 0.15686275f), new Color(1, 1, 1), 0, 0, false);
        palette.Add(new Color(1.0f * 0.8627451f, 0, 0), 1, 1, true, false, false);
        palette.Add(new Color(1.0f * 0.15686275f, 1.0f * 0.7058824f, 0), 1, 1, true, false, false);
        palette.Add(new Color(1.0f * 0.20784314f, 1.0f * 0.20784314f, 1), 1, 1, true, false, false);
        palette.Add(new Color(1.0f, 1.0f * 0.7882353f, 1.0f * 0.05490196f), 1, 1, true, false, false);
        palette.Add(new Color(0, 1.0f * 0.63529414f, 1.0f * 0.9098039f), 1, 1, true, false, false);
        palette.Add(new Color(1.0f * 0.6392157f, 1.0f * 0.28627452f, 1.0f * 0.6431373f), 1, 1, true, false, false);
        palette.Add(new Color(1.0f, 1.0f * 0.5f, 1.0f * 0.15294118f), 1, 1, true, false, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(240, 240, 240, 255), new Color32(120, 120, 120, 255), new Color(1, 1.0f * 0.99512196f, 1.0f * 0.27317074f), 7, 6, false);
        palette.Add(new Color(1.0f * 0.8627451f, 0, 0), 1, 1, true, true, false);
        palette.Add(new Color(1.0f * 0.15686275f, 1.0f * 0.7058824f, 0), 1, 0.90f, true, true, false);
        palette.Add(new Color(1.0f * 0.20784314f, 1.0f * 0.20784314f, 1), 1, 1, true, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.7882353f, 1.0f * 0.05490196f), 1, 1, true, true, false);
        palette.Add(new Color(0, 1.0f * 0.63529414f, 1.0f * 0.9098039f), 1, 0.95f, true, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.5f, 1.0f * 0.15294118f), 1, 1, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(40, 40, 40, 255), new Color32(30, 30, 30, 255), new Color32(255, 204, 56, 255), 7, 6, false);
        // The three greys at this line and the two after the coloured entries differ by one step
        // in a single channel. They are distinct colour values, not repeats.
        palette.Add(new Color32(100, 100, 101, 255), 1 * 0.1f, 1.0f, true, true, false);
        // From here the shared coefficients are 1 and 1 for the coloured entries of this palette.
        coef = 1;
        coefa = 1;
        palette.Add(new Color32(154, 205, 50, 255), coef, coefa, false, true, false);
        palette.Add(new Color32(0, 250, 154, 255), coef, coefa, false, true, false);
        palette.Add(new Color32(107, 142, 35, 255), coef, coefa, false, true, false);
        palette.Add(new Color32(128, 0, 128, 255), coef, coefa, false, true, false);
        palette.Add(new Color32(255, 99, 71, 255), coef, coefa, false, true, false);
        palette.Add(new Color32(0, 128, 128, 255), coef, coefa, false, true, false);
        palette.Add(new Color32(255, 128, 39, 255), coef, coefa, false, true, false);

        palette.Add(new Color32(101, 100, 100, 255), 1 * 0.1f, 1.0f, true, true, false);
        palette.Add(new Color32(100, 101, 100, 255), 0.1f, 1.0f, true, true, false);

        palettes.Add(palette);
        palette = new Palette(new Color32(30, 30, 30, 255), new Color32(40, 40, 40, 255), new Color(1, 1, 1), 7, 6, false);
        palette.Add(new Color32(253, 208, 23, 255), 1.0f, 1.0f, false, true, false);
        palette.Add(new Color32(191, 186, 66, 255), 1.0f, 1.0f, false, true, false);
        palette.Add(new Color(1.0f * 0.955f, 1.0f * 0.637f, 1.0f * 0.538f), 1.0f, 1.0f, false, true, false);
        palette.Add(new Color(1.0f * 0.6f, 1.0f * 0.6f, 1.0f * 0.8f), 0.3f, 1.0f, false, true, false);
        palette.Add(new Color(1.0f * 0.6f, 1.0f * 0.8f, 1.0f * 0.6f), 0.3f, 1.0f, false, true, false);
        palette.Add(new Color32(160, 82, 45, 255), 0.3f, 1.0f, false, true, false);
        palette.Add(new Color32(119, 136, 153, 255), 0.3f, 1.0f, false, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(40, 40, 40, 255), new Color32(20, 20, 20, 255), new Color32(255, 255, 255, 255), 0, 0, false);
        // These values, 1.1 and 1, stay in effect past this palette. The later Add calls that pass
        // coef and coefa without resetting them, such as the brown entries below, receive 1.1 and
        // 1, not 1 and 1.
        coef = 1.1f;
        coefa = 1;
        palette.Add(new Color32(178, 34, 34, 255), coef, coefa, false, false, false);
        palette.Add(new Color32(255, 165, 0, 255), coef, coefa, false, false, false);
        palette.Add(new Color32(100, 149, 237, 255), coef, coefa, false, false, false);
        palette.Add(new Color32(0, 100, 0, 255), coef, coefa, false, false, false);
        palette.Add(new Color32(160, 82, 45, 255), coef, coefa, false, false, false);
        palette.Add(new Color32(75, 0, 130, 255), coef, coefa, false, false, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(45, 45, 45, 255), new Color32(30, 30, 30, 255), new Color32(255, 255, 255, 255), 5, 4, false);
        palette.Add(new Color32(192, 0x00, 0x05, 0xff), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(0, 180, 55, 0xff), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(0x00, 0x00, 0xbb, 0xff), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(0xdf, 0xda, 0x00, 0xff), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(0x00, 0xb7, 0xc8, 0xff), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(0x92, 0x00, 0xc1, 0xff), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(0xd9, 0x72, 0x00, 0xff), 1.0f, 1.0f, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(180, 180, 180, 255), new Color32(120, 120, 120, 255), new Color(1, 1.0f * 0.99512196f, 1.0f * 0.27317074f), 0, 0, false);
        palette.Add(new Color(1.0f * 0.39215687f, 1.0f * 0.39215687f, 1.0f * 0.39215687f), 1, 0.1f, true, true, false);
        palette.Add(new Color(1.0f * 0.8627451f, 0, 0), 1, 1, true, true, false);
        palette.Add(new Color(1.0f * 0.15686275f, 1.0f * 0.7058824f, 0), 1, 0.90f, true, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.7882353f, 1.0f * 0.05490196f), 1, 1, true, true, false);
        palette.Add(new Color(0, 1.0f * 0.63529414f, 1.0f * 0.9098039f), 1, 0.95f, true, true, false);
        palette.Add(new Color(1.0f * 0.6392157f, 1.0f * 0.28627452f, 1.0f * 0.6431373f), 1, 0.95f, true, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.5f, 1.0f * 0.15294118f), 1, 1, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(45, 45, 45, 255), new Color32(120, 120, 120, 255), new Color(1, 1.0f * 0.99512196f, 1.0f * 0.27317074f), 5, 0, false);
        palette.Add(new Color(1.0f * 0.39215687f, 1.0f * 0.39215687f, 1.0f * 0.39215687f), 1, 0.1f, true, true, false);
        // coef is still 1.1f and coefa is 1 here, carried over from the assignments before the
        // earlier six-colour palette.
        palette.Add(new Color32(160, 82, 45, 255), coef, coefa, false, true, false);
        // Same colour as the previous entry, added again with coefficients 0.9 and 0.9, so this
        // palette holds two entries of that colour.
        palette.Add(new Color32(160, 82, 45, 255), 0.9f, 0.9f, false, true, false);
        palette.Add(new Color32(223, 218, 0, 255), 1 * 1.0f, 1 * 0.8f, true, true, false);
        palette.Add(new Color32(40, 180, 0, 255), 1 * 0.7f, 1 * 0.8f, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(45, 45, 45, 255), new Color32(120, 120, 120, 255), new Color(1, 1.0f * 0.99512196f, 1.0f * 0.27317074f), 0, 0, false);
        palette.Add(new Color32(160, 82, 45, 255), coef, coefa, false, true, false);
        palette.Add(new Color(1.0f, 1.0f * 0.5f, 1.0f * 0.15294118f), 1, 1, true, true, false);
        palette.Add(new Color32(223, 218, 0, 255), 1 * 1.0f, 1 * 1.0f, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(45, 45, 45, 255), new Color32(120, 120, 120, 255), new Color(1.0f, 1.0f, 1.0f), 7, 5, false);
        palette.Add(new Color32(255, 128, 39, 255), 1, 1, true, true, false);
        palette.Add(new Color32(205, 128, 39, 255), 1, 1, true, true, false);
        palette.Add(new Color32(255, 118, 49, 255), 1 * 0.85f, 1 * 1, true, true, false);
        // New shared coefficients 0.8 and 1 for the three entries that follow. No later Add call
        // in this method reads coef or coefa.
        coef = 0.8f;
        coefa = 1;
        palette.Add(new Color32(0, 162, 232, 255), coef, coefa, true, false, false);
        palette.Add(new Color32(40, 180, 0, 255), coef, coefa, true, false, false);
        palette.Add(new Color32(40, 180, 80, 255), coef, coefa, true, false, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(30, 30, 30, 255), new Color32(40, 40, 40, 255), new Color(1, 1, 1), 7, 6, false);
        palette.Add(new Color32(253, 208, 23, 255), 1.0f, 1.0f, false, true, false);
        palette.Add(new Color(1.0f * 0.955f, 1.0f * 0.637f, 1.0f * 0.538f), 1.0f, 1.0f, false, true, false);
        palette.Add(new Color(1.0f * 0.6f, 1.0f * 0.8f, 1.0f * 0.6f), 0.3f, 1.0f, false, true, false);
        palette.Add(new Color32(160, 82, 45, 255), 0.3f, 1.0f, false, true, false);
        palette.Add(new Color32(119, 136, 153, 255), 0.3f, 1.0f, false, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(45, 45, 45, 255), new Color32(120, 120, 120, 255), new Color32(255, 255, 255, 255), 7, 5, false);
        palette.Add(new Color32(255, 128, 39, 255), 1, 1, true, true, false);
        palette.Add(new Color32(205, 128, 39, 255), 1, 1, true, true, false);
        palette.Add(new Color32(255, 118, 49, 255), 1 * 0.85f, 1 * 1, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(188, 194, 190, 255), new Color32(120, 120, 120, 255), new Color(1, 1.0f * 0.99512196f, 1.0f * 0.27317074f), 7, 6, false);
        palette.Add(new Color32(100, 101, 100, 255), 1.0f, 1 * 0.1f, true, true, false);
        palette.Add(new Color32(100, 100, 101, 255), 1 * 0.1f, 1.0f, true, true, false);
        palette.Add(new Color32(220, 30, 40, 255), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(73, 53, 185, 255), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(255, 201, 100, 255), 1.0f, 1.0f, true, true, false);
        palettes.Add(palette);
        palette = new Palette(new Color32(45, 45, 45, 255), new Color32(30, 30, 30, 255), new Color(1.0f, 1.0f, 1.0f), 7, 6, false);
        palette.Add(new Color32(40, 30, 20, 255), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(1, 30, 40, 255), 1.0f, 1.0f, true, true, false);
        palette.Add(new Color32(1, 40, 30, 255), 1.0f, 1.0f, true, true, false);
        palettes.Add(palette);
    }

    /// <summary>
    /// Creates one TileMaterial for each back sprite, pairing it with the empty and border sprites
    /// at the same index. GameConfig.materials is created only when null and is otherwise appended
    /// to, so repeated calls add duplicate materials.
    /// </summary>
    void BaseTilesSetup()
    {
        if (GameConfig.materials == null) GameConfig.materials = new List<TileMaterial>();
        int i = 0,
            j = 0;
        foreach (Sprite tileBackBase in tileBackBases)
        {
            // When the empty sprites run out, an error is logged and the index wraps to 0. For
            // example, 5 back sprites and 3 empty sprites use empty indices 0,1,2,0,1 and log
            // once. The wrap only resets to 0, so each array needs at least one element.
            if (i >= tileEmptyBases.Length)
            {
                Debug.LogError("Not enough empty sprites for materials.");
                i = 0;
            }

            // Border sprites wrap the same way, independently of the empty-sprite index.
            if (j >= tileBorderBases.Length)
            {
                Debug.LogError("Not enough border sprites for materials.");
                j = 0;
            }

            TileMaterial tileMaterial = new TileMaterial(tileBackBase, tileEmptyBases[i], tileBorderBases[j]);

            GameConfig.materials.Add(tileMaterial);
            i++;
            j++;
        }
    }

    /// <summary>
    /// Stores the current screen size in screenHeight and screenWidth and picks the orthographic
    /// size from height divided by width. A wider screen gives a smaller ratio and a smaller size.
    /// </summary>
    void CameraSetup()
    {
        // Stored so other code can compare against the size the camera was set up for.
        screenHeight = Screen.height;
        screenWidth = Screen.width;
        float ratio = (float)Screen.height / (float)Screen.width;

        // Ratios above 0.8 plus epsilon match no branch and keep this default, the largest size.
        float orthographicSize = 7.2f;

        // Thresholds are tested in ascending order and the first match wins, each with
        // GameConfig.epsilon of slack for rounding. For example, 1920x1080 gives 0.5625, which
        // equals 9/16 and yields 5. 1024x768 gives 0.75 and yields 6.7. A portrait screen with a
        // ratio above 1 falls through to the default 7.2.
        if (ratio <= 9.0f / 16.0f + GameConfig.epsilon)
            orthographicSize = 5;
        else if (ratio <= 10.0f / 16.0f + GameConfig.epsilon)
            orthographicSize = 5.5f;
        else if (ratio <= 0.67f + GameConfig.epsilon)
            orthographicSize = 6;
        else if (ratio <= 0.75f + GameConfig.epsilon)
            orthographicSize = 6.7f;
        else if (ratio <= 0.8f + GameConfig.epsilon)
            orthographicSize = 7.2f;

        // Camera.main must find a camera tagged as main; the size only has effect because the
        // camera is forced to orthographic here.
        Camera.main.orthographic = true;
        Camera.main.orthographicSize = orthographicSize;
    }

    /// <summary>
    /// Unlocks every level of the original, winter and tutorial campaigns. The single-level and
    /// multiplayer campaigns are left as they are.
    /// </summary>
    public void DebugButtonOpenAllLevels()
    {
        campaigns[originalCampaign].OpenLevels();
        campaigns[winterCampaign].OpenLevels();
        campaigns[tutorialCampaign].OpenLevels();
    }

    /// <summary>
    /// Flips the global debug flag; each call inverts the previous state.
    /// </summary>
    public void DebugButtonSwitchDebug()
    {
        GameConfig.inDebug = !GameConfig.inDebug;
    }

    /// <summary>
    /// Loads every campaign, then reads each level's saved time from GameConfig.gameSaver for
    /// whatever slot GameConfig.GameSaveSlot currently holds. InitSlotsMenu sets that slot before
    /// calling. The multiplayer campaign is loaded but no times are read for it.
    /// </summary>
    private void LoadLevels()
    {
        foreach (Campaign campaign in campaigns) campaign.Load();
        for (int i = 0; i < campaigns[originalCampaign].Count(); ++i)
        {
            int timeSeconds = GameConfig.gameSaver.LoadLevel(originalCampaign, i);

            // Only a stored time above 1 counts as beaten, so 0 and 1 both leave the level
            // untouched. A stored 95 sets the level's time to 95 and opens the levels that follow
            // it, so unlocks build up as the loop walks the campaign.
            if (timeSeconds > 1) // if beaten
            {
                campaigns[originalCampaign].GetLevel(i).SetLoadedTime(timeSeconds);
                campaigns[originalCampaign].GetLevel(i).OpenNextLevels(null);
            }
        }

        // Single levels take their stored time whatever its value, including 0, and never unlock
        // other levels.
        for (int i = 0; i < campaigns[singleLevelsCampaign].Count(); ++i)
        {
            int timeSeconds = GameConfig.gameSaver.LoadLevel(singleLevelsCampaign, i);
            campaigns[singleLevelsCampaign].GetLevel(i).SetLoadedTime(timeSeconds);
        }

        // Same beaten rule as the original campaign: the time is set and next levels are opened
        // only for values above 1.
        for (int i = 0; i < campaigns[winterCampaign].Count(); ++i)
        {
            int timeSeconds = GameConfig.gameSaver.LoadLevel(winterCampaign, i);

            if (timeSeconds > 1) // if beaten
            {
                campaigns[winterCampaign].GetLevel(i).SetLoadedTime(timeSeconds);
                campaigns[winterCampaign].GetLevel(i).OpenNextLevels(null);
            }
        }

        // Tutorial levels follow the same rule, so progress in the tutorial campaign can unlock
        // later tutorial levels.
        for (int i = 0; i < campaigns[tutorialCampaign].Count(); ++i)
        {
            int timeSeconds = GameConfig.gameSaver.LoadLevel(tutorialCampaign, i);

            if (timeSeconds > 1) // if beaten
            {
                campaigns[tutorialCampaign].GetLevel(i).SetLoadedTime(timeSeconds);
                campaigns[tutorialCampaign].GetLevel(i).OpenNextLevels(null);
            }
        }
    }

    /// <summary>
    /// Draws value as a row of digit sprites centred on pos.x. The first digit is placed half a row
    /// width left of centre, plus half a digit. For example, with 3 digits and a step of w =
    /// digitWidth * scale, the digit centres land at pos.x - w, pos.x and pos.x + w.
    /// </summary>
    private void AddProcentDigits(Vector3 pos, float scale, float value, Color color)
    {
        List<int> procentDigits = new List<int>();
        // Fills the empty list with digit indices for value; the loop treats each entry as an
        // index into digitSprites.
        GameConfig.ProcentToDigits(procentDigits, value);

        float xpos = pos.x - GameConfig.digitWidth * scale * procentDigits.Count / 2f + GameConfig.digitWidth * scale / 2f;

        foreach (int digit in procentDigits)
        {
            // An index outside digitSprites stops the row at that point. Digits already created
            // stay on screen and in the digits list.
            if (digit < 0 || digit >= digitSprites.Length)
            {
                Debug.LogError("Index of digit is out of range.");
                return;
            }

            // Each digit is a fresh copy of digitBase, tinted and scaled here. It is tracked in
            // digits, which owns the created objects after this method returns.
            GameObject back = Instantiate(digitBase);
            back.GetComponent<SpriteRenderer>().sprite = digitSprites[digit];
            back.GetComponent<SpriteRenderer>().color = color;
            back.transform.position = new Vector3(xpos, pos.y, pos.z);
            back.transform.localScale = new Vector3(scale, scale, scale);
            digits.Add(back);

            // Advances by one scaled digit width so the digits sit edge to edge.
            xpos += GameConfig.digitWidth * scale;
        }

        procentDigits.Clear();
    }

    /// <summary>
    /// Builds the slot picker. It needs GameConfig.gameSaver and returns with only an error log if
    /// that is null. Slot buttons route presses to PressButton. Three rows of percentages are shown
    /// per slot: tutorial, then original, then winter, going down.
    /// </summary>
    private void InitSlotsMenu()
    {
        if (GameConfig.gameSaver == null)
        {
            Debug.LogError("Game saving is not initialized.");
            return;
        }

        GameObject button = Instantiate(buttonBase);
        // Buttons sit at x = -3, 0 and 3 on y = -1; the digit rows in the switch below use the
        // same x values so each slot's numbers line up under its button.
        button.GetComponent<ButtonBeh>().Create(ButtonType.Slot1, new Vector3(-3, -1.0f, 0.0f), new PressButton(PressButton));
        buttons.Add(button);

        button = Instantiate(buttonBase);
        button.GetComponent<ButtonBeh>().Create(ButtonType.Slot2, new Vector3(0.0f, -1.0f, 0.0f), new PressButton(PressButton));
        buttons.Add(button);

        button = Instantiate(buttonBase);
        button.GetComponent<ButtonBeh>().Create(ButtonType.Slot3, new Vector3(3.0f, -1.0f, 0.0f), new PressButton(PressButton));
        buttons.Add(button);

        // progressColor tints the tutorial row, timeColor the original campaign row, and
        // winterProgressColor the winter row.
        Color progressColor = new Color32(215, 251, 179, 255);
        Color timeColor = new Color32(255, 255, 255, 255);
        Color winterProgressColor = new Color32(165, 216, 246, 255);

        for (int i = 0; i < 3; ++i)
        {
            // Selects the slot so IsSlotEmpty and LoadLevels read that slot. When the loop ends
            // the slot is left at 2, the last one checked.
            GameConfig.GameSaveSlot = i;

            bool isSlotEmpty = GameConfig.gameSaver.IsSlotEmpty();
            // Empty slots keep these zeros and show 0 in every row.
            float progress = 0;
            float winterProgress = 0;
            float tutorialProgress = 0;

            if (!isSlotEmpty)
            {
                GameConfig.GameSaveSlot = i;
                LoadLevels();

                int timeSeconds;
                LevelCompleteStatus status;
                // Only the progress outputs are used. timeSeconds and status are overwritten by
                // each call and then discarded.
                campaigns[originalCampaign].GetTimeAndProgress(out timeSeconds, out progress, out status);
                campaigns[winterCampaign].GetTimeAndProgress(out timeSeconds, out winterProgress, out status);
                campaigns[tutorialCampaign].GetTimeAndProgress(out timeSeconds, out tutorialProgress, out status);

                // Campaign state must be wiped before the next slot is read. Without it, levels
                // unlocked by one slot would still be open when the next slot's times are loaded,
                // and its progress would be wrong.
                foreach (Campaign campaign in campaigns)
                    campaign.ResetLevels();

                // After the reset, the first level of each story campaign is reopened and the
                // single and multiplayer campaigns are fully opened. The campaigns then match a
                // fresh state rather than the slot just read.
                campaigns[originalCampaign].GetLevel(0).Open();
                campaigns[winterCampaign].GetLevel(0).Open();
                campaigns[tutorialCampaign].GetLevel(0).Open();
                campaigns[singleLevelsCampaign].OpenLevels();
                campaigns[multiplayerCampaign].OpenLevels();
            }

            // Each case places the three rows at the matching button's x: -3 for slot 0, 0 for
            // slot 1 and 3 for slot 2, at y -2.5, -3 and -3.5 with scale 1.5.
            switch (i)
            {
                case 0:
                    AddProcentDigits(new Vector3(-3, -2.5f), 1.5f, tutorialProgress, progressColor);
                    AddProcentDigits(new Vector3(-3, -3), 1.5f, progress, timeColor);
                    AddProcentDigits(new Vector3(-3, -3.5f), 1.5f, winterProgress, winterProgressColor);
                    break;

                case 1:
                    AddProcentDigits(new Vector3(0, -2.5f), 1.5f, tutorialProgress, progressColor);
                    AddProcentDigits(new Vector3(0, -3), 1.5f, progress, timeColor);
                    AddProcentDigits(new Vector3(0, -3.5f), 1.5f, winterProgress, winterProgressColor);
                    break;

                case 2:
                    AddProcentDigits(new Vector3(3, -2.5f), 1.5f, tutorialProgress, progressColor);
                    AddProcentDigits(new Vector3(3, -3), 1.5f, progress, timeColor);
                    AddProcentDigits(new Vector3(3, -3.5f), 1.5f, winterProgress, winterProgressColor);
                    break;
            }
        }
    }
}
