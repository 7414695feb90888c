/*
 * Wraps calls to an ad SDK and grants rewards when a rewarded ad reports success. A caller first
 * stores a reward key with SetRequestAdFrom, then starts the ad with Video. ADSuccess later reads
 * that stored key to choose the reward. "BuyCoin500" adds 500 coins, saves every record, refreshes
 * the owned-currency display, shows a coin popup and restarts the lobby music. "Double" turns on
 * double coins, locks the result double button and restarts the game-over music.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AdController : MonoBehaviour
{
    public GameMaster gm;
    public DataController data;
    public SceneController scene;
    public SoundController sound;
    public SceneGuiFB fb;
    public SceneGuiCP cp;

    private string requestAdFrom = string.Empty;

    public void Initialize()
    {
        com.apptutti.ad.SuperSDK.getInstance().init();
        Debug.Log("SuperSDK Initialize");
    }

    public void SetRequestAdFrom(string from)
    {
        this.requestAdFrom = from;
    }

    public void Video()
    {
        // Passes this GameObject's name to the SDK along with the request.
        com.apptutti.ad.SuperSDK.getInstance().video(this.transform.name);
        Debug.Log("Call SuperSDK video ad");
    }

    public void InsVideo()
    {
        com.apptutti.ad.SuperSDK.getInstance().insVideo();
        Debug.Log("Call SuperSDK insVideo ad");
    }

    public void ADSuccess()
    {
        Debug.Log("Success!");

        // Each branch compares the exact key, so any other value, including the initial empty
        // string, grants nothing.
        if(this.requestAdFrom == "BuyCoin500")
        {
            Debug.Log("보상형 광고 시청 완료 : 코인 500지급");
            this.data.table.gameData.coin += 500;

            this.data.DataSaveStream();
            this.scene.gui.ResetPossess();

            Sequence s = DOTween.Sequence();
            // The popup appears 0.4 seconds after success, through a DOTween callback.
            s.InsertCallback(0.4f, delegate
            {
                this.fb.SetPopup(SceneGuiFB.FeedbackType.Coin, this.cp.currentWaitForBuyQuantity);
            });

            StartCoroutine(this.sound.SetBGM("Lobby"));
        }

        if(this.requestAdFrom == "Double")
        {
            Debug.Log("보상형 광고 시청 완료 : 획득코인 2배 설정");

            this.gm.play.SetDoubleCoin();
            this.scene.gui.ResetPossess();

            // Half alpha plus a disabled Button leave the double button visible but no longer
            // clickable.
            this.scene.gui.table.resultDoubleButton.transform.GetComponent<CanvasGroup>().alpha = 0.5f;
            this.scene.gui.table.resultDoubleButton.transform.GetComponent<Button>().enabled = false;

            StartCoroutine(this.sound.SetBGM("Gameover"));
        }
    }
}
