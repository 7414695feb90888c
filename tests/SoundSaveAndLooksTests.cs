// Jobs 15 to 18 of JOBS.md, one test each: music and sounds with their option switches, progress saved
// across a restart, achievements and leaderboards without sign-in, and the looks that run by themselves.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from the lobby with StartToLobby and drives the game with the host's commands,
/// taps and timed waits. It then reads the outcome from Music(), Effects(), Data, the DataTable and
/// the Table's scene objects. Job16 calls StartToLobby a second time to read saved state back after
/// a restart. Job18 steps the frame loop one frame at a time to sample values that change by
/// themselves.
/// </summary>
public class SoundSaveAndLooksTests : GameTest
{
    [Fact]
    public void Job15_Sound_MusicFollowsEachScreenEffectsPlayAndBothFollowTheOptionSwitches()
    {
        StartToLobby();
        Assert.Equal("lobbyBGM", Music());
        Run("press 6");
        host.Wait(1);
        Assert.Equal("playBGM", Music());
        // After play music starts, a further 2.5 s reaches the step-0 dialogue with dialogueBGM.
        // Press 12 closes it and playBGM comes back.
        host.Wait(2.5f);
        Assert.Equal("dialogueBGM", Music());
        Run("press 12");
        host.Wait(1.2f);
        Assert.Equal("playBGM", Music());

        // Effects is called once with its result dropped before the tap, and only the later calls
        // are checked.
        Effects();
        Tap(true);
        Assert.Contains("stepSound", Effects());
        host.Wait(1.5f);
        Run("press 12"); // past the step-1 dialogue
        host.Wait(1.2f);
        TapWrong();
        Assert.EndsWith("failSound", Effects());
        // The four-second wait lets the fall reach the result screen, where gameoverBGM plays.
        // Press 7 then goes back to the lobby.
        host.Wait(4);
        Assert.Equal("gameoverBGM", Music());
        Run("press 7");
        host.Wait(3);
        Assert.Equal("lobbyBGM", Music());

        Run("press 3");
        Assert.EndsWith("menuSound", Effects());
        // After these three presses on the options screen, neither effects nor music play
        // anything.
        Run("press 18", "press 17", "press 13");
        host.Wait(1);
        Assert.Equal("none", Effects());
        Assert.Equal("none", Music());
    }

    [Fact]
    public void Job16_SavedProgress_SurvivesARestartAndDeleteDataStartsAfresh()
    {
        StartToLobby();
        // Music is switched off before the run, so the restart also shows that the bgm switch was
        // saved.
        Run("press 3", "press 17", "press 13");
        host.Wait(1);
        PlayPastTutorial();
        TapWrong();
        host.Wait(4);
        (int coin, int best) = (Data.coin, Data.highScore);
        // A best above zero keeps the later comparison from being met by the zero default.
        Assert.True(best > 0);

        // A new start reads the saved file afresh, as the phone's next launch would.
        StartToLobby();
        // bgm false and Music none show the off switch came back from the save. The lobby's coin
        // label is checked as well as Data.coin.
        Assert.Equal((coin, best, false), (Data.coin, Data.highScore, Data.bgm));
        Assert.Equal(best, host.Get<DataTable>().characterData_00.highScore);
        Assert.Equal(coin.ToString(), Table.coinText.GetComponent<Text>().text);
        Assert.Equal("none", Music());

        // After delete-data and a new start, the first-start values return: 1000 coins, no high
        // score and music on.
        Run("delete-data");
        StartToLobby();
        Assert.Equal((1000, 0, true), (Data.coin, Data.highScore, Data.bgm));
        Assert.Equal("lobbyBGM", Music());
    }

    [Fact]
    public void Job17_AchievementsAndLeaderboards_NotSignedInSoRunEndAndButtonsReturnQuietly()
    {
        StartToLobby();
        Data.totalScore = 500000; // records that reach score and kill achievements
        Data.killEnemy[0] = 5000;
        PlayPastTutorial();
        TapWrong();
        host.Wait(4);
        // Without sign-in the run still reaches the result screen and records update: totalScore
        // grows from 500000 by this run's score.
        Assert.False(Social.localUser.authenticated);
        Assert.Equal(SceneGui.GuiState.result, Gui.State);
        Assert.Equal((500000 + Gui.CurrentScore, Gui.CurrentScore), (Data.totalScore, Data.highScore));

        // Both commands return with the GUI still on the result screen.
        Run("achievements", "leaderboard");
        Assert.Equal(SceneGui.GuiState.result, Gui.State);
    }

    [Fact]
    public void Job18_Looks_EyesBlinkGradientFlickersTorchesFollowHardModePlatformAndCouponButtonOn()
    {
        StartToLobby();
        Assert.True(host.Get<PlatformBaseActivate>().activeObject.activeSelf);
        Assert.True(host.Get<CouponButtonActivate>().activeObject.activeSelf);

        Material face = Table.shownCharacter[0].transform.GetChild(0).GetComponent<Renderer>().materials[0];
        Image gradient = Table.topGradientGui.GetComponent<Image>();
        HashSet<Texture> faces = new HashSet<Texture>();
        float lowest = 1, highest = 0;
        // Across 360 stepped frames, every face texture shown is collected and the gradient
        // alpha's lowest and highest values are tracked.
        for (int frame = 0; frame < 360; frame++)
        {
            host.Step();
            faces.Add(face.GetTexture("Texture2D_2D5286EC"));
            lowest = Math.Min(lowest, gradient.color.a);
            highest = Math.Max(highest, gradient.color.a);
        }
        Assert.Contains(Table.characterFaceNormal2D[0], faces);
        Assert.Contains(Table.characterFaceCloseEye2D[0], faces);
        // The alpha must drop by more than 5% of its peak. For example, a peak of 1 needs a low
        // below 0.95.
        Assert.True(lowest < highest * 0.95f, "the top gradient flickers");

        Data.highScore = 700; // hard mode is open
        // Decoration pools 12 to 14 are taken, and every torch effect in them is gathered.
        // NotEmpty keeps the All checks below from passing over an empty list.
        List<GameObject> torches = Table.hidedDecoBlockObj.Skip(12).Take(3).SelectMany(pool => pool)
            .SelectMany(deco => deco.GetComponent<ChildEffects>().torchFxs).ToList();
        Assert.NotEmpty(torches);
        // The first press 44 turns every torch on, and the second turns them all off.
        Run("press 44");
        Assert.All(torches, torch => Assert.True(torch.activeSelf));
        Run("press 44");
        Assert.All(torches, torch => Assert.False(torch.activeSelf));
    }
}
