// Saved progress (DataController: every record kind saved by DataSaveStream, kept by Initialize and read
// back by DataLoadStream after a restart from the PlayerPrefs file; DeleteData clears it), the graphics
// setting kept as low across a restart (a mend of the first commit), and the store: unpaid grants
// nothing, paid grants gems or removes ads, and then the interstitial ad is no longer shown.
using System.Linq;
using System.Reflection;
using com.apptutti.ad;
using UnityEngine.Purchasing;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from the lobby, changes state through Data, the DataTable records or host
/// commands, and checks the outcome in Data, the records and named scene objects. The persistence
/// tests write values and then call StartToLobby again, which loads the records anew. Table and
/// resources are fetched from the host again after each start, and the later asserts read the
/// fetched objects. ScoreRecords and HighScores use reflection to find every DataTable field whose
/// type has a highScore, so the save test covers all score records without naming them. Store tests
/// turn on payment with Store.SetPaidForTest before buying, and the interstitial test counts the ad
/// SDK's interstitialsShown across six short runs.
/// </summary>
public class SaveAndStoreRulesTests : RulesTest
{
    /// <summary>gameData, the ten character records and the eleven hard-mode records: each has a highScore.</summary>
    static readonly FieldInfo[] ScoreRecords = typeof(DataTable).GetFields()
        .Where(field => field.FieldType.GetField("highScore") != null).ToArray();

    /// <summary>
    /// Reads each record's highScore in ScoreRecords order: GetValue on the table field gives the
    /// record object, then its highScore field is read. Index i therefore lines up with the value
    /// 100 + i written in the save test.
    /// </summary>
    int[] HighScores(DataTable table) => ScoreRecords
        .Select(record => (int)record.FieldType.GetField("highScore").GetValue(record.GetValue(table))).ToArray();

    [Fact]
    public void EveryRecordKind_SurvivesARestart_AndDeleteDataClearsThem()
    {
        StartToLobby();
        DataTable table = host.Get<DataTable>();
        // 22 is gameData plus the ten character and eleven hard-mode records. Adding a DataTable
        // field with a highScore changes this count and also breaks the Range(100, 22) and new
        // int[22] checks below.
        Assert.Equal(22, ScoreRecords.Length);
        for (int i = 0; i < ScoreRecords.Length; i++)
        {
            object record = ScoreRecords[i].GetValue(table);
            // Record i gets 100 + i, so after the reload the scores must read 100, 101, … 121 in
            // field order.
            record.GetType().GetField("highScore").SetValue(record, 100 + i);
        }
        Data.coin = 4321;
        Data.language = "kr";
        Data.killEnemy[3] = 9;
        Data.possessCharacter[5] = true;
        table.characterData_05.level = 12;
        table.couponData.couponUsage[2] = true;
        table.achievement.unsyncedAchievementIDs.Add("ACHIEVEMENT_ID_07");
        // Saves the changed values before the next StartToLobby loads the records back.
        host.Get<DataController>().DataSaveStream();

        StartToLobby();
        table = host.Get<DataTable>();
        // Enumerable.Range(100, 22) is 100 through 121, the values written above in field order.
        Assert.Equal(Enumerable.Range(100, 22), HighScores(table));
        Assert.Equal((4321, "kr", 9, true), (Data.coin, Data.language, Data.killEnemy[3], Data.possessCharacter[5]));
        Assert.Equal(12, table.characterData_05.level);
        Assert.True(table.couponData.couponUsage[2]);
        Assert.Equal(new[] { "ACHIEVEMENT_ID_07" }, table.achievement.unsyncedAchievementIDs);

        host.Get<DataController>().DeleteData();
        StartToLobby();
        table = host.Get<DataTable>();
        // After DeleteData and a fresh start every highScore is zero again, and coin, gem and
        // language return to the first-start 1000, 10 and en.
        Assert.Equal(new int[22], HighScores(table));
        Assert.Equal((1000, 10, "en"), (Data.coin, Data.gem, Data.language));
        Assert.Equal(0, table.characterData_05.level);
        Assert.False(table.couponData.couponUsage[2]);
        Assert.Empty(table.achievement.unsyncedAchievementIDs);
    }

    [Fact]
    public void GraphicsSetToLow_SurvivesARestart_WithTheLowLabelAndPipeline()
    {
        StartToLobby();
        ResourceTable resources = host.Get<ResourceTable>();
        // Before the change the label reads HIGH and the high-quality asset is the active
        // pipeline, so the LOW checks later show a real switch.
        Assert.Equal("HIGH", Text("buttonGraphicSubText"));
        Assert.Same(resources.highQuality, GraphicsSettings.renderPipelineAsset);
        Run("press 3");
        host.Wait(1);
        // The graphics command is sent after press 3 and the one-second wait.
        Run("graphics");
        Assert.Equal("LOW", Text("buttonGraphicSubText"));

        StartToLobby();
        resources = host.Get<ResourceTable>();
        // After the restart the stored renderingQuality is 0.5, and both the label and the active
        // pipeline must agree with it.
        Assert.Equal(0.5f, Data.renderingQuality);
        Assert.Equal("LOW", Text("buttonGraphicSubText"));
        Assert.Same(resources.lowQuality, GraphicsSettings.renderPipelineAsset);
        // Guards against both fields holding one asset, in which case the Same check above would
        // pass without any switch.
        Assert.NotSame(resources.highQuality, resources.lowQuality);
    }

    [Fact]
    public void Store_UnpaidGrantsNothing_PaidGem50Grants50WithTheFeedbackPopup()
    {
        StartToLobby();
        Run("press 4");
        host.Wait(1);
        // Payment is still off, so all three products are tried and none may change gems or
        // removeAds or open the feedback popup.
        Run("buy gem50", "buy gem200", "buy removeads");
        host.Wait(1);
        Assert.Equal((10, false), (Data.gem, Data.removeAds));
        Assert.False(Scenes.Named["feedbackPopupSession"].activeSelf);

        Store.SetPaidForTest(true);
        Run("buy gem50");
        host.Wait(1);
        // 60 is the starting 10 gems plus the 50 granted.
        Assert.Equal(60, Data.gem);
        Assert.True(Scenes.Named["feedbackPopupSession"].activeSelf);
        Assert.Equal("50", Text("feedbackText"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Interstitial_OnTheSixthReturnFromShortRuns_UnlessAdsWereRemoved(bool removeAds)
    {
        StartToLobby();
        if (removeAds)
        {
            Store.SetPaidForTest(true);
            Run("press 4");
            host.Wait(1);
            Run("buy removeads");
            host.Wait(1);
            Assert.True(Data.removeAds);
            // With ads removed, the remove-ads button's Button component is disabled.
            Assert.False(Scenes.Named["buttonRemoveAd"].GetComponent<Button>().enabled);
            Run("press 14");
            host.Wait(1);
        }
        // The first lobby counts 3; each run under 50 points counts 3 more on the way back.
        Assert.Equal(3, host.Get<GameMaster>().term);
        SuperSDK sdk = SuperSDK.getInstance();
        for (int run = 1; run <= 6; run++)
        {
            int shown = sdk.interstitialsShown;
            StartRun();
            EndRun();
            Run("press 7");
            host.Wait(2);
            // Six returns take term from 3 to 21 in steps of 3. Only the sixth return adds one
            // interstitial, and with removeAds the count never changes.
            Assert.Equal(run == 6 && !removeAds ? shown + 1 : shown, sdk.interstitialsShown);
        }
    }
}
