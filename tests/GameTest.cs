// Shared start of the tests: each test plays a fresh game built by the host's own scenes, with its own
// temporary PlayerPrefs file, on a phone set to English. The engine is one player for the whole process,
// so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly GameHost host = new GameHost();
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Store.SetPaidForTest(false);
        UnityEngine.Random.InitState(1);
    }

    protected GameData Data => host.Get<DataTable>().gameData;

    protected SceneGui Gui => host.Get<SceneGui>();

    protected ResourceTable Table => host.Get<ResourceTable>();

    protected static string TextOf(GameObject obj) => obj.GetComponent<Text>().text;

    protected string Music() => host.Music();

    /// <summary>The effect sounds that show names as played since the previous show, or "none".</summary>
    protected string Effects() => host.Show().Split(Environment.NewLine).Last().Substring("effects: ".Length);

    /// <summary>Starts the game (again, for a restart) and lets the splash and the caution pass.</summary>
    protected void StartToLobby()
    {
        host.Start();
        host.Wait(6);
    }

    /// <summary>Runs the commands in order; a refused click fails the test.</summary>
    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.DoesNotContain("refused", host.Execute(command));
        }
    }

    /// <summary>True when the right button is the tap that reaches the next block.</summary>
    protected bool RightIsCorrect() => host.Reaches("right");

    /// <summary>One tap, correct or wrong, then a short wait for the step to play.</summary>
    protected void Tap(bool correct)
    {
        Run(RightIsCorrect() == correct ? "right" : "left");
        host.Wait(0.2f);
    }

    /// <summary>PLAY from the lobby; the tutorial dialogues of steps 0 and 1 are skipped when they open.</summary>
    protected void PlayPastTutorial()
    {
        Run("press 6");
        host.Wait(3.5f);
        SkipDialogue();
        Tap(true);
        host.Wait(1.5f);
        SkipDialogue();
    }

    void SkipDialogue()
    {
        if (host.Get<SceneGui>().State == SceneGui.GuiState.dialogue)
        {
            Run("press 12");
            host.Wait(1.2f);
        }
    }

    /// <summary>A tap that surely misses: while both sides reach a block, correct taps come first.</summary>
    protected void TapWrong()
    {
        while (host.Reaches("right") && host.Reaches("left"))
        {
            Tap(true);
        }
        Tap(false);
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }
}
