using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes frame by frame, with a persistentDataPath of the test's own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Application.persistentDataPath = data;
        Time.timeScale = 1f;
        Scenes.Register();
        Host.log.Clear();
    }

    public void Dispose()
    {
        Directory.Delete(data, true);
    }

    protected static GameObject Get(string name)
    {
        return Scenes.named[name];
    }

    protected static T Get<T>(string name)
    {
        return Scenes.named[name].GetComponent<T>();
    }

    protected static void Load(string scene)
    {
        Host.Load(scene);
        Host.Frame();
    }

    /// <summary>
    /// Loads the hub with the continue flag, so the intro is skipped.
    /// </summary>
    protected void LoadHubAfterIntro()
    {
        File.WriteAllText(Path.Combine(data, "continueFlag.dat"), "");
        Load("Hub");
    }

    protected static void Play(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Frame();
        }
    }

    protected static void PlayUntil(Func<bool> done, int most)
    {
        for (int i = 0; i < most && !done(); i++)
        {
            Host.Frame();
        }
        Assert.True(done());
    }

    protected static void Press(string button)
    {
        Input.Press(button);
        Host.Frame();
    }

    /// <summary>
    /// Holds the axis for the frames, then lets go.
    /// </summary>
    protected static void Hold(string axis, float value, int frames)
    {
        Input.SetAxis(axis, value);
        Play(frames);
        Input.SetAxis(axis, 0f);
    }

    protected static void Click(string name)
    {
        Scenes.Click(name);
        Host.Frame();
    }

    protected static bool Logged(string text)
    {
        return Host.log.Any(line => line.Contains(text));
    }

    protected GameOptionsController.GameOptions SavedOptions()
    {
        return JsonUtility.FromJson<GameOptionsController.GameOptions>(File.ReadAllText(Path.Combine(data, "options.dat")));
    }
}
