/*
 * Runs the menus and HUD panels of a single game scene using DOTween tweens and coroutines. It
 * shows and hides the intro, lobby, option, shop, character, play, pause, result and dialogue
 * panels, tracks the run's score and earned currency, and fills the character and revive screens
 * from the saved records in data.table. SceneChange switches screens in two halves: with inTween
 * false it hides whatever panel and decoration frames are active, and with inTween true it shows
 * the target and records it in guiState. Most show and hide coroutines set a starting pose, start
 * tweens lasting guiTweenTime and wait delay1, which is the same half second, so a caller that
 * yields on them resumes once the motion has ended. InitData loads the run counters when a play
 * starts without a revive, SceneSequence grows them, and the public properties at the end expose
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;
using AnyPortrait;


public class SceneGui : MonoBehaviour
{
    /// <summary>
    /// Screens tracked in guiState. The intro, option, shop, character and bg values only record
    /// themselves in InTweenGui. Option, shop and character open their panels through LobbyMenu;
    /// intro and bg open no panel here.
    /// </summary>
    public enum GuiState
    {
        intro,
        lobby,
        option,
        shop,
        character,
        bg,
        play,
        pause,
        result,
        dialogue
    }

    public GameMaster gm;
    public ResourceTable table;
    public PlayButton playButton;
    public PlaySign playSign;

    /// <summary>
    /// Current screen. It is written by InTweenGui, by OutTweenGui when leaving pause, by the
    /// option, shop and character show and hide coroutines, and by the dialogue coroutines. It is
    /// read through State and by OutTweenGui and SceneChange.
    /// </summary>
    private GuiState guiState;
    public DataController data;
    public AdController ad;
    public SoundController sound;

    // ResultPopUp
    private int currentScore;
    /// <summary>
    /// Overall best score for the current mode, copied from the saved record by InitData.
    /// ScoreProcessing raises it once the run passes that saved record.
    /// </summary>
    private int highScore;
    /// <summary>
    /// Best score of the equipped character in the current mode. The play HUD shows this value, not
    /// the overall best.
    /// </summary>
    private int highScoreC;
    /// <summary>
    /// Overall and per-character running totals. Each point scored adds to both, on top of the
    /// saved values loaded by InitData.
    /// </summary>
    private int totalScore;
    private int totalScoreC;
    /// <summary>
    /// Amount earned this run. Coins and gems both add to this counter, and in hard mode the labels
    /// call it gems.
    /// </summary>
    private int earnCoin;

    /// <summary>
    /// Set by OutTweenGui whenever it started a hide, so it knows to wait for the tweens before
    /// returning.
    /// </summary>
    private bool changeState;
    /// <summary>
    /// Matches the 0.5 s of delay1. Most coroutines wait delay1 after starting tweens of this
    /// length, so changing one without the other breaks that pairing.
    /// </summary>
    private float guiTweenTime = 0.5f;
    private Text scoreText;
    private Text highScoreText;
    private Text earnCoinText;
    private Transform scoreTrsf;
    private Transform highScoreTrsf;
    private Transform earnCoinTrsf;
    /// <summary>
    /// Sub-panel offsets from their resting position at the origin. Panels start here before
    /// sliding in and end here when sliding out.
    /// </summary>
    private Vector3 subGuiOutPosUp = new Vector3(0f, 200f, 0f);
    private Vector3 subGuiOutPosUp2 = new Vector3(0f, 100f, 0f);
    private Vector3 subGuiOutPosDown = new Vector3(0f, -260f, 0f);
    /// <summary>
    /// This is the zero vector, so play sub-panel 1 moves nowhere and only fades.
    /// </summary>
    private Vector3 subGuiOutPosDown2 = new Vector3(0f, 0f, 0f);
    private Vector3 subGuiOutPosDown3 = new Vector3(0f, -100f, 0f);

    private RectTransform topDecoFrame;
    private RectTransform botDecoFrame;
    private RectTransform botInnerDecoFrame;
    private RectTransform botGradient;
    /// <summary>
    /// Shared scratch target for the hide loops, overwritten on each iteration.
    /// </summary>
    private Vector3 posBuffer;

    /// <summary>
    /// Handles kept so each coroutine can be stopped before a new one of the same kind starts
    /// writing to the same text or logo.
    /// </summary>
    private Coroutine coTitleAnim;
    private Coroutine coTweenGem;
    private Coroutine coTweenCoin;
    /// <summary>
    /// Character index currently shown on the character screen. It can differ from the equipped
    /// character while the player browses.
    /// </summary>
    public int currentViewCharacter;
    private int[] killEnemy = new int[5];

    /// <summary>
    /// scale1 is the 2.6x result-number pop, scale2 the logo's first 1.22x pop, and scale3 the idle
    /// 1.06x pulse.
    /// </summary>
    private Vector3 scale1 = new Vector3(2.6f, 2.6f, 2.6f);
    private Vector3 scale2 = new Vector3(1.22f, 1.22f, 1.22f);
    private Vector3 scale3 = new Vector3(1.06f, 1.06f, 1.06f);
    private Vector3 position1 = new Vector3(0f, -690f, 0f);
    private Vector3 position2 = new Vector3(0f, -840f, 0f);
    private Vector3 position3 = new Vector3(0f, 640f, 0f);
    private Vector3 position4 = new Vector3(0f, 750f, 0f);
    private Vector3 position5 = new Vector3(0f, -640f, 0f);
    /// <summary>
    /// color1 is the new-record flash, color2 the normal text color the flashes return to, color3
    /// the earned-currency flash, color4 opaque black and color5 transparent black for the blind.
    /// </summary>
    private Color32 color1 = new Color32(189, 188, 73, 255);
    private Color32 color2 = new Color32(255, 243, 236, 255);
    private Color32 color3 = new Color32(255, 205, 40, 255);
    private Color32 color4 = new Color32(0, 0, 0, 255);
    private Color32 color5 = new Color32(0, 0, 0, 0);
    /// <summary>
    /// A WaitForSeconds can be yielded again and again, so caching these avoids allocating one per
    /// wait. delay1 (0.5 s) matches guiTweenTime.
    /// </summary>
    private WaitForSeconds delay1 = new WaitForSeconds(0.5f);
    private WaitForSeconds delay2 = new WaitForSeconds(0.6f);
    private WaitForSeconds delay3 = new WaitForSeconds(0.06f);
    private WaitForSeconds delay4 = new WaitForSeconds(1.3f);
    private WaitForSeconds delay5 = new WaitForSeconds(0.01f);

    /// <summary>
    /// Prepares the GUI for a scene start. The restart flag decides whether the blind and state are
    /// reset.
    /// </summary>
    public void Initialize(bool restart)
    {
        // Only a first start covers the screen with opaque black and enters intro. A restart keeps
        // the current blind and state.
        if (!restart)
        {
            table.blindGui.SetActive(true);
            table.blindGui.GetComponent<Image>().color = color4;
            guiState = GuiState.intro;
        }

        table.dialogueSession.SetActive(false);
        // The counter texts start at the saved totals. ResetPossess later compares these texts
        // with the saved values and rolls any difference.
        table.gemText.GetComponent<Text>().text = data.table.gameData.gem.ToString();
        table.coinText.GetComponent<Text>().text = data.table.gameData.coin.ToString();
    }

    /// <summary>
    /// Turns one gameplay event into score and currency gains. Each flag combination adds at most
    /// one point, five coins and one gem.
    /// </summary>
    public void SceneSequence(bool correction, bool earn, bool earnGem, bool attack, bool kill)
    {
        // A point needs a correct input that is either not an attack or an attack that kills. For
        // example, correction true, attack true and kill false adds nothing.
        if ((correction == true && attack == false) || (correction == true && kill == true))
        {
            ScoreProcessing(1);
        }
        if (earn == true && correction == true)
        {
            // A reward event adds five to earnCoin.
            EarnCoinProcessing(5);
        }
        if (earnGem == true && correction == true)
        {
            // A gem event adds one to the same earnCoin counter through EarnGemProcessing.
            EarnGemProcessing(1);
        }
    }

    /// <summary>
    /// One half of a screen change. inTween false runs the hide phase and inTween true the show
    /// phase, and isRevive is passed to the play panel.
    /// </summary>
    public IEnumerator SceneChange(GuiState state, bool inTween, bool isRevive)
    {
        if (inTween == false)
        {
            // Leaving the result screen fades the black blind in alongside the hide tweens. The
            // blind fade is not awaited.
            if (guiState == GuiState.result)
            {
                StartCoroutine(ShowBlind());
            }
            // The caller resumes only after OutTweenGui's optional half-second wait.
            yield return StartCoroutine(OutTweenGui(state));
        }
        else
        {
            // The blind is lifted only when entering play or lobby. HideBlind runs for 2 s and is
            // not awaited, so the new panel animates under the fading blind.
            if (state == GuiState.play || state == GuiState.lobby)
            {
                if (table.blindGui.activeSelf == true)
                {
                    StartCoroutine(HideBlind());
                }
            }
            yield return StartCoroutine(InTweenGui(state, isRevive));
        }
    }

    /// <summary>
    /// Shows or hides the dialogue overlay. Only showing makes the caller wait for the full
    /// entrance.
    /// </summary>
    public IEnumerator Dialogue(bool show)
    {
        if (show == true)
        {
            yield return StartCoroutine(ShowDialogueGui());
        }
        else
        {
            // Hiding is started without waiting. The caller resumes after one frame while the 0.7
            // s exit goes on.
            StartCoroutine(HideDialogueGui());
        }
        yield return null;
    }

    /// <summary>
    /// Opens or closes the option, shop or character panel. Any other state is ignored, and the
    /// panel tweens are never awaited.
    /// </summary>
    public IEnumerator LobbyMenu(GuiState state, bool show)
    {
        if (show == true)
        {
            switch (state)
            {
                case GuiState.option:
                    StartCoroutine(ShowOptionGui());
                    break;

                case GuiState.shop:
                    StartCoroutine(ShowShopGui());
                    break;

                case GuiState.character:
                    StartCoroutine(ShowCharacterGui());
                    break;
            }
        }
        else
        {
            switch (state)
            {
                case GuiState.option:
                    StartCoroutine(HideOptionGui());
                    break;

                case GuiState.shop:
                    StartCoroutine(HideShopGui());
                    break;

                case GuiState.character:
                    StartCoroutine(HideCharacterGui());
                    break;
            }
        }
        // Yields one frame, so the caller always resumes on the next frame whatever was started.
        yield return null;
    }

    /// <summary>
    /// Show phase of a screen change. It sets guiState, in most cases after the entrance has
    /// finished.
    /// </summary>
    IEnumerator InTweenGui(GuiState state, bool isRevive)
    {
        switch (state)
        {
            // States with no panel of their own here only record themselves.
            case GuiState.intro:
                guiState = GuiState.intro;
                break;

            case GuiState.lobby:
                // The lobby panel and top frame run in parallel with the bottom frame. Waiting on
                // the bottom frame alone covers all three because each lasts guiTweenTime.
                StartCoroutine(ShowLobbyGui());
                StartCoroutine(ShowTopDecoFrame());
                yield return StartCoroutine(ShowBotDecoFrame());
                guiState = GuiState.lobby;
                break;

            case GuiState.option:
                guiState = GuiState.option;
                break;

            case GuiState.shop:
                guiState = GuiState.shop;
                break;

            case GuiState.character:
                guiState = GuiState.character;
                break;

            case GuiState.bg:
                guiState = GuiState.bg;
                break;

            case GuiState.play:
                // The bottom frame slides in while the play panel is awaited. The guide frame then
                // opens, and the play button is enabled only after that.
                StartCoroutine(ShowBotDecoFrame());
                yield return StartCoroutine(ShowPlayGui(isRevive));
                yield return StartCoroutine(playButton.OpenGuideFrame());
                playButton.EnableButton();
                guiState = GuiState.play;
                // guiState is already play during this 0.2 s, before the play sign appears.
                yield return new WaitForSeconds(0.2f);
                playSign.SignDisplay(true);
                break;

            case GuiState.pause:
                // ShowPauseGui finishes in one frame, so pause is recorded almost at once.
                yield return StartCoroutine(ShowPauseGui());
                guiState = GuiState.pause;
                break;

            case GuiState.result:
                // Same parallel pattern as the lobby. ShowResultGui starts the longer score
                // reveal, which outlives this wait.
                StartCoroutine(ShowResultGui());
                StartCoroutine(ShowTopDecoFrame());
                yield return StartCoroutine(ShowBotDecoFrame());
                guiState = GuiState.result;
                break;
        }
        // Every state, including the ones with nothing to animate, adds a further half second
        // before the caller continues.
        yield return delay1;
    }

    /// <summary>
    /// Hide phase of a screen change. It starts the hides needed to leave for the target state and
    /// waits only if something was hidden.
    /// </summary>
    IEnumerator OutTweenGui(GuiState state)
    {
        changeState = false;

        // Leaving pause removes the overlay and returns straight to play without touching the play
        // panel. changeState still causes a half-second wait even though HidePauseGui is instant.
        if (state == GuiState.pause)
        {
            StartCoroutine(HidePauseGui());
            guiState = GuiState.play;
            changeState = true;
        }
        else
        {
            // The play button is disabled as soon as play is left. This coroutine is not awaited.
            if (guiState == GuiState.play)
            {
                StartCoroutine(playButton.DisableButton());
            }

            // An open guide frame is closed first. If it is still animating, this waits for that
            // animation to end so the close does not overlap it.
            if (playButton.opendGuide == true)
            {
                yield return new WaitUntil(() => playButton.inAnimate == false);
                yield return StartCoroutine(playButton.CloseGuideFrame());
                changeState = true;
            }

            // In this else-if chain only the first active panel, in the order intro, lobby,
            // option, shop, character, bg, play, result, is handled per call. Only the lobby, play
            // and result branches actually hide their panels; the other branches only request the
            // wait. Example: leaving the lobby for play with the lobby active runs HideLobbyGui.
            if (state != GuiState.intro && table.introGuiSession.activeSelf == true)
            {
                changeState = true;
            }
            else if (state != GuiState.lobby && table.lobbyGuiSession.activeSelf == true)
            {
                StartCoroutine(HideLobbyGui());
                changeState = true;
            }
            else if (state != GuiState.option && table.optionGuiSession.activeSelf == true)
            {
                changeState = true;
            }
            else if (state != GuiState.shop && table.shopGuiSession.activeSelf == true)
            {
                changeState = true;
            }
            else if (state != GuiState.character && table.characterGuiSession.activeSelf == true)
            {
                changeState = true;
            }
            else if (state != GuiState.bg && table.bgGuiSession.activeSelf == true)
            {
                changeState = true;
            }
            else if (state != GuiState.play && table.playGuiSession.activeSelf == true)
            {
                StartCoroutine(HidePlayGui());
                changeState = true;
            }
            else if (state != GuiState.result && table.resultGuiSession.activeSelf == true)
            {
                StartCoroutine(HideResultGui());
                changeState = true;
            }

            // The decoration frames are checked on their own, outside the chain, so they are
            // hidden whichever panel was found.
            if (table.topDecoFrameGui.activeSelf == true)
            {
                StartCoroutine(HideTopDecoFrame());
                changeState = true;
            }

            if (table.botDecoFrameGui.activeSelf == true)
            {
                StartCoroutine(HideBotDecoFrame());
                changeState = true;
            }
        }

        // The wait matches guiTweenTime, so the hide tweens have finished before the caller starts
        // the show phase.
        if (changeState == true)
        {
            yield return delay1;
        }
        yield break;
    }

    /// <summary>
    /// Activates the blind as transparent black and fades it to opaque over guiTweenTime.
    /// </summary>
    IEnumerator ShowBlind()
    {
        table.blindGui.SetActive(true);
        table.blindGui.GetComponent<Image>().color = color5;

        table.blindGui.GetComponent<Image>().DOFade(1f, guiTweenTime);
        yield return delay1;
    }

    /// <summary>
    /// Starts from opaque black and fades out. The blind stays active for 2 s, well past the 0.5 s
    /// fade, before it is switched off.
    /// </summary>
    IEnumerator HideBlind()
    {
        table.blindGui.GetComponent<Image>().color = color4;

        table.blindGui.GetComponent<Image>().DOFade(0f, guiTweenTime);
        yield return new WaitForSeconds(2.0f);

        table.blindGui.SetActive(false);
    }

    /// <summary>
    /// Slides the top frame down from 750 to its resting 640. ResetPossess runs first, so the gem
    /// and coin counters start rolling while the frame enters.
    /// </summary>
    IEnumerator ShowTopDecoFrame()
    {
        table.topDecoFrameGui.SetActive(true);

        ResetPossess();

        topDecoFrame = table.topDecoFrameGui.GetComponent<RectTransform>();
        topDecoFrame.localPosition = position4;

        topDecoFrame.DOLocalMoveY(640f, guiTweenTime).SetEase(Ease.OutSine);
        yield return delay1;
    }

    /// <summary>
    /// Starts a roll only for a counter whose displayed text differs from the saved value. A
    /// running roll is stopped first so two coroutines never write the same text.
    /// </summary>
    public void ResetPossess()
    {
        if (table.gemText.GetComponent<Text>().text != data.table.gameData.gem.ToString())
        {
            if (coTweenGem != null)
            {
                StopCoroutine(coTweenGem);
            }
            coTweenGem = StartCoroutine(ResetPossessTweenGem());
        }

        if (table.coinText.GetComponent<Text>().text != data.table.gameData.coin.ToString())
        {
            if (coTweenCoin != null)
            {
                StopCoroutine(coTweenCoin);
            }
            coTweenCoin = StartCoroutine(ResetPossessTweenCoin());
        }
    }

    /// <summary>
    /// Steps the gem text one unit at a time from the displayed value to the saved one, after a
    /// half-second pause.
    /// </summary>
    IEnumerator ResetPossessTweenGem()
    {
        yield return delay1;

        // The start value is parsed back from the displayed text. Convert.ToInt32 throws
        // FormatException if that text is not an integer.
        int buffer = Convert.ToInt32(table.gemText.GetComponent<Text>().text);
        int count = data.table.gameData.gem - buffer;

        // Runs Abs(count)+1 iterations so that i reaches Abs(count) and the last write equals the
        // saved value. Example: displayed 10 and saved 13 writes 10, 11, 12, 13.
        for (int i = 0; i < Mathf.Abs(count) + 1; i++)
        {
            if (count >= 0)
            {
                table.gemText.GetComponent<Text>().text = (buffer + i).ToString();
            }
            else
            {
                table.gemText.GetComponent<Text>().text = (buffer - i).ToString();
            }

            // The test uses the signed difference. Only increases over 100 wait on every other
            // step; all decreases and smaller increases wait on every step. Example: +150 runs 151
            // steps with 76 waits.
            if (count > 100)
            {
                if (i % 2 == 0)
                {
                    yield return delay5;
                }
            }
            else if (count <= 100)
            {
                yield return delay5;
            }
        }
    }

    /// <summary>
    /// Same roll for coins, with more skipping for large differences.
    /// </summary>
    IEnumerator ResetPossessTweenCoin()
    {
        yield return delay1;

        int buffer = Convert.ToInt32(table.coinText.GetComponent<Text>().text);
        int count = data.table.gameData.coin - buffer;

        for (int i = 0; i < Mathf.Abs(count) + 1; i++)
        {
            if (count >= 0)
            {
                table.coinText.GetComponent<Text>().text = (buffer + i).ToString();
            }
            else
            {
                table.coinText.GetComponent<Text>().text = (buffer - i).ToString();
            }

            // Uses the absolute difference, so gains and losses pace the same way. Example: 5000
            // coins gives 5001 steps with waits only at multiples of 50, that is 101 waits; 250
            // coins waits at 0, 20, …, 240, that is 13 waits.
            if (Mathf.Abs(count) > 1000)
            {
                if (i % 50 == 0)
                {
                    yield return delay5;
                }
            }
            else if (Mathf.Abs(count) <= 1000 && Mathf.Abs(count) > 200)
            {
                if (i % 20 == 0)
                {
                    yield return delay5;
                }
            }
            else
            {
                // Differences of 200 or less wait on every step, so a change of 5 takes six short
                // waits.
                yield return delay5;
            }
        }
    }

    /// <summary>
    /// Snaps the top frame to its resting 640, raises it to 750 and deactivates it after the
    /// half-second tween.
    /// </summary>
    IEnumerator HideTopDecoFrame()
    {
        topDecoFrame = table.topDecoFrameGui.GetComponent<RectTransform>();
        topDecoFrame.localPosition = position3;

        topDecoFrame.DOLocalMoveY(750f, guiTweenTime).SetEase(Ease.InSine);
        yield return delay1;

        table.topDecoFrameGui.SetActive(false);
    }

    /// <summary>
    /// Activates the bottom frames and slides them up to -640. The inner frame and gradient start
    /// at -690 and the outer frame at -840, so the outer one travels 200 units against their 50.
    /// </summary>
    IEnumerator ShowBotDecoFrame()
    {
        table.botDecoFrameGui.SetActive(true);
        table.botInnerDecoFrameGui.SetActive(true);

        botDecoFrame = table.botDecoFrameGui.GetComponent<RectTransform>();
        botInnerDecoFrame = table.botInnerDecoFrameGui.GetComponent<RectTransform>();
        // The gradient is only repositioned here and is never activated or deactivated by this
        // class.
        botGradient = table.botGradientGui.GetComponent<RectTransform>();
        botInnerDecoFrame.localPosition = position1;
        botDecoFrame.localPosition = position2;
        botGradient.localPosition = position1;

        botInnerDecoFrame.DOLocalMoveY(-640f, guiTweenTime).SetEase(Ease.OutSine);
        botDecoFrame.DOLocalMoveY(-640f, guiTweenTime).SetEase(Ease.OutSine);
        botGradient.DOLocalMoveY(-640f, guiTweenTime).SetEase(Ease.OutSine);
        yield return delay1;
    }

    /// <summary>
    /// Reverse of ShowBotDecoFrame. It snaps all three pieces to -640, lowers them, then
    /// deactivates the outer and inner frames but not the gradient.
    /// </summary>
    IEnumerator HideBotDecoFrame()
    {
        botDecoFrame = table.botDecoFrameGui.GetComponent<RectTransform>();
        botInnerDecoFrame = table.botInnerDecoFrameGui.GetComponent<RectTransform>();
        botGradient = table.botGradientGui.GetComponent<RectTransform>();
        botInnerDecoFrame.localPosition = position5;
        botDecoFrame.localPosition = position5;
        botGradient.localPosition = position5;

        botInnerDecoFrame.DOLocalMoveY(-690f, guiTweenTime).SetEase(Ease.InSine);
        botDecoFrame.DOLocalMoveY(-840f, guiTweenTime).SetEase(Ease.InSine);
        botGradient.DOLocalMoveY(-690f, guiTweenTime).SetEase(Ease.InSine);
        yield return delay1;

        table.botDecoFrameGui.SetActive(false);
        table.botInnerDecoFrameGui.SetActive(false);
    }

    /// <summary>
    /// Needs at least three lobbySubGui entries, each with a RectTransform and a CanvasGroup.
    /// </summary>
    IEnumerator ShowLobbyGui()
    {
        table.lobbyGuiSession.SetActive(true);

        for (int a = 0; a < 3; a++)
        {
            if (a == 0)
            {
                // Sub-panel 0 drops in from 200 above, and the others rise from 260 below, fading
                // in over the same half second.
                table.lobbySubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosUp;
            }
            else
            {
                table.lobbySubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosDown;
            }
            table.lobbySubGui[a].GetComponent<CanvasGroup>().alpha = 0f;

            table.lobbySubGui[a].GetComponent<CanvasGroup>().DOFade(1f, guiTweenTime);
            table.lobbySubGui[a].GetComponent<RectTransform>().DOLocalMove(Vector3.zero, guiTweenTime).SetEase(Ease.OutSine);
        }
        // The title logo animation starts only after the panels have settled.
        yield return delay1;

        // Any sequence still tagged titleAnim is removed before a new loop is built, so two pulses
        // never drive the same logo.
        DOTween.Kill("titleAnim");

        if (coTitleAnim != null)
        {
            StopCoroutine(coTitleAnim);
            coTitleAnim = null;
        }
        // The previous loop is stopped too: a lobby left and shown again within its first 1.9 s
        // would otherwise still start its own pulse loop beside the new one.
        coTitleAnim = StartCoroutine(TitleLogoAnim(false));
    }

    /// <summary>
    /// Slides the three lobby sub-panels back out the way they came. After the half-second tween it
    /// kills the logo sequences, which also drops their pending callback, and then deactivates the
    /// lobby.
    /// </summary>
    IEnumerator HideLobbyGui()
    {
        for (int a = 0; a < 3; a++)
        {
            table.lobbySubGui[a].GetComponent<RectTransform>().localPosition = Vector3.zero;
            table.lobbySubGui[a].GetComponent<CanvasGroup>().alpha = 1f;

            table.lobbySubGui[a].GetComponent<CanvasGroup>().DOFade(0f, guiTweenTime);
            if (a == 0)
            {
                posBuffer = subGuiOutPosUp;
            }
            else
            {
                posBuffer = subGuiOutPosDown;
            }
            table.lobbySubGui[a].GetComponent<RectTransform>().DOLocalMove(posBuffer, guiTweenTime).SetEase(Ease.InSine);
        }
        yield return delay1;

        DOTween.Kill("titleAnim");

        table.lobbyGuiSession.SetActive(false);
    }

    /// <summary>
    /// The logo pulse loop. On the first entry (isRepeat false) it waits 0.6 s and then plays a
    /// larger pop to 1.22x. It waits 1.3 s for that pop to settle, then plays the idle pulse. The
    /// callback at 2 s in the idle sequence restarts this method with isRepeat true, so the
    /// pulse repeats every 2 s until "titleAnim" is killed.
    /// </summary>
    IEnumerator TitleLogoAnim(bool isRepeat)
    {
        // The RectTransform is fetched on every pass, including each repeat started by the
        // callback.
        RectTransform titleRect = table.titleLogoGui.GetComponent<RectTransform>();
        if (isRepeat == false)
        {
            yield return delay2;

            // Tagged titleAnim so that HideLobbyGui and ShowLobbyGui can kill it by id.
            Sequence poppingLogo = DOTween.Sequence().SetId("titleAnim");
            poppingLogo.Append(titleRect.DOScale(scale2, 0.2f).SetEase(Ease.OutSine));
            poppingLogo.Append(titleRect.DOScale(Vector3.one, 1.0f).SetEase(Ease.OutBounce));
            // The 1.3 s wait covers the pop's 0.2 s plus 1.0 s, so the idle pulse never overlaps
            // it.
            yield return delay4;
        }

        Sequence poppingLogoIdle = DOTween.Sequence().SetId("titleAnim");
        poppingLogoIdle.Append(titleRect.DOScale(scale3, 0.2f).SetEase(Ease.OutSine));
        poppingLogoIdle.Append(titleRect.DOScale(Vector3.one, 1.5f).SetEase(Ease.OutBounce));
        // The scaling lasts 0.2 s plus 1.5 s, that is 1.7 s. The callback at 2 s leaves a 0.3 s
        // rest before the next pulse.
        poppingLogoIdle.InsertCallback(2f, TitleLogoAnimCallback);
    }

    /// <summary>
    /// With isRepeat true the coroutine has no wait, so it builds the next idle sequence within
    /// this call. The handle is updated so ShowLobbyGui can stop the newest one.
    /// </summary>
    private void TitleLogoAnimCallback()
    {
        coTitleAnim = StartCoroutine(TitleLogoAnim(true));
    }

    /// <summary>
    /// guiState changes before the panel appears. Sub-panel 0 only fades in place, 1 comes from 100
    /// above and 2 from 100 below.
    /// </summary>
    IEnumerator ShowOptionGui()
    {
        guiState = GuiState.option;

        table.optionGuiSession.SetActive(true);
        for (int a = 0; a < 3; a++)
        {
            if (a == 0)
            {
                table.optionSubGui[a].GetComponent<RectTransform>().localPosition = Vector3.zero;
            }
            else if (a == 1)
            {
                table.optionSubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosUp2;
            }
            else
            {
                table.optionSubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosDown3;
            }
            table.optionSubGui[a].GetComponent<CanvasGroup>().alpha = 0f;

            table.optionSubGui[a].GetComponent<CanvasGroup>().DOFade(1f, guiTweenTime);
            table.optionSubGui[a].GetComponent<RectTransform>().DOLocalMove(Vector3.zero, guiTweenTime).SetEase(Ease.OutSine);
        }
        yield return delay1;
    }

    /// <summary>
    /// guiState returns to lobby at the start, half a second before the panel is deactivated.
    /// </summary>
    IEnumerator HideOptionGui()
    {
        guiState = GuiState.lobby;

        for (int a = 0; a < 3; a++)
        {
            table.optionSubGui[a].GetComponent<RectTransform>().localPosition = Vector3.zero;
            table.optionSubGui[a].GetComponent<CanvasGroup>().alpha = 1f;

            table.optionSubGui[a].GetComponent<CanvasGroup>().DOFade(0f, guiTweenTime);
            if (a == 0)
            {
                posBuffer = Vector3.zero;
            }
            else if (a == 1)
            {
                posBuffer = subGuiOutPosUp2;
            }
            else
            {
                posBuffer = subGuiOutPosDown3;
            }
            table.optionSubGui[a].GetComponent<RectTransform>().DOLocalMove(posBuffer, guiTweenTime).SetEase(Ease.InSine);
        }
        yield return delay1;

        table.optionGuiSession.SetActive(false);
    }

    /// <summary>
    /// Same layout and timing as the option panel, plus the remove-ads check.
    /// </summary>
    IEnumerator ShowShopGui()
    {
        guiState = GuiState.shop;

        table.shopGuiSession.SetActive(true);
        for (int a = 0; a < 3; a++)
        {
            if (a == 0)
            {
                table.shopSubGui[a].GetComponent<RectTransform>().localPosition = Vector3.zero;
            }
            else if (a == 1)
            {
                table.shopSubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosUp2;
            }
            else
            {
                table.shopSubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosDown3;
            }
            table.shopSubGui[a].GetComponent<CanvasGroup>().alpha = 0f;

            table.shopSubGui[a].GetComponent<CanvasGroup>().DOFade(1f, guiTweenTime);
            table.shopSubGui[a].GetComponent<RectTransform>().DOLocalMove(Vector3.zero, guiTweenTime).SetEase(Ease.OutSine);
        }

        DisableRemoveAdsButton();

        yield return delay1;
    }

    /// <summary>
    /// Mirror of ShowShopGui. The state returns to lobby immediately, and the panel is switched off
    /// after the tweens.
    /// </summary>
    IEnumerator HideShopGui()
    {
        guiState = GuiState.lobby;

        for (int a = 0; a < 3; a++)
        {
            table.shopSubGui[a].GetComponent<RectTransform>().localPosition = Vector3.zero;
            table.shopSubGui[a].GetComponent<CanvasGroup>().alpha = 1f;

            table.shopSubGui[a].GetComponent<CanvasGroup>().DOFade(0f, guiTweenTime);
            if (a == 0)
            {
                posBuffer = Vector3.zero;
            }
            else if (a == 1)
            {
                posBuffer = subGuiOutPosUp2;
            }
            else
            {
                posBuffer = subGuiOutPosDown3;
            }
            table.shopSubGui[a].GetComponent<RectTransform>().DOLocalMove(posBuffer, guiTweenTime).SetEase(Ease.InSine);
        }
        yield return delay1;

        table.shopGuiSession.SetActive(false);
    }

    /// <summary>
    /// Only dims and disables the button once removeAds is set. Nothing here turns it back on, so
    /// it stays disabled from then on.
    /// </summary>
    public void DisableRemoveAdsButton()
    {
        if (data.table.gameData.removeAds == true)
        {
            table.buttonRemoveAd.GetComponent<CanvasGroup>().alpha = 0.5f;
            table.buttonRemoveAd.GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// The content is filled for the equipped character before the panel becomes active, so it
    /// never shows a stale character while fading in.
    /// </summary>
    IEnumerator ShowCharacterGui()
    {
        guiState = GuiState.character;

        InitCharacterGui(true);
        table.characterGuiSession.SetActive(true);
        for (int a = 0; a < 3; a++)
        {
            if (a == 0)
            {
                table.characterSubGui[a].GetComponent<RectTransform>().localPosition = Vector3.zero;
            }
            else if (a == 1)
            {
                table.characterSubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosUp2;
            }
            else
            {
                table.characterSubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosDown3;
            }
            table.characterSubGui[a].GetComponent<CanvasGroup>().alpha = 0f;

            table.characterSubGui[a].GetComponent<CanvasGroup>().DOFade(1f, guiTweenTime);
            table.characterSubGui[a].GetComponent<RectTransform>().DOLocalMove(Vector3.zero, guiTweenTime).SetEase(Ease.OutSine);
        }
        yield return delay1;
    }

    /// <summary>
    /// Same mirror as the other lobby sub-screens. guiState becomes lobby at once.
    /// </summary>
    IEnumerator HideCharacterGui()
    {
        guiState = GuiState.lobby;

        for (int a = 0; a < 3; a++)
        {
            table.characterSubGui[a].GetComponent<RectTransform>().localPosition = Vector3.zero;
            table.characterSubGui[a].GetComponent<CanvasGroup>().alpha = 1f;

            table.characterSubGui[a].GetComponent<CanvasGroup>().DOFade(0f, guiTweenTime);
            if (a == 0)
            {
                posBuffer = Vector3.zero;
            }
            else if (a == 1)
            {
                posBuffer = subGuiOutPosUp2;
            }
            else
            {
                posBuffer = subGuiOutPosDown3;
            }
            table.characterSubGui[a].GetComponent<RectTransform>().DOLocalMove(posBuffer, guiTweenTime).SetEase(Ease.InSine);
        }
        yield return delay1;

        table.characterGuiSession.SetActive(false);
    }

    /// <summary>
    /// Opening shows the equipped character. A call with false redraws whichever character is being
    /// browsed, using the latest saved data.
    /// </summary>
    public void InitCharacterGui(bool open)
    {
        if (open == true)
        {
            ViewCharacter(data.table.gameData.currentCharacter);
        }
        else
        {
            ViewCharacter(currentViewCharacter);
        }
    }

    /// <summary>
    /// Records the browsed index and redraws every character widget for it. The index goes straight
    /// into several arrays, and ChangePortraitFrameActive walks six icons, so 0 to 5 is the
    /// expected range.
    /// </summary>
    public void ViewCharacter(int index)
    {
        currentViewCharacter = index;
        CharacterInfo(index);
        ChangePortraitFrameActive(index);
        UnlockOrSelectButton(index);
        EnhanceButton(index);
    }

    /// <summary>
    /// Sets the name and two skill lines for the index. Index 5 sets only the name, so its skill
    /// lines keep the previous character's text, and any unlisted index gets a placeholder name.
    /// </summary>
    private void CharacterInfo(int index)
    {
        string characterName;

        switch (index)
        {
            case 0:
                characterName = "见习 凯伦";
                table.selectedCharacterSkill_0.GetComponent<Text>().text = string.Empty;
                table.selectedCharacterSkill_1.GetComponent<Text>().text = string.Empty;
                break;

            case 1:
                characterName = "见习 丹尼尔";
                table.selectedCharacterSkill_0.GetComponent<Text>().text = "<color=#A1EFDD>金币频率 +10%</color>";
                table.selectedCharacterSkill_1.GetComponent<Text>().text = "<color=#FB7E7C>史莱姆频率 +10%</color>";
                break;

            case 2:
                characterName = "见习 乔尔";
                table.selectedCharacterSkill_0.GetComponent<Text>().text = "<color=#FB7E7C>金币频率 -10%</color>";
                table.selectedCharacterSkill_1.GetComponent<Text>().text = "<color=#A1EFDD>史莱姆频率 -10%</color>";
                break;

            case 3:
                characterName = "虚拟网红诞生 阿林";
                table.selectedCharacterSkill_0.GetComponent<Text>().text = "<color=#A1EFDD>发烧模式 +10%</color>";
                table.selectedCharacterSkill_1.GetComponent<Text>().text = "<color=#FFBDC2>천사 슬라임 고정</color>";
                break;

            case 4:
                characterName = "虚拟网红诞生 阿林";
                table.selectedCharacterSkill_0.GetComponent<Text>().text = "<color=#A1EFDD>发烧模式 +25%</color>";
                table.selectedCharacterSkill_1.GetComponent<Text>().text = "<color=#FFBDC2>天使史莱姆固定</color>";
                break;

            case 5:
                characterName = "카렌";
                break;

            default:
                characterName = "캐릭터 이름";
                break;
        }
        table.selectedCharacterName.GetComponent<Text>().text = characterName;
        // The stored level is zero-based, so a stored 0 is shown as 1 and the maximum 59 as 60.
        table.selectedCharacterLevel.GetComponent<Text>().text = "等级 : " + (SelectedCharacterLevel(index) + 1).ToString();
        table.selectedCharacterDamage.GetComponent<Text>().text = "攻击力 : " + SelectedCharacterDamage(index).ToString();
        table.selectedCharacterPortrait.GetComponent<Image>().sprite = table.characterPortraitSprite[index];
    }

    /// <summary>
    /// Resets all six portrait icons to frame sprite 0 and then marks the selected one with frame
    /// sprite 1.
    /// </summary>
    private void ChangePortraitFrameActive(int index)
    {
        for (int a = 0; a < 6; a++)
        {
            table.characterPortraitIcon[a].GetComponent<Image>().sprite = table.characterPortraitFrameSprite[0];
        }
        table.characterPortraitIcon[index].GetComponent<Image>().sprite = table.characterPortraitFrameSprite[1];
    }

    /// <summary>
    /// Three cases: the equipped character gets a dimmed, disabled select button; an owned
    /// character gets an active select button; an unowned character gets the unlock button with its
    /// price.
    /// </summary>
    private void UnlockOrSelectButton(int index)
    {
        if (index == data.table.gameData.currentCharacter)
        {
            table.unlockButton.SetActive(false);
            table.selectButton.SetActive(true);
            table.selectButton.GetComponent<CanvasGroup>().alpha = 0.5f;
            table.selectButton.GetComponent<Button>().enabled = false;
            table.selectStateText.GetComponent<Text>().text = "选择了";
        }
        else
        {
            if (data.table.gameData.possessCharacter[index] == true)
            {
                table.unlockButton.SetActive(false);
                table.selectButton.SetActive(true);
                table.selectButton.GetComponent<CanvasGroup>().alpha = 1f;
                table.selectButton.GetComponent<Button>().enabled = true;
                table.selectStateText.GetComponent<Text>().text = "选择";
            }
            else
            {
                table.unlockButton.SetActive(true);
                table.selectButton.SetActive(false);
                // A cost type of 0 shows the coin price; any other value shows the gem price.
                if (data.table.gameData.characterCostType[index] == 0) // coin
                {
                    table.unlockCostIcon_coin.SetActive(true);
                    table.unlockCostText_coin.SetActive(true);
                    table.unlockCostIcon_gem.SetActive(false);
                    table.unlockCostText_gem.SetActive(false);
                    table.unlockCostText_coin.GetComponent<Text>().text = data.table.gameData.characterCost[index].ToString();
                }
                else // gem
                {
                    table.unlockCostIcon_coin.SetActive(false);
                    table.unlockCostText_coin.SetActive(false);
                    table.unlockCostIcon_gem.SetActive(true);
                    table.unlockCostText_gem.SetActive(true);
                    table.unlockCostText_gem.GetComponent<Text>().text = data.table.gameData.characterCost[index].ToString();
                }
            }
        }
    }

    /// <summary>
    /// When the character is owned and not at max level, the price is chosen by the stored level.
    /// Levels below 29 read enhanceCost[level]; 29 costs 3000; 30 to 57 cost three times
    /// enhanceCost[level − 29]; 58 costs 8000. Example: level 31 shows enhanceCost[2]×3.
    /// enhanceCost therefore needs at least 29 entries.
    /// </summary>
    private void EnhanceButton(int index)
    {
        if (data.table.gameData.possessCharacter[index] == true)
        {
            if (IsCharacterMaxLevel(index) == true)
            {
                table.enhanceButton.GetComponent<CanvasGroup>().alpha = 0.5f;
                table.enhanceButton.GetComponent<Button>().enabled = false;
                table.enhanceCostIcon.SetActive(false);
                table.enhanceCostText.SetActive(false);
                table.enhanceCompleteText.SetActive(true);
            }
            else
            {
                table.enhanceButton.GetComponent<CanvasGroup>().alpha = 1f;
                table.enhanceButton.GetComponent<Button>().enabled = true;
                table.enhanceCompleteText.SetActive(false);
                table.enhanceCostIcon.SetActive(true);
                table.enhanceCostText.SetActive(true);
                if (SelectedCharacterLevel(index) < 29)
                {
                    table.enhanceCostText.GetComponent<Text>().text = data.table.gameData.enhanceCost[SelectedCharacterLevel(index)].ToString();
                }
                else if (SelectedCharacterLevel(index) == 29)
                {
                    table.enhanceCostText.GetComponent<Text>().text = "3000";
                }
                else if (SelectedCharacterLevel(index) > 29 && SelectedCharacterLevel(index) < 58)
                {
                    table.enhanceCostText.GetComponent<Text>().text = (data.table.gameData.enhanceCost[SelectedCharacterLevel(index) - 29] * 3).ToString();
                }
                else
                {
                    table.enhanceCostText.GetComponent<Text>().text = "8000";
                }
            }
        }
        else
        {
            // An unowned character still shows the price for its level, but the button is dimmed
            // and disabled.
            table.enhanceButton.GetComponent<CanvasGroup>().alpha = 0.5f;
            table.enhanceButton.GetComponent<Button>().enabled = false;
            table.enhanceCompleteText.SetActive(false);
            table.enhanceCostIcon.SetActive(true);
            table.enhanceCostText.SetActive(true);
            table.enhanceCostText.GetComponent<Text>().text = data.table.gameData.enhanceCost[SelectedCharacterLevel(index)].ToString();
        }
    }

    /// <summary>
    /// Reads the stored level for indices 0 to 5. Any other index gives 0.
    /// </summary>
    private int SelectedCharacterLevel(int index)
    {
        switch (index)
        {
            case 0:
                return data.table.characterData_00.level;
            case 1:
                return data.table.characterData_01.level;
            case 2:
                return data.table.characterData_02.level;
            case 3:
                return data.table.characterData_03.level;
            case 4:
                return data.table.characterData_04.level;
            case 5:
                return data.table.characterData_05.level;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Same index mapping as SelectedCharacterLevel, returning damage. Unlisted indices give 0.
    /// </summary>
    private int SelectedCharacterDamage(int index)
    {
        switch (index)
        {
            case 0:
                return data.table.characterData_00.damage;
            case 1:
                return data.table.characterData_01.damage;
            case 2:
                return data.table.characterData_02.damage;
            case 3:
                return data.table.characterData_03.damage;
            case 4:
                return data.table.characterData_04.damage;
            case 5:
                return data.table.characterData_05.damage;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Level 59 is the cap. Unlisted indices keep level 0 and so never count as maxed.
    /// </summary>
    private bool IsCharacterMaxLevel(int index)
    {
        int level = 0;
        switch (index)
        {
            case 0:
                level = data.table.characterData_00.level;
                break;
            case 1:
                level = data.table.characterData_01.level;
                break;
            case 2:
                level = data.table.characterData_02.level;
                break;
            case 3:
                level = data.table.characterData_03.level;
                break;
            case 4:
                level = data.table.characterData_04.level;
                break;
            case 5:
                level = data.table.characterData_05.level;
                break;
        }

        if (level == 59)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Shows the play HUD. isRevive decides whether the run counters are reset.
    /// </summary>
    IEnumerator ShowPlayGui(bool isRevive)
    {
        // The earned-currency label depends on the mode because earnCoin holds gems in hard mode.
        if (gm.play.hardMode.isHardMode == false)
        {
            gm.option.language.PlayText[0].text = "获得金币";
        }
        else
        {
            gm.option.language.PlayText[0].text = "获得宝石";
        }

        table.playGuiSession.SetActive(true);
        table.enemyGUIPrt.GetComponent<CanvasGroup>().alpha = 1f;

        // Sub-panels 0 and 2 slide and fade in now. Panel 1 is only made transparent here and
        // handled below.
        for (int a = 0; a < 3; a++)
        {
            table.playSubGui[a].GetComponent<CanvasGroup>().alpha = 0f;

            if (a == 0 || a == 2)
            {
                if (a == 0)
                {
                    table.playSubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosUp;
                }
                else
                {
                    table.playSubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosDown;
                }
                table.playSubGui[a].GetComponent<CanvasGroup>().DOFade(1f, guiTweenTime);
                table.playSubGui[a].GetComponent<RectTransform>().DOLocalMove(Vector3.zero, guiTweenTime).SetEase(Ease.OutSine);
            }
        }

        // A revive continues the same run, so score and earnings are reset only for a fresh play.
        if (isRevive == false)
        {
            InitData();
        }

        table.playSubGui[1].GetComponent<RectTransform>().localPosition = subGuiOutPosDown2;
        // Panel 1 fades in 1.5 s later, long after this coroutine's 0.5 s wait has returned. The
        // sequence has no id, so it cannot be killed by tag.
        Sequence sq = DOTween.Sequence();
        sq.Insert(1.5f, table.playSubGui[1].GetComponent<CanvasGroup>().DOFade(1f, guiTweenTime));
        sq.Insert(1.5f, table.playSubGui[1].GetComponent<RectTransform>().DOLocalMove(Vector3.zero, guiTweenTime).SetEase(Ease.OutSine));

        yield return delay1;
    }

    /// <summary>
    /// Fades the enemy HUD group through a getter and setter pair and sends each play sub-panel
    /// back to its entry offset.
    /// </summary>
    IEnumerator HidePlayGui()
    {
        DOTween.To(
        () => table.enemyGUIPrt.GetComponent<CanvasGroup>().alpha,
        x => table.enemyGUIPrt.GetComponent<CanvasGroup>().alpha = x,
        0, guiTweenTime);

        for (int a = 0; a < 3; a++)
        {
            table.playSubGui[a].GetComponent<RectTransform>().localPosition = Vector3.zero;
            table.playSubGui[a].GetComponent<CanvasGroup>().alpha = 1f;

            table.playSubGui[a].GetComponent<CanvasGroup>().DOFade(0f, guiTweenTime);

            // This local hides the posBuffer field within the loop body.
            Vector3 posBuffer;

            if (a == 0)
            {
                posBuffer = subGuiOutPosUp;
            }
            else if (a == 1)
            {
                posBuffer = subGuiOutPosDown2;
            }
            else
            {
                posBuffer = subGuiOutPosDown;
            }
            table.playSubGui[a].GetComponent<RectTransform>().DOLocalMove(posBuffer, guiTweenTime).SetEase(Ease.InSine);
        }
        yield return delay1;

        table.playGuiSession.SetActive(false);
    }
    
    /// <summary>
    /// Loads the per-character best and total for characters 0 to 9 from either the normal or the
    /// hard-mode records. Any other index keeps the previous values.
    /// </summary>
    private void InitData()
    {
        if (gm.play.hardMode.isHardMode == false)
        {
            switch (data.table.gameData.currentCharacter)
            {
                case 0:
                    highScoreC = data.table.characterData_00.highScore;
                    totalScoreC = data.table.characterData_00.totalScore;
                    break;
                case 1:
                    highScoreC = data.table.characterData_01.highScore;
                    totalScoreC = data.table.characterData_01.totalScore;
                    break;
                case 2:
                    highScoreC = data.table.characterData_02.highScore;
                    totalScoreC = data.table.characterData_02.totalScore;
                    break;
                case 3:
                    highScoreC = data.table.characterData_03.highScore;
                    totalScoreC = data.table.characterData_03.totalScore;
                    break;
                case 4:
                    highScoreC = data.table.characterData_04.highScore;
                    totalScoreC = data.table.characterData_04.totalScore;
                    break;
                case 5:
                    highScoreC = data.table.characterData_05.highScore;
                    totalScoreC = data.table.characterData_05.totalScore;
                    break;
                case 6:
                    highScoreC = data.table.characterData_06.highScore;
                    totalScoreC = data.table.characterData_06.totalScore;
                    break;
                case 7:
                    highScoreC = data.table.characterData_07.highScore;
                    totalScoreC = data.table.characterData_07.totalScore;
                    break;
                case 8:
                    highScoreC = data.table.characterData_08.highScore;
                    totalScoreC = data.table.characterData_08.totalScore;
                    break;
                case 9:
                    highScoreC = data.table.characterData_09.highScore;
                    totalScoreC = data.table.characterData_09.totalScore;
                    break;
            }
            // The overall best and total come from the normal or hard-mode summary record.
            totalScore = data.table.gameData.totalScore;
            highScore = data.table.gameData.highScore;
        }
        else
        {
            switch (data.table.gameData.currentCharacter)
            {
                case 0:
                    highScoreC = data.table.hardModeData_C00.highScore;
                    totalScoreC = data.table.hardModeData_C00.totalScore;
                    break;
                case 1:
                    highScoreC = data.table.hardModeData_C01.highScore;
                    totalScoreC = data.table.hardModeData_C01.totalScore;
                    break;
                case 2:
                    highScoreC = data.table.hardModeData_C02.highScore;
                    totalScoreC = data.table.hardModeData_C02.totalScore;
                    break;
                case 3:
                    highScoreC = data.table.hardModeData_C03.highScore;
                    totalScoreC = data.table.hardModeData_C03.totalScore;
                    break;
                case 4:
                    highScoreC = data.table.hardModeData_C04.highScore;
                    totalScoreC = data.table.hardModeData_C04.totalScore;
                    break;
                case 5:
                    highScoreC = data.table.hardModeData_C05.highScore;
                    totalScoreC = data.table.hardModeData_C05.totalScore;
                    break;
                case 6:
                    highScoreC = data.table.hardModeData_C06.highScore;
                    totalScoreC = data.table.hardModeData_C06.totalScore;
                    break;
                case 7:
                    highScoreC = data.table.hardModeData_C07.highScore;
                    totalScoreC = data.table.hardModeData_C07.totalScore;
                    break;
                case 8:
                    highScoreC = data.table.hardModeData_C08.highScore;
                    totalScoreC = data.table.hardModeData_C08.totalScore;
                    break;
                case 9:
                    highScoreC = data.table.hardModeData_C09.highScore;
                    totalScoreC = data.table.hardModeData_C09.totalScore;
                    break;
            }
            totalScore = data.table.hardModeData.totalScore;
            highScore = data.table.hardModeData.highScore;
        }

        // Starts the run at zero and redraws both counters without the pop animation.
        currentScore = 0;
        earnCoin = 0;
        SetScoreText(false, true);
        SetEarnCoinText(true);
    }

    /// <summary>
    /// Adds points to the run, overall and per-character totals, and then raises the best scores
    /// where the run has passed them.
    /// </summary>
    private void ScoreProcessing(int addScore)
    {
        bool setEmphasisFX = false;

        currentScore += addScore;
        totalScore += addScore;
        totalScoreC += addScore;

        if (gm.play.hardMode.isHardMode == false)
        {
            // Compared with the saved record, not with the highScore field, so once the run passes
            // it, every further point rewrites highScore.
            if (currentScore > data.table.gameData.highScore)
            {
                highScore = currentScore;
            }

            // Only a per-character record sets the emphasis flag, because the HUD shows
            // highScoreC. Example: with a saved 20, every point from 21 on flashes.
            switch (data.table.gameData.currentCharacter)
            {
                case 0:
                    if (currentScore > data.table.characterData_00.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 1:
                    if (currentScore > data.table.characterData_01.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 2:
                    if (currentScore > data.table.characterData_02.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 3:
                    if (currentScore > data.table.characterData_03.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 4:
                    if (currentScore > data.table.characterData_04.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 5:
                    if (currentScore > data.table.characterData_05.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 6:
                    if (currentScore > data.table.characterData_06.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 7:
                    if (currentScore > data.table.characterData_07.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 8:
                    if (currentScore > data.table.characterData_08.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 9:
                    if (currentScore > data.table.characterData_09.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
            }
        }
        else
        {
            // Hard mode does the same against the hard-mode records.
            if (currentScore > data.table.hardModeData.highScore)
            {
                highScore = currentScore;
            }

            switch (data.table.gameData.currentCharacter)
            {
                case 0:
                    if (currentScore > data.table.hardModeData_C00.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 1:
                    if (currentScore > data.table.hardModeData_C01.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 2:
                    if (currentScore > data.table.hardModeData_C02.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 3:
                    if (currentScore > data.table.hardModeData_C03.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 4:
                    if (currentScore > data.table.hardModeData_C04.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 5:
                    if (currentScore > data.table.hardModeData_C05.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 6:
                    if (currentScore > data.table.hardModeData_C06.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 7:
                    if (currentScore > data.table.hardModeData_C07.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 8:
                    if (currentScore > data.table.hardModeData_C08.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
                case 9:
                    if (currentScore > data.table.hardModeData_C09.highScore)
                    {
                        highScoreC = currentScore;
                        setEmphasisFX = true;
                    }
                    break;
            }
        }
        SetScoreText(setEmphasisFX, false);
    }

    /// <summary>
    /// Writes the run score and per-character best to the HUD. A pop animation plays unless this is
    /// a reset.
    /// </summary>
    private void SetScoreText(bool isNewRecord, bool isReset)
    {
        // The number is child 1 of each widget. GetComponentInParent also checks the object itself
        // first, so this returns the child's own transform.
        scoreTrsf = table.scoreGui.transform.GetChild(1).transform.GetComponentInParent<Transform>();
        highScoreTrsf = table.highScoreGui.transform.GetChild(1).transform.GetComponentInParent<Transform>();
        scoreText = table.scoreGui.transform.GetChild(1).transform.GetComponent<Text>();
        highScoreText = table.highScoreGui.transform.GetChild(1).transform.GetComponent<Text>();

        scoreText.text = currentScore.ToString();
        highScoreText.text = highScoreC.ToString();

        if (isReset == false)
        {
            // Killing the previous scoreAnim lets rapid points restart the pop instead of stacking
            // tweens.
            DOTween.Kill("scoreAnim");
            Sequence sq = DOTween.Sequence().SetId("scoreAnim");
            // Grows to 1.4x in 0.02 s and returns in 0.1 s, 0.12 s in all.
            sq.Append(scoreTrsf.DOScale(Vector3.one * 1.4f, 0.02f).SetEase(Ease.Linear));
            sq.Append(scoreTrsf.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear));
            // On a new record the best-score number pops at the same times, and the score text
            // flashes color1 before fading back to color2 from 0.05 s.
            if (isNewRecord == true)
            {
                sq.Insert(0f, highScoreTrsf.DOScale(Vector3.one * 1.4f, 0.02f).SetEase(Ease.Linear));
                sq.Insert(0.02f, highScoreTrsf.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear));

                sq.Insert(0f, scoreText.DOColor(color1, 0.02f));
                sq.Insert(0.05f, scoreText.DOColor(color2, 0.2f));
            }
        }
    }

    private void EarnCoinProcessing(int addCoin)
    {
        earnCoin += addCoin;
        SetEarnCoinText(false);
    }

    /// <summary>
    /// Gems are added to earnCoin, the same counter coins use.
    /// </summary>
    private void EarnGemProcessing(int addGem)
    {
        earnCoin += addGem;
        SetEarnCoinText(false);
    }

    /// <summary>
    /// The product is cut toward zero. Example: 15 at 1.5x becomes 22.
    /// </summary>
    public void EarnCoinReward(float mul)
    {
        earnCoin = (int)(earnCoin * mul);
        SetEarnCoinText(false);
    }

    /// <summary>
    /// Zeroes the earnings without animation. It writes through the earnCoinText reference cached
    /// by SetEarnCoinText, so that method must have run earlier.
    /// </summary>
    public void EarnCoinForRevive()
    {
        earnCoin = 0;
        earnCoinText.text = "0";
    }

    /// <summary>
    /// Same child-1 lookup and pop as SetScoreText, with a color3 flash instead of the record
    /// flash.
    /// </summary>
    private void SetEarnCoinText(bool isReset)
    {
        earnCoinTrsf = table.earnCoinGui.transform.GetChild(1).transform.GetComponentInParent<Transform>();
        earnCoinText = table.earnCoinGui.transform.GetChild(1).transform.GetComponent<Text>();

        earnCoinText.text = earnCoin.ToString();

        if (isReset == false)
        {
            DOTween.Kill("earnCoinAnim");
            Sequence sq = DOTween.Sequence().SetId("earnCoinAnim");
            sq.Append(earnCoinTrsf.DOScale(Vector3.one * 1.4f, 0.02f).SetEase(Ease.Linear));
            sq.Append(earnCoinTrsf.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear));
            sq.Insert(0f, earnCoinText.DOColor(color3, 0.02f));
            sq.Insert(0.05f, earnCoinText.DOColor(color2, 0.2f));
        }
    }

    /// <summary>
    /// The pause overlay appears in one frame with no tween.
    /// </summary>
    IEnumerator ShowPauseGui()
    {
        table.playPauseSession.SetActive(true);
        table.playPauseSession.GetComponent<CanvasGroup>().alpha = 1f;
        yield return null;
    }

    /// <summary>
    /// Hides the overlay instantly by alpha and then deactivation.
    /// </summary>
    IEnumerator HidePauseGui()
    {
        table.playPauseSession.GetComponent<CanvasGroup>().alpha = 0f;
        table.playPauseSession.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Opens the result screen with every number hidden and the buttons locked, then starts the
    /// staged score reveal.
    /// </summary>
    IEnumerator ShowResultGui()
    {
        if (gm.play.hardMode.isHardMode == false)
        {
            gm.option.language.ResultText[3].text = "获得金币";
        }
        else
        {
            gm.option.language.ResultText[3].text = "获得宝石";
        }

        table.resultGuiSession.SetActive(true);

        // The buttons stay locked until ShowResultScore turns them on at the end of the reveal.
        ButtonEnable(false);

        // Each text keeps its own color but gets alpha 0, so the later DOFade calls only raise the
        // alpha. The backgrounds start as black at alpha 50.
        table.resultScoreGui.transform.GetChild(1).transform.GetComponent<Text>().color = new Color32(255, 244, 236, 0);
        table.resultScoreGui.transform.GetChild(0).transform.GetComponent<Text>().color = new Color32(189, 189, 74, 0);
        table.resultEarnCoinGui.transform.GetChild(1).transform.GetComponent<Text>().color = new Color32(255, 244, 236, 0);
        table.resultEarnCoinGui.transform.GetChild(0).transform.GetComponent<Text>().color = new Color32(189, 189, 74, 0);
        table.resultTotalScoreGui.transform.GetChild(0).transform.GetComponent<Text>().color = new Color32(212, 162, 134, 0);
        table.resultTotalScoreGui.transform.GetChild(1).transform.GetComponent<Text>().color = new Color32(212, 162, 134, 0);
        table.resultChaTotalScoreGui.transform.GetChild(0).transform.GetComponent<Text>().color = new Color32(212, 162, 134, 0);
        table.resultChaTotalScoreGui.transform.GetChild(1).transform.GetComponent<Text>().color = new Color32(212, 162, 134, 0);
        table.resultHighScoreGui.transform.GetChild(0).transform.GetComponent<Text>().color = new Color32(212, 162, 134, 0);
        table.resultHighScoreGui.transform.GetChild(1).transform.GetComponent<Text>().color = new Color32(212, 162, 134, 0);
        table.resultChaHighScoreGui.transform.GetChild(0).transform.GetComponent<Text>().color = new Color32(212, 162, 134, 0);
        table.resultChaHighScoreGui.transform.GetChild(1).transform.GetComponent<Text>().color = new Color32(212, 162, 134, 0);
        table.resultScoreGui.transform.GetComponent<Image>().color = new Color32(0, 0, 0, 50);
        table.resultEarnCoinGui.transform.GetComponent<Image>().color = new Color32(0, 0, 0, 50);
        table.resultTotalScoreGui.transform.GetComponent<Image>().color = new Color32(0, 0, 0, 50);
        table.resultChaTotalScoreGui.transform.GetComponent<Image>().color = new Color32(0, 0, 0, 50);
        table.resultHighScoreGui.transform.GetComponent<Image>().color = new Color32(0, 0, 0, 50);
        table.resultChaHighScoreGui.transform.GetComponent<Image>().color = new Color32(0, 0, 0, 50);

        // Sub-panels 0 and 1 come from 200 above and 2 from 260 below.
        for (int a = 0; a < 3; a++)
        {
            if (a == 0 || a == 1)
            {
                table.resultSubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosUp;
            }
            else
            {
                table.resultSubGui[a].GetComponent<RectTransform>().localPosition = subGuiOutPosDown;
            }
            table.resultSubGui[a].GetComponent<CanvasGroup>().alpha = 0f;

            table.resultSubGui[a].GetComponent<CanvasGroup>().DOFade(1f, guiTweenTime);
            table.resultSubGui[a].GetComponent<RectTransform>().DOLocalMove(Vector3.zero, guiTweenTime).SetEase(Ease.OutSine);
        }
        // The reveal is not awaited and runs for about a second after this coroutine's half-second
        // wait.
        StartCoroutine(ShowResultScore());
        yield return delay1;
    }

    /// <summary>
    /// Enabling fades and activates the result buttons one by one under conditions; disabling dims
    /// all three to 0.5 and turns them off.
    /// </summary>
    private void ButtonEnable(bool enable)
    {
        if (enable == true)
        {
            table.resultHomeButton.transform.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
            table.resultHomeButton.transform.GetComponent<Button>().enabled = true;

            // Doubling is offered only when something was earned, and restart only in normal mode.
            // Buttons skipped here stay dimmed and disabled.
            if (earnCoin > 0)
            {
                table.resultDoubleButton.transform.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
                table.resultDoubleButton.transform.GetComponent<Button>().enabled = true;
            }

            if (gm.play.hardMode.isHardMode == false)
            {
                table.resultRestartButton.transform.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
                table.resultRestartButton.transform.GetComponent<Button>().enabled = true;
            }
        }
        else
        {
            table.resultHomeButton.transform.GetComponent<CanvasGroup>().alpha = 0.5f;
            table.resultDoubleButton.transform.GetComponent<CanvasGroup>().alpha = 0.5f;
            table.resultRestartButton.transform.GetComponent<CanvasGroup>().alpha = 0.5f;
            table.resultHomeButton.transform.GetComponent<Button>().enabled = false;
            table.resultDoubleButton.transform.GetComponent<Button>().enabled = false;
            table.resultRestartButton.transform.GetComponent<Button>().enabled = false;
        }
    }

    IEnumerator HideResultGui()
    {
        for (int a = 0; a < 3; a++)
        {
            table.resultSubGui[a].GetComponent<RectTransform>().localPosition = Vector3.zero;
            table.resultSubGui[a].GetComponent<CanvasGroup>().alpha = 1f;

            table.resultSubGui[a].GetComponent<CanvasGroup>().DOFade(0f, guiTweenTime);
            if (a == 0 || a == 1)
            {
                posBuffer = subGuiOutPosUp;
            }
            else
            {
                posBuffer = subGuiOutPosDown;
            }
            table.resultSubGui[a].GetComponent<RectTransform>().DOLocalMove(posBuffer, guiTweenTime).SetEase(Ease.InSine);
        }
        yield return delay1;

        table.resultGuiSession.SetActive(false);
    }

    /// <summary>
    /// Fills the result numbers and reveals them in stages: run score, then earnings, then the four
    /// totals and bests.
    /// </summary>
    IEnumerator ShowResultScore()
    {
        table.reviveButton.GetComponent<CanvasGroup>().alpha = 0f;
        table.reviveButton.SetActive(false);
        // 텍스트 초기화
        if (gm.play.hardMode.isHardMode == false)
        {
            // The overall total and best come from the saved records. The per-character values
            // come from this run's fields, which already include the run.
            table.resultTotalScoreGui.transform.GetChild(0).transform.GetComponent<Text>().text = data.table.gameData.totalScore.ToString();
            table.resultHighScoreGui.transform.GetChild(0).transform.GetComponent<Text>().text = data.table.gameData.highScore.ToString();
        }
        else
        {
            table.resultTotalScoreGui.transform.GetChild(0).transform.GetComponent<Text>().text = data.table.hardModeData.totalScore.ToString();
            table.resultHighScoreGui.transform.GetChild(0).transform.GetComponent<Text>().text = data.table.hardModeData.highScore.ToString();
        }
        table.resultChaTotalScoreGui.transform.GetChild(0).transform.GetComponent<Text>().text = totalScoreC.ToString();
        table.resultChaHighScoreGui.transform.GetChild(0).transform.GetComponent<Text>().text = highScoreC.ToString();
        // earnCoin
        table.resultEarnCoinGui.transform.GetChild(0).transform.GetComponent<Text>().text = earnCoin.ToString();

        table.resultScoreGui.transform.GetChild(0).transform.GetComponent<Text>().text = currentScore.ToString();

        // Waits before the reveal. The steps that follow sum to 0.6 + 0.06 + 0.2 + 0.2 + 0.06 +
        // 0.2 + 0.2 = 1.52 s before the buttons unlock.
        yield return delay2;
        // currentScore
        table.resultScoreGui.transform.GetComponent<Image>().DOColor(new Color32(38, 35, 30, 200), 0.6f);
        // The number jumps to 2.6x in 0.06 s, then bounces back over 1.2 s while its color eases
        // to the light tone over 2.6 s.
        table.resultScoreGui.transform.GetChild(0).transform.DOScale(scale1, 0.06f);
        table.resultScoreGui.transform.GetChild(0).transform.GetComponent<Text>().color = new Color32(189, 189, 74, 255);
        // The caption is hidden again here and fades in 0.2 s after the number.
        table.resultScoreGui.transform.GetChild(1).transform.GetComponent<Text>().color = new Color32(255, 244, 236, 0);
        yield return delay3;
        table.resultScoreGui.transform.GetChild(0).transform.DOScale(Vector3.one, 1.2f).SetEase(Ease.OutBounce);
        table.resultScoreGui.transform.GetChild(0).transform.GetComponent<Text>().DOColor(new Color32(255, 244, 236, 255), 2.6f);
        yield return new WaitForSeconds(0.2f);
        table.resultScoreGui.transform.GetChild(1).transform.GetComponent<Text>().DOFade(1f, 1f);
        // earnCoin
        yield return new WaitForSeconds(0.2f);
        table.resultEarnCoinGui.transform.GetComponent<Image>().DOColor(new Color32(38, 35, 30, 200), 0.6f);
        table.resultEarnCoinGui.transform.GetChild(0).transform.DOScale(scale1, 0.06f);
        table.resultEarnCoinGui.transform.GetChild(0).transform.GetComponent<Text>().color = new Color32(189, 189, 74, 255);
        table.resultEarnCoinGui.transform.GetChild(1).transform.GetComponent<Text>().color = new Color32(255, 244, 236, 0);
        yield return delay3;
        table.resultEarnCoinGui.transform.GetChild(0).transform.DOScale(Vector3.one, 1.2f).SetEase(Ease.OutBounce);
        table.resultEarnCoinGui.transform.GetChild(0).transform.GetComponent<Text>().DOColor(new Color32(255, 244, 236, 255), 2.6f);
        yield return new WaitForSeconds(0.2f);
        table.resultEarnCoinGui.transform.GetChild(1).transform.GetComponent<Text>().DOFade(1f, 1f);
        yield return new WaitForSeconds(0.2f);
        // The buttons unlock first. The revive button is activated only in normal mode, and
        // ReviveButtonActivate then sets its look.
        ButtonEnable(true);
        if (gm.play.hardMode.isHardMode == false)
        {
            table.reviveButton.SetActive(true);
        }
        ReviveButtonActivate();
        // total
        table.resultTotalScoreGui.transform.GetComponent<Image>().DOColor(new Color32(38, 35, 30, 200), 1f);
        table.resultChaTotalScoreGui.transform.GetComponent<Image>().DOColor(new Color32(38, 35, 30, 200), 1f);
        table.resultHighScoreGui.transform.GetComponent<Image>().DOColor(new Color32(38, 35, 30, 200), 1f);
        table.resultChaHighScoreGui.transform.GetComponent<Image>().DOColor(new Color32(38, 35, 30, 200), 1f);
        table.resultTotalScoreGui.transform.GetChild(0).transform.GetComponent<Text>().DOFade(1f, 0.6f);
        table.resultTotalScoreGui.transform.GetChild(1).transform.GetComponent<Text>().DOFade(1f, 0.6f);
        table.resultChaTotalScoreGui.transform.GetChild(0).transform.GetComponent<Text>().DOFade(1f, 0.6f);
        table.resultChaTotalScoreGui.transform.GetChild(1).transform.GetComponent<Text>().DOFade(1f, 0.6f);
        table.resultHighScoreGui.transform.GetChild(0).transform.GetComponent<Text>().DOFade(1f, 0.6f);
        table.resultHighScoreGui.transform.GetChild(1).transform.GetComponent<Text>().DOFade(1f, 0.6f);
        table.resultChaHighScoreGui.transform.GetChild(0).transform.GetComponent<Text>().DOFade(1f, 0.6f);
        table.resultChaHighScoreGui.transform.GetChild(1).transform.GetComponent<Text>().DOFade(1f, 0.6f);
        yield return null;
    }

    /// <summary>
    /// Hides the revive button, waits 0.4 s, doubles the earnings and replays the earnings pop.
    /// Example: 35 becomes 70. The result buttons are left as they were.
    /// </summary>
    public IEnumerator ReShowEarnCoin()
    {
        table.reviveButton.SetActive(false);
        table.reviveButton.GetComponent<CanvasGroup>().alpha = 0f;

        yield return new WaitForSeconds(0.4f);

        earnCoin = earnCoin * 2;

        table.resultEarnCoinGui.transform.GetChild(0).transform.GetComponent<Text>().text = earnCoin.ToString();
        table.resultEarnCoinGui.transform.GetComponent<Image>().DOColor(new Color32(38, 35, 30, 200), 0.6f);
        table.resultEarnCoinGui.transform.GetChild(0).transform.DOScale(scale1, 0.06f);
        table.resultEarnCoinGui.transform.GetChild(0).transform.GetComponent<Text>().color = new Color32(189, 189, 74, 255);
        table.resultEarnCoinGui.transform.GetChild(1).transform.GetComponent<Text>().color = new Color32(255, 244, 236, 0);
        yield return delay3;
        table.resultEarnCoinGui.transform.GetChild(0).transform.DOScale(Vector3.one, 1.2f).SetEase(Ease.OutBounce);
        table.resultEarnCoinGui.transform.GetChild(0).transform.GetComponent<Text>().DOColor(new Color32(255, 244, 236, 255), 2.6f);
        yield return new WaitForSeconds(0.2f);
        table.resultEarnCoinGui.transform.GetChild(1).transform.GetComponent<Text>().DOFade(1f, 1f);
        if (gm.play.hardMode.isHardMode == false)
        {
            table.reviveButton.SetActive(true);
        }
        ReviveButtonActivate();
    }

    /// <summary>
    /// Normal mode only. It writes the price and fades the button from 0 to full when affordable,
    /// or to half alpha and disabled when not.
    /// </summary>
    public void ReviveButtonActivate()
    {
        if (gm.play.hardMode.isHardMode == false)
        {
            ShowReviveCost();

            table.reviveButton.GetComponent<CanvasGroup>().alpha = 0f;
            Sequence sq = DOTween.Sequence().SetId("reviveButton");
            if (AbleToReviveButton() == true)
            {
                table.reviveButton.GetComponent<Button>().enabled = true;
                sq.Append(table.reviveButton.GetComponent<CanvasGroup>().DOFade(1f, 0.5f));
            }
            else
            {
                table.reviveButton.GetComponent<Button>().enabled = false;
                sq.Append(table.reviveButton.GetComponent<CanvasGroup>().DOFade(0.5f, 0.5f));
            }
        }
    }

    /// <summary>
    /// The price is 900 per step for scores up to 700 and 3000 per step above that, rising with
    /// reviveCount. Examples: the first revive costs 900 or 3000, the second 1800 or 6000.
    /// </summary>
    public bool AbleToReviveButton()
    {
        bool able = false;
        int cost;
        if (currentScore <= 700)
        {
            cost = 300 * ((gm.reviveCount + 1) * 3);
        }
        else
        {
            cost = 1000 * ((gm.reviveCount + 1) * 3);
        }

        if (gm.data.table.gameData.coin >= cost)
        {
            able = true;
        }
        else
        {
            able = false;
        }
        return able;
    }

    /// <summary>
    /// The displayed cost uses 1000 as the factor for scores over 700, so the first revive shows
    /// 3000. The cost label must be child index 3 of the revive button.
    /// </summary>
    public void ShowReviveCost()
    {
        int cost;
        if (currentScore <= 700)
        {
            cost = 300 * ((gm.reviveCount + 1) * 3);
        }
        else
        {
            cost = 1000 * ((gm.reviveCount + 1) * 3);
        }
        // The text at child 3 of the revive button receives the price.
        table.reviveButton.transform.GetChild(3).gameObject.GetComponent<Text>().text = cost.ToString();
    }

    /// <summary>
    /// Opens the dialogue overlay and brings the portrait and text frame in one after the other.
    /// </summary>
    IEnumerator ShowDialogueGui()
    {
        // The music change runs alongside the overlay and is not awaited.
        StartCoroutine(sound.SetDialogueBGM(true));
        guiState = GuiState.dialogue;
        table.dialoguePortrait.SetActive(false);
        table.dialogueFrame.SetActive(false);


        table.dialogueSession.SetActive(true);
        table.dialogueSession.GetComponent<CanvasGroup>().alpha = 0f;
        DOTween.To(
        () => table.dialogueSession.GetComponent<CanvasGroup>().alpha,
        x => table.dialogueSession.GetComponent<CanvasGroup>().alpha = x,
        1, guiTweenTime);
        yield return new WaitForSeconds(0.2f);

        // The portrait is parked off-screen at -1400 before it becomes visible.
        table.dialoguePortrait.transform.localPosition = new Vector3(10f, -1400f, 0f);

        float yPos1 = 0f;
        float yPos2 = 0f;
        float yPosFrame1 = 0f;
        float yPosFrame2 = 0f;
        // The height-to-width ratio picks the layout. For example, 2340×1080 gives 2.17 and uses
        // the lower positions, while 1920×1080 gives 1.78 and uses the higher ones.
        if ((float)Screen.height / Screen.width > 1.8f)
        {
            yPos1 = -570f;
            yPos2 = -600f;
            yPosFrame1 = 240f;
            yPosFrame2 = 280f;
        }
        else
        {
            yPos1 = -510f;
            yPos2 = -540f;
            yPosFrame1 = 290f;
            yPosFrame2 = 330f;
        }

        // The portrait rises to yPos1 in 0.3 s and then settles 30 units lower at yPos2 in 0.2 s.
        DOTween.To(
        () => table.dialoguePortrait.transform.localPosition,
        x => table.dialoguePortrait.transform.localPosition = x,
        new Vector3(10f, yPos1, 0f), 0.3f).SetEase(Ease.OutSine);
        table.dialoguePortrait.SetActive(true);
        yield return new WaitForSeconds(0.3f);

        DOTween.To(
        () => table.dialoguePortrait.transform.localPosition,
        x => table.dialoguePortrait.transform.localPosition = x,
        new Vector3(10f, yPos2, 0f), 0.2f).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(0.2f);

        // The frame appears last, fading in while it rises 40 units.
        table.dialogueFrame.SetActive(true);
        table.dialogueFrame.GetComponent<CanvasGroup>().alpha = 0f;
        table.dialogueFrame.GetComponent<RectTransform>().localPosition = new Vector3(0f, yPosFrame1, 0f);
        table.dialogueFrame.GetComponent<RectTransform>().DOLocalMoveY(yPosFrame2, guiTweenTime);
        DOTween.To(
        () => table.dialogueFrame.GetComponent<CanvasGroup>().alpha,
        x => table.dialogueFrame.GetComponent<CanvasGroup>().alpha = x,
        1, guiTweenTime);
        yield return delay1;
    }

    /// <summary>
    /// Sends the portrait out and fades the whole overlay. The state is reset afterwards.
    /// </summary>
    IEnumerator HideDialogueGui()
    {
        StartCoroutine(sound.SetDialogueBGM(false));
        table.dialogueSession.GetComponent<CanvasGroup>().alpha = 1f;

        float yPos1 = 0f;
        // yPos1 sits 20 units above the resting place of the entrance, for example -580 against
        // -600, so the portrait lifts slightly before dropping to -1400.
        if ((float)Screen.height / Screen.width > 1.8f)
        {
            yPos1 = -580f;
        }
        else
        {
            yPos1 = -520f;
        }

        DOTween.To(
        () => table.dialoguePortrait.transform.localPosition,
        x => table.dialoguePortrait.transform.localPosition = x,
        new Vector3(10f, yPos1, 0f), 0.2f).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(0.2f);

        DOTween.To(
        () => table.dialoguePortrait.transform.localPosition,
        x => table.dialoguePortrait.transform.localPosition = x,
        new Vector3(10f, -1400f, 0f), 0.3f).SetEase(Ease.InSine);
        // The fade lasts guiTweenTime plus 0.2, that is 0.7 s, matching the wait below.
        DOTween.To(
        () => table.dialogueSession.GetComponent<CanvasGroup>().alpha,
        x => table.dialogueSession.GetComponent<CanvasGroup>().alpha = x,
        0, guiTweenTime + 0.2f);
        yield return new WaitForSeconds(0.7f);
        // Hiding always returns the state to play, whatever state came before the dialogue.
        guiState = GuiState.play;
        table.dialogueSession.SetActive(false);
    }
    /// <summary>
    /// Read-only, so other classes change the state only through the coroutines here.
    /// </summary>
    public GuiState State
    {
        get
        {
            return guiState;
        }
    }

    /// <summary>
    /// None of these setters redraw the HUD text or play any animation.
    /// </summary>
    public int CurrentScore
    {
        get
        {
            return currentScore;
        }
        set
        {
            currentScore = value;
        }
    }

    public int HighScore
    {
        get
        {
            return highScore;
        }
        set
        {
            highScore = value;
        }
    }

    public int HighScoreC
    {
        get
        {
            return highScoreC;
        }
        set
        {
            highScoreC = value;
        }
    }

    public int TotalScore
    {
        get
        {
            return totalScore;
        }
        set
        {
            totalScore = value;
        }
    }

    public int TotalScoreC
    {
        get
        {
            return totalScoreC;
        }
        set
        {
            totalScoreC = value;
        }
    }

    public int EarnCoin
    {
        get
        {
            return earnCoin;
        }
        set
        {
            earnCoin = value;
        }
    }

    /// <summary>
    /// Returns the array itself, not a copy, so changes made by a caller change this class's
    /// five-element array.
    /// </summary>
    public int[] KillEnemy
    {
        get
        {
            return killEnemy;
        }
        set
        {
            killEnemy = value;
        }
    }
}
