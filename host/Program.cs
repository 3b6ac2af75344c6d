// The host's part: the start. Builds the scene, then runs the frame loop from typed commands, one a line.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const string Help = "commands: frames N | tap X Y [X Y ...] | drag X1 Y1 X2 Y2 | key Escape | button NAME | show | quit";

    /// <summary>
    /// The save folder comes from GAME_SAVE_DIR, or "save" in the working directory when that is
    /// unset, and a --save argument overrides both. The result is always 0, whether input ended,
    /// quit was typed or the game quit.
    /// </summary>
    public static int Main(string[] args)
    {
        string save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save";
        // The i + 1 bound makes sure a value follows, so a --save given as the last argument is
        // ignored. When several are given, the last one wins.
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--save") save = args[i + 1];
        Directory.CreateDirectory(save);
        SceneBuilder scene = SceneBuilder.Build(Path.GetFullPath(save), Environment.TickCount);
        Console.WriteLine("save folder: " + Path.GetFullPath(save));
        Console.WriteLine(Help);

        string line;
        // QuitRequested is checked before each read, so a command that makes the game quit ends
        // the loop without waiting for another line.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped before the echo, so they leave
            // nothing in the output.
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            // The loop reports and goes on only after FormatException from number parsing,
            // IndexOutOfRangeException from missing words, or ArgumentException from Run and
            // Enum.Parse. Any other exception ends the program.
            try
            {
                if (w[0] == "quit") break;
                Run(scene, w);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + e.Message + "\n" + Help);
            }
        }
        if (Engine.QuitRequested) Console.WriteLine("the game quit (Application.Quit)");
        return 0;
    }

    /// <summary>
    /// Parses with the invariant culture, so "1.5" means one and a half whatever the machine's
    /// locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Run(SceneBuilder scene, string[] w)
    {
        switch (w[0])
        {
            case "frames":
                Engine.Frames(int.Parse(w[1]));
                break;
            case "tap":
                // Makes one point per X Y pair and drops a trailing odd word. For example, "tap 1
                // 2 3" has four words, and (4 - 1) / 2 = 1 point, (1, 2).
                Vector2[] points = new Vector2[(w.Length - 1) / 2];
                if (points.Length == 0) throw new ArgumentException("tap needs X Y");
                for (int i = 0; i < points.Length; i++) points[i] = new Vector2(F(w[1 + 2 * i]), F(w[2 + 2 * i]));
                Engine.Tap(points);
                RunInput();
                break;
            case "drag":
                Engine.Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])));
                RunInput();
                break;
            case "key":
                Engine.Key(Enum.Parse<KeyCode>(w[1]));
                RunInput();
                break;
            case "button":
                // Finds a public, parameterless instance method of GameBeh by its exact,
                // case-sensitive name. An exception thrown inside it arrives wrapped in
                // TargetInvocationException, which Main does not report as a bad command.
                MethodInfo handler = typeof(GameBeh).GetMethod(w[1], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes)
                    ?? throw new ArgumentException("GameBeh has no public handler " + w[1]);
                handler.Invoke(scene.Game, null);
                Engine.Frames(1);
                break;
            case "show":
                Show(scene);
                break;
            default:
                throw new ArgumentException("unknown command " + w[0]);
        }
    }

    /// <summary>Runs the frames that the queued input takes, and one more in which the game handles it.</summary>
    static void RunInput()
    {
        while (Engine.HasPendingInput && !Engine.QuitRequested) Engine.Frame();
        // Tap queues two frame inputs and Drag queues twelve, so with this frame a tap runs three
        // frames and a drag thirteen. If the game quits meanwhile, this call runs none.
        Engine.Frames(1);
    }

    /// <summary>
    /// Lists only what Engine.Find returns: components on active objects in the scene, never
    /// prefabs. Renderers that are disabled or have no sprite are left out.
    /// </summary>
    public static void Show(SceneBuilder scene)
    {
        foreach (SpriteRenderer r in Engine.Find<SpriteRenderer>())
        {
            if (!r.enabled || !r.sprite) continue;
            Vector3 p = r.transform.position;
            Color c = r.color;
            // Tile and part art is drawn at run time, unnamed: named here by what it shows (a hole or a tile, the part's area).
            string sprite = r.sprite.name;
            if (sprite == "" && r.GetComponent<TileBeh>()) sprite = r.GetComponent<TileBeh>().isHole ? "hole" : "tile";
            if (sprite == "" && r.GetComponent<PartBeh>()) sprite = "part " + r.GetComponent<PartBeh>().type;
            Console.WriteLine(FormattableString.Invariant(
                $"{r.gameObject.name,-40} {sprite,-26} ({p.x:0.##}, {p.y:0.##}, {p.z:0.##}) rgba({c.r:0.##}, {c.g:0.##}, {c.b:0.##}, {c.a:0.##})"));
        }
        foreach (Image i in Engine.Find<Image>())
            if (i.sprite) Console.WriteLine($"image {i.gameObject.name}: {i.sprite.name}");
        foreach (Text t in Engine.Find<Text>()) Console.WriteLine($"text {t.gameObject.name}: {t.text}");
        // btnMusic and btnSounds sit on cnvSettings, which the game keeps hidden: their texts are listed too.
        foreach (GameObject button in new[] { scene.Sound.btnMusic, scene.Sound.btnSounds })
        {
            Text t = button.GetComponentInChildren<Text>();
            // The Contains test keeps a label from being listed twice once cnvSettings is shown.
            if (!Engine.Find<Text>().Contains(t)) Console.WriteLine($"text {t.gameObject.name} (hidden): {t.text}");
        }
        AudioSource music = scene.Sound.srcMusic;
        Console.WriteLine("music: " + (music.isPlaying ? music.clip.name : "none"));
        Console.WriteLine($"ads: banners requested {GoogleMobileAds.Api.BannerView.Requested}, interstitials shown {GoogleMobileAds.Api.InterstitialAd.Shown}");
    }
}
