// Each test starts the game as the example does, on a fresh persistentDataPath. The stand-in's
// state is global, so tests run one at a time; the game's own static fields outlive a reset of
// the stand-in, so they are put back to their first values here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static List<(FieldInfo field, object value)> firstValues;
    protected static readonly string Assets = FindAssets();
    // persistentDataPath, with the phone's Pictures folder beside it
    protected readonly string Root = Path.Combine(Path.GetTempPath(), "nails-test-" + Guid.NewGuid().ToString("N"));
    protected string Data => Path.Combine(Root, "data");
    protected readonly List<string> Log = new List<string>();

    protected GameTest() => Start();

    protected void Start()
    {
        ResetGameStatics();
        Player.Reset();
        Player.Output = Log.Add;
        Host.Start(Assets, Data);
    }

    // Quits (PlayerPrefs are saved) and starts the game again on the same data.
    protected void Restart()
    {
        Player.Quit();
        Start();
    }

    protected void Run(params string[] commands)
    {
        foreach (string c in commands) Host.Execute(c);
    }

    protected static GameObject Find(string spec) => Host.Find(spec);

    protected static GameObject Nail(int finger) => Parser.getSakaObject(finger);

    // pixels of a nail's paint texture (or glitter mask) with some alpha
    protected static int Painted(int finger, string texture = "_zacrtanje") =>
        ((Texture2D)Nail(finger).GetComponent<Renderer>().material.GetTexture(texture)).GetPixels32().Count(p => p.a > 0);

    // where an object of the hand is on the screen, as "x y" for the pointer commands
    protected static string OnScreen(GameObject g)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
        return FormattableString.Invariant($"{p.x} {p.y}");
    }

    protected void NewDesign() => Run("call MenuManager.NewGame", "wait 1.2");

    // a stroke over the middle of the screen, where the zoomed nail is
    protected void Stroke(float x = 940, float y = 500) => Run($"down {x} {y}", $"drag {x + 50} {y + 80} 8", "up");

    public void Dispose()
    {
        Player.Reset();
        if (Directory.Exists(Root)) Directory.Delete(Root, true);
    }

    static void ResetGameStatics()
    {
        Assembly game = typeof(MenuManager).Assembly;
        if (firstValues == null)
        {
            firstValues = new List<(FieldInfo, object)>();
            foreach (Type t in game.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) firstValues.Add((f, f.GetValue(null)));
            }
        }
        foreach (var (field, value) in firstValues) field.SetValue(null, value);
        DoOnMainThread.ExecuteOnMainThread.Clear();
    }

    static string FindAssets()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return Path.Combine(d.FullName, "Assets");
        throw new DirectoryNotFoundException("Assets");
    }
}
