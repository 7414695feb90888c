/*
 * Routes each player input through PlayLogic and fans the result out to the play subsystems. In
 * the Start state an input is judged. A correct input sets the shared step flags and passes them
 * to every subsystem and to sound. A wrong input ends the game, saves results, reports
 * achievements and starts the result sequence. Ready and Pause switch to Start first and then
 * handle the same input again. An auto mode coroutine sends inputs through gm.UserInput for a
 * given count and, unless the game has ended, leaves it paused when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayController : MonoBehaviour 
{
    #region Object Class & GameObject, Value

    public GameMaster    gm;
    public PlayLogic     logic;
    public PlayBlock     block;
    public PlaySubBlock  subBlock;
    public PlayDecoBlock decoBlock;
    public PlayEnemy     enemy;
    public PlayEnemyGui  enemyGui;
    public PlayFever     fever;
    public PlayGrade     grade;
    public PlaySign      sign;
    public PlayCoin      coin;
    public PlayGem       gem;
    public PlayTimer     timer;
    public PlayTimeItem  timeItem;
    public PlayButton    button;
    public PlayCharacter character;
    public PlayEffect    fx;
    public PlayDialogue  dialogue;
    public DataController data;

    public SceneGui      gui;
    public SceneCam      cam;
    public SoundController sound;
    public GpgsController gpgs;
    public PlayHardMode  hardMode;

    /// <summary>
    /// The public fields below hold the result of the latest step and are overwritten on every
    /// correct input; attack is also handed to the dialogue opener.
    /// </summary>
    public int direction = 0;
    public bool correction = false;
    public bool turn = false;
    public bool attack = false;
    public bool kill = false;
    public bool earnCoin   = false;
    public bool earnGem    = false;
    public bool earnTimeItem = false;
    public bool resetTime = false;
    public bool speedInput = false; // Fever 타이밍 조절
    public bool openDialogue = false;

    /// <summary>
    /// Running auto mode coroutine, or null when none is running; AutoMode checks it so that only
    /// one run starts at a time.
    /// </summary>
    private Coroutine coAutoMode;
    /// <summary>
    /// Last input index judged correct, starting at 2; it is copied to logic.latestInputDir
    /// whenever an input is wrong.
    /// </summary>
    private int inputIndexBuffer = 2; // 오답일 때 진행방향 유지

    /// <summary>
    /// Cached waits, reused by the auto mode coroutine instead of allocating a new WaitForSeconds
    /// on each yield.
    /// </summary>
    private WaitForSeconds delay1 = new WaitForSeconds(0.1f);
    private WaitForSeconds delay2 = new WaitForSeconds(0.8f);
    #endregion

    #region Initialize
    /// <summary>
    /// Re-initializes every play subsystem; the dialogue is initialized only when initForRestart is
    /// false. Clearing coAutoMode lets AutoMode start again.
    /// </summary>
    public void Initialize(bool initForRestart)
    {
        logic.Initialize();
        timer.Initialize();
        character.Initialize();
        block.Initialize();
        subBlock.Initialize();
        decoBlock.Initialize();
        enemy.Initialize();
        enemyGui.Initialize();
        coin.Initialize();
        gem.Initialize();
        timeItem.Initialize();
        fx.Initialize();
        button.Initialize();
        fever.Initialize();
        grade.Initialize();
        sign.Initialize();
        hardMode.Initialize();
        if (!initForRestart)
        {
            dialogue.Initialize(true);
        }
        
        coAutoMode = null;
    }
    #endregion

    #region Play Functions

    /// <summary>
    /// Only the Start state judges input. The Ready and Pause branches change the state and call
    /// this method again, so the same input is then judged. In any other state the input is
    /// ignored.
    /// </summary>
    public void PlaySequence(int inputIndex)
    {
        if (logic.State == PlayLogic.GameState.Start)
        {
            direction = logic.DiscernInput(inputIndex, true);
            correction = logic.DiscernCorrection(direction);

            if (correction)
            {
                // Remembered before CorrectSequence runs, so that a later wrong input can restore
                // it.
                inputIndexBuffer = inputIndex;
                CorrectSequence(inputIndex, direction);

                // CorrectSequence must run first because it sets attack, which the dialogue
                // receives. The dialogue check happens only outside hard mode.
                if (!(gm.play.hardMode.isHardMode))
                {
                    openDialogue = logic.DiscernOpenDialogue();
                    if (openDialogue)
                    {
                        StartCoroutine(dialogue.OpenDialogue(attack));
                    }
                }

            }
            else
            {
                // On a wrong input the logic is given the last correct index rather than this one.
                logic.latestInputDir = inputIndexBuffer;
                IncorrectSequence(inputIndex, direction);
            }
        }
        else if (logic.State == PlayLogic.GameState.Ready)
        {
            logic.State = PlayLogic.GameState.Start;
            // Starts the timer with both flags true, the same pair that CorrectSequence passes as
            // earnTimeItem and resetTime.
            timer.PlaySequence(true, true);
            PlaySequence(inputIndex);
        }
        else if (logic.State == PlayLogic.GameState.Pause)
        {
            logic.State = PlayLogic.GameState.Start;
            // PlayContinue resumes the timer and fever gauge but never sets the state, so the
            // state is changed here first.
            PlayContinue();
            PlaySequence(inputIndex);
        }
    }

    public void AutoMode(int count)
    {
        if(coAutoMode == null) 
        {
            coAutoMode = StartCoroutine(AutoModeLogic(count));
        }
    }
    /// <summary>
    /// Locks the buttons and plays the fever presentation, then waits 0.1 s and 0.8 s before
    /// sending up to count inputs 0.1 s apart. The loop ends early when the logic reports a reset
    /// point while openDialogue is set. It also ends when the game has ended, and in that case it
    /// first waits 1.1 s.
    /// </summary>
    IEnumerator AutoModeLogic(int count) 
    {
        button.ButtonEnabled(false);
        character.Mode = PlayCharacter.CharacterMode.AutoMode;
        character.Animation(7);
        StartCoroutine(button.CloseGuideFrame());
        
        StartCoroutine(sound.SetFeverBGM(true));
        sound.SingleSound(sound.audioTable.feverUpSound);
        yield return delay1;
        cam.TweenFogInFever();
        StartCoroutine(fever.FeverDisplay());
        fx.GenFeverFx();
        StartCoroutine(cam.TweenCamFever(true));
        yield return delay2;

        for (int i = 0; i < count; i++)
        {
            if(logic.DiscernInResetPoint() && openDialogue)
            {
                break;
            }
            if(logic.State == PlayLogic.GameState.End) 
            {
                yield return new WaitForSeconds(1.1f);
                break;
            }
            AutoInput();
            yield return delay1;
        }

        // Afterwards the controls are restored, the guide frame is reopened unless the game ended,
        // and the game is paused.
        button.ButtonEnabled(true);
        cam.TweenFogOutFever();

        if (logic.State != PlayLogic.GameState.End)
        {
            StartCoroutine(button.OpenGuideFrame());
        }

        fever.waitForOut = false;
        character.Mode = PlayCharacter.CharacterMode.NormalMode;
        // Clears coAutoMode so that a later AutoMode call can start a new run.
        ResetAutoMode();
        // PlayPause disables the buttons again, which is why ButtonEnabled(true) is called once
        // more after it.
        PlayPause();
        button.ButtonEnabled(true);

        // The fever music is turned off only when the scene gui is not showing a dialogue.
        if (gm.scene.gui.State != SceneGui.GuiState.dialogue)
        {
            StartCoroutine(sound.SetFeverBGM(false));
        }
        
    }
    void ResetAutoMode() 
    {
        StartCoroutine(cam.TweenCamFever(false));
        coAutoMode = null;
    }
    /// <summary>
    /// Judges the direction for input index 0, with false where PlaySequence passes true. It then
    /// sends 1 through gm.UserInput when that direction is correct, and 0 otherwise.
    /// </summary>
    void AutoInput() 
    {
        int dir = logic.DiscernInput(0, false);

        if(logic.DiscernCorrection(dir))
        {
            gm.UserInput(1);
        }
        else
        {
            gm.UserInput(0);
        }
    }

    /// <summary>
    /// Only Start or Pause become Pause. In Ready or End the call does nothing, so it has no effect
    /// before the first input or after the game ends.
    /// </summary>
    public void PlayPause()
    {
        if (logic.State == PlayLogic.GameState.Start || logic.State == PlayLogic.GameState.Pause)
        {
            logic.State = PlayLogic.GameState.Pause;
            button.ButtonEnabled(false);
            timer.PauseTimer();
            fever.PauseFeverGauge();
        }
    }
    /// <summary>
    /// Resumes the timer and fever gauge only; callers are responsible for setting the game state.
    /// </summary>
    public void PlayContinue()
    {
        timer.RestartTimer();
        fever.RestartFeverGauge();
    }
    
    /// <summary>
    /// Each flag is computed once from PlayLogic and then handed to the subsystems, so all of them
    /// see the same step. The block subsystems receive attack as their notMove argument; PlayBlock,
    /// for one, advances only when attack is false or kill is true.
    /// </summary>
    void CorrectSequence(int inputIndex, int direction)
    {
        turn            = logic.DiscernTurning(direction, true);
        attack          = logic.DiscernConfrontEnemy(direction);
        kill            = logic.DiscernKillEnemy(direction);
        earnCoin        = logic.DiscernConfrontCoin(direction);
        earnGem         = logic.DiscernConfrontGem(direction);
        earnTimeItem    = logic.DiscernConfrontTimeItem(direction);
        resetTime       = logic.DiscernConfrontResetPoint();
        speedInput      = logic.DiscernSpeedInput();

        character.PlaySequence(turn, attack, kill, true, inputIndex);
        block.PlaySequence(direction, attack, kill);
        subBlock.PlaySequence(direction, attack, kill);
        decoBlock.PlaySequence(direction, attack, kill);
        timer.PlaySequence(earnTimeItem, resetTime);
        timeItem.PlaySequence(direction, earnTimeItem, attack, kill);
        enemy.PlaySequence(direction, attack, kill);
        enemyGui.PlaySequence(direction, attack, kill);
        coin.PlaySequence(direction, earnCoin, attack, kill);
        gem.PlaySequence(direction, earnGem, attack, kill);
        fx.PlaySequence(direction, true, attack, kill, earnCoin, earnGem, speedInput, resetTime, earnTimeItem);
        button.PlaySequence(inputIndex);
        fever.PlaySequence(speedInput, attack, kill);
        grade.PlaySequence(attack, kill, resetTime);

        sound.SingleSound(sound.audioTable.stepSound);

        if(earnCoin || earnGem)
        {
            sound.SingleSound(sound.audioTable.earnCoinSound);
        }
        // The item sound is skipped when the time reset sound plays for the same step.
        if(earnTimeItem && !resetTime)
        {
            sound.SingleSound(sound.audioTable.getItemSound);
        }
        if(resetTime)
        {
            sound.SingleSound(sound.audioTable.resetTimeSound);
        }
        // A hit without a kill plays the attack sound; a kill plays the two kill sounds instead.
        if(attack == true && kill == false)
        {
            sound.SingleSound(sound.audioTable.attackSound);
        }
        if(kill == true)
        {
            sound.SingleSound(sound.audioTable.slimeDieSound);
            sound.SingleSound(sound.audioTable.slimeWetSound);
        }  
    }
    
    /// <summary>
    /// Ends the run by setting the state to End before the timer call. DataCalculate must run
    /// before AchievementCalculate, because the achievements read the high and total scores that
    /// DataCalculate has just updated in normal mode.
    /// </summary>
    void IncorrectSequence(int inputIndex, int direction)
    {
        turn = logic.DiscernTurning(direction, false);
        character.PlaySequence(turn, false, false, false, inputIndex);
        fx.PlaySequence(direction, false, false, false, false, false, false, false, false);
        logic.State = PlayLogic.GameState.End;
        timer.PlaySequence(false, false);
        DataCalculate();
        AchievementCalculate();
        StartCoroutine(gm.ResultSequence());
        sound.SingleSound(sound.audioTable.failSound);
    }

    /// <summary>
    /// Credits the run's coins, or gem in hard mode. It then adds the score to the mode total and
    /// to the current character's total, and raises the mode and character high scores when they
    /// are beaten, before saving. The mode high score is compared with gui.CurrentScore and is
    /// reported through gpgs only when it is raised; character records use gui.HighScoreC. Example:
    /// a stored high of 250 and a current score of 300 gives 300 and one report, while a current
    /// score of 200 leaves 250 and sends nothing.
    /// </summary>
    public void DataCalculate() 
    {
        if(!(hardMode.isHardMode))
        {
            data.table.gameData.coin += gui.EarnCoin;
        }
        else
        {
            data.table.gameData.gem += gui.EarnCoin;
        }
        
        if (!(gm.play.hardMode.isHardMode))
        {
            // 전체 플레이어 누적 스코어
            data.table.gameData.totalScore += gui.CurrentScore;

            // 최고기록 갱신
            if (data.table.gameData.highScore < gui.CurrentScore)
            {
                data.table.gameData.highScore = gui.CurrentScore; 
                gpgs.ReportScore(data.table.gameData.highScore, false);
            }

            // 캐릭터별 누적 스코어
            switch (data.table.gameData.currentCharacter) // 0 = 말랑이, 1 = 카라멜, 2 = 코코아
            {
                case 0: // 멜랑이
                    data.table.characterData_00.totalScore += gui.CurrentScore;
                    if (data.table.characterData_00.highScore < gui.HighScoreC)
                    {
                        data.table.characterData_00.highScore = gui.HighScoreC;
                    }
                    break;
                case 1: // 카라멜
                    data.table.characterData_01.totalScore += gui.CurrentScore;
                    if (data.table.characterData_01.highScore < gui.HighScoreC)
                    {
                        data.table.characterData_01.highScore = gui.HighScoreC;
                    }
                    break;
                case 2: // 코코아
                    data.table.characterData_02.totalScore += gui.CurrentScore;
                    if (data.table.characterData_02.highScore < gui.HighScoreC)
                    {
                        data.table.characterData_02.highScore = gui.HighScoreC;
                    }
                    break;
                case 3: // 티라미수
                    data.table.characterData_03.totalScore += gui.CurrentScore;
                    if (data.table.characterData_03.highScore < gui.HighScoreC)
                    {
                        data.table.characterData_03.highScore = gui.HighScoreC;
                    }
                    break;
                case 4: // 치즈케이크
                    data.table.characterData_04.totalScore += gui.CurrentScore;
                    if (data.table.characterData_04.highScore < gui.HighScoreC)
                    {
                        data.table.characterData_04.highScore = gui.HighScoreC;
                    }
                    break;
                case 5: // 초코코
                    data.table.characterData_05.totalScore += gui.CurrentScore;
                    if (data.table.characterData_05.highScore < gui.HighScoreC)
                    {
                        data.table.characterData_05.highScore = gui.HighScoreC;
                    }
                    break;
                case 6: // 딸기말랑이
                    data.table.characterData_06.totalScore += gui.CurrentScore;
                    if (data.table.characterData_06.highScore < gui.HighScoreC)
                    {
                        data.table.characterData_06.highScore = gui.HighScoreC;
                    }
                    break;
                case 7: // 애플파이
                    data.table.characterData_07.totalScore += gui.CurrentScore;
                    if (data.table.characterData_07.highScore < gui.HighScoreC)
                    {
                        data.table.characterData_07.highScore = gui.HighScoreC;
                    }
                    break;
                case 8: // 레몬푸딩
                    data.table.characterData_08.totalScore += gui.CurrentScore;
                    if (data.table.characterData_08.highScore < gui.HighScoreC)
                    {
                        data.table.characterData_08.highScore = gui.HighScoreC;
                    }
                    break;
                case 9: // 젤리곰
                    data.table.characterData_09.totalScore += gui.CurrentScore;
                    if (data.table.characterData_09.highScore < gui.HighScoreC)
                    {
                        data.table.characterData_09.highScore = gui.HighScoreC;
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // 전체 플레이어 누적 스코어
            data.table.hardModeData.totalScore += gui.CurrentScore;

            // 최고기록 갱신
            if (data.table.hardModeData.highScore < gui.CurrentScore)
            {
                // Hard mode keeps its totals and records in hardModeData and its per-character
                // entries, and reports with true as the second argument.
                data.table.hardModeData.highScore = gui.CurrentScore;
                gpgs.ReportScore(data.table.hardModeData.highScore, true);
            }

            // 캐릭터별 누적 스코어
            switch (data.table.gameData.currentCharacter) // 0 = 말랑이, 1 = 카라멜, 2 = 코코아
            {
                case 0: // 멜랑이
                    data.table.hardModeData_C00.totalScore += gui.CurrentScore;
                    if (data.table.hardModeData_C00.highScore < gui.HighScoreC)
                    {
                        data.table.hardModeData_C00.highScore = gui.HighScoreC;
                    }
                    break;
                case 1: // 카라멜
                    data.table.hardModeData_C01.totalScore += gui.CurrentScore;
                    if (data.table.hardModeData_C01.highScore < gui.HighScoreC)
                    {
                        data.table.hardModeData_C01.highScore = gui.HighScoreC;
                    }
                    break;
                case 2: // 코코아
                    data.table.hardModeData_C02.totalScore += gui.CurrentScore;
                    if (data.table.hardModeData_C02.highScore < gui.HighScoreC)
                    {
                        data.table.hardModeData_C02.highScore = gui.HighScoreC;
                    }
                    break;
                case 3: // 티라미수
                    data.table.hardModeData_C03.totalScore += gui.CurrentScore;
                    if (data.table.hardModeData_C03.highScore < gui.HighScoreC)
                    {
                        data.table.hardModeData_C03.highScore = gui.HighScoreC;
                    }
                    break;
                case 4: // 치즈케이크
                    data.table.hardModeData_C04.totalScore += gui.CurrentScore;
                    if (data.table.hardModeData_C04.highScore < gui.HighScoreC)
                    {
                        data.table.hardModeData_C04.highScore = gui.HighScoreC;
                    }
                    break;
                case 5: // 초코코
                    data.table.hardModeData_C05.totalScore += gui.CurrentScore;
                    if (data.table.hardModeData_C05.highScore < gui.HighScoreC)
                    {
                        data.table.hardModeData_C05.highScore = gui.HighScoreC;
                    }
                    break;
                case 6: // 딸기말랑이
                    data.table.hardModeData_C06.totalScore += gui.CurrentScore;
                    if (data.table.hardModeData_C06.highScore < gui.HighScoreC)
                    {
                        data.table.hardModeData_C06.highScore = gui.HighScoreC;
                    }
                    break;
                case 7: // 애플파이
                    data.table.hardModeData_C07.totalScore += gui.CurrentScore;
                    if (data.table.hardModeData_C07.highScore < gui.HighScoreC)
                    {
                        data.table.hardModeData_C07.highScore = gui.HighScoreC;
                    }
                    break;
                case 8: // 레몬푸딩
                    data.table.hardModeData_C08.totalScore += gui.CurrentScore;
                    if (data.table.hardModeData_C08.highScore < gui.HighScoreC)
                    {
                        data.table.hardModeData_C08.highScore = gui.HighScoreC;
                    }
                    break;
                case 9: // 젤리곰
                    data.table.hardModeData_C09.totalScore += gui.CurrentScore;
                    if (data.table.hardModeData_C09.highScore < gui.HighScoreC)
                    {
                        data.table.hardModeData_C09.highScore = gui.HighScoreC;
                    }
                    break;
                default:
                    break;
            }
        }
        // Saved once, after all updates, in both modes.
        data.DataSaveStream();
    }

    /// <summary>
    /// Reads only the normal-mode records in gameData. The high score unlocks one id for each full
    /// 100 points, up to ten, and every lower id is reported again on each call. A high score of
    /// 350 gives activeCount 3 and reports the first three ids; below 100 nothing is reported.
    /// </summary>
    public void AchievementCalculate()
    {
        int highScore = data.table.gameData.highScore;
        int totalScore = data.table.gameData.totalScore;
        int activeCount = 0;

        string[] highScoreAchi = new string[] { "ACHIEVEMENT_ID_HIGH_SCORE_01", "ACHIEVEMENT_ID_HIGH_SCORE_02", "ACHIEVEMENT_ID_HIGH_SCORE_03", "ACHIEVEMENT_ID_HIGH_SCORE_04", "ACHIEVEMENT_ID_HIGH_SCORE_05", "ACHIEVEMENT_ID_HIGH_SCORE_06", "ACHIEVEMENT_ID_HIGH_SCORE_07", "ACHIEVEMENT_ID_HIGH_SCORE_08", "ACHIEVEMENT_ID_HIGH_SCORE_09", "ACHIEVEMENT_ID_HIGH_SCORE_10" };
        string[] totalScoreAchi = new string[] { "ACHIEVEMENT_ID_TOTAL_SCORE_01", "ACHIEVEMENT_ID_TOTAL_SCORE_02", "ACHIEVEMENT_ID_TOTAL_SCORE_03", "ACHIEVEMENT_ID_TOTAL_SCORE_04" };
        // Copies the first five kill counters, so killEnemy must hold at least five entries.
        int[] killEnemyCount = new int[] { data.table.gameData.killEnemy[0], data.table.gameData.killEnemy[1], data.table.gameData.killEnemy[2], data.table.gameData.killEnemy[3], data.table.gameData.killEnemy[4] };

        // 업적달성
        // 최고점수 관련 업적
        if (highScore >= 100 && highScore < 200)
        {
            activeCount = 1;
        }
        else if(highScore >= 200 && highScore < 300)
        {
            activeCount = 2;
        }
        else if (highScore >= 300 && highScore < 400)
        {
            activeCount = 3;
        }
        else if (highScore >= 400 && highScore < 500)
        {
            activeCount = 4;
        }
        else if (highScore >= 500 && highScore < 600)
        {
            activeCount = 5;
        }
        else if (highScore >= 600 && highScore < 700)
        {
            activeCount = 6;
        }
        else if (highScore >= 700 && highScore < 800)
        {
            activeCount = 7;
        }
        else if (highScore >= 800 && highScore < 900)
        {
            activeCount = 8;
        }
        else if (highScore >= 900 && highScore < 1000)
        {
            activeCount = 9;
        }
        else if (highScore >= 1000)
        {
            activeCount = 10;
        }

        for(int index = 0; index < activeCount; index++)
        {
            gpgs.ReportAchievement(highScoreAchi[index]);
        }
        // ================================================

        // 누적점수 관련 업적
        if (totalScore >= 10000 && totalScore < 50000)
        {
            // Only the single tier whose range contains the total is reported. A total of 60000
            // reports the second id, not the first.
            gpgs.ReportAchievement(totalScoreAchi[0]);
        }
        else if (totalScore >= 50000 && totalScore < 100000)
        {
            gpgs.ReportAchievement(totalScoreAchi[1]);
        }
        else if (totalScore >= 100000 && totalScore < 500000)
        {
            gpgs.ReportAchievement(totalScoreAchi[2]);
        }
        else if (totalScore >= 500000)
        {
            gpgs.ReportAchievement(totalScoreAchi[3]);
        }
        // ================================================

        // 몬스터 타격 관련 업적
        if(killEnemyCount[0] >= 5000)
        {
            // Each kill counter is checked against its own threshold, from 5000 down to 1000, and
            // is reported independently.
            gpgs.ReportAchievement("ACHIEVEMENT_ID_KILL_ENEMY_01");
        }
        if (killEnemyCount[1] >= 4000)
        {
            gpgs.ReportAchievement("ACHIEVEMENT_ID_KILL_ENEMY_02");
        }
        if (killEnemyCount[2] >= 3000)
        {
            gpgs.ReportAchievement("ACHIEVEMENT_ID_KILL_ENEMY_03");
        }
        if (killEnemyCount[3] >= 2000)
        {
            gpgs.ReportAchievement("ACHIEVEMENT_ID_KILL_ENEMY_04");
        }
        if (killEnemyCount[4] >= 1000)
        {
            gpgs.ReportAchievement("ACHIEVEMENT_ID_KILL_ENEMY_05");
        }
    }

    /// <summary>
    /// Adds EarnCoin a second time and saves. Like DataCalculate, it credits gem in hard mode.
    /// </summary>
    public void SetDoubleCoin()
    {
        if(!(hardMode.isHardMode)) data.table.gameData.coin += gui.EarnCoin; else data.table.gameData.gem += gui.EarnCoin;
        // StartCoroutine returns at the coroutine's first yield, so the save below runs without
        // waiting for the display to finish.
        StartCoroutine(gui.ReShowEarnCoin());
        data.DataSaveStream();
    }
    #endregion
}
