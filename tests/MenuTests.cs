// Jobs 8 to 14 of JOBS.md, one test each: options, shop, characters, the feedback popup, coupons, hard
// mode and the social motion, driven from the lobby with the host's commands.
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives one lobby feature per test through host commands ("press N", "confirm", "ok", "coupon …",
/// "buy …") and checks the saved GameData, the ResourceTable objects and the GUI state they leave
/// behind. Each test starts with StartToLobby, so it sees a fresh game, and waits after each
/// command to let popups and fades finish before it asserts. Some fields (tutorial flags, gems,
/// high score) are set directly beforehand, so that a command's effect or a gate can be seen.
/// </summary>
public class MenuTests : GameTest
{
    [Fact]
    public void Job8_Options_SwitchesMusicEffectsLanguageGraphicsReviewDialogueAndCredits()
    {
        StartToLobby();
        // Setting the flag here lets the review-dialogue confirm below be seen to clear it.
        Data.clearTutorial[0] = true; // the first tutorial was seen
        // The expected language is the other one: a game in "kr" should switch to "en", any other
        // to "kr".
        string language = Data.language == "kr" ? "en" : "kr";
        Run("press 3");
        host.Wait(1);
        Assert.Equal(SceneGui.GuiState.option, Gui.State);

        Run("press 17", "press 18", "press 19", "graphics");
        // One tuple checks all four options together; the graphics command should leave
        // renderingQuality at 0.5.
        Assert.Equal((false, false, language, 0.5f), (Data.bgm, Data.fxSound, Data.language, Data.renderingQuality));
        Assert.False(host.Get<SoundController>().bgmSource.isPlaying);
        Assert.Equal(language == "kr" ? "플레이" : "Play", TextOf(Scenes.Named["playLabel"]));
        Assert.Equal(language == "kr" ? "꺼짐 ( OFF )" : "OFF", TextOf(Table.buttonBgmSubText));
        // Assert.Same checks that the very lowQuality asset from the table was installed, not an
        // equal copy.
        Assert.Same(Table.lowQuality, GraphicsSettings.renderPipelineAsset);

        Run("press 20");
        host.Wait(0.5f);
        Run("confirm");
        Assert.False(Data.clearTutorial[0]);

        Run("press 21");
        host.Wait(2);
        // After 2 seconds the credits popup has fully faded in, while the GUI state stays lobby.
        Assert.Equal(1f, Table.creditsPopup.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(SceneGui.GuiState.lobby, Gui.State);
        Run("credits-close");
        host.Wait(1.2f);
        Assert.False(Table.creditsPopup.activeSelf);
    }

    [Fact]
    public void Job9_Shop_AdGives500CoinsGemsBuyCoinsShortGemsRefusedStoreUnpaidGrantsNothing()
    {
        StartToLobby();
        Run("press 4");
        host.Wait(1);
        Assert.Equal(SceneGui.GuiState.shop, Gui.State);

        Run("press 22");
        host.Wait(0.5f);
        Run("confirm");
        host.Wait(1.5f);
        // The 500 coins from the ad should bring the balance to 1500.
        Assert.Equal(1500, Data.coin);

        Run("press 24");
        host.Wait(0.5f);
        // With too few gems only the single OK button is offered, so the test answers with "ok".
        Assert.False(Table.confirmButtonDouble.activeSelf);
        Assert.Contains("没有足够的宝石", TextOf(Table.confirmText));
        Run("ok");
        host.Wait(0.6f);

        Run("press 23");
        host.Wait(0.5f);
        Run("confirm");
        // This exchange should leave 3500 coins and spend the gems down to zero.
        Assert.Equal((3500, 0), (Data.coin, Data.gem));

        // The GameTest constructor marks the store as unpaid, so these purchases add no gems and
        // do not remove ads.
        Run("buy gem50", "buy removeads");
        host.Wait(1);
        Assert.Equal((0, false), (Data.gem, Data.removeAds));
        Run("press 14");
        host.Wait(1);
        Assert.Equal(SceneGui.GuiState.lobby, Gui.State);
    }

    [Fact]
    public void Job10_Characters_ViewBuyForGemsSelectAndEnhanceRaiseLevelAndDamage()
    {
        StartToLobby();
        Data.gem = 60; // enough for character 4, which costs 50 gems
        Run("press 5");
        host.Wait(1);
        Assert.Equal(SceneGui.GuiState.character, Gui.State);
        Run("press 32");
        Assert.Equal("见习 丹尼尔", TextOf(Table.selectedCharacterName));
        Assert.True(Table.unlockButton.activeSelf);
        Assert.Equal("9000", TextOf(Table.unlockCostText_coin));

        Run("press 35", "press 28");
        host.Wait(0.5f);
        Run("confirm");
        host.Wait(0.6f);
        Assert.True(Data.possessCharacter[4]);
        // The 50-gem price leaves 60 - 50 = 10 gems.
        Assert.Equal(10, Data.gem);

        Run("press 29");
        Assert.Equal(4, Data.currentCharacter);
        Assert.Equal(4, Table.shownCharacter[0].transform.GetChild(0).GetComponent<CharacterEyeTex>().characterIndex);

        Run("press 30");
        host.Wait(0.5f);
        Run("confirm");
        CharacterData_04 record = host.Get<DataTable>().characterData_04;
        // Enhancing from level 0 gives level 1 and damage 12 and uses up every coin.
        Assert.Equal((1, 12, 0), (record.level, record.damage, Data.coin));
        Assert.Equal(12, host.Get<PlayCharacter>().Damage);
        // The label shows the record's level plus one, so level 1 reads as 2.
        Assert.Equal("等级 : 2", TextOf(Table.selectedCharacterLevel));
        Run("press 15");
        host.Wait(1);
        Assert.Equal(SceneGui.GuiState.lobby, Gui.State);
    }

    [Fact]
    public void Job11_FeedbackPopup_ShowsTheUnlockFromACouponAndClosesWith41()
    {
        StartToLobby();
        Run("press 43");
        host.Wait(0.5f);
        Run("coupon ASBS98XTKP83");
        host.Wait(1.2f);
        Assert.Equal(1f, Table.feedbackPopupSession.GetComponent<CanvasGroup>().alpha);
        // Both sparkle objects are checked, so an unlock shows only its own sparkle, not the gem
        // one.
        Assert.Equal("1", TextOf(Table.feedbackText));
        Assert.Same(Table.feedbackUnlockSprite, Table.feedbackItem.GetComponent<Image>().sprite);
        Assert.Equal((true, false), (Table.sparkleForUnlock.activeSelf, Table.sparkleForGem.activeSelf));

        Run("press 41");
        host.Wait(0.6f);
        Assert.False(Table.feedbackPopupSession.activeSelf);
    }

    [Fact]
    public void Job12_Coupons_CodeGives200GemsOnceUsedCodeShowsErrorThatClears()
    {
        StartToLobby();
        InputField field = Table.couponInputField.GetComponent<InputField>();
        Run("press 43");
        host.Wait(0.5f);
        Run("coupon ASBS07XCYW43");
        host.Wait(1);
        // The code adds 200 gems, reaching 210, and couponUsage[0] marks it as used.
        Assert.Equal(210, Data.gem);
        Assert.True(host.Get<DataTable>().couponData.couponUsage[0]);
        Assert.False(Table.confirmPopupSession_Coupon.activeSelf);

        Run("press 43");
        host.Wait(0.5f);
        Run("coupon ASBS07XCYW43");
        // A second use changes no gems and writes an error into the input field instead.
        Assert.Equal(210, Data.gem);
        // The expected error follows Application.systemLanguage, with one text for Korean, one for
        // English and one for any other language.
        string error = Application.systemLanguage switch
        {
            SystemLanguage.Korean => "잘못된 쿠폰 번호입니다",
            SystemLanguage.English => "Code Error",
            _ => "不可用",
        };
        Assert.Equal(error, field.text);
        // After about a second the error text is cleared from the field.
        host.Wait(1.1f);
        Assert.Equal("", field.text);
        Run("coupon-close");
        host.Wait(0.6f);
        Assert.False(Table.confirmPopupSession_Coupon.activeSelf);
    }

    [Fact]
    public void Job13_HardMode_LockedBelow700ThenPaid1000CoinRunWithoutDialogueEarnsGemsAndOwnRecords()
    {
        StartToLobby();
        PlayHardMode hardMode = host.Get<PlayHardMode>();
        Run("press 44");
        host.Wait(0.5f);
        // With a low best score, button 44 leaves hard mode off and the message names the 700
        // needed.
        Assert.False(hardMode.isHardMode);
        Assert.Contains("700", TextOf(Table.confirmText));
        Run("ok");
        host.Wait(0.6f);

        Data.highScore = 700; // a best score of 700 unlocks hard mode
        Run("press 44");
        host.Wait(0.6f);
        Assert.True(hardMode.isHardMode);
        Assert.True(Table.hardModeInfoText.activeSelf);
        // In hard mode the first block material has this float set to 1.
        Assert.Equal(1f, Table.blockMaterial[0].GetFloat("Vector1_EF7E6276"));

        Run("press 6");
        host.Wait(0.5f);
        Run("confirm");
        host.Wait(3);
        // Starting the hard run takes the coins and goes straight into play, with no tutorial
        // dialogue.
        Assert.Equal((SceneGui.GuiState.play, 0), (Gui.State, Data.coin));
        for (int i = 0; i < 600 && Gui.EarnCoin == 0; i++) // gems are rare here: forced near step 200
        {
            Run(RightIsCorrect() ? "right" : "left");
            host.Wait(0.1f);
        }
        Assert.True(Gui.EarnCoin > 0);
        TapWrong();
        host.Wait(4);
        Assert.Equal(SceneGui.GuiState.result, Gui.State);
        // Earnings from a hard run go to gems (10 plus the amount earned) and never to coins.
        Assert.Equal((10 + Gui.EarnCoin, 0), (Data.gem, Data.coin));
        // The run's score goes to hardModeData.totalScore, while the normal total stays at 0.
        Assert.Equal((Gui.CurrentScore, 0), (host.Get<DataTable>().hardModeData.totalScore, Data.totalScore));
        Assert.False(Data.clearTutorial[0]);
    }

    [Fact]
    public void Job14_SocialMotion_PlaysOneOfTwoAnimationsAndLocksButtonFor2Seconds()
    {
        StartToLobby();
        Animator animator = Table.shownCharacter[0].GetComponent<Animator>();
        Run("press 40");
        // The newest trigger must be one of the two social animations.
        Assert.Contains(animator.triggers.Last(), new[] { "Social_00", "Social_01" });
        // A second press during the 2-second lock is refused.
        Assert.Contains("refused", host.Execute("press 40"));
        host.Wait(2);
        Run("press 40");
        // Once the lock has passed, exactly two social triggers have been recorded.
        Assert.Equal(2, animator.triggers.Count(trigger => trigger.StartsWith("Social_")));
    }
}
