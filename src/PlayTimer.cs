/*
 * Runs the countdown bar: a linear DOTween drains the fill image from its current amount to zero,
 * and its completion ends the game and starts the result sequence. A collected time item either
 * refills the bar fully, with a duration that shrinks as blocks move, or adds 20 percent, and both
 * restart the drain from the new fill. A color flash marks each refill, and a self-repeating
 * warning pulse runs while the fill is below 0.4 during play.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Color = UnityEngine.Color;

public class PlayTimer : MonoBehaviour
{
    public GameMaster gm;
    // 리소스 테이블
    public ResourceTable table;
    // 플레이로직
    public PlayLogic logic;
    // 플레이 블록
    public PlayBlock block;

    Color32 colorOverfill = new Color32(255, 220, 70, 255);
    Color32 colorNormal = new Color32(255, 243, 236, 255);
    Color32 colorWarning = new Color32(250, 120, 80, 255);

    float totalTime;
    float duration;
    Image countdownFill;

    bool isWarningOn;

    /// <summary>
    /// Last duration picked by TotalTime, reused between its checkpoints; 0 until the first
    /// checkpoint is hit.
    /// </summary>
    float totalTimeBuffer;

    public void Initialize()
    {
        table.countdownFillGui.GetComponent<Image>().fillAmount = 1f;
    }

    public void PlaySequence(bool earnTimeItem, bool resetTime)
    {
        if (logic.State == PlayLogic.GameState.Start)
        {
            Timer(earnTimeItem, resetTime);
        }
        else if (logic.State == PlayLogic.GameState.End)
        {
            PauseTimer();
        }
    }

    private void Timer(bool earnTimeItem, bool resetTime)
    {
        // Does nothing unless a time item was earned.
        if (earnTimeItem)
        {
            if (resetTime)
                ResetTimer(TotalTime());
            else
                AddTimer(20f);
        }
    }

    private float TotalTime()
    {
        // The full-bar time changes only when MoveCount is exactly 0, 100, ... 900: 60 s minus 4 s
        // per hundred, e.g. 48 s at 300. Any other count reuses the previous value, so it stays at
        // 24 s past 900.
        for(int i=0; i<10; i++)
        {
            if(block.MoveCount == i * 100)
            {
                totalTimeBuffer = 60f - i * 4f;
                return totalTimeBuffer;
            }
        }
        return totalTimeBuffer;
    }

    private void ResetTimer(float resetTotalTime)   // 완전히 리셋 풀로
    {
        countdownFill = table.countdownFillGui.GetComponent<Image>();

        totalTime = resetTotalTime;

        countdownFill.fillAmount = 1f;

        TimerColor();
        StartTimer();
    }

    private void AddTimer(float addPercentage)    // 타임아이템이 타이머 리필
    {
        countdownFill = table.countdownFillGui.GetComponent<Image>();
        // 20 becomes 0.2 of the bar; a fill of 0.9 would pass 1 and is capped at 1.
        addPercentage *= 0.01f;

        if (countdownFill.fillAmount + addPercentage <= 1f)
            countdownFill.fillAmount += addPercentage;
        else
            countdownFill.fillAmount = 1f;

        TimerColor();
        StartTimer();
    }

    private void StartTimer()
    {
        // Scaling by the remaining fill keeps the drain rate at one full bar per totalTime; e.g. a
        // fill of 0.5 on a 48 s bar drains in 24 s.
        duration = countdownFill.fillAmount * totalTime;

        // Killing without completing keeps the old tween from firing SetTimeOver.
        DOTween.Kill("timer", false);

        DOTween.To(() => countdownFill.fillAmount, x => countdownFill.fillAmount = x, 0f, duration)
            .OnUpdate(() =>
            {
                // The flag starts the warning loop only once per drop below 0.4; at or above 0.4
                // the loop is stopped and the normal color restored.
                if (countdownFill.fillAmount < 0.4f && !isWarningOn)
                {
                    TimerWarningColor();
                    isWarningOn = true;
                }
                    
                else if (countdownFill.fillAmount >= 0.4f)
                {
                    DOTween.Kill("timerWarning", false);
                    countdownFill.DOColor(colorNormal, 0.02f);

                    if (isWarningOn)
                        isWarningOn = false;
                }
                    
            })
            .OnComplete(SetTimeOver)
            .SetId("timer")
            .SetEase(Ease.Linear);
    }

    // 애니메이션 정지
    public void PauseTimer()
    {
        DOTween.Pause("timer");
    }

    // 애니메이션 재개
    public void RestartTimer()
    {
        DOTween.Play("timer");
    }

    // 타이머 변화(증가)시 색상 변화
    private void TimerColor()
    {
        countdownFill = table.countdownFillGui.GetComponent<Image>();

        DOTween.Kill("timerAnim", false);
        Sequence seq = DOTween.Sequence().SetId("timerAnim");
        seq.Append(countdownFill.DOColor(colorOverfill, 0.02f));
        seq.Insert(0.3f, countdownFill.DOColor(colorNormal, 0.6f));
    }

    // 타이머 재고 부족 경고
    private void TimerWarningColor()
    {
        countdownFill = table.countdownFillGui.GetComponent<Image>();

        DOTween.Kill("timerWarning", false);
        Sequence seq = DOTween.Sequence().SetId("timerWarning");
        seq.Append(countdownFill.DOColor(colorWarning, 0.3f));
        seq.Insert(0.3f, countdownFill.DOColor(colorNormal, 0.3f));

        // Re-queues itself after 0.6 s while the bar is low and play is running, forming the pulse
        // loop; otherwise it clears the flag so a later drop can restart it.
        if (countdownFill.fillAmount < 0.4f && gm.play.logic.State == PlayLogic.GameState.Start)
            seq.InsertCallback(0.6f, () => TimerWarningColor());
        else
            isWarningOn = false;
    }

    // 타임오버
    private void SetTimeOver()
    {
        gm.play.DataCalculate();
        logic.State = PlayLogic.GameState.End;
        gm.play.sign.SignDisplay(false);

        // In auto mode the result sequence starts after a 1 s delay through a callback-only
        // sequence.
        if (gm.play.character.Mode == PlayCharacter.CharacterMode.AutoMode)
        {
            Sequence result = DOTween.Sequence();
            result.InsertCallback(1f, () => StartCoroutine(gm.ResultSequence()));
        }
        else
        {
            StartCoroutine(gm.ResultSequence());
        }
    }
}
