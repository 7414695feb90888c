/*
 * Redeems typed coupon codes in a separate popup that animates like the purchase confirm popup.
 * Initialize caches the components and parks them in the closed position. Processing strips
 * hyphens from the input and matches it against five fixed codes, each usable once through its
 * slot in couponData.couponUsage, then grants gems or unlocks a character through GameMaster. Any
 * other input, including a code already used, shows an error in the input field for one second.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SceneGuiCoupon : MonoBehaviour
{
    public GameMaster gm;
    
    CanvasGroup sessionCG;
    RectTransform frameRT, confirmDoubleRT, cancelDoubleRT;
    Button confirmDoubleBT, cancelDoubleBT;
    InputField inputField;

    public CouponButtonActivate couponButton;



    public void Processing()
    {
        Sequence sequence = DOTween.Sequence();
        // With hyphens removed, a code matches whether or not it was typed with separators; the
        // rest of the comparison is exact, so case and spaces matter.
        string inputCode = inputField.text.Replace("-", string.Empty);
        if (inputCode == "ASBS07XCYW43" && gm.data.table.couponData.couponUsage[0] == false)
        {

            // The first three codes close the popup at once and apply the reward at 0.6s, after
            // the 0.3s slide-out has finished, so the feedback popup does not overlap the closing
            // one. The usage flag is set at once, so a second confirm before then fails the
            // couponUsage check.
            gm.data.table.couponData.couponUsage[0] = true;
            sequence.InsertCallback(0f, () => { ClosePopup(); });
            sequence.InsertCallback(0.6f, () =>
            {
                gm.purchase.gem.BuyGem(200);
                gm.scene.gui.ResetPossess();
                gm.scene.fb.SetPopup(SceneGuiFB.FeedbackType.Gem, 200);
            });
        }
        else if (inputCode == "ASBS01JUPW19" && gm.data.table.couponData.couponUsage[1] == false)
        {

            gm.data.table.couponData.couponUsage[1] = true;
            sequence.InsertCallback(0f, () => { ClosePopup(); });
            sequence.InsertCallback(0.6f, () =>
            {
                gm.purchase.gem.BuyGem(50);
                gm.scene.gui.ResetPossess();
                gm.scene.fb.SetPopup(SceneGuiFB.FeedbackType.Gem, 50);
            });
        }
        else if (inputCode == "ASBS98XTKP83" && gm.data.table.couponData.couponUsage[2] == false)
        {

            gm.data.table.couponData.couponUsage[2] = true;
            sequence.InsertCallback(0f, () => { ClosePopup(); });
            sequence.InsertCallback(0.6f, () =>
            {
                // Marks character slot 4 as owned and saves; unlike the gem codes, this one does
                // not call ResetPossess.
                gm.data.table.gameData.possessCharacter[4] = true;
                gm.data.DataSaveStream();
                gm.scene.fb.SetPopup(SceneGuiFB.FeedbackType.Unlock, 1);
            });
        }
        else if (inputCode == "ASBS16KYYT03" && gm.data.table.couponData.couponUsage[3] == false)
        {

            gm.data.table.couponData.couponUsage[3] = true;
            gm.purchase.gem.BuyGem(200);
            gm.scene.gui.ResetPossess();
            gm.scene.fb.SetPopup(SceneGuiFB.FeedbackType.Gem, 200);
        }
        else if (inputCode == "ASBS18KJYT05" && gm.data.table.couponData.couponUsage[4] == false)
        {

            gm.data.table.couponData.couponUsage[4] = true;
            gm.purchase.gem.BuyGem(200);
            gm.scene.gui.ResetPossess();
            gm.scene.fb.SetPopup(SceneGuiFB.FeedbackType.Gem, 200);
        }
        else
        {
            // Only Korean, English and Chinese get a message; with other system languages the
            // typed text stays. The field is cleared after 1 second in either case.
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                inputField.text = "잘못된 쿠폰 번호입니다";
            }
            else if (Application.systemLanguage == SystemLanguage.English)
            {
                inputField.text = "Code Error";
            }
            else if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                inputField.text = "不可用";
            }
            sequence.InsertCallback(1f, () => { inputField.text = string.Empty; });
        }
    }



    /// <summary>
    /// Must run before OpenPopup, ClosePopup or Processing, since they use the components cached
    /// here.
    /// </summary>
    public void Initialize()
    {
        sessionCG = gm.resource.table.confirmPopupSession_Coupon.GetComponent <CanvasGroup>();
        frameRT = gm.resource.table.confirmPopupFrame_Coupon.GetComponent<RectTransform>();
        confirmDoubleRT = gm.resource.table.confirmButtonDouble_Coupon.GetComponent<RectTransform>();
        confirmDoubleBT = gm.resource.table.confirmButtonDouble_Coupon.GetComponent<Button>();
        cancelDoubleRT = gm.resource.table.cancelButtonDouble_Coupon.GetComponent<RectTransform>();
        cancelDoubleBT = gm.resource.table.cancelButtonDouble_Coupon.GetComponent <Button>();
        inputField = gm.resource.table.couponInputField.GetComponent<InputField>();

        sessionCG.alpha = 0f;
        frameRT.localPosition = new Vector3(0f, 120f, 0f);
        confirmDoubleRT.localPosition = new Vector3(-126f, -180f, 0f);
        cancelDoubleRT.localPosition = new Vector3(126f, -180f, 0f);

        couponButton.ActiveCouponButton();
    }



    /// <summary>
    /// Uses the same timing as the purchase confirm popup: a 0.3s fade and a 60-unit slide up, with
    /// the buttons enabled only at the end.
    /// </summary>
    public void OpenPopup()
    {
        gm.sound.SingleSound(gm.sound.audioTable.popupSound);
        gm.resource.table.confirmPopupSession_Coupon.SetActive(true);

        Sequence sequence = DOTween.Sequence().SetId("confirmPopup");
        sequence.Append(sessionCG.DOFade(1f, 0.3f));
        sequence.Insert(0f, frameRT.DOLocalMoveY(60f, 0.3f));
        sequence.Insert(0f, confirmDoubleRT.DOLocalMoveY(-120f, 0.3f));
        sequence.Insert(0f, cancelDoubleRT.DOLocalMoveY(-120f, 0.3f));
        sequence.InsertCallback(0.3f, () => { SetButtonEnable(true); });
    }

    public void ClosePopup()
    {
        Sequence sequence = DOTween.Sequence().SetId("confirmPopup");
        sequence.Append(sessionCG.DOFade(0f, 0.3f));
        sequence.InsertCallback(0f, () => { SetButtonEnable(false); });
        sequence.Insert(0f, frameRT.DOLocalMoveY(120f, 0.3f));
        sequence.Insert(0f, confirmDoubleRT.DOLocalMoveY(-180f, 0.3f));
        sequence.Insert(0f, cancelDoubleRT.DOLocalMoveY(-180f, 0.3f));
        // Clears the input together with the deactivation at 0.5s, so the next opening starts with
        // an empty field.
        sequence.InsertCallback(0.5f, () => { gm.resource.table.confirmPopupSession_Coupon.SetActive(false); inputField.text = string.Empty; });
    }




    void SetButtonEnable(bool enable)
    {
        if (enable)
        {
            confirmDoubleBT.enabled = true;
            cancelDoubleBT.enabled = true;
        }
        else
        {
            confirmDoubleBT.enabled = false;
            cancelDoubleBT.enabled = false;
        }
    }
}
