/*
 * Forwards shop buttons to the coin, gem, remove-ads and character purchase components and
 * refreshes the shop GUI afterwards. Store purchases show their feedback popup, and gem purchases
 * refresh balances, 0.6 s later through callback-only sequences. A blind overlay can be raised
 * that hides itself after 10 s unless turned off first.
 */
using UnityEngine;
using DG.Tweening;

public class PurchaseController : MonoBehaviour
{
    // 씬 컨트롤러
    public SceneController scene;
    // 씬 GUI - 피드백
    public SceneGuiFB fb;
    // 구매 GEM
    public PurchaseGem gem;
    // 구매 코인
    public PurchaseCoin coin;
    // 구매 강화
    public PurchaseEnhance enhance;
    // 구매 캐릭터
    public PurchaseCharacter character;
    // 구매 광고제거
    public PurchaseRemoveAd removeAd;

    // 현재 보여지는 캐릭터
    public int SelectedCharacter;

    // Blind
    public GameObject blind;

    public void Initialize()
    {
    }

    public void BuyCoin(int quantity)
    {
        coin.BuyCoin(quantity);

        // Runs right after the coin call, so for the 500 pack it runs before any ad reward.
        scene.gui.ResetPossess();
    }

    public void IAPButton_BuyRemoveAd()
    {
        removeAd.BuyRemoveAd();

        scene.gui.DisableRemoveAdsButton();

        Sequence seq = DOTween.Sequence();
        seq.InsertCallback(0.6f, () => fb.SetPopup(SceneGuiFB.FeedbackType.RemoveAds, 1));
    }

    public void IAPButton_BuyGem(int quantity)
    {
        gem.BuyGem(quantity);

        Sequence seq = DOTween.Sequence();
        seq.InsertCallback(0.6f, () => fb.SetPopup(SceneGuiFB.FeedbackType.Gem, quantity));
        seq.InsertCallback(0.6f, () => scene.gui.ResetPossess());
    }

    public void IAPButton_Fail()
    {
    }

    public void TurnBlind(bool enable)
    {
        // Enabling schedules an automatic disable after 10 s under the iapBlind id; disabling
        // kills that pending call so it cannot hide a later blind early.
        if (enable)
        {
            blind.SetActive(true);
            Sequence seq = DOTween.Sequence().SetId("iapBlind");
            seq.InsertCallback(10f, () => TurnBlind(false));
        }
        else
        {
            DOTween.Kill("iapBlind", false);
            blind.SetActive(false);
        }
    }

    public void BuyCharacter()
    {
        character.BuyCharacter();
        scene.gui.InitCharacterGui(false);
        scene.gui.ResetPossess();
    }

    public void SelectCharacter()
    {
        character.SelectCharacter();
    }

    public void EnhanceCharacter()
    {
        character.EnhanceCharacter();
        scene.gui.InitCharacterGui(false);
        scene.gui.ResetPossess();
    }

}
