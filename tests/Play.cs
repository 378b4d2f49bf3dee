using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Helpers shared by the tests: a fresh game, and what the run printed.</summary>
public abstract class Play
{
    protected Play()
    {
        Player.Boot();
        Host.Output = null;
    }

    protected static void Start(string scene) => Host.LoadScene(scene);

    protected static T Find<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();

    protected static bool Printed(string text) => Host.Lines.Any(l => l.Contains(text));

    /// <summary>Runs frames until the line appears, at most the given seconds.</summary>
    protected static bool WaitFor(string text, float seconds)
    {
        for (float t = 0; t < seconds; t += Host.FrameTime)
        {
            if (Printed(text)) return true;
            Host.Frame();
        }
        return Printed(text);
    }

    protected static void NoErrors() => Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
}
