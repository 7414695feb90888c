/*
 * Shows an animated sign built from a decoration bar, a text image and a shade copy of the text,
 * using the first sprite for a start and the second otherwise. Initialize makes all three
 * transparent and inactive. Each SignDisplay call puts them back into a fixed starting pose, runs
 * one DOTween sequence over them, and hides them again at 3 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlaySign : MonoBehaviour
{
    public ResourceTable table;

    public void Initialize()
    {
        table.signText.GetComponent<Image>().color = new Color32(255,255,255,0);
        table.signTextShade.GetComponent<Image>().color = new Color32(255,255,255,0);
        table.signDeco.GetComponent<Image>().color = new Color32(255,255,255,0);
        EnableSignDisplay(false);
    }

    private void EnableSignDisplay(bool enable)
    {
        table.signDeco.SetActive(enable);
        table.signText.SetActive(enable);
        table.signTextShade.SetActive(enable);
    }

    public void SignDisplay(bool isStart)
    {
        // Killing the old sequence by its id lets a repeated call restart the animation instead of
        // running two over the same images.
        DOTween.Kill("signDisplay");

        Sequence display = DOTween.Sequence().SetId("signDisplay");

        RectTransform txtRtr = table.signText.GetComponent<RectTransform>();
        RectTransform txtShdRtr = table.signTextShade.GetComponent<RectTransform>();
        RectTransform decoRtr = table.signDeco.GetComponent<RectTransform>();
        Image txtImg = table.signText.GetComponent<Image>();
        Image txtShdImg = table.signTextShade.GetComponent<Image>();
        Image decoImg = table.signDeco.GetComponent<Image>();

        // Starting pose: bar at zero height, text at local (-250, 280), shade at scale 1, both
        // text images transparent.
        decoRtr.localScale = new Vector3(1f, 0f, 1f);
        txtRtr.localPosition = new Vector3(-250f, 280f, 0f);
        txtShdRtr.localScale = new Vector3(1f, 1f, 1f);
        txtShdImg.color = new Color32(255,255,255,0);
        txtImg.color = new Color32(255,255,255,0);

        if(isStart)
        {
            txtImg.sprite = table.signTextSprite[0];
            txtShdImg.sprite = table.signTextSprite[0];
        }
        else
        {
            txtImg.sprite = table.signTextSprite[1];
            txtShdImg.sprite = table.signTextSprite[1];
        }

        EnableSignDisplay(true);

        // Timeline in seconds: from 0 to 0.2 the bar fades in and grows while the text slides to x
        // 0 and fades in. The text swells to 1.4 and is back to 1 by 0.5. At 0.5 the shade appears
        // at alpha 230, then grows to 1.8 while fading out. From 0.8 to 1.0 the text slides to x
        // 250 and fades while the bar fades and collapses.
        display.Append(decoImg.DOFade(1f, 0.2f));
        display.Insert(0.0f, decoRtr.DOScaleY(1f, 0.2f));

        display.Insert(0.0f, txtRtr.DOLocalMoveX(0f, 0.2f).SetEase(Ease.InSine));
        display.Insert(0.0f, txtImg.DOFade(1f, 0.2f));
        display.Insert(0.2f, txtRtr.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.2f));
        display.Insert(0.4f, txtRtr.DOScale(new Vector3(1f, 1f, 1f), 0.1f));
        display.InsertCallback(0.5f, () => txtShdImg.color = new Color32(255,255,255,230));
        display.Insert(0.51f, txtShdImg.DOFade(0f, 0.2f));
        display.Insert(0.51f, txtShdRtr.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.2f));
        display.Insert(0.8f, txtRtr.DOLocalMoveX(250f, 0.2f).SetEase(Ease.InSine));
        display.Insert(0.8f, txtImg.DOFade(0f, 0.2f));
        display.Insert(0.8f, decoImg.DOFade(0f, 0.2f));
        display.Insert(0.8f, decoRtr.DOScaleY(0f, 0.2f));

        // From 1.0 s the objects stay active but transparent until this callback hides them.
        display.InsertCallback(3.0f, () => EnableSignDisplay(false));
    }
}
