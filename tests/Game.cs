using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The app on a data folder of its own, started through the example's scenes and actions; a test
/// fails when a script threw.
/// </summary>
public sealed class Game : IDisposable
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    public readonly string data = Path.Combine(Path.GetTempPath(), "bird-test-" + Guid.NewGuid().ToString("N"));
    public Actions actions;
    readonly int scene;

    public Game(bool tutorialDone = true, string platform = null, float fps = 60, float wait = 6.5f, int scene = 0)
    {
        this.scene = scene;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
        if (tutorialDone)
            PlayerPrefs.SetInt("tutorial", 1);
        Console.SetOut(log);
        Restart(fps, wait);
    }

    /// <summary>Closes the app and starts it again on the same data, from its scene (the title, into the game).</summary>
    public void Restart(float fps = 60, float wait = 6.5f)
    {
        EngineHost.Reset();
        foreach (string name in new[] { "m_StoreController", "m_StoreExtensionProvider", "restoring", "restoredNothing" })
        {
            FieldInfo f = typeof(IAPController).GetField(name, Any);
            f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
        }
        typeof(LevelLoader).GetField("created", Any).SetValue(null, false);
        UnityEngine.Random.InitState(7);
        actions = new Actions(scene) { fps = fps };
        Wait(wait);
    }

    public string Run(string line) { return actions.Run(line); }
    public void Wait(float seconds) { actions.Wait(seconds); }
    public string Log { get { return log.ToString(); } }

    public static GameObject Object(string name) { return GameObject.Find(name) ?? EngineHost.FindInactive(name); }
    public static T Get<T>(string name) { return Object(name).GetComponent<T>(); }
    public static bool Active(string name) { return GameObject.Find(name) != null; }
    public static string Text(string name) { return Get<TMP_Text>(name).text; }
    public static GameControl Control { get { return Get<GameControl>("GameController"); } }
    public static SavedGame.Data Save { get { return Control.savedGame; } }
    public static AvianPlayerController Bird { get { return Get<AvianPlayerController>("Player"); } }
    public static Vector3 BirdAt { get { return Object("Player").transform.position; } }

    public static object Private(object target, string name, params object[] args)
    {
        Type type = target as Type ?? target.GetType();
        object self = target is Type ? null : target;
        FieldInfo f = type.GetField(name, Any);
        return f != null ? f.GetValue(self) : type.GetMethod(name, Any).Invoke(self, args);
    }

    public static void SetPrivate(object target, string name, object value)
    {
        target.GetType().GetField(name, Any).SetValue(target, value);
    }

    /// <summary>The live obstacles and points of light the pooler has planted.</summary>
    public static List<GameObject> Spawned()
    {
        return ((List<GameObject>)Private(Get<ObstaclePooler>("ObjectPooler"), "instantiatedObstacles")).Where(g => g != null).ToList();
    }

    /// <summary>The save as it is on disk.</summary>
    public SavedGame.Data Saved()
    {
        using (FileStream file = File.OpenRead(Path.Combine(data, "SavedForest.dat")))
            return (SavedGame.Data)new BinaryFormatter().Deserialize(file);
    }

    /// <summary>
    /// Flies as a player does, for up to the given seconds or until done says so: holds the touch to
    /// climb toward the target's height, lets go to glide, and tilts toward its x.
    /// </summary>
    public bool Fly(Func<Vector3> target, float seconds, Func<bool> done)
    {
        bool pressed = false;
        for (int i = 0; i < seconds * actions.fps; i++)
        {
            if (done())
                return true;
            Vector3 at = BirdAt, to = target();
            float ahead = at.y + Object("Player").GetComponent<Rigidbody>().velocity.y * 0.25f;
            float roll = (float)Private(Bird, "roll");
            float wanted = Mathf.Clamp((to.x - at.x) * 0.6f, -12, 12) * 30 / 13;
            Input.acceleration = new Vector3(Mathf.Clamp((wanted - roll) / 7, -1, 1), 0, 0);
            if (pressed != ahead < to.y && Math.Abs(ahead - to.y) > 0.5f)
                Run((pressed = !pressed) ? "press" : "release");
            else
                Wait(1 / actions.fps);
        }
        return done();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
        Environment.SetEnvironmentVariable("GENERATE_TERRAIN_ON_LOAD", null);
        try { Directory.Delete(data, true); } catch (IOException) { }
        Assert.True(EngineHost.errors.Count == 0, "a script threw: " + string.Join("\n", EngineHost.errors));
    }
}
