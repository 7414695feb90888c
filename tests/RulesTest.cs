// Shared steps of the rules tests (the *RulesTests files): a run without the teacher's dialogues, a run
// ended on the result screen, and a restart that reads progress back from the PlayerPrefs file.
using System;
using UnityEngine;
using Xunit;

public abstract class RulesTest : GameTest
{
    /// <summary>The text of the scene object with that name.</summary>
    protected static string Text(string name) => TextOf(Scenes.Named[name]);

    /// <summary>Marks every dialogue as seen, so a run starts without one.</summary>
    protected void SkipDialogues()
    {
        Array.Fill(Data.clearTutorial, true);
        Array.Fill(Data.clearStage, true);
    }

    /// <summary>From the lobby: PLAY, then the screen change into the run.</summary>
    protected void StartRun()
    {
        SkipDialogues();
        Run("press 6");
        host.Wait(2);
    }

    /// <summary>A wrong tap, then time for the result screen's count-up and its buttons.</summary>
    protected void EndRun()
    {
        TapWrong();
        Assert.Equal(PlayLogic.GameState.End, host.Get<PlayLogic>().State);
        host.Wait(3);
    }
}
