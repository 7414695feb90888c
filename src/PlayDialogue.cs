/*
 * Runs the dialogue panel. OpenDialogue pauses play, shows the panel, then types out the name
 * (element 0 of the chosen script) and its first line (element 1) with DOTween. NextLine either
 * finishes a line still being typed or moves on, and it closes the panel after the last line. The
 * script is chosen from play.block.MoveCount, and txtSq is non-null only while a line is typing.
 * ableToNext blocks input for one second after opening and closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AnyPortrait;

public class PlayDialogue : MonoBehaviour
{
    public GameMaster gm;
    public PlayController play;
    public PlayLogic logic;
    public ResourceTable table;
    public SceneGui gui;
    public DataTable data;

    private int currentReadDialogue;
    private int currentReadLine;
    private Sequence txtSq;

    private bool ableToNext = true;
    private bool ablePortraitAnim = true;

    /// <summary>
    /// With initFirst, the session object is switched on only long enough for the portrait to
    /// initialize and start its asynchronous load, then it is hidden again.
    /// </summary>
    public void Initialize(bool initFirst)
    {
        DOTween.Kill("dialogue", false);

        table.dialogueNameText.GetComponent<Text>().text = string.Empty;
        table.dialogueText.GetComponent<Text>().text = string.Empty;
        currentReadDialogue = 0;
        currentReadLine = 0;

        // 다이얼로그 첫 초기화시 AnyPortrait의 기본 작동이 자연스럽게 구동되도록 한짓거리
        if (initFirst)
        {
            if (!table.dialogueSession.activeSelf) table.dialogueSession.SetActive(true);
            // AnyPortrait 삽입으로 인한 초기화 지연 방지활성화
            apPortrait apPortraitComponent = table.apPortrait.GetComponent<apPortrait>();
            apPortraitComponent.Initialize();
            OnPortraitLoadAsync(apPortraitComponent);
            table.dialogueSession.SetActive(false);
        }
    }

    private void OnPortraitLoadAsync(apPortrait ap)
    {
        ap.AsyncInitialize();
    }

    /// <summary>
    /// With attack set, only the one-second input lock runs and nothing is shown.
    /// </summary>
    public IEnumerator OpenDialogue(bool attack)
    {
        ableToNext = false;

        if (!attack)
        {
            Initialize(false);
            play.PlayPause();
            yield return StartCoroutine(gui.Dialogue(true));

            ShowName(GetDialogueString());
            ShowDialogue(GetDialogueString());
        }


        yield return new WaitForSeconds(1f);

        ableToNext = true;
    }

    public void NextLine()
    {
        if (txtSq == null && ableToNext)
        {
            // Line currentReadLine is shown from element currentReadLine + 1, so the last line
            // sits at Length - 1. Example: with 5 elements, lines are elements 1 to 4, and the
            // panel closes when NextLine runs while element 4 is shown.
            if (GetDialogueString().Length - 1 != currentReadLine + 1)
            {
                currentReadLine++;

                table.dialogueText.GetComponent<Text>().text = string.Empty;
                ShowDialogue(GetDialogueString());
            }
            else
            {
                ableToNext = false;
                StartCoroutine(CloseDialogue());
            }
        }
        else if (txtSq != null && ableToNext)
        {
            // The typing tween is killed without completing, so its callback never clears txtSq;
            // ClearSequence does that here before the full line is set.
            DOTween.Kill("dialogue", false);
            ClearSequence();

            table.dialogueText.GetComponent<Text>().text = GetDialogueString()[currentReadLine + 1];
        }

        if(currentReadLine == 1 || currentReadLine == 4)
        {
            if (ablePortraitAnim)
            {
                ablePortraitAnim = false;
                table.dialoguePortrait.transform.GetChild(0).transform.GetComponent<Animator>().SetTrigger("Reaction_01");
                StartCoroutine(ResetAblePortraitAnim());
            }
        }
    }

    public void SkipDialogue()
    {
        StartCoroutine(CloseDialogue());
    }

    /// <summary>
    /// MoveCount 0 and 1 select the opening and ending scripts, and 100 through 700 select
    /// dialogue_100 to dialogue_700 (300 gives i = 2). Any other count keeps the last selection.
    /// </summary>
    private string[] GetDialogueString()
    {
        // 시작 다이얼로그
        if (play.block.MoveCount == 0) currentReadDialogue = -1;
        // 엔딩 다이얼로그
        else if(play.block.MoveCount == 1) currentReadDialogue = -2;
        else
        {
            for(int i = 0; i < 7; i++)
            {
                if(play.block.MoveCount == ((i + 1) * 100))
                {
                    currentReadDialogue = i;
                    break;
                }
            }
        }

        switch (currentReadDialogue)
        {
            case -1:
                return data.dialogueData.dialogue_0;
            case -2:
                return data.dialogueData.dialogue_1;
            case 0:
                return data.dialogueData.dialogue_100;
            case 1:
                return data.dialogueData.dialogue_200;
            case 2:
                return data.dialogueData.dialogue_300;
            case 3:
                return data.dialogueData.dialogue_400;
            case 4:
                return data.dialogueData.dialogue_500;
            case 5:
                return data.dialogueData.dialogue_600;
            case 6:
                return data.dialogueData.dialogue_700;
            default:
                return null;
        }
    }

    /// <summary>
    /// Counts bytes in the default encoding, not characters; at 0.02 seconds per byte, 50 bytes
    /// type out in one second.
    /// </summary>
    private int GetStringLength(string str)
    {
        return System.Text.Encoding.Default.GetBytes(str).Length;
    }

    private void ShowName(string[] str)
    {
        table.dialogueNameText.GetComponent<Text>().DOText(str[0], GetStringLength(str[0]) * 0.02f);
    }

    private void ShowDialogue(string[] str)
    {
        DOTween.Kill("dialogue", false);
        txtSq = DOTween.Sequence().SetId("dialogue")
            .Append(table.dialogueText.GetComponent<Text>().DOText(str[currentReadLine + 1], GetStringLength(str[currentReadLine + 1]) * 0.02f).SetEase(Ease.Linear))
            .AppendCallback(() =>
            {
                ClearSequence();
            });
    }

    private void ClearSequence()
    {
        txtSq = null;
    }

    private IEnumerator ResetAblePortraitAnim()
    {
        yield return new WaitForSeconds(1f);        //재생 시간
        ablePortraitAnim = true;
    }

    private IEnumerator CloseDialogue()
    {
        StartCoroutine(gui.Dialogue(false));

        if (logic.State != PlayLogic.GameState.End)
        {
            StartCoroutine(gm.PlayContinue());
        }

        yield return new WaitForSeconds(1f);        //재생 시간

        ableToNext = true;
    }
}
