using System;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh device: the engine and every static field back to their first values,
/// an empty data folder, a fixed random seed, the start's scenes registered.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest() => Fresh();

    /// <summary>The engine and every static field back to their first values, on this test's data folder.</summary>
    protected void Fresh()
    {
        Host.Reset(typeof(GameManager).Assembly);
        Host.DataPath = DataFolder;
        Host.Seed = 1;
        Host.Log = s => { };
        Program.RegisterScenes();
    }

    /// <summary>Opens a scene as the start does and runs its first frame.</summary>
    protected void Open(int scene)
    {
        Host.Load(scene);
        Host.Step();
    }

    /// <summary>Runs input commands as the start reads them; returns what they printed.</summary>
    protected string Do(params string[] commands)
    {
        var before = Output.ToString().Length;
        foreach (string c in commands) Program.Execute(c, Output);
        return Output.ToString().Substring(before);
    }

    protected string Screen() => Do("screen");

    /// <summary>Runs the game half a second at a time until the condition holds (or the time is up).</summary>
    protected bool WaitUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0f; t < seconds && !condition(); t += 0.5f) Do("wait 0.5");
        return condition();
    }

    /// <summary>Taps the share card (a random other design each time) until the named label shows; returns the screen.</summary>
    protected string TapUntilShown(string label)
    {
        for (int i = 0; i < 20; i++)
        {
            string screen = Screen();
            if (screen.Contains(label + ":")) return screen;
            Do("tap ShareCard");
        }
        return "";
    }

    /// <summary>The one-time tips already seen, so that none holds a job that isn't about them.</summary>
    protected static void TipsSeen()
    {
        foreach (string tip in new[] { "PizzaTutorial", "ShieldTutorial", "AbilityTutorial", "ScrapTutorial", "BarrelRollTutorial", "EMRTutorial", "MultiChargerTutorial" })
            UnityEngine.PlayerPrefs.SetInt(tip, 1);
    }

    /// <summary>Scripts must not throw while a job runs.</summary>
    protected void NoErrors() => Assert.True(Host.Errors.Count == 0, string.Join("\n\n", Host.Errors.Take(3)));

    public virtual void Dispose()
    {
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
