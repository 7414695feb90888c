/*
 * Makes the top gradient image flicker endlessly: Start records its alpha, and each run dims it to
 * that alpha divided by 1.1–1.2, e.g. 0.8 to about 0.7, then restores it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TopGradientFlick : MonoBehaviour
{
    public ResourceTable table;

    private float originalAlpha;

    void Start()
    {
        this.originalAlpha = table.topGradientGui.GetComponent<Image>().color.a;
        ImageFlicker();
    }

    private void ImageFlicker()
    {
        DOTween.Kill("flicker", false);
        Sequence flickerSequence = DOTween.Sequence().SetId("flicker");

        flickerSequence.Append(table.topGradientGui.GetComponent<Image>().DOFade(this.originalAlpha / Random.Range(1.1f, 1.2f), Random.Range(0.05f, 0.2f)));
        flickerSequence.Append(table.topGradientGui.GetComponent<Image>().DOFade(this.originalAlpha, Random.Range(0.05f, 0.2f)));
        // The restart time is random and independent of the fades, so it can fire mid-fade; the
        // next run's Kill then stops the unfinished sequence.
        flickerSequence.InsertCallback(Random.Range(0.1f, 1.5f), () => ImageFlicker());
    }


}
