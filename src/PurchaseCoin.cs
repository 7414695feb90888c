/*
 * Routes coin purchases by pack size: 500 coins go through a rewarded ad flow, while 2000 and 9000
 * cost 10 and 40 gems and are saved at once. Any other quantity does nothing.
 */
using UnityEngine;
using DG.Tweening;

public class PurchaseCoin : MonoBehaviour
{
    // 데이터 콘트롤러
    public DataController data;
    // 광고 컨트롤러
    public AdController ad;

    public void BuyCoin(int quantity)
    {
        if (quantity == 500)
            BuyCoin500();
        else if (quantity == 2000)
            BuyCoin2000();
        else if (quantity == 9000)
            BuyCoin9000();
    }

    private void BuyCoin500()
    {
        Debug.Log("광고 보기 및 API의 완료 리턴후 지급");

        // No coins are added here; after 0.3 s the ad controller is told the request came from
        // BuyCoin500, and at 0.4 s the video is shown.
        Sequence seq = DOTween.Sequence().SetId("waitShowAd");
        seq.InsertCallback(0.3f, () => ad.SetRequestAdFrom("BuyCoin500"));
        seq.InsertCallback(0.4f, () => ad.Video());
    }

    private void BuyCoin2000()
    {
        if (data.table.gameData.gem >= 10)
        {
            data.table.gameData.gem -= 10;
            data.table.gameData.coin += 2000;
            data.DataSaveStream();
        }
        else
        {
            Debug.Log("Not enough gem");
        }
    }

    private void BuyCoin9000()
    {
        if (data.table.gameData.gem >= 40)
        {
            data.table.gameData.gem -= 40;
            data.table.gameData.coin += 9000;
            data.DataSaveStream();
        }
        else
        {
            Debug.Log("Not enough gem");
        }
    }
}
