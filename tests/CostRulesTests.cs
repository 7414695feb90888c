// Prices that the game computes in two places and must agree on: the enhance cost by level (label,
// GameMaster's popup check and the coins PurchaseCharacter takes; no enhancing at level 59) and the
// revive cost by score and revive count (the label and the coins ReviveSequence takes).
using UnityEngine.UI;
using Xunit;

public class CostRulesTests : RulesTest
{
    /// <summary>SceneGui.ShowReviveCost writes the cost on the revive button's child 3.</summary>
    string ReviveLabel => host.Get<ResourceTable>().reviveButton.transform.GetChild(3).GetComponent<Text>().text;

    [Theory]
    [InlineData(28, 2400)] // the table below 29
    [InlineData(29, 3000)]
    [InlineData(30, 3150)] // table[level - 29] * 3 from 30 to 57
    [InlineData(58, 8000)] // from 58; the step to 59 is the last
    public void EnhanceCost_ByLevel_LabelPopupAndCoinsTakenAgree(int level, int cost)
    {
        StartToLobby();
        host.Get<DataTable>().characterData_00.level = level;
        Data.coin = cost - 1;
        Run("press 5");
        host.Wait(1);
        Assert.Equal(cost.ToString(), Text("enhanceCostText"));

        // One coin short: the popup says so and offers only the single confirm.
        Run("press 30");
        host.Wait(0.5f);
        Assert.Contains("你没有足够的金币来增强这个角色", Text("confirmText"));
        Assert.True(Scenes.Named["confirmButtonSingle"].activeSelf);
        Run("ok");
        host.Wait(1);

        Data.coin = cost;
        Run("press 30");
        host.Wait(0.5f);
        Assert.Contains("增强这个角色", Text("confirmText"));
        Run("confirm");
        host.Wait(1);
        Assert.Equal(0, Data.coin);
        Assert.Equal(level + 1, host.Get<DataTable>().characterData_00.level);
        Assert.Equal(level + 1 == 59, host.Execute("press 30").Contains("refused"));
        Assert.Equal(level + 1 == 59, Scenes.Named["enhanceCompleteText"].activeSelf);
    }

    [Theory]
    [InlineData(700, 900)]
    [InlineData(701, 3000)]
    public void ReviveCost_ByScore_LabelEqualsCoinsTaken_TimesTheReviveNumber(int score, int cost)
    {
        StartToLobby();
        Data.coin = 20000;
        StartRun();
        Tap(true);
        host.Get<SceneGui>().CurrentScore = score;
        for (int n = 1; n <= 2; n++)
        {
            EndRun();
            Assert.Equal((cost * n).ToString(), ReviveLabel);
            int coins = Data.coin;
            Run("press 42");
            host.Wait(3);
            Assert.Equal(coins - cost * n, Data.coin);
        }
    }
}
