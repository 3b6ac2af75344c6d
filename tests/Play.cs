// Helpers for the tests: a fresh scene as the host builds it, in a temporary save folder, and a player's input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
    public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "tilegame-tests-" + Guid.NewGuid().ToString("N"));
    public SceneBuilder Scene;

    public Play() { Directory.CreateDirectory(SaveFolder); Start(); }

    /// <summary>Builds the scene anew over the same save folder and runs the game's setup.</summary>
    public void Start()
    {
        Scene = SceneBuilder.Build(SaveFolder);
        // A new process starts with no tile selected; a selection left by an earlier test's scene would pair with the next tap.
        foreach (string name in new[] { "selected1", "selected2", "selectedGlow1", "selectedGlow2" })
            typeof(TileBeh).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Engine.Frames(30);
    }

    public void Tap(float x, float y) => Tap(new Vector2(x, y));
    /// <summary>Taps at every point in one frame, as several fingers (two players) do.</summary>
    public void Tap(params Vector2[] points) { Engine.Tap(points); Input(); }
    public void Key() { Engine.Key(KeyCode.Escape); Input(); }

    static void Input()
    {
        while (Engine.HasPendingInput) Engine.Frame();
        Engine.Frame();
    }

    // ---- getting to a level as a player does ----

    /// <summary>Picks the first save slot: the main menu shows.</summary>
    public void ChooseSlot() { Tap(-3, -1); Engine.Frames(60); }

    /// <summary>From the main menu: Levels (free play), its map opens.</summary>
    public void OpenFreeLevels() { Tap(0, -1); Engine.Frames(60); }

    /// <summary>From the main menu: Multiplayer, the duel map opens.</summary>
    public void OpenDuels() { Tap(2.5f, -1); Engine.Frames(60); }

    /// <summary>Where the campaign signs stand (GameBeh.StartCampaignButton).</summary>
    public static readonly Vector2 OriginalSign = new Vector2(-3f, 0f), WinterSign = new Vector2(3f, 0f), TutorialSign = new Vector2(0f, 2.5f);

    /// <summary>From the main menu: Campaign, then a campaign's sign; its map opens.</summary>
    public void OpenCampaign(Vector2 sign) { Tap(-2.5f, -1); Engine.Frames(60); Tap(sign); Engine.Frames(60); }

    public static TableBeh Table => Engine.Find<TableBeh>()[0];

    /// <summary>The map level drawn with the level's map sprite (mapLevelSprites[N], N the level's number).</summary>
    public static MapLevelBeh MapLevel(int mapSprite) =>
        Engine.Find<MapLevelBeh>().FirstOrDefault(m => m.GetComponent<SpriteRenderer>().sprite.name == "mapLevelSprites[" + mapSprite + "]");

    /// <summary>Drags the map until the level is on screen, taps it and waits until its board is in play.</summary>
    public void StartLevel(int mapSprite)
    {
        for (int i = 0; i < 40 && Math.Abs(MapLevel(mapSprite).transform.position.x) > 4; i++)
        {
            float x = MapLevel(mapSprite).transform.position.x;
            Engine.Drag(new Vector2(x > 0 ? 4 : -4, -4.5f), new Vector2(x > 0 ? -4 : 4, -4.5f));
            Input();
        }
        Vector3 at = MapLevel(mapSprite).transform.position;
        Tap(at.x, at.y);
        WaitFor(() => Table.GetState() == TableState.Playing, 3000);
    }

    /// <summary>Runs frames until the condition holds (or the limit passes); true if it holds.</summary>
    public static bool WaitFor(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames && !condition(); i++) Engine.Frame();
        return condition();
    }

    // ---- the board ----

    /// <summary>
    /// Board tiles that a tap reaches now: live, active, with their collider on and on screen; not moving
    /// in a chain, unless asked (the duel's boards never stop).
    /// </summary>
    public static List<TileBeh> Tiles(bool inChains = false) =>
        Engine.Find<TileBeh>().Where(t => t.state == TileState.Active && t.GetComponent<BoxCollider2D>().enabled && (inChains || !t.IsInChain())
            && Math.Abs(t.transform.position.x) < 8.5f && Math.Abs(t.transform.position.y) < 4.8f).ToList();

    public static List<int> Types(TileBeh t) => t.parts.Select(p => p.GetComponent<PartBeh>().type).OrderBy(x => x).ToList();

    /// <summary>A shape tile whose parts are just the parts of a hole tile: tapping both fills the hole.</summary>
    public static (TileBeh shape, TileBeh hole)? FullMatch()
    {
        List<TileBeh> tiles = Tiles();
        foreach (TileBeh hole in tiles.Where(t => t.isHole))
            foreach (TileBeh shape in tiles.Where(t => !t.isHole))
                if (Types(shape).SequenceEqual(Types(hole))) return (shape, hole);
        return null;
    }

    /// <summary>A shape tile whose parts are some, not all, of a hole tile's parts: in a non-strict area tapping both cuts them out.</summary>
    public static (TileBeh shape, TileBeh hole)? PartialMatch()
    {
        List<TileBeh> tiles = Tiles();
        foreach (TileBeh hole in tiles.Where(t => t.isHole && !t.brdAreaScheme.IsStrictHoles()))
            foreach (TileBeh shape in tiles.Where(t => !t.isHole && !t.brdAreaScheme.IsStrictHoles()))
                if (Types(shape).Count < Types(hole).Count && Types(shape).All(Types(hole).Contains)) return (shape, hole);
        return null;
    }

    /// <summary>Two tiles of one player whose parts have no conflict under the level's rules: tapping both merges them.</summary>
    public static bool Conflict(TileBeh a, TileBeh b) =>
        Types(a).Any(x => Types(b).Any(y => a.rules.HasConflictWithArea(y, x)));

    /// <summary>Taps the tile where it is drawn.</summary>
    public void TapTile(TileBeh t) => Tap(t.transform.position.x, t.transform.position.y);

    /// <summary>The number that a tile of the numbers rules shows (areas 0-9 units alone, 10-19 tens, 20-29 units).</summary>
    public static int Number(TileBeh t) => Types(t).Sum(a => a < 10 ? a : a < 20 ? (a - 10) * 10 : a - 20);

    /// <summary>
    /// Tiles to tap in turn for a move that makes progress, as a player who sees the whole board plays:
    /// a shape into its hole; else (numbers) parts that add up to a hole's number; else (squares, sudoku)
    /// parts without conflict that make a full set. Null when the board holds no such move.
    /// </summary>
    public static List<TileBeh> Move()
    {
        var match = FullMatch() ?? PartialMatch();
        if (match != null) return new List<TileBeh> { match.Value.shape, match.Value.hole };
        List<TileBeh> parts = Tiles().Where(t => !t.isHole).ToList();
        GameRules rules = parts.Count > 0 ? parts[0].rules : null;
        if (rules is GameRulesNumbers)
        {
            foreach (TileBeh hole in Tiles().Where(t => t.isHole))
            {
                budget = 20000;
                List<TileBeh> group = Group(parts, new List<TileBeh>(), 0, g => g.Sum(Number) == Number(hole), g => g.Sum(Number) > Number(hole));
                if (group != null) return group.Append(hole).ToList();
            }
        }
        budget = 200000;
        if (rules is GameRulesSudoku sudoku)
            return Group(parts, new List<TileBeh>(), 0, g => sudoku.CheckFullSet(g.SelectMany(Types).ToList()), g => false);
        if (rules is GameRulesSquares squares)
            return Group(parts, new List<TileBeh>(), 0, g => squares.CheckFullSet(g.SelectMany(Types).ToList()), g => false);
        return null;
    }

    static int budget;

    /// <summary>Depth-first: two or more tiles from 'from' (index on), no two in conflict, that make 'done' true.</summary>
    static List<TileBeh> Group(List<TileBeh> from, List<TileBeh> group, int start, Func<List<TileBeh>, bool> done, Func<List<TileBeh>, bool> over)
    {
        if (group.Count >= 2 && done(group)) return new List<TileBeh>(group);
        if (over(group) || group.Count >= 8 || --budget < 0) return null;
        for (int i = start; i < from.Count; i++)
        {
            if (!(from[i].rules is GameRulesNumbers) && group.Any(t => Conflict(t, from[i]))) continue;
            group.Add(from[i]);
            List<TileBeh> found = Group(from, group, i + 1, done, over);
            group.RemoveAt(group.Count - 1);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>Plays moves until the level leaves play (or no move is left, or the limit passes).</summary>
    public int PlayToEnd(int maxMoves)
    {
        int moves = 0;
        while (moves < maxMoves && Table.GetState() == TableState.Playing)
        {
            List<TileBeh> move = Move();
            // No move yet: new tiles may still be on their way in.
            for (int wait = 0; move == null && wait < 20 && Table.GetState() == TableState.Playing; wait++) { Engine.Frames(30); move = Move(); }
            if (move == null) break;
            foreach (TileBeh t in move) TapTile(t);
            moves++;
            Engine.Frames(5);
        }
        return moves;
    }

    /// <summary>
    /// A row of digit sprites of the given prefab read as text, left to right ("1.5%", "F 0:02:30"):
    /// digitSprites 0-9 are the digits, then the colon, the point, the percent, the flag (F) and a space.
    /// </summary>
    public static string Row(string prefab, float x, float y) =>
        string.Concat(Drawn(prefab)
            .Where(r => Mathf.Abs(r.transform.position.y - y) < 0.01f && Mathf.Abs(r.transform.position.x - x) < 1f)
            .OrderBy(r => r.transform.position.x)
            .Select(r => int.Parse(r.sprite.name.Split('[', ']')[1]) switch { 10 => ":", 11 => ".", 12 => "%", 13 => "F", 14 => " ", int n => n.ToString() }));

    /// <summary>Names of the sprites drawn by the live objects whose name starts with the given prefab's.</summary>
    public static List<SpriteRenderer> Drawn(string objectName) =>
        Engine.Find<SpriteRenderer>().Where(r => r.enabled && r.sprite && r.gameObject.name.StartsWith(objectName)).ToList();

    public void Dispose()
    {
        try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
    }
}
