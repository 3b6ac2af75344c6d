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
        Engine.Frames(30);
    }

    public void Tap(float x, float y) { Engine.Tap(new Vector2(x, y)); Input(); }
    public void Key() { Engine.Key(KeyCode.Escape); Input(); }

    static void Input()
    {
        while (Engine.HasPendingInput) Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Names of the sprites drawn by the live objects whose name starts with the given prefab's.</summary>
    public static List<SpriteRenderer> Drawn(string objectName) =>
        Engine.Find<SpriteRenderer>().Where(r => r.enabled && r.sprite && r.gameObject.name.StartsWith(objectName)).ToList();

    public void Dispose()
    {
        try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
    }
}
