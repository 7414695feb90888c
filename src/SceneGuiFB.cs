using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Feedback popup shown after a purchase, a reward or a coupon: the item's sprite with its sparkle
/// and the quantity received. Input 41 closes it.
/// </summary>
public class SceneGuiFB : MonoBehaviour
{
    public ResourceTable table;
    public SoundController sound;

    CanvasGroup sessionCG;
    RectTransform frameRT, confirmRT;
    Button confirmBT;
    Image itemImage;
    Text quantityText;

    public enum FeedbackType { Coin, Gem, Enhance, Unlock, RemoveAds }

    /// <summary>
    /// Caches the components and puts the popup in its hidden pose: inactive and transparent, frame
    /// at y 120, button at y -180 and disabled. OpenPopup and ClosePopup tween between this pose and
    /// the shown one.
    /// </summary>
    public void Initialize()
    {
        sessionCG = table.feedbackPopupSession.GetComponent<CanvasGroup>();
        frameRT = table.feedbackItemFrame.GetComponent<RectTransform>();
        confirmRT = table.feedbackConfirmButton.GetComponent<RectTransform>();
        confirmBT = table.feedbackConfirmButton.GetComponent<Button>();
        itemImage = table.feedbackItem.GetComponent<Image>();
        quantityText = table.feedbackText.GetComponent<Text>();

        sessionCG.alpha = 0f;
        frameRT.localPosition = new Vector3(0f, 120f, 0f);
        confirmRT.localPosition = new Vector3(0f, -180f, 0f);
        confirmBT.enabled = false;
        table.beamCircle.SetActive(false);
        table.feedbackPopupSession.SetActive(false);
    }

    /// <summary>
    /// RemoveAds has no sparkle of its own, so all four stay hidden for it.
    /// </summary>
    public void SetPopup(FeedbackType type, int quantity)
    {
        table.sparkleForCoin.SetActive(type == FeedbackType.Coin);
        table.sparkleForGem.SetActive(type == FeedbackType.Gem);
        table.sparkleForEnhance.SetActive(type == FeedbackType.Enhance);
        table.sparkleForUnlock.SetActive(type == FeedbackType.Unlock);

        switch (type)
        {
            case FeedbackType.Coin:
                itemImage.sprite = table.feedbackCoinSprite;
                break;
            case FeedbackType.Gem:
                itemImage.sprite = table.feedbackGemSprite;
                break;
            case FeedbackType.Enhance:
                itemImage.sprite = table.feedbackEnhanceSprite;
                break;
            case FeedbackType.Unlock:
                itemImage.sprite = table.feedbackUnlockSprite;
                break;
            case FeedbackType.RemoveAds:
                itemImage.sprite = table.feedbackRemoveAds;
                break;
        }
        quantityText.text = quantity.ToString();

        OpenPopup();
    }

    /// <summary>
    /// Kills any open or close still running, so a close that has not finished cannot hide the
    /// popup just opened.
    /// </summary>
    private void OpenPopup()
    {
        sound.SingleSound(sound.audioTable.popupSound);
        table.feedbackPopupSession.SetActive(true);
        table.beamCircle.SetActive(true);

        DOTween.Kill("feedbackPopup", false);
        Sequence sequence = DOTween.Sequence().SetId("feedbackPopup");
        sequence.Append(sessionCG.DOFade(1f, 0.3f));
        sequence.Insert(0f, frameRT.DOLocalMoveY(60f, 0.3f));
        sequence.Insert(0f, confirmRT.DOLocalMoveY(-120f, 0.3f));
        // The button is enabled only when the 0.3s slide-in completes.
        sequence.InsertCallback(0.3f, () => { confirmBT.enabled = true; });
    }

    public void ClosePopup()
    {
        DOTween.Kill("feedbackPopup", false);
        Sequence sequence = DOTween.Sequence().SetId("feedbackPopup");
        sequence.Append(sessionCG.DOFade(0f, 0.3f));
        sequence.InsertCallback(0f, () => { confirmBT.enabled = false; });
        sequence.Insert(0f, frameRT.DOLocalMoveY(120f, 0.3f));
        sequence.Insert(0f, confirmRT.DOLocalMoveY(-180f, 0.3f));
        sequence.InsertCallback(0.5f, () => { table.feedbackPopupSession.SetActive(false); });
    }
}
