/*
 * Runs the shared confirm popup for coin, gem, character and enhance purchases, the dialogue reset
 * and hard-mode entry. Initialize caches the popup's components and parks them in the closed
 * position. One of the SetPopup methods then records the pending item in the currentWaitFor
 * fields, picks the message and button layout from the player's coin or gem balance, and opens the
 * popup. Processing later reads those fields to apply the choice through PurchaseController or
 * DataController, closes the popup and schedules a feedback popup on SceneGuiFB.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SceneGuiCP : MonoBehaviour
{
    public GameMaster gm;
    public ResourceTable table;
    public DataController data;
    public PurchaseController purchase;
    public AdController ad;
    public SoundController sound;
    public SceneGuiFB fb;
    
    CanvasGroup sessionCG;
    RectTransform frameRT, confirmSingleRT, confirmDoubleRT, cancelDoubleRT;
    Button confirmSingleBT, confirmDoubleBT, cancelDoubleBT;
    Text popupText;

    public enum BuyType { BuyCoin, BuyGem, BuyCharacter, BuyEnhance, ResetDialogue, BuyRemoveAd, EnterHardMode }
    public enum PayType { Coin, Gem, Cash, WatchAd }
    /// <summary>
    /// The pending item, quantity and pay type are written by the SetPopup methods and read by
    /// Processing. Each call overwrites them, so only the last popup opened counts; the hard-mode
    /// and option popups write only the item.
    /// </summary>
    BuyType currentWaitForBuyItem;
    public int currentWaitForBuyQuantity;
    PayType currentWaitForPayType;

    /// <summary>
    /// Must run before any other method, since they all use the components cached here. The start
    /// positions equal ClosePopup's targets (frame at y 120, buttons at y -180), so the first
    /// opening slides in like later ones.
    /// </summary>
    public void Initialize()
    {
        sessionCG = table.confirmPopupSession.GetComponent<CanvasGroup>();
        frameRT = table.confirmPopupFrame.GetComponent<RectTransform>();
        confirmSingleRT = table.confirmButtonSingle.GetComponent<RectTransform>();
        confirmDoubleRT = table.confirmButtonDouble.GetComponent<RectTransform>();
        cancelDoubleRT = table.cancelButtonDouble.GetComponent<RectTransform>();
        confirmSingleBT = table.confirmButtonSingle.GetComponent<Button>();
        confirmDoubleBT = table.confirmButtonDouble.GetComponent<Button>();
        cancelDoubleBT = table.cancelButtonDouble.GetComponent<Button>();
        popupText = table.confirmText.GetComponent<Text>();

        sessionCG.alpha = 0f;
        frameRT.localPosition = new Vector3(0f, 120f, 0f);
        confirmSingleRT.localPosition = new Vector3(0f, -180f, 0f);
        confirmDoubleRT.localPosition = new Vector3(-126f, -180f, 0f);
        cancelDoubleRT.localPosition = new Vector3(126f, -180f, 0f);
    }
    

    /// <summary>
    /// Here the able flag passed to SetInfoText and the button layout always agree: affordable gets
    /// the confirm and cancel pair, unaffordable gets the single button. For example, a 500-coin
    /// character with 420 coins gives able false and the single button. Item and pay-type pairs not
    /// matched below, such as a character paid by ad, set neither text nor buttons, and the popup
    /// still opens.
    /// </summary>
    public void SetPopup(BuyType buyType, int buyQuantity, PayType payType, int payCost)
    {
        currentWaitForBuyItem = buyType;
        currentWaitForBuyQuantity = buyQuantity;
        currentWaitForPayType = payType;

        // Gem purchases skip any balance check and always get both buttons.
        if (buyType == BuyType.BuyGem)
        {
            SetInfoText(buyType, buyQuantity, payType, payCost, true);
            SetButtonVisible(true);
        }
        else if (buyType == BuyType.BuyCoin)
        {
            // Coins earned by watching an ad need no balance, so this path is always confirmable.
            if (payType == PayType.WatchAd)
            {
                SetInfoText(buyType, buyQuantity, payType, payCost, true);
                SetButtonVisible(true);
            }

            else
            {
                // Coins bought with gems compare the gem balance against payCost.
                if (data.table.gameData.gem >= payCost)
                {
                    SetInfoText(buyType, buyQuantity, payType, payCost, true);
                    SetButtonVisible(true);
                }
                else
                {
                    SetInfoText(buyType, buyQuantity, payType, payCost, false);
                    SetButtonVisible(false);
                }
            }            
        }
        else if (buyType == BuyType.BuyCharacter)
        {
            if (payType == PayType.Coin)
            {
                if (data.table.gameData.coin >= payCost)
                {
                    SetInfoText(buyType, buyQuantity, payType, payCost, true);
                    SetButtonVisible(true);
                }
                else
                {
                    SetInfoText(buyType, buyQuantity, payType, payCost, false);
                    SetButtonVisible(false);
                }
            }
            else if (payType == PayType.Gem)
            {
                if (data.table.gameData.gem >= payCost)
                {
                    SetInfoText(buyType, buyQuantity, payType, payCost, true);
                    SetButtonVisible(true);
                }
                else
                {
                    SetInfoText(buyType, buyQuantity, payType, payCost, false);
                    SetButtonVisible(false);
                }
            }
        }
        else if (buyType == BuyType.BuyEnhance)
        {
            if (data.table.gameData.coin >= payCost)
            {
                SetInfoText(buyType, buyQuantity, payType, payCost, true);
                SetButtonVisible(true);
            }
            else
            {
                SetInfoText(buyType, buyQuantity, payType, payCost, false);
                SetButtonVisible(false);
            }
        }
        else if (buyType == BuyType.BuyRemoveAd)
        {
            // The gem check uses the fixed value 30; payCost only goes on to SetInfoText.
            if (data.table.gameData.gem >= 30)
            {
                SetInfoText(buyType, buyQuantity, payType, payCost, true);
                SetButtonVisible(true);
            }
            else
            {
                SetInfoText(buyType, buyQuantity, payType, payCost, false);
                SetButtonVisible(false);
            }
        }

        OpenPopup();
    }

    /// <summary>
    /// Hard mode costs a fixed 1000 coins. buyQuantity (1 or -1) only tells SetInfoText which
    /// message to show. With ableToEnter true and 800 coins, for example, -1 selects the
    /// short-of-coins text and the single button is shown.
    /// </summary>
    public void SetPopupForHardMode(bool ableToEnter)
    {
        currentWaitForBuyItem = BuyType.EnterHardMode;

        if (ableToEnter)
        {
            if (data.table.gameData.coin >= 1000)
            {
                SetInfoText(BuyType.EnterHardMode, 1, PayType.Coin, 1000, true);
                SetButtonVisible(true);
            }
            else
            {
                SetInfoText(BuyType.EnterHardMode, -1, PayType.Coin, 1000, true);
                SetButtonVisible(false);
            }
        }
        else
        {
            SetInfoText(BuyType.EnterHardMode, -1, PayType.Coin, 1000, false);
            SetButtonVisible(false);
        }

        OpenPopup();
    }

    /// <summary>
    /// Sets the text directly instead of through SetInfoText, because the ResetDialogue branch of
    /// Processing reads no quantity or pay type.
    /// </summary>
    public void SetPopupForOption()
    {
        popupText.text = "剧情回忆\n<color=#d8c3b7ff>初始化教程及各区间登场的莉莉老师的对话内容.</color>";
        SetButtonVisible(true);

        currentWaitForBuyItem = BuyType.ResetDialogue;

        OpenPopup();
    }



    /// <summary>
    /// An inputConfirm of 0 confirms, 1 or 2 only closes, and any other value does nothing.
    /// </summary>
    public void Processing(int inputConfirm)
    {
        if (inputConfirm == 0)
        {
            // Feedback callbacks at 0.6s run after ClosePopup's 0.3s slide and its 0.5s
            // deactivation, so the feedback popup appears once the confirm popup is gone.
            Sequence sequence = DOTween.Sequence();

            // Nothing happens for gems here, and this branch does not close the popup.
            if (currentWaitForBuyItem == BuyType.BuyGem)
            {
            }
            else if (currentWaitForBuyItem == BuyType.BuyCoin)
            {
                // The ad path stops all background music and schedules no coin feedback; both
                // paths then call BuyCoin with the pending quantity.
                if(currentWaitForPayType == PayType.WatchAd)
                {
                    sound.StopAllBGM();
                    
                }
                else
                {
                    sequence.InsertCallback(0.6f, () => { fb.SetPopup(SceneGuiFB.FeedbackType.Coin, currentWaitForBuyQuantity); });
                }
       
                purchase.BuyCoin(currentWaitForBuyQuantity);
                ClosePopup();
            }
            else if (currentWaitForBuyItem == BuyType.BuyCharacter)
            {
                purchase.BuyCharacter();
                sequence.InsertCallback(0.6f, () => { fb.SetPopup(SceneGuiFB.FeedbackType.Unlock, 1); });

                ClosePopup();
            }
            else if (currentWaitForBuyItem == BuyType.BuyEnhance)
            {
                purchase.EnhanceCharacter();
                sequence.InsertCallback(0.6f, () => { fb.SetPopup(SceneGuiFB.FeedbackType.Enhance, 1); });

                ClosePopup();
            }
            else if (currentWaitForBuyItem == BuyType.ResetDialogue)
            {
                // Clears the first 2 tutorial flags and the first 10 stage flags, so those arrays
                // must be at least that long, then writes the data through DataSaveStream.
                for (int i = 0; i < 2; i++)
                {
                    data.table.gameData.clearTutorial[i] = false;
                }
                for (int i = 0; i < 10; i++)
                {
                    data.table.gameData.clearStage[i] = false;
                }
                data.DataSaveStream();

                ClosePopup();
            }
            else if(currentWaitForBuyItem == BuyType.BuyRemoveAd)
            {
                // Only the feedback is scheduled; this branch makes no purchase call.
                sequence.InsertCallback(0.6f, () => { fb.SetPopup(SceneGuiFB.FeedbackType.RemoveAds, currentWaitForBuyQuantity); });
                ClosePopup();
            }
            else if(currentWaitForBuyItem == BuyType.EnterHardMode) {
                // Closes first and acts at 0.3s, when the slide-out ends. The callback starts the
                // PlaySequence coroutine, subtracts 1000 coins without rechecking the balance,
                // saves, then calls ResetPossess.
                ClosePopup();
                sequence.InsertCallback(0.3f, () => {
                    StartCoroutine(gm.PlaySequence());
                    gm.interactive.EnableSocialButton();
                    gm.data.table.gameData.coin -= 1000;
                    gm.data.DataSaveStream();
                    gm.scene.gui.ResetPossess();
                });
            }
        }
        else if(inputConfirm == 1 || inputConfirm == 2)
        {
            ClosePopup();
        }
    }



    /// <summary>
    /// Fades in and slides the frame and buttons up 60 units over 0.3s. The buttons are enabled
    /// only when the slide ends, so clicks during the animation do nothing. The id confirmPopup
    /// tags the sequence for DOTween calls by id, and the coupon popup uses the same id.
    /// </summary>
    private void OpenPopup()
    {
        sound.SingleSound(sound.audioTable.popupSound);
        table.confirmPopupSession.SetActive(true);

        Sequence sequence = DOTween.Sequence().SetId("confirmPopup");
        sequence.Append(sessionCG.DOFade(1f, 0.3f));
        sequence.Insert(0f, frameRT.DOLocalMoveY(60f, 0.3f));
        sequence.Insert(0f, confirmSingleRT.DOLocalMoveY(-120f, 0.3f));
        sequence.Insert(0f, confirmDoubleRT.DOLocalMoveY(-120f, 0.3f));
        sequence.Insert(0f, cancelDoubleRT.DOLocalMoveY(-120f, 0.3f));
        sequence.InsertCallback(0.3f, () => { SetButtonEnable(true); });
    }

    /// <summary>
    /// Buttons are disabled at time 0, so no further click reaches Processing while the popup
    /// closes. The session object is deactivated at 0.5s, 0.2s after the tweens end.
    /// </summary>
    private void ClosePopup()
    {
        Sequence sequence = DOTween.Sequence().SetId("confirmPopup");
        sequence.Append(sessionCG.DOFade(0f, 0.3f));
        sequence.InsertCallback(0f, () => { SetButtonEnable(false); });
        sequence.Insert(0f, frameRT.DOLocalMoveY(120f, 0.3f));
        sequence.Insert(0f, confirmSingleRT.DOLocalMoveY(-180f, 0.3f));
        sequence.Insert(0f, confirmDoubleRT.DOLocalMoveY(-180f, 0.3f));
        sequence.Insert(0f, cancelDoubleRT.DOLocalMoveY(-180f, 0.3f));
        sequence.InsertCallback(0.5f, () => { table.confirmPopupSession.SetActive(false);  });
    }

    /// <summary>
    /// Gem and remove-ad purchases write no text here, and coin purchases paid by coin or cash
    /// match no branch. In those cases the previous message stays.
    /// </summary>
    private void SetInfoText(BuyType buyType, int buyQuantity, PayType payType, int payCost, bool able)
    {
        if (buyType == BuyType.BuyGem)
        {

        }
        else if (buyType == BuyType.BuyCoin)
        {
            if (payType == PayType.Gem)
            {
                if (able)
                {
                    popupText.text = "物品购买\n<color=#d8c3b7ff>使用宝石购买金币</color>";
                }
                else
                {
                    popupText.text = "物品购买\n<color=#d8c3b7ff>您没有足够的宝石来购买此商品</color>";
                }
            }
            else if(payType == PayType.WatchAd)
            {
                if (able)
                {
                    popupText.text = "物品购买\n<color=#d8c3b7ff>观看视频广告并获取金币</color>";
                }
                else
                {
                    popupText.text = "物品购买\n<color=#d8c3b7ff>无法购买因为排气所有准备好的广告</color>";
                }
            }
            
        }
        else if (buyType == BuyType.BuyCharacter)
        {

            if (able)
            {
                popupText.text = "角色解除锁定\n<color=#d8c3b7ff>解锁这个角色</color>";
            }
            else
            {
                if (payType == PayType.Gem)
                {
                    popupText.text = "角色解除锁定\n<color=#d8c3b7ff>你没有足够的宝石来解锁这个角色</color>";
                }
                else if(payType == PayType.Coin)
                {
                    popupText.text = "角色解除锁定\n<color=#d8c3b7ff>你没有足够的金币来解锁这个角色</color>";
                }
            }
        }
        else if (buyType == BuyType.BuyEnhance)
        {
            if (able)
            {
                popupText.text = "角色加强攻击力\n<color=#d8c3b7ff>增强这个角色</color>";
            }
            else
            {
                popupText.text = "角色加强攻击力\n<color=#d8c3b7ff>你没有足够的金币来增强这个角色</color>";
            }
        }
        else if(buyType == BuyType.BuyRemoveAd)
        {

        }
        else if(buyType == BuyType.EnterHardMode)
        {
            if(able && buyQuantity == 1)
            {
                popupText.text = "玩困难模式\n<color=#d8c3b7ff>用1000个金币挑战困难模式</color>";
            }
            else if(able && buyQuantity == -1)
            {
                popupText.text = "玩困难模式\n<color=#d8c3b7ff>没有足够的金币</color>";
            }
            else if(!able)
            {
                popupText.text = "玩困难模式\n<color=#d8c3b7ff>*进入困难模式条件：\n最高分为700以上</color>";
            }
        }
    }

    /// <summary>
    /// True shows the confirm and cancel pair and hides the single confirm; false does the reverse.
    /// </summary>
    private void SetButtonVisible(bool typeDouble)
    {
        if (typeDouble)
        {
            table.confirmButtonSingle.SetActive(false);
            table.confirmButtonDouble.SetActive(true);
            table.cancelButtonDouble.SetActive(true);
        }
        else
        {
            table.confirmButtonSingle.SetActive(true);
            table.confirmButtonDouble.SetActive(false);
            table.cancelButtonDouble.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles only the Button components, so the buttons stay visible while they cannot be
    /// clicked.
    /// </summary>
    private void SetButtonEnable(bool enable)
    {
        if (enable)
        {
            confirmSingleBT.enabled = true;
            confirmDoubleBT.enabled = true;
            cancelDoubleBT.enabled = true;
        }
        else
        {
            confirmSingleBT.enabled = false;
            confirmDoubleBT.enabled = false;
            cancelDoubleBT.enabled = false;
        }
    }
}
