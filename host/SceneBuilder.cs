// The host's part: builds the objects that the game's scene held (see ../shared/scene.md), with blank
// placeholder art, in the engine stand-in. Each prefab field of a behaviour gets a prefab held outside
// the scene, with the components that the code looks up on its copies; each sprite array gets blank
// sprites named after the field and index, at the length that the code's indexes need.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Made only through Build, since the constructor is private. Fill gives any GameObject field the
/// scene object of the same name, and other GameObject fields get prefabs built on demand.
/// </summary>
public class SceneBuilder
{
    /// <summary>Components of a prefab by "Behaviour.field"; any other prefab is a plain SpriteRenderer.</summary>
    static readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>
    {
        ["GameBeh.buttonBase"] = new[] { typeof(SpriteRenderer), typeof(ButtonBeh), typeof(BoxCollider2D) },
        ["GameBeh.borderBase"] = new[] { typeof(BorderBeh) },
        ["GameBeh.genMeterBase"] = new[] { typeof(GenerateMeterBeh) },
        ["GameBeh.fadeScreenBase"] = new[] { typeof(SpriteRenderer), typeof(FadeScreenBeh) },
        ["GameBeh.campSignBase"] = new[] { typeof(SpriteRenderer), typeof(CampSignBeh), typeof(BoxCollider2D) },
        ["CampSignBeh.hatBase"] = new[] { typeof(HatBeh) },
        ["HatBeh.hatGlowBase"] = new[] { typeof(SpriteRenderer), typeof(HatGlowBeh) },
        ["BackImageBeh.campMapBase"] = new[] { typeof(CampMapBeh) },
        ["MapBeh.mapLevelBase"] = new[] { typeof(SpriteRenderer), typeof(MapLevelBeh), typeof(BoxCollider2D) },
        ["MapBeh.fadeScreenBase"] = new[] { typeof(SpriteRenderer), typeof(FadeScreenBeh) },
        ["MapBeh.slideScreenBase"] = new[] { typeof(SlideScreenBeh), typeof(BoxCollider2D) },
        ["MapBeh.finalScoreBase"] = new[] { typeof(FinalScoreBeh) },
        ["MapBeh.btnExitBase"] = new[] { typeof(SpriteRenderer), typeof(btnExitBeh), typeof(BoxCollider2D) },
        ["MapBeh.timeBase"] = new[] { typeof(LevelTimeBeh) },
        ["FinalScoreBeh.hatBase"] = new[] { typeof(HatBeh) },
        ["MapLevelBeh.hatBase"] = new[] { typeof(HatBeh) },
        ["MapLevelBeh.levelTimeBase"] = new[] { typeof(LevelTimeBeh) },
        ["MapLevelBeh.progressBase"] = new[] { typeof(MapLevelProgBeh) },
        ["TableBeh.gameTile"] = new[] { typeof(SpriteRenderer), typeof(TileBeh), typeof(BoxCollider2D) },
        ["TileBeh.tilePart"] = new[] { typeof(SpriteRenderer), typeof(PartBeh), typeof(TrailRenderer) },
        ["TileBeh.DebugCoordsBase"] = new[] { typeof(DebugCoordsBeh) },
        ["TableBeh.boardArea"] = new[] { typeof(BoardAreaBeh) },
        ["BoardAreaBeh.progressGaugeBase"] = new[] { typeof(ProgressGaugeBeh) },
        ["ProgressGaugeBeh.baseStar"] = new[] { typeof(SpriteRenderer), typeof(StarBeh), typeof(TrailRenderer) },
        ["ProgressGaugeBeh.baseBlueStar"] = new[] { typeof(SpriteRenderer), typeof(StarBeh), typeof(TrailRenderer) },
        ["ProgressGaugeBeh.arrowBaseObject"] = new[] { typeof(ArrowGaugeBeh) },
        ["TableBeh.timerBase"] = new[] { typeof(TimeMeterBeh) },
        ["TimeMeterBeh.TimerHatBase"] = new[] { typeof(HatBeh) },
        ["TimeMeterBeh.levelTimeBase"] = new[] { typeof(LevelTimeBeh) },
        ["TableBeh.fadeScreenBase"] = new[] { typeof(SpriteRenderer), typeof(FadeScreenBeh) },
        ["TableBeh.btnExitBase"] = new[] { typeof(SpriteRenderer), typeof(btnExitBeh), typeof(BoxCollider2D) },
        ["TableBeh.genMeterBase"] = new[] { typeof(GenerateMeterBeh) },
    };

    /// <summary>Collider sizes in world units, as the code places these objects.</summary>
    static readonly Dictionary<string, Vector2> colliders = new Dictionary<string, Vector2>
    {
        ["GameBeh.buttonBase"] = new Vector2(2f, 1.6f),
        ["GameBeh.campSignBase"] = new Vector2(2.4f, 2f),
        ["MapBeh.mapLevelBase"] = new Vector2(1.28f, 1.28f),
        ["MapBeh.btnExitBase"] = new Vector2(0.8f, 0.8f),
        ["TableBeh.btnExitBase"] = new Vector2(0.8f, 0.8f),
        ["TableBeh.gameTile"] = new Vector2(GameConfig.tileSizeScale, GameConfig.tileSizeScale),
        // Scaled by SlideScreenBeh.Create to cover the screen.
        ["MapBeh.slideScreenBase"] = new Vector2(0.1f, 0.1f),
    };

    /// <summary>Sprite array lengths that the code's indexes need, by field (or "Behaviour.field").</summary>
    static readonly Dictionary<string, int> counts = new Dictionary<string, int>
    {
        ["btnSprites"] = 12, ["lblSprites"] = 10, ["borderBases"] = 40, ["GameBeh.digitSprites"] = 13,
        ["campSignSprites"] = 3, ["campDifSprites"] = 3, ["CampSignBeh.digitSprites"] = 13,
        ["tileBackBases"] = 21, ["tileEmptyBases"] = 21, ["tileBorderBases"] = 21, ["spritePartsBases"] = 6,
        ["simpleTileSprites"] = 30, ["notesTileSprites"] = 14, ["youngTileSprites"] = 30, ["artTileSprites"] = 30,
        ["orangeTileSprites"] = 8, ["digitsTileSprites"] = 10, ["sudokuTileSprites"] = 9, ["nuevoTileSprites"] = 15,
        ["finalTileSprites"] = 20, ["snowflakesTileSprites"] = 8, ["giftsTileSprites"] = 20, ["cookiesTileSprites"] = 20,
        ["cookDecTileSprites"] = 1,
        ["simpleBorderSprites"] = 0, ["notesBorderSprites"] = 0, ["youngBorderSprites"] = 0, ["artBorderSprites"] = 0,
        ["finalBorderSprites"] = 0,
        ["coordsSprites"] = 12, ["covers"] = 4, ["tileBorders"] = 0, ["spriteTubeBases"] = 0,
        ["hat1Sprites"] = 5, ["hat2Sprites"] = 5, ["hat3Sprites"] = 5, ["LevelTimeBeh.digitSprites"] = 11,
        ["duelResultSprites"] = 3, ["MapLevelBeh.borderSprites"] = 5, ["mapLevelSprites"] = 109,
        ["FinalScoreBeh.digitSprites"] = 15, ["images"] = 12, ["sprites"] = 29, ["snowSprites"] = 29,
        ["lightSprites"] = 16, ["decorSprites"] = 25, ["sndTileComplete"] = 5,
    };

    /// <summary>Fields that nothing reads, or that the code sets itself: left unset.</summary>
    static readonly HashSet<string> unset = new HashSet<string>
    {
        "GameBeh.tileTables", "GameBeh.slotButton0", "GameBeh.slotButton1", "GameBeh.slotButton2",
        "AdMngBeh.cnvErrors", "AdMngBeh.txtError", "TableBeh.txtTileCount", "TableBeh.txtDestroyerCount",
        "GenerateMeterBeh.hint1Base", "GenerateMeterBeh.hint2Base",
        "FinalScoreBeh.hat1", "FinalScoreBeh.hat2", "FinalScoreBeh.hat3",
    };

    /// <summary>
    /// Holds scene objects by name, filled by Scene and by the two TextButton entries. A later
    /// object under the same name replaces the earlier one.
    /// </summary>
    readonly Dictionary<string, GameObject> sceneObjects = new Dictionary<string, GameObject>();
    /// <summary>
    /// One 128 by 128 opaque white texture, shared by every blank sprite.
    /// </summary>
    readonly Texture2D blank;

    /// <summary>
    /// Set in BuildScene: the host's button command invokes handlers on Game, and Show reads
    /// Sound's buttons and music source.
    /// </summary>
    public GameBeh Game { get; private set; }
    public SoundMngrBeh Sound { get; private set; }

    SceneBuilder()
    {
        blank = new Texture2D(128, 128) { name = "blank" };
        Color32[] white = new Color32[128 * 128];
        Array.Fill(white, new Color32(255, 255, 255, 255));
        blank.SetPixels32(white);
    }

    /// <summary>Empties the engine, then builds the scene; the game's setup runs in the frames that follow.</summary>
    public static SceneBuilder Build(string saveFolder, int randomSeed = 1)
    {
        // Reset runs first: it empties the scene, sets the save folder, reloads PlayerPrefs and
        // reseeds Random. Two Builds with the same folder and seed therefore start alike.
        Engine.Reset(saveFolder, randomSeed);
        SceneBuilder b = new SceneBuilder();
        // Nothing in the game runs here, because Start and Update are sent only by Engine.Frame,
        // in the frames the host runs afterwards.
        b.BuildScene();
        return b;
    }

    void BuildScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        // Tap, Drag and the pointer lookup convert through the first enabled Camera, which is this
        // one.
        camera.transform.position = new Vector3(0f, 0f, -10f);

        // Every named object exists before any Fill runs, so a GameObject field named after one of
        // them gets that object rather than a new prefab.
        GameObject cnvSettings = Scene("cnvSettings");
        foreach (string name in new[] { "cnvSaves", "cnvMenu", "cnvCredits" }) Scene(name);
        GameObject soundMng = Scene("soundMng");
        Scene("adMng").AddComponent<AdMngBeh>();
        GameObject backImage = Scene("backImage");
        backImage.AddComponent<Image>();
        Scene("map").AddComponent<MapBeh>();
        Scene("table").AddComponent<TableBeh>();
        // TextButton does not register its button, so the names are added here; both buttons hang
        // under cnvSettings.
        sceneObjects["btnMusic"] = TextButton("btnMusic", cnvSettings);
        sceneObjects["btnSounds"] = TextButton("btnSounds", cnvSettings);

        // Sound gets its two AudioSources directly. Fill sets only GameObject, Sprite and
        // AudioClip fields and their arrays, and it skips fields already holding a live object.
        Sound = soundMng.AddComponent<SoundMngrBeh>();
        Sound.srcMusic = soundMng.AddComponent<AudioSource>();
        Sound.srcEffects = soundMng.AddComponent<AudioSource>();
        backImage.AddComponent<BackImageBeh>();
        // Components enter the engine in the order they are added, and Find returns them in that
        // order. Start and Update therefore reach AdMngBeh, MapBeh, TableBeh, SoundMngrBeh,
        // BackImageBeh and GameBeh in that order each frame.
        Game = Scene("GameBeh").AddComponent<GameBeh>();

        // Only components in the scene are filled here; each prefab's own behaviours are filled
        // from Prefab as it is made.
        foreach (MonoBehaviour behaviour in Engine.Find<MonoBehaviour>()) Fill(behaviour, 0);
    }

    GameObject Scene(string name) => sceneObjects[name] = new GameObject(name);

    /// <summary>
    /// Makes a button under the canvas with a child named name + ".Text" that holds a Text.
    /// </summary>
    static GameObject TextButton(string name, GameObject canvas)
    {
        GameObject button = new GameObject(name);
        button.transform.SetParent(canvas.transform);
        GameObject label = new GameObject(name + ".Text");
        label.AddComponent<Text>();
        label.transform.SetParent(button.transform);
        return button;
    }

    /// <summary>Sets each public field of a game behaviour that is still empty: scene objects by name, prefabs, art, sounds.</summary>
    void Fill(MonoBehaviour behaviour, int depth)
    {
        Type type = behaviour.GetType();
        // Types declared in a namespace are skipped, the engine's and libraries' components among
        // them. Only the game's own behaviours, declared without one, are filled.
        if (type.Namespace != null) return;
        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            string key = type.Name + "." + f.Name;
            object value = f.GetValue(behaviour);
            // A field is left as it is when it is listed in unset, when it holds an object that
            // tests true, or when it holds a non-empty array. A null or destroyed object tests
            // false, and both it and an empty array get refilled.
            if (unset.Contains(key) || (value is UnityEngine.Object o && o) || (value is Array a && a.Length > 0)) continue;
            // The scene object is looked up by field name alone, for any behaviour. The prefab is
            // keyed by "Type.field", so MapBeh.fadeScreenBase and TableBeh.fadeScreenBase get
            // separate prefabs with the same components.
            if (f.FieldType == typeof(GameObject))
                f.SetValue(behaviour, sceneObjects.TryGetValue(f.Name, out GameObject s) ? s : Prefab(key, depth));
            else if (f.FieldType == typeof(Sprite))
                f.SetValue(behaviour, Blank(key));
            else if (f.FieldType == typeof(Sprite[]))
            {
                // Array sprites are named by field and index only, for example btnSprites[3]; a
                // count of 0 gives an empty array.
                Sprite[] sprites = new Sprite[Count(type, f.Name)];
                for (int i = 0; i < sprites.Length; i++) sprites[i] = Blank($"{f.Name}[{i}]");
                f.SetValue(behaviour, sprites);
            }
            else if (f.FieldType == typeof(AudioClip))
                f.SetValue(behaviour, new AudioClip(f.Name));
            else if (f.FieldType == typeof(AudioClip[]))
            {
                AudioClip[] clips = new AudioClip[Count(type, f.Name)];
                for (int i = 0; i < clips.Length; i++) clips[i] = new AudioClip($"{f.Name}[{i}]");
                f.SetValue(behaviour, clips);
            }
        }
    }

    static int Count(Type type, string field)
    {
        // The "Type.field" entry wins over the bare field name, so GameBeh.digitSprites gets 13
        // sprites and LevelTimeBeh.digitSprites 11. When neither entry exists, the exception
        // leaves Build and stops the host at start.
        if (counts.TryGetValue(type.Name + "." + field, out int n) || counts.TryGetValue(field, out n)) return n;
        throw new InvalidOperationException("No placeholder count for " + type.Name + "." + field);
    }

    Sprite Blank(string name)
    {
        // Each call makes a new Sprite over the whole shared texture, with its pivot at the
        // centre.
        Sprite sprite = Sprite.Create(blank, new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    GameObject Prefab(string key, int depth)
    {
        // The prefab is named by its key, so its copies show as, for example,
        // TableBeh.gameTile(Clone).
        GameObject prefab = new GameObject(key);
        List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        // Components are added in the listed order; a key not in prefabs gets a SpriteRenderer
        // alone.
        foreach (Type t in prefabs.TryGetValue(key, out Type[] types) ? types : new[] { typeof(SpriteRenderer) })
        {
            Component c = prefab.AddComponent(t);
            // The renderer's sprite is also named by key, so Show lists copies of the prefab under
            // that name.
            if (c is SpriteRenderer renderer) renderer.sprite = Blank(key);
            if (c is MonoBehaviour behaviour) behaviours.Add(behaviour);
        }
        // Every key in colliders lists BoxCollider2D among its components, so GetComponent finds
        // one here; the box gets zero offset.
        if (colliders.TryGetValue(key, out Vector2 size)) prefab.GetComponent<BoxCollider2D>().SetBox(size, new Vector2(0f, 0f));
        // Instantiate copies the tag, so every tile made from this prefab carries BaseTile.
        if (key == "TableBeh.gameTile") prefab.tag = "BaseTile";
        // The prefab is held out of the scene before its behaviours are filled. They never get
        // Start or Update themselves, and Instantiate passes their filled public fields on to each
        // copy.
        Engine.HoldAsPrefab(prefab);
        // Each Fill makes fresh prefabs, one nesting level per call. GameBeh at depth 0 makes
        // GameBeh.campSignBase, whose CampSignBeh is filled at 1, its HatBeh at 2 and its
        // HatGlowBeh at 3. Behaviours on a prefab made at depth 8 stay unfilled.
        if (depth < 8)
            foreach (MonoBehaviour behaviour in behaviours) Fill(behaviour, depth + 1);
        return prefab;
    }
}
