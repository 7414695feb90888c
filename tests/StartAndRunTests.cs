// Jobs 1 to 7 of JOBS.md, one test each: the start, a run, time over, fever, pause and continue, the
// result screen and the teacher's dialogues, played through the host's commands and frame loop.
using com.apptutti.ad;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test plays one part of the game through the host's commands, frame steps and timed waits.
/// It then checks Gui, PlayLogic, PlayCharacter, Data and the Table's scene objects. Logic calls
/// host.Get on each use, so it reads whatever PlayLogic the host holds at that moment. Most tests
/// call PlayPastTutorial to reach free play, use Tap(true) for correct steps and TapWrong to end a
/// run, and wait four seconds for the result screen. Job1 calls host.Start itself, so it sees the
/// first-start defaults and the splash.
/// </summary>
public class StartAndRunTests : GameTest
{
    PlayLogic Logic => host.Get<PlayLogic>();

    [Fact]
    public void Job1_Start_FirstRunShowsLobbyWith1000Coins10GemsAndSystemLanguage()
    {
        // LANG is set to ko_KR before host.Start, and the test later expects Data.language to be
        // kr.
        System.Environment.SetEnvironmentVariable("LANG", "ko_KR.UTF-8");
        host.Start();
        host.Wait(1.5f);
        // At 1.5 s the signature splash is fully shown. About 7 s in total reaches the lobby.
        Assert.Equal(1f, Scenes.Named["signature"].GetComponent<CanvasGroup>().alpha);
        host.Wait(5.5f);

        Assert.Equal(SceneGui.GuiState.lobby, Gui.State);
        Assert.False(Table.caution.activeSelf);
        Assert.Equal((1000, 10), (Data.coin, Data.gem));
        Assert.Equal((TextOf(Table.coinText), TextOf(Table.gemText)), ("1000", "10"));
        Assert.Equal("kr", Data.language);
        Assert.Equal("lobbyBGM", Music());
        float biggest = 0;
        // Over 120 frames the logo's x scale must peak above 1.02, which shows it pulses rather
        // than staying at 1.
        for (int frame = 0; frame < 120; frame++)
        {
            host.Step();
            biggest = System.Math.Max(biggest, Table.titleLogoGui.transform.localScale.x);
        }
        Assert.True(biggest > 1.02f, "the title logo pulses");
    }

    [Fact]
    public void Job2_Run_CorrectStepsScoreAndWrongStepEndsRunWithSavedRecords()
    {
        StartToLobby();
        PlayPastTutorial();
        // Thirty correct taps, after which the score must equal PlayBlock's MoveCount, one point
        // per step.
        for (int i = 0; i < 30; i++)
        {
            Tap(true);
        }
        Assert.True(Gui.CurrentScore > 10);
        Assert.Equal(host.Get<PlayBlock>().MoveCount, Gui.CurrentScore);

        TapWrong();
        // Score and earnings are read right after the wrong tap, before the result screen opens.
        int score = Gui.CurrentScore, earned = Gui.EarnCoin;
        Assert.Equal(PlayLogic.GameState.End, Logic.State);
        Assert.Equal(PlayCharacter.CharacterState.LoseFooting, host.Get<PlayCharacter>().State);
        host.Wait(4);

        Assert.Equal(SceneGui.GuiState.result, Gui.State);
        Assert.Equal(score.ToString(), TextOf(Table.resultScoreGui.transform.GetChild(0).gameObject));
        // The save is read straight from PlayerPrefs under the GameData key, so the check covers
        // what was stored. Coin is the starting 1000 plus this run's earnings, and highScore and
        // totalScore both equal this first run's score.
        GameData saved = JsonUtility.FromJson<GameData>(PlayerPrefs.GetString(nameof(GameData), ""));
        Assert.Equal((1000 + earned, score, score), (saved.coin, saved.highScore, saved.totalScore));
        Assert.Equal(score, host.Get<DataTable>().characterData_00.totalScore);
    }

    [Fact]
    public void Job3_TimeOver_CountdownRunsOutAfter60SecondsAndEndsTheRun()
    {
        StartToLobby();
        PlayPastTutorial();
        Tap(true);
        Image countdown = Table.countdownFillGui.GetComponent<Image>();
        host.Wait(30);
        Assert.Equal(PlayLogic.GameState.Start, Logic.State);
        // Halfway through the 60-second countdown the fill must be between 0.4 and 0.55, around
        // 0.5.
        Assert.InRange(countdown.fillAmount, 0.4f, 0.55f);

        // 30 s plus 31 s passes the 60-second limit: the run ends and the fill reaches 0.
        host.Wait(31);
        Assert.Equal(PlayLogic.GameState.End, Logic.State);
        Assert.Equal(0f, countdown.fillAmount);
        host.Wait(3);
        Assert.Equal(SceneGui.GuiState.result, Gui.State);
        // This is the first run, so totalScore holds just this run's score.
        Assert.Equal(Gui.CurrentScore, Data.totalScore);
    }

    [Fact]
    public void Job4_Fever_FastTapsFillGaugeAutoModeStepsThenLeavesGamePaused()
    {
        StartToLobby();
        Data.clearStage[0] = true; // the step-100 dialogue was seen, so the auto steps pass 100 freely
        PlayPastTutorial();
        PlayCharacter character = host.Get<PlayCharacter>();
        // Taps the correct side every 0.1 s, at most 80 times, stopping as soon as the character
        // enters AutoMode.
        for (int i = 0; i < 80 && character.Mode != PlayCharacter.CharacterMode.AutoMode; i++)
        {
            Run(RightIsCorrect() ? "right" : "left");
            host.Wait(0.1f);
        }
        Assert.Equal(PlayCharacter.CharacterMode.AutoMode, character.Mode);
        Assert.Equal("100.0 %", TextOf(Table.feverGaugeText));
        Assert.Equal("feverBGM", Music());

        int score = Gui.CurrentScore;
        // Ten seconds of auto mode must add more than 40 points, after which normal mode returns
        // with the game paused until the next tap.
        host.Wait(10);
        Assert.True(Gui.CurrentScore > score + 40, "auto mode steps by itself");
        Assert.Equal(PlayCharacter.CharacterMode.NormalMode, character.Mode);
        Assert.Equal(PlayLogic.GameState.Pause, Logic.State);
        Assert.Equal("playBGM", Music());
        host.Wait(2);
        Assert.False(Table.feverText.activeSelf, "the fever banner leaves");
        Tap(true);
        Assert.Equal(PlayLogic.GameState.Start, Logic.State);

        // The space key puts the character back into AutoMode.
        Run("key space");
        Assert.Equal(PlayCharacter.CharacterMode.AutoMode, character.Mode);
    }

    [Fact]
    public void Job5_Pause_PauseFreezesTimerContinueAndTapResumeBackgroundPauses()
    {
        StartToLobby();
        PlayPastTutorial();
        Tap(true);
        Image countdown = Table.countdownFillGui.GetComponent<Image>();

        Run("press 2");
        host.Wait(1);
        // Press 2 pauses at timeScale 0, and the fill staying equal across two seconds shows the
        // countdown stopped.
        Assert.Equal((PlayLogic.GameState.Pause, SceneGui.GuiState.pause, 0f), (Logic.State, Gui.State, Time.timeScale));
        float left = countdown.fillAmount;
        host.Wait(2);
        Assert.Equal(left, countdown.fillAmount);

        // Press 10 brings the GUI back to play at timeScale 1. After a tap the run restarts and
        // the countdown moves on.
        Run("press 10");
        host.Wait(1);
        Assert.Equal((SceneGui.GuiState.play, 1f), (Gui.State, Time.timeScale));
        Tap(true);
        Assert.Equal(PlayLogic.GameState.Start, Logic.State);
        Assert.True(countdown.fillAmount < left);

        // Sending the app to the background pauses a running game, the same states as the pause
        // button.
        Run("background");
        host.Wait(1);
        Assert.Equal((PlayLogic.GameState.Pause, SceneGui.GuiState.pause), (Logic.State, Gui.State));
    }

    [Fact]
    public void Job6_ResultScreen_DoubleReviveRestartHomeAndAnInterstitialEveryFewRuns()
    {
        StartToLobby();
        PlayPastTutorial();
        // Taps at most 90 times until some coins are earned, so the doubling check has a nonzero
        // amount.
        for (int i = 0; i < 90 && Gui.EarnCoin == 0; i++)
        {
            Tap(true);
        }
        TapWrong();
        host.Wait(4);
        int earned = Gui.EarnCoin, coins = Data.coin;
        Assert.True(earned > 0);

        // Press 8 doubles the reward: Data.coin gains the earned amount once more and the label
        // shows twice it. For example, 5 earned gives coins + 5 and a label of 10.
        Run("press 8");
        host.Wait(1);
        Assert.Equal(coins + earned, Data.coin);
        Assert.Equal((2 * earned).ToString(), TextOf(Table.resultEarnCoinGui.transform.GetChild(0).gameObject));

        // Press 42 revives for 900 coins and returns to play in the Ready state.
        Run("press 42");
        host.Wait(3);
        Assert.Equal(coins + earned - 900, Data.coin);
        Assert.Equal((SceneGui.GuiState.play, PlayLogic.GameState.Ready), (Gui.State, Logic.State));

        TapWrong();
        host.Wait(4);
        // Press 9 restarts with the score back at 0.
        Run("press 9");
        host.Wait(3);
        Assert.Equal((SceneGui.GuiState.play, 0), (Gui.State, Gui.CurrentScore));

        int interstitials = SuperSDK.getInstance().interstitialsShown;
        // Ends a run and returns to the lobby, at most eight times, stopping once the interstitial
        // count rises.
        for (int run = 0; run < 8 && SuperSDK.getInstance().interstitialsShown == interstitials; run++)
        {
            TapWrong();
            host.Wait(4);
            Run("press 7");
            host.Wait(3);
            Assert.Equal(SceneGui.GuiState.lobby, Gui.State);
            Run("press 6");
            host.Wait(2.5f);
        }
        Assert.True(SuperSDK.getInstance().interstitialsShown > interstitials);
    }

    [Fact]
    public void Job7_Dialogues_TutorialOpensAtSteps0And1TypesPagesSkipsThenPlayContinues()
    {
        StartToLobby();
        DialogueData lines = host.Get<DataTable>().dialogueData;
        Run("press 6");
        // Press 6 starts play, and after six seconds the step-0 dialogue shows the name and first
        // line of dialogue_0.
        host.Wait(6);
        Assert.Equal(SceneGui.GuiState.dialogue, Gui.State);
        Assert.Equal((lines.dialogue_0[0], lines.dialogue_0[1]), (TextOf(Table.dialogueNameText), TextOf(Table.dialogueText)));

        // Press 11 pages to the next line, and press 12 then leaves the dialogue for play.
        Run("press 11");
        host.Wait(3);
        Assert.Equal(lines.dialogue_0[2], TextOf(Table.dialogueText));
        Run("press 12");
        host.Wait(1.2f);
        Assert.Equal(SceneGui.GuiState.play, Gui.State);

        // One correct step brings the step-1 dialogue, showing dialogue_1[1] after five seconds.
        Tap(true);
        host.Wait(5);
        Assert.Equal(SceneGui.GuiState.dialogue, Gui.State);
        Assert.Equal(lines.dialogue_1[1], TextOf(Table.dialogueText));
        Run("press 12");
        host.Wait(1.2f);
        Tap(true);
        Assert.Equal((SceneGui.GuiState.play, PlayLogic.GameState.Start), (Gui.State, Logic.State));
        // Both tutorial flags are set once the two dialogues have been passed.
        Assert.Equal(new[] { true, true }, Data.clearTutorial);
    }
}
