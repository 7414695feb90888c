/*
 * Drives the game from one MonoBehaviour. It holds the controller references, initializes them in
 * a fixed order, and turns keyboard keys and numbered UI button indices into actions. Screen flows
 * are coroutines around scene.SceneChange; several call it first with false and then with true,
 * placing BGM, ads and resets in between. The term field is an ad counter shared by LobbySequence
 * and PlaySequence. reviveCount ties the revive price to the revives made since the last
 * PlaySequence. PlayPause sets Time.timeScale to 0, and only PlayContinue sets it back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameMaster : MonoBehaviour
{
    public AdController ad;
    public DataController data;
    public InteractiveController interactive;
    public PlayController play;
    public PurchaseController purchase;
    public ResourceController resource;
    public SceneController scene;
    public SoundController sound;
    public OptionController option;
    public GpgsController gpgs;

    /// <summary>
    /// Set when the application goes to the background and cleared when it returns.
    /// </summary>
    private bool paused;

    /// <summary>
    /// Its match value is set once in Awake from the screen aspect ratio.
    /// </summary>
    public CanvasScaler cs;
    public bool waitFinishAd;
    /// <summary>
    /// Ad pacing counter. Each lobby visit or retry adds 3, 4 or 5 depending on the last score; at
    /// 17 or more an interstitial plays and the counter goes back to 0.
    /// </summary>
    public int term;
    /// <summary>
    /// Revives since the last PlaySequence. ReviveSequence multiplies the coin price by three times
    /// this plus one.
    /// </summary>
    public int reviveCount;
    private void Awake()
    {
        // The height is cast to float so the ratio keeps its fraction; a 2340x1080 screen gives
        // about 2.17, but 1920x1080 gives about 1.78, which takes the else
        // branch.
        if ((float)Screen.height / Screen.width > 1.8f)
        {
            cs.matchWidthOrHeight = 0.6f;
        }
        else
        {
            cs.matchWidthOrHeight = 1f;
        }
        
    }

    IEnumerator Start()
    {
        // Runs before anything else. After one second the caution screen fades over one second
        // while the lobby loads, and the second wait lets that fade finish before the object is
        // deactivated.
        Initialize();

        yield return new WaitForSeconds(1f);
        resource.table.caution.GetComponent<CanvasGroup>().DOFade(0, 1);
        StartCoroutine(LobbySequence());
        yield return new WaitForSeconds(1f);
        resource.table.caution.SetActive(false);
    }
    private void OnApplicationPause(bool pause)
    {
        // Only the move to the background acts here. PlayPause runs for a game in the Start state,
        // or for a paused game whose GUI is still in the play state.
        if (pause)
        {
            paused = true;
            if(play.logic.State == PlayLogic.GameState.Start)
            {
                StartCoroutine(PlayPause());
            }
            if(play.logic.State == PlayLogic.GameState.Pause && scene.gui.State == SceneGui.GuiState.play)
            {
                StartCoroutine(PlayPause());
            }
        }
        else
        {
            if (paused)
            {
                paused = false;
            }
        }
    }

    private void Update()
    {
        // X and Z are ignored in auto mode. X sends input 1, which calls PlaySequence(0), and Z
        // sends input 0, which calls PlaySequence(1).
        if(Input.GetKeyDown(KeyCode.X) && play.character.Mode != PlayCharacter.CharacterMode.AutoMode)
        {
            UserInput(1);
        }
        if(Input.GetKeyDown(KeyCode.Z) && play.character.Mode != PlayCharacter.CharacterMode.AutoMode)
        {
            UserInput(0);
        }
        // Space starts auto mode with argument 100 whatever the current mode.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            play.AutoMode(100);
        }
    }

    /// <summary>
    /// Dispatcher for the UI button indices. The switch has no default, so an index outside 0 to 44
    /// does nothing.
    /// </summary>
    public void UserInput(int inputIndex)
    {
        int cost = 0;
        switch (inputIndex)
        {
            // The left button passes 1 to play.PlaySequence and the right button passes 0; both
            // are followed by scene.SceneSequence.
            case 0://LEFT BUTTON
                play.PlaySequence(1);
                scene.SceneSequence();
                break;
            case 1://RIGHT BUTTON
                play.PlaySequence(0);
                scene.SceneSequence();
                break;
            case 2://PAUSE BUTTON
                StartCoroutine(PlayPause());
                break;
            case 3://START BUTTON - OPTION
                StartCoroutine(OptionSequence());
                break;
            case 4://START BUTTON - SHOP
                StartCoroutine(ShopSequence());
                break;
            case 5://START BUTTON - CHARACTER
                StartCoroutine(CharacterSequence());
                break;
            case 6://PLAY BUTTON
                // In hard mode the play button only opens the hard mode popup instead of starting
                // a run.
                if (!play.hardMode.isHardMode)
                {
                    StartCoroutine(PlaySequence());
                    interactive.EnableSocialButton();
                }
                else
                {
                    scene.cp.SetPopupForHardMode(true);
                }
                break;
            case 7://RETRY BUTTON
                StartCoroutine(LobbySequence());
                break;
            case 8://RESULT DOUBLE BUTTON
                sound.StopAllBGM();
                // The double button is disabled before the video is requested, so a second tap
                // cannot request another ad.
                scene.gui.table.resultDoubleButton.transform.GetComponent<Button>().enabled = false;
                ad.SetRequestAdFrom("Double");
                ad.Video();
                break;
            case 9:
                StartCoroutine(PlaySequence());
                break;
            case 10://CONTINUE BUTTON
                StartCoroutine(PlayContinue());
                break;
            case 11:
                play.dialogue.NextLine();
                break;
            case 12:
                play.dialogue.SkipDialogue();
                break;
            case 13://OPTION BACK BUTTON
                StartCoroutine(OptionSequence());
                break;
            case 14://SHOP BACK BUTTON
                StartCoroutine(ShopSequence());
                break;
            case 15://CHARACTER BACK BUTTON
                StartCoroutine(CharacterSequence());
                break;
            case 16://RESET GAMEDATA BUTTON
                break;
            case 17://BGM BUTTON
                option.SetBgm();
                break;
            case 18://SOUND BUTTON
                option.SetFXSound();
                break;
            case 19://LANGUAGE BUTTON
                option.SetLanguage();
                break;
            case 20://RESET DIALOGUE BUTTON
                option.ResetDialogue();
                break;
            case 21://CREDIT BUTTON
                option.ViewCredits();
                break;
            case 22://SHOP COIN 500
                // Coin packs: 500 coins for a watched ad at price 0, 2000 coins for 10 gems, and
                // 9000 coins for 40 gems.
                scene.cp.SetPopup(SceneGuiCP.BuyType.BuyCoin, 500, SceneGuiCP.PayType.WatchAd, 0);
                break;
            case 23://SHOP COIN 2000
                scene.cp.SetPopup(SceneGuiCP.BuyType.BuyCoin, 2000, SceneGuiCP.PayType.Gem,10);
                break;
            case 24://SHOP COIN 9000
                scene.cp.SetPopup(SceneGuiCP.BuyType.BuyCoin, 9000, SceneGuiCP.PayType.Gem, 40);
                break;
            case 25://SHOP GEM 10
                break;
            case 26://SHOP GEM 30
                break;
            case 27://SHOP GEM 60
                break;
            case 28://BUY CHARACTER BUTTON
                // The price decides the currency: 1000 or more is charged in coins and anything
                // lower in gems. With the default characterCost, characters 0 to 3 cost 9000 coins
                // and 4 to 9 cost 50 gems.
                cost = data.table.gameData.characterCost[purchase.character.CurrentViewCharacter()];
                if (cost >=1000)
                {
                    scene.cp.SetPopup(SceneGuiCP.BuyType.BuyCharacter, 1, SceneGuiCP.PayType.Coin, cost);
                }
                else
                {
                    scene.cp.SetPopup(SceneGuiCP.BuyType.BuyCharacter, 1, SceneGuiCP.PayType.Gem, cost);
                }
                break;
            case 29://SELECT CHARACTER BUTTON
                purchase.SelectCharacter();
                break;
            case 30://ENHANCE CHARACTER BUTTON
                // Price by current level. Below 29 it is enhanceCost[level], and exactly 29 costs
                // 3000. Levels 30 to 57 reuse the table at level minus 29 and triple it, so level
                // 30 costs 1050*3 = 3150 and level 57 costs 2400*3 = 7200. Level 58 and above cost
                // 8000.
                if(purchase.character.ViewCharacterLevel(purchase.character.CurrentViewCharacter()) <29)
                {
                    cost = data.table.gameData.enhanceCost[purchase.character.ViewCharacterLevel(purchase.character.CurrentViewCharacter())];
                }
                else if(purchase.character.ViewCharacterLevel(purchase.character.CurrentViewCharacter()) == 29)
                {
                    cost = 3000;
                }
                else if (purchase.character.ViewCharacterLevel(purchase.character.CurrentViewCharacter()) > 29 && purchase.character.ViewCharacterLevel(purchase.character.CurrentViewCharacter()) < 58)
                {
                    cost = data.table.gameData.enhanceCost[purchase.character.ViewCharacterLevel(purchase.character.CurrentViewCharacter()) - 29]*3 ;
                }
                else
                {
                    cost = 8000;
                }
                scene.cp.SetPopup(SceneGuiCP.BuyType.BuyEnhance, 1, SceneGuiCP.PayType.Coin, cost);
                break;
            case 31://SHOP CHARACTER0
                scene.gui.ViewCharacter(0);
                break;
            case 32://SHOP CHARACTER1
                scene.gui.ViewCharacter(1);
                break;
            case 33://SHOP CHARACTER2
                scene.gui.ViewCharacter(2);
                break;
            case 34://SHOP CHARACTER3
                scene.gui.ViewCharacter(3);
                break;
            case 35://SHOP CHARACTER4
                scene.gui.ViewCharacter(4);
                break;
            case 36://SHOP CHARACTER5
                scene.gui.ViewCharacter(5);
                break;
            case 37://ACHIVEMENT BTTON
                break;
            case 38://LEADERBOARD BUTTON
                break;
            case 39://CLOUD SAVING BUTTON
                break;
            case 40://CHARACTER SOCIAL BUTTON
                interactive.ShowSocialMotion();
                break;
            case 41://RESULT POPUP CLOSE BUTTON
                scene.fb.ClosePopup();
                break;
            case 42://REVIVE BUTTON
                StartCoroutine(ReviveSequence());
                break;
            case 43://COUPON BUTTON
                scene.coupon.OpenPopup();
                break;
            case 44://HARDMODE BUTTON
                // Hard mode can be toggled only with a normal high score of 700 or more. The
                // social motion plays only when switching into hard mode, because isHardMode is
                // read before ChangeMode.
                if (data.table.gameData.highScore >=700)
                {
                    if(!play.hardMode.isHardMode)
                    {
                        interactive.ShowSocialMotion();
                    }
                    play.hardMode.ChangeMode();
                }
                else
                {
                    scene.cp.SetPopupForHardMode(false);
                }
                break;
        }
    }

    /// <summary>
    /// option.Initialize reads gameData through data, so it stays after data.Initialize.
    /// </summary>
    private void Initialize()
    {
        ad.Initialize();
        data.Initialize();
        resource.Initialize();
        scene.Initialize(false);
        interactive.Initialize();
        purchase.Initialize();
        play.Initialize(false);
        sound.Initialize();
        option.Initialize();
        gpgs.Initialize();
    }

    /// <summary>
    /// Resets play and scene with the true flag after a finished run; Initialize passes false for
    /// the first setup.
    /// </summary>
    private void PlayReset()
    {
        play.Initialize(true);
        scene.Initialize(true);
    }

    //SEQUENCE
    IEnumerator IntroSequence()
    {
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.intro, false, false));
    }
    IEnumerator LobbySequence()
    {
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.lobby, false, false));

        // With term at 17 or more and ads not removed, the BGM stops around the interstitial and
        // term resets. Otherwise term grows by 3 under score 50, by 4 under 200 and by 5 above
        // that. Six short runs reach 18, so the seventh visit shows the ad.
        if (term >= 17 && !data.table.gameData.removeAds)
        {
            sound.StopAllBGM();
            ad.InsVideo();
            term = 0;
            StartCoroutine(sound.SetBGM("Lobby"));
        }
        else
        {
            if (play.gui.CurrentScore < 50)
            {
                term += 3;
            }
            else if (play.gui.CurrentScore >= 50 && play.gui.CurrentScore < 200)
            {
                term += 4;
            }
            else
            {
                term += 5;
            }
            StartCoroutine(sound.SetBGM("Lobby"));
        }
        // Coming back from a finished run resets play and scene before the lobby's second
        // SceneChange call.
        if(play.logic.State == PlayLogic.GameState.End)
        {
            PlayReset();
        }
        // Animation 0 is set only when the GUI is not in the intro state.
        if(scene.gui.State != SceneGui.GuiState.intro)
        {
            play.character.Animation(0);
        }
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.lobby, true, false));
    }
    public IEnumerator PlaySequence()
    {
        // A new run clears the revive count, so revive prices start again from the lowest step.
        reviveCount = 0;
        // On a fresh start the character animation and start effect run before the scene change.
        // On a retry after End they run later, after PlayReset.
        if (play.logic.State != PlayLogic.GameState.End)
        {
            play.character.Animation(1);
            play.fx.GenStartFx(true);
        }
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.play, false, false));
        if (play.logic.State == PlayLogic.GameState.End)
        {
            // Same ad pacing as LobbySequence on the same term, so retries from the result screen
            // count toward the same interstitial.
            if (term >= 17 && !data.table.gameData.removeAds)
            {
                sound.StopAllBGM();
                ad.InsVideo();
                term = 0;
                StartCoroutine(sound.SetBGM("Play"));
            }
            else
            {
                if (play.gui.CurrentScore < 50)
                {
                    term += 3;
                }
                else if (play.gui.CurrentScore >= 50 && play.gui.CurrentScore < 200)
                {
                    term += 4;
                }
                else
                {
                    term += 5;
                }
                StartCoroutine(sound.SetBGM("Play"));
            }
            scene.cam.TweenCamHigh(true);
            PlayReset();
            play.character.Animation(1);
            play.fx.GenStartFx(true);
        }
        else
        {
            StartCoroutine(sound.SetBGM("Play"));
        }
        // Not awaited. The 1.6 second wait below runs alongside this transition, and the dialogue
        // check comes after the wait.
        StartCoroutine(scene.SceneChange(SceneGui.GuiState.play, true, false));

        yield return new WaitForSeconds(1.6f);
        // Dialogue can open only in normal mode and only when DiscernOpenDialogue allows it.
        if(!play.hardMode.isHardMode)
        {
            if (play.logic.DiscernOpenDialogue())
            {
                StartCoroutine(play.dialogue.OpenDialogue(false));
            }
        }
    }

    private IEnumerator ReviveSequence()
    {
        // The coin price is base times 3 times (reviveCount + 1). At score 700 or less the base is
        // 300, so the first revive costs 900 and the second 1800. Above 700 the base is 1000,
        // giving 3000 and then 6000.
        if(scene.gui.CurrentScore <= 700)
        {
            data.table.gameData.coin -= (300 * ((reviveCount+1)*3));
        }
        else
        {
            data.table.gameData.coin -= (1000 * ((reviveCount + 1) * 3));
        }
        scene.gui.ResetPossess();
        reviveCount += 1;
        // The new count and coin total are saved before the scene change starts.
        data.DataSaveStream();
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.play, false,true));
        play.character.TurnCharacterForRevive();
        play.character.Animation(8);
        StartCoroutine(sound.SetBGM("Play"));
        resource.table.countdownFillGui.GetComponent<Image>().fillAmount = 1;
        scene.gui.EarnCoinForRevive();
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.play, true, true));
        play.button.ForReviveSetting();
        // The state returns to Ready only after the second scene change and the button setup.
        play.logic.State = PlayLogic.GameState.Ready;
    }
    private IEnumerator PlayPause()
    {
        // Freezes game time; only PlayContinue sets it back to 1.
        Time.timeScale = 0;
        play.PlayPause();
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.pause, true, false));
    }
    public IEnumerator PlayContinue()
    {
        Time.timeScale = 1;
        // Gameplay buttons are re-enabled only for manual play, so auto mode leaves them off.
        if (play.character.Mode != PlayCharacter.CharacterMode.AutoMode)
        {
            play.button.ButtonEnabled(true);
        }
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.pause, false, false));
    }
    public IEnumerator ResultSequence()
    {
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.result, false, false));
        // Started without waiting, so the music begins while the result transition completes.
        StartCoroutine(sound.SetBGM("Gameover"));
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.result, true, false));
    }
    /// <summary>
    /// Option, shop and character flows use the same call for entering and, through back-button
    /// indices 13 to 15, for leaving their screens.
    /// </summary>
    private IEnumerator OptionSequence()
    {
        sound.SingleSound(sound.audioTable.menuSound);
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.option, false, false));
    }
    private IEnumerator ShopSequence()
    {
        sound.SingleSound(sound.audioTable.menuSound);
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.shop, false, false));
    }
    private IEnumerator CharacterSequence()
    {
        sound.SingleSound(sound.audioTable.menuSound);
        yield return StartCoroutine(scene.SceneChange(SceneGui.GuiState.character, false, false));
    }
    private IEnumerator BgSequence()
    {
        sound.SingleSound(sound.audioTable.menuSound);
        scene.SceneChange(SceneGui.GuiState.bg, false, false);
        return null;
    }
}
