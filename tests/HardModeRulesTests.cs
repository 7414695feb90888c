// Hard mode's rules: entry (GameMaster case 44 and SceneGuiCP.SetPopupForHardMode: locked below a high
// score of 700, then PLAY asks 1000 coins, refused when short) and its run's earnings, doubled by the
// rewarded ad, paid in gems, not coins (a mend of the first commit).
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays hard mode through the host to check its entry gate and its payout. The first test raises
/// the high score past 700, then brings coins from 999 to 1000, and checks that the mode turns on
/// and what the PLAY popup allows at each step. The second test enters with the default coins, ends
/// a run with 7 earned, and follows where they go.
/// </summary>
public class HardModeRulesTests : RulesTest
{
    /// <summary>
    /// Uses activeInHierarchy, so an object counts as shown only when its parents are active too.
    /// </summary>
    static bool Shown(string name) => Scenes.Named[name].activeInHierarchy;
    bool HardMode => host.Get<PlayHardMode>().isHardMode;

    [Fact]
    public void Entry_LockedBelow700_ShortOf1000CoinsRefused_ConfirmTakes1000AndStartsARun()
    {
        StartToLobby();
        SkipDialogues();
        // 699 is one below the 700 limit, so case 44 leaves hard mode off and shows only the
        // single button.
        Data.highScore = 699;
        Run("press 44");
        host.Wait(0.5f);
        Assert.Contains("最高分为700以上", Text("confirmText"));
        Assert.True(Shown("confirmButtonSingle"));
        Assert.False(HardMode);
        Run("ok");
        host.Wait(1);

        Data.highScore = 700;
        Data.coin = 999;
        Run("press 44");
        Assert.True(HardMode);
        host.Wait(0.5f);
        Run("press 6");
        host.Wait(0.5f);
        Assert.Contains("没有足够的金币", Text("confirmText"));
        Assert.True(Shown("confirmButtonSingle"));
        // Uses Execute rather than Run, because Run fails the test on any refused click.
        Assert.Contains("refused", host.Execute("confirm"));
        Run("ok");
        host.Wait(1);
        Assert.Equal(SceneGui.GuiState.lobby, host.Get<SceneGui>().State);
        Assert.Equal(999, Data.coin);

        Data.coin = 1000;
        Run("press 6");
        host.Wait(0.5f);
        Assert.Contains("用1000个金币挑战困难模式", Text("confirmText"));
        Assert.True(Shown("confirmButtonDouble"));
        Run("confirm");
        host.Wait(3);
        Assert.Equal(0, Data.coin);
        Assert.Equal(SceneGui.GuiState.play, host.Get<SceneGui>().State);
        Assert.True(HardMode);
    }

    [Fact]
    public void Run_DoubledEarningsArePaidInGems()
    {
        StartToLobby();
        Data.highScore = 700;
        // No coins are set, so the 1000-coin entry price takes the default starting balance and
        // leaves 0.
        Run("press 44", "press 6");
        host.Wait(0.5f);
        Run("confirm");
        host.Wait(3);
        Tap(true);
        host.Get<SceneGui>().EarnCoin = 7;
        EndRun();
        // The 7 earned coins are paid as gems on top of the starting 10: 10 + 7 = 17, with coins
        // unchanged.
        Assert.Equal((0, 17), (Data.coin, Data.gem));
        Run("press 8");
        host.Wait(1);
        // Press 8, the rewarded ad, pays the 7 again: 17 + 7 = 24.
        Assert.Equal((0, 24), (Data.coin, Data.gem));
    }
}
