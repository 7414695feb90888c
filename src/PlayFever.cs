/*
 * Runs a fever gauge that fills on player input and drains over time, and animates the fever
 * banner. PlaySequence feeds AddFeverGauge, which has two outcomes. Below full, it raises the fill
 * and restarts the delayed drain in ReduceGauge. On overflow, it pins the gauge at 100%, switches
 * the controller to auto mode and starts FeverGaugeCooldown to flash and empty it. Every drain
 * uses the id "feverGauge", so Initialize, PauseFeverGauge and RestartFeverGauge reach whichever
 * one is running. FeverDisplay holds its entry animation until waitForOut is cleared, then plays
 * the exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PlayFever : MonoBehaviour
{
	// Set in inspector
	public GameMaster gm;
	public PlayController play;
	public ResourceTable table;
	public PlayCharacter character;
	
	/// <summary>
	/// Fetched from the table in AddFeverGauge and FeverGaugeCooldown; ReduceGauge reads it without
	/// fetching, so it must run after one of them.
	/// </summary>
	private Image feverGaugeFill;
	/// <summary>
	/// Seconds a full gauge takes to drain; ReduceGauge scales the time by the current fill, so the
	/// rate stays one twentieth of the gauge per second.
	/// </summary>
	private float totalTime = 20;
	private float duration;
	private Sequence sq;
	/// <summary>
	/// FeverDisplay sets this and keeps its banner up until other code sets it back to false.
	/// </summary>
	public bool waitForOut;
	private Color32 color1 = new Color32(255, 220, 70, 255);
	private Color32 color2 = new Color32(255, 243, 236, 255);
	private WaitForSeconds delay1 = new WaitForSeconds(0.5f);

	public void Initialize()
    {
		DOTween.Kill("feverGauge");
		
		table.feverGaugeFill.GetComponent<Image>().fillAmount = 0;
		table.feverGaugeText.GetComponent<Text>().text = "00.0 %";
		EnableFeverDisplay(false);
	}
	
	public void PlaySequence(bool speedInput, bool attack, bool kill)
    {
        if (speedInput)
        {
            // The gauge only grows outside auto mode, so inputs during fever do not refill it.
            if(character.Mode != PlayCharacter.CharacterMode.AutoMode)
            {
                if(attack && !kill)
                {
                    AddFeverGauge(0.2f);
                }
                else
                {
                    AddFeverGauge(1);
                }
            }
        }
	}
	
	private void AddFeverGauge(float addPercentage)
	{
        if (!gm.play.hardMode.isHardMode)
        {
            feverGaugeFill = table.feverGaugeFill.GetComponent<Image>();
            // Input units are 2% of the gauge: 1 adds 0.02 and 0.2 adds 0.004, so 50 full steps
            // fill it.
            addPercentage *= 0.02f;

            if (feverGaugeFill.fillAmount + addPercentage <= 1)
            {
                feverGaugeFill.fillAmount += addPercentage;

                // Every gain restarts the drain with its 1.4 s delay, so steady input keeps the
                // gauge from falling.
                ReduceGauge(false);
                ResetText(feverGaugeFill.fillAmount);
            }
            else
            {
                // On overflow the drain stops and the fill is pinned at exactly 1.
                DOTween.Kill("feverGauge");

                feverGaugeFill.fillAmount = 1;
                table.feverGaugeText.GetComponent<Text>().text = "100.0 %";

                if(gm.data.table.gameData.currentCharacter == 4)
                {
                    play.AutoMode(100);
                }
                else
                {
                    play.AutoMode(80);
                }
                
                StartCoroutine(FeverGaugeCooldown());
            }
        }
	}

	private void ResetText(float gauge)
	{
		// "00.0" pads to two integer digits: 0.05 gives "05.0 %" and 0.375 gives "37.5 %".
		table.feverGaugeText.GetComponent<Text>().text = (gauge * 100).ToString("00.0") + " %";
	}
	
	private void ReduceGauge(bool cooldown)
	{
		// Example: a fill of 0.5 gives 10 s, so the gauge loses 0.05 per second, the same rate as
		// from full.
		duration = feverGaugeFill.fillAmount * totalTime;
        if (cooldown) { duration = 1; }

        DOTween.Kill("feverGauge");
        // Killing by id first keeps a single drain alive; the sequence and its inner tween share
        // the id, so Pause and Play reach both.
        sq = DOTween.Sequence().SetId("feverGauge");
        // The drain starts 1.4 s into the sequence, and OnUpdate keeps the percentage text in step
        // with the fill.
        sq.Insert(1.4f, DOTween.To(() => feverGaugeFill.fillAmount, x => feverGaugeFill.fillAmount = x, 0, duration).SetEase(Ease.Linear).SetId("feverGauge").OnUpdate(
            delegate
            {
                ResetText(feverGaugeFill.fillAmount);
            }));
    }

    public void PauseFeverGauge()
    {
        DOTween.Pause("feverGauge");
    }

    public void RestartFeverGauge()
    {
        DOTween.Play("feverGauge");
    }

    private IEnumerator FeverGaugeCooldown()
    {
		yield return delay1;

		feverGaugeFill = table.feverGaugeFill.GetComponent<Image>();
        
		DOTween.Kill("gaugeAnim");
	    Sequence feverGaugeAnim = DOTween.Sequence().SetId("gaugeAnim");
	    // Quick tint to the first color, then a slower fade to the second starting at 0.3 s.
	    feverGaugeAnim.Append(feverGaugeFill.DOColor(color1, 0.02f));
		feverGaugeAnim.Insert(0.3f, feverGaugeFill.DOColor(color2, 0.7f));
		ReduceGauge(true);
	}
	
	public IEnumerator FeverDisplay()
	{
		waitForOut = true;
		DOTween.Kill("feverDisplay");
		Sequence sq = DOTween.Sequence().SetId("feverDisplay");
		RectTransform textRT = table.feverText.GetComponent<RectTransform>();
		RectTransform textShadeRT = table.feverTextShade.GetComponent<RectTransform>();
		RectTransform decoRT = table.feverDeco.GetComponent<RectTransform>();
		Image text = table.feverText.GetComponent<Image>();
		Image textShade = table.feverTextShade.GetComponent<Image>();
		Image deco = table.feverDeco.GetComponent<Image>();

		// Reset start state: deco collapsed, text left of center, both text images transparent, so
		// each showing animates from the same point.
		decoRT.localScale = new Vector3(1, 0, 1);
		textRT.localPosition = new Vector3(-250, -294, 0);
		textShadeRT.localScale = new Vector3(1, 1, 1);
		textShade.color = new Color32(255, 255, 255, 0);
		text.color = new Color32(255, 255, 255, 0);
		
		EnableFeverDisplay(true);
		sq.Append(deco.DOFade(1, 0.2f));
		sq.Insert(0, decoRT.DOScaleY(1, 0.2f));
		sq.Insert(0, textRT.DOLocalMoveX(0, 0.2f).SetEase(Ease.InSine));
		sq.Insert(0, text.DOFade(1, 0.2f));
		// Pop: the text grows to 1.4, then settles back to 1 by 0.5 s.
		sq.Insert(0.2f, textRT.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.2f));
		sq.Insert(0.4f, textRT.DOScale(new Vector3(1, 1, 1), 0.1f));
		sq.InsertCallback(0.5f, delegate
			{
				// The shade appears at once, then fades while growing to 1.8, leaving a ripple
				// behind the text.
				textShade.color = new Color32(255, 255, 255, 230);
			});
		sq.Insert(0.51f, textShade.DOFade(0, 0.2f));
		sq.Insert(0.51f, textShadeRT.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.2f));
		sq.InsertCallback(1, delegate
			{
				PingPongDisplay(textRT);
			});

		// Holds here, with the pulse running, until waitForOut is cleared elsewhere.
		yield return new WaitUntil(() => waitForOut == false);

		DOTween.Kill("pingpong");
		// The entry sequence has usually finished and been killed by now, so the exit steps get a
		// sequence of their own, with times counted from the exit.
		DOTween.Kill("feverDisplay");
		sq = DOTween.Sequence().SetId("feverDisplay");
		sq.Insert(0, textRT.DOScale(Vector3.one, 0.2f));
		sq.Insert(0.2f, textRT.DOLocalMoveX(250, 0.2f).SetEase(Ease.InSine));
		sq.Insert(0.2f, text.DOFade(0, 0.2f));
		sq.Insert(0.2f, deco.DOFade(0, 0.2f));
		sq.Insert(0.2f, decoRT.DOScaleY(0, 0.2f));
		// The objects are hidden well after the 0.4 s exit animation has ended.
		sq.InsertCallback(2, delegate
			{
				EnableFeverDisplay(false);
			});
	}

	/// <summary>
	/// Pulses twice slowly and twice quickly, then builds a fresh sequence; each cycle reuses the
	/// "pingpong" id, so one Kill ends the loop.
	/// </summary>
	private void PingPongDisplay(RectTransform textRT)
	{
		Sequence move = DOTween.Sequence().SetId("pingpong");
		
		move.Append(textRT.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.4f));
		move.Append(textRT.DOScale(new Vector3(1, 1, 1), 0.4f));
		move.Append(textRT.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f));
		move.Append(textRT.DOScale(new Vector3(1, 1, 1), 0.2f));
		move.AppendCallback(delegate
			{
				PingPongDisplay(textRT);
			});
	}
	
	private void EnableFeverDisplay(bool enable)
	{
		if(enable)
		{
			table.feverDeco.SetActive(true);
			table.feverText.SetActive(true);
			table.feverTextShade.SetActive(true);
		}
		else
		{
			table.feverDeco.SetActive(false);
			table.feverText.SetActive(false);
			table.feverTextShade.SetActive(false);
		}
	}
}
