/*
 * Adds 50 or 200 gems to the game data and saves it; any other quantity is ignored.
 */
using UnityEngine;

public class PurchaseGem : MonoBehaviour
{
    // 데이터 콘트롤러
    public DataController data;

    public void BuyGem(int quantity)
    {
        if (quantity == 50)
            BuyGem50();
        else if (quantity == 200)
            BuyGem200();
    }

    private void BuyGem50()
    {
        data.table.gameData.gem += 50;

        data.DataSaveStream();
    }

    private void BuyGem200()
    {
        data.table.gameData.gem += 200;

        data.DataSaveStream();
    }
}
