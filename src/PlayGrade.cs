/*
 * Rates how quickly the player keeps stepping by averaging the time between counted steps. It
 * drives a fill gauge and an "avg" label from that average, and at the end of a section it plays a
 * grade banner and may grant a coin reward. PlaySequence is the entry point: each counted step
 * increments divideNumber and then runs AverageCalc, TweenGauge and the grade thresholds in that
 * order. A reset step calls Initialize and, past 99 moves, GradeDisplay. PausedTimeCalc must be
 * called in start/end pairs so that paused seconds can be removed from the average.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayGrade : MonoBehaviour
{
    public GameMaster gm;
    public PlayLogic logic;
    public PlayBlock block;
    public ResourceTable table;
    public SceneGui gui;

    private Image gradeGaugeFill;
    private float duration;
    /// <summary>
    /// Last grade set by SetGradeSlider. Initialize leaves it untouched, so GradeDisplay after a
    /// reset still reads the grade of the section just finished.
    /// </summary>
    [SerializeField] private SectionGrade grade;

    #region AverageTime Calc

    /// <summary>
    /// Seconds accumulated since the last reset. It is seeded with firstAverageTime on the first
    /// counted step, so that step counts as taking firstAverageTime.
    /// </summary>
    private float averageTotal;
    [SerializeField] private float averageTime;
    /// <summary>
    /// Seed for both the total and the average on the first step after a reset. With the default of
    /// 1, the first step always reads as Good with an empty gauge.
    /// </summary>
    public float firstAverageTime = 1;
    private float lastCheckedTime;
    private float pausedTimeTotal;
    private float startPauseTime;
    private float endPauseTime;
    private float remapValue;
    /// <summary>
    /// Number of counted steps since the last reset, used as the divisor. It is incremented before
    /// AverageCalc runs, so it is at least 1 there.
    /// </summary>
    private int divideNumber;
    private bool isFirstCheck = true;

    #endregion

    private Sequence tweenGauge;

    public enum SectionGrade
    {
        Good,
        Great,
        Perfect,
        Fantastic,
    }

    /// <summary>
    /// Clears every timing field and returns the gauge and label to zero. Setting isFirstCheck
    /// makes the next step re-seed the average instead of measuring from a stale lastCheckedTime.
    /// </summary>
    public void Initialize()
    {
        isFirstCheck = true;
        startPauseTime = 0;
        endPauseTime = 0;
        pausedTimeTotal = 0;
        averageTime = 0;
        averageTotal = 0;
        divideNumber = 0;

        table.gradeGaugeFill.GetComponent<Image>().fillAmount = 0;
        table.gradeGaugeText.GetComponent<Text>().text = "avg 0.00 s";
        table.gradeText.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        table.gradeTextShade.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        table.gradeDeco.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        EnableGradeDisplay(false);
    }

    /// <summary>
    /// Only steps where attack is false or kill is true are counted; any other call changes
    /// nothing.
    /// </summary>
    public void PlaySequence(bool attack, bool kill, bool resetTime)
    {
        // 플레이어가 철괴를 밟아 몬스터를 죽일 수 있는 상태에서 철괴를 피해 밟지 않거나 몬스터가 없는 블록을 밟을 경우
        if (attack == false || kill == true)
        {
            if (resetTime == true)
            {
                Initialize();
                // Initialize runs first and hides the banner, then GradeDisplay re-enables it with
                // the preserved grade. Sections ending at 99 moves or fewer show no banner.
                if (block.MoveCount > 99) GradeDisplay();
            }
            else
            {
                // Example: after the seed (total 1, count 1), a second step 0.5 s later with no
                // pause gives total 1.5 and count 2. The average is then 0.75 s and the grade is
                // Great.
                divideNumber++;
                SetGradeSlider();
            }
        }
    }

    /// <summary>
    /// Expects a true call followed by a false call. The gap between them is added to
    /// pausedTimeTotal, which AverageCalc subtracts from the accumulated total.
    /// </summary>
    public void PausedTimeCalc(bool onPause)
    {
        if (onPause)
        {
            startPauseTime = Time.time;
        }
        else
        {
            endPauseTime = Time.time;
            pausedTimeTotal += endPauseTime - startPauseTime;
            // When the move count sits on a multiple of 100, the accumulated pause time is
            // discarded instead of kept.
            if (block.MoveCount % 100 == 0) pausedTimeTotal = 0;
        }
    }

    private void SetGradeSlider()
    {
        AverageCalc();
        TweenGauge();

        // Each band includes its upper bound: exactly 0.2 s is Fantastic, 0.4 s Perfect, 0.8 s
        // Great, and anything slower Good. TweenGauge uses the same boundaries.
        if (averageTime <= 0.2f)
        {
            grade = SectionGrade.Fantastic;
        }
        else if (0.2f < averageTime && averageTime <= 0.4f)
        {
            grade = SectionGrade.Perfect;
        }
        else if (0.4f < averageTime && averageTime <= 0.8f)
        {
            grade = SectionGrade.Great;
        }
        else if (0.8f < averageTime)
        {
            grade = SectionGrade.Good;
        }

        table.gradeGaugeText.GetComponent<Text>().text = "avg " + averageTime.ToString("0.00") + " s";
    }

    private void TweenGauge()
    {
        gradeGaugeFill = table.gradeGaugeFill.GetComponent<Image>();
        // Killing by id first means a new step replaces a gauge tween still in flight, so two
        // tweens never fight over fillAmount.
        DOTween.Kill("tweenGauge");
        tweenGauge = DOTween.Sequence().SetId("tweenGauge");

        // The target fill is piecewise linear: full at or under 0.2 s, then 1 to 0.67, 0.67 to
        // 0.335 and 0.335 to 0 across the three slower bands. Each tween runs 0.2 s from the
        // current fill.
        if (averageTime <= 0.2f)
        {
            tweenGauge.Append(DOTween.To(() => gradeGaugeFill.fillAmount, x => gradeGaugeFill.fillAmount = x, 1, 0.2f)
                .SetEase(Ease.Linear));
        }
        else if (0.2f < averageTime && averageTime <= 0.4f)
        {
            remapValue = Remap(averageTime, 0.2f, 0.4f, 1f, 0.67f);
            tweenGauge.Append(DOTween.To(() => gradeGaugeFill.fillAmount, x => gradeGaugeFill.fillAmount = x, remapValue, 0.2f)
                .SetEase(Ease.Linear));
        }
        else if (0.4f < averageTime && averageTime <= 0.8f)
        {
            remapValue = Remap(averageTime, 0.4f, 0.8f, 0.67f, 0.335f);
            tweenGauge.Append(DOTween.To(() => gradeGaugeFill.fillAmount, x => gradeGaugeFill.fillAmount = x, remapValue, 0.2f)
                .SetEase(Ease.Linear));
        }
        else if (0.8f < averageTime)
        {
            // Remap does not clamp, so averages above 1 s give a negative target; for example, 1.2
            // s maps to -0.335.
            remapValue = Remap(averageTime, 0.8f, 1, 0.335f, 0f);
            tweenGauge.Append(DOTween.To(() => gradeGaugeFill.fillAmount, x => gradeGaugeFill.fillAmount = x, remapValue, 0.2f)
                .SetEase(Ease.Linear));
        }
    }

    private float Remap(float value, float inputFrom, float inputTo, float outputFrom, float outputTo)
    {
        // Linear interpolation that also extrapolates. For example, Remap(0.3, 0.2, 0.4, 1, 0.67)
        // = 0.5 * -0.33 + 1 = 0.835. If inputTo equals inputFrom, the float division yields
        // infinity or NaN.
        return (value - inputFrom) / (inputTo - inputFrom) * (outputTo - outputFrom) + outputFrom;
    }

    private void AverageCalc()
    {
        if (isFirstCheck)
        {
            // After Initialize both values are zero, so both take the seed.
            if (averageTotal == 0) averageTotal = firstAverageTime;
            if (averageTime == 0) averageTime = firstAverageTime;
            isFirstCheck = false;
        }
        else
        {
            averageTotal = averageTotal + Time.time - lastCheckedTime;
            // Time elapsed since the previous step is added to the total, then all pause time is
            // removed before dividing by the step count.
            averageTime = (averageTotal - pausedTimeTotal) / divideNumber;
        }

        // Stamped on every call, including the seeding one, so the next step measures its time
        // from here.
        lastCheckedTime = Time.time;
    }

    private void GradeDisplay()
    {
        // Killing any running banner sequence lets a new banner restart from the poses reset
        // below.
        DOTween.Kill("gradeDisplay");
        Sequence gradeDisplay = DOTween.Sequence().SetId("gradeDisplay");

        // 등급 표시 관련 변수
        var gradeTextRT = table.gradeText.GetComponent<RectTransform>();
        var gradeTextShadeRT = table.gradeTextShade.GetComponent<RectTransform>();
        var gradeDecoRT = table.gradeDeco.GetComponent<RectTransform>();
        var gradeText = table.gradeText.GetComponent<Image>();
        var gradeTextShade = table.gradeTextShade.GetComponent<Image>();
        var gradeDeco = table.gradeDeco.GetComponent<Image>();
        var gradeReward = table.gradeReward.GetComponent<CanvasGroup>();
        var gradeRewardRT = table.gradeReward.GetComponent<RectTransform>();
        var gradeRewardText = table.gradeReward.transform.GetChild(0).gameObject.GetComponent<Text>();


        // 값 초기화
        gradeDecoRT.localScale = new Vector3(1, 0, 1);
        // Start poses are restored each time because the previous run leaves the text at x 250,
        // the shade at 1.8 scale and every part faded out.
        gradeTextRT.localPosition = new Vector3(-250, 280, 0);
        gradeTextShadeRT.localScale = new Vector3(1, 1, 1);
        gradeTextShade.color = new Color32(255, 255, 255, 0);
        gradeText.color = new Color32(255, 255, 255, 0);
        gradeReward.alpha = 0;
        gradeRewardRT.localPosition = new Vector3(-78, 150, 0);

        // 첫 번째로 등급에 따라 텍스트, 이펙트 색, 보상 값을 설정합니다.
        if (grade == SectionGrade.Fantastic)
        {
            // Sprite indices 3 down to 0 follow Fantastic down to Good, and only Fantastic uses
            // deco sprite 1. Each deco tint starts at alpha 0 and is faded in below.
            gradeText.sprite = table.gradeTextSprite[3];
            gradeTextShade.sprite = table.gradeTextSprite[3];
            gradeDeco.sprite = table.gradeDecoSprite[1];
            gradeDeco.color = new Color32(255, 255, 255, 0);
            // Reward text and the coin multiplier apply only up to 1000 moves and outside hard
            // mode. Otherwise the reward panel stays active at alpha 0 and no coins are granted.
            if (block.MoveCount <= 1000 && !gm.play.hardMode.isHardMode)
            {
                gradeRewardText.text = "+ 50%";
                gui.EarnCoinReward(1.5f);
            }
        }
        else if (grade == SectionGrade.Perfect)
        {
            gradeText.sprite = table.gradeTextSprite[2];
            gradeTextShade.sprite = table.gradeTextSprite[2];
            gradeDeco.sprite = table.gradeDecoSprite[0];
            gradeDeco.color = new Color32(199, 134, 241, 0);
            if (block.MoveCount <= 1000 && !gm.play.hardMode.isHardMode)
            {
                gradeRewardText.text = "+ 40%";
                gui.EarnCoinReward(1.4f);
            }
        }
        else if (grade == SectionGrade.Great)
        {
            gradeText.sprite = table.gradeTextSprite[1];
            gradeTextShade.sprite = table.gradeTextSprite[1];
            gradeDeco.sprite = table.gradeDecoSprite[0];
            gradeDeco.color = new Color32(100, 215, 182, 0);
            if (block.MoveCount <= 1000 && !gm.play.hardMode.isHardMode)
            {
                gradeRewardText.text = "+ 30%";
                gui.EarnCoinReward(1.3f);
            }
        }
        else if (grade == SectionGrade.Good)
        {
            gradeText.sprite = table.gradeTextSprite[0];
            gradeTextShade.sprite = table.gradeTextSprite[0];
            gradeDeco.sprite = table.gradeDecoSprite[0];
            gradeDeco.color = new Color32(201, 201, 179, 0);
            if (block.MoveCount <= 1000 && !gm.play.hardMode.isHardMode)
            {
                gradeRewardText.text = "+ 20%";
                gui.EarnCoinReward(1.2f);
            }
        }

        EnableGradeDisplay(true);

        // 두 번째로 트윈으로 연출을 합니다.
        // 첫 번째 페이드 인
        gradeDisplay.Append(gradeDeco.DOFade(1, 0.2f));
        gradeDisplay.Insert(0, gradeDecoRT.DOScaleY(1, 0.2f));
        gradeDisplay.Insert(0, gradeTextRT.DOLocalMoveX(0, 0.2f).SetEase(Ease.InSine));
        gradeDisplay.Insert(0, gradeText.DOFade(1, 0.2f));
        if (block.MoveCount <= 1000 && !gm.play.hardMode.isHardMode)
        {
            // The reward rises and fades in from 0.4 to 0.8 s, then rises further and fades out
            // from 2 to 2.4 s.
            gradeDisplay.Insert(0.4f, gradeRewardRT.DOLocalMoveY(200, 0.4f));
            gradeDisplay.Insert(0.4f, gradeReward.DOFade(1, 0.4f));
        }

        // 첫 번째 확대
        gradeDisplay.Insert(0.2f, gradeTextRT.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.2f));
        gradeDisplay.Insert(0.4f, gradeTextRT.DOScale(new Vector3(1f, 1f, 1f), 0.1f));

        // 쉐도우 생성 및 확대
        gradeDisplay.InsertCallback(0.5f, () => gradeTextShade.color = new Color32(255, 255, 255, 230));
        // Starting 0.01 s after the callback means the fade begins from the alpha of 230 that was
        // just set, not from 0.
        gradeDisplay.Insert(0.51f, gradeTextShade.DOFade(0f, 0.2f));
        gradeDisplay.Insert(0.51f, gradeTextShadeRT.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.2f));

        // 이펙트 이동 및 페이드 아웃
        gradeDisplay.Insert(0.8f, gradeTextRT.DOLocalMoveX(250, 0.2f).SetEase(Ease.InSine));
        gradeDisplay.Insert(0.8f, gradeText.DOFade(0, 0.2f));
        gradeDisplay.Insert(0.8f, gradeDeco.DOFade(0, 0.2f));
        gradeDisplay.Insert(0.8f, gradeDecoRT.DOScaleY(0, 0.2f));

        if (block.MoveCount <= 1000 && !gm.play.hardMode.isHardMode)
        {
            gradeDisplay.Insert(2, gradeRewardRT.DOLocalMoveY(250, 0.4f));
            gradeDisplay.Insert(2, gradeReward.DOFade(0, 0.4f));
        }

        // 세 번째로 연출이 끝나면 비활성화
        gradeDisplay.InsertCallback(3, () => { EnableGradeDisplay(false); });
    }

    /// <summary>
    /// The four banner parts are always shown or hidden together.
    /// </summary>
    private void EnableGradeDisplay(bool enable)
    {
        table.gradeDeco.SetActive(enable);
        table.gradeText.SetActive(enable);
        table.gradeTextShade.SetActive(enable);
        table.gradeReward.SetActive(enable);
    }
}
