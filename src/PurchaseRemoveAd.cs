/*
 * Sets the remove-ads flag in game data and saves it at once.
 */
using UnityEngine;

public class PurchaseRemoveAd : MonoBehaviour
{
    // 데이터 컨트롤러
    public DataController data;

    public void BuyRemoveAd()
    {
        data.table.gameData.removeAds = true;

        data.DataSaveStream();
    }
}
