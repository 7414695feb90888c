// The confirm popup's affordability rule (SceneGuiCP.SetPopup: short of the price shows only the single
// button, which can't buy, and says what is short; enough shows confirm and cancel) for coins bought
// with gems and characters bought with coins or gems (the enhance case is in CostRulesTests), and
// the coupon codes (SceneGuiCoupon: each code grants once; a used or wrong code shows an error that
// clears after a second).
using UnityEngine.UI;
using Xunit;

public class PopupAndCouponRulesTests : RulesTest
{
    static bool Shown(string name) => Scenes.Named[name].activeInHierarchy;
    static string CouponField => Scenes.Named["couponInputField"].GetComponent<InputField>().text;

    /// <summary>The popup shows only the single button, whose confirm is refused; ok closes it.</summary>
    void AssertRefusedAndClose(string text)
    {
        Assert.Contains(text, Text("confirmText"));
        Assert.True(Shown("confirmButtonSingle"));
        Assert.False(Shown("confirmButtonDouble") || Shown("cancelButtonDouble"));
        Assert.Contains("refused", host.Execute("confirm"));
        Run("ok");
        host.Wait(1);
        Assert.False(Shown("confirmPopupSession"));
    }

    void AssertDoubleAndConfirm(string text)
    {
        Assert.Contains(text, Text("confirmText"));
        Assert.True(Shown("confirmButtonDouble") && Shown("cancelButtonDouble"));
        Assert.False(Shown("confirmButtonSingle"));
        Run("confirm");
        host.Wait(1);
    }

    [Fact]
    public void CoinsForGems_ShortOfGemsIsRefused_EnoughBuysOnConfirm()
    {
        StartToLobby();
        Data.gem = 9;
        Run("press 4");
        host.Wait(1);
        Run("press 23");
        host.Wait(0.5f);
        AssertRefusedAndClose("您没有足够的宝石来购买此商品");
        Assert.Equal((1000, 9), (Data.coin, Data.gem));

        Data.gem = 10;
        Run("press 23");
        host.Wait(0.5f);
        AssertDoubleAndConfirm("使用宝石购买金币");
        Assert.Equal((3000, 0), (Data.coin, Data.gem));
    }

    [Theory]
    [InlineData(32, 1, false)] // 9000 coins
    [InlineData(35, 4, true)] // 50 gems
    public void Character_PaidInItsOwnCurrency_ShortIsRefused_EnoughUnlocksOnConfirm(int view, int index, bool gems)
    {
        StartToLobby();
        int cost = Data.characterCost[index];
        // The other currency is plenty, so only the character's own currency decides.
        Data.coin = gems ? 100000 : cost - 1;
        Data.gem = gems ? cost - 1 : 100000;
        Run("press 5");
        host.Wait(1);
        Run("press " + view);
        host.Wait(0.5f);
        Run("press 28");
        host.Wait(0.5f);
        AssertRefusedAndClose(gems ? "你没有足够的宝石来解锁这个角色" : "你没有足够的金币来解锁这个角色");
        Assert.False(Data.possessCharacter[index]);

        if (gems) Data.gem = cost; else Data.coin = cost;
        Run("press 28");
        host.Wait(0.5f);
        AssertDoubleAndConfirm("解锁这个角色");
        Assert.True(Data.possessCharacter[index]);
        Assert.Equal(gems ? (100000, 0) : (0, 100000), (Data.coin, Data.gem));
    }

    [Theory]
    [InlineData("ASBS-07XC-YW43", 0, 200)] // hyphens are dropped; granted 0.6 s later, popup closed
    [InlineData("ASBS01JUPW19", 1, 50)]
    [InlineData("ASBS98XTKP83", 2, 0)] // character 4 instead of gems
    [InlineData("ASBS16KYYT03", 3, 200)] // granted at once, popup left open
    [InlineData("ASBS18KJYT05", 4, 200)]
    public void Coupon_ACodeGrantsOnce_TheSameCodeAgainShowsTheError(string code, int usage, int gems)
    {
        StartToLobby();
        Run("press 43");
        host.Wait(0.5f);
        Run("coupon " + code);
        host.Wait(1);
        Assert.Equal(10 + gems, Data.gem);
        Assert.Equal(gems == 0, Data.possessCharacter[4]);
        Assert.True(host.Get<DataTable>().couponData.couponUsage[usage]);
        Assert.Equal(gems == 0 ? "1" : gems.ToString(), Text("feedbackText"));

        Run("press 41", "press 43");
        host.Wait(0.5f);
        Run("coupon " + code);
        Assert.Equal("Code Error", CouponField);
        host.Wait(1);
        Assert.Equal(10 + gems, Data.gem);
    }

    [Fact]
    public void Coupon_AWrongCodeShowsTheErrorForOneSecond_AndGrantsNothing()
    {
        StartToLobby();
        Run("press 43");
        host.Wait(0.5f);
        Run("coupon asbs01jupw19"); // a valid code in the wrong case
        Assert.Equal("Code Error", CouponField);
        host.Wait(0.9f);
        Assert.Equal("Code Error", CouponField);
        host.Wait(0.2f);
        Assert.Equal("", CouponField);
        Assert.Equal(10, Data.gem);
        Assert.DoesNotContain(true, host.Get<DataTable>().couponData.couponUsage);
    }
}
