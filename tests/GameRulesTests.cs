using System;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// Rules under the jobs: timed credits, billing guards and receipts, checkpoint best times and ranks.
[Collection("Scene")]
public class GameRulesTests : SceneTest
{

    /// No Google account signed in.
    public GameRulesTests()
    {
        PlayGamesPlatform.Reset();
    }

    static double Now => (DateTime.UtcNow - GameManager.Instance.EpochStart).TotalSeconds;

    static SaveSlotStore Slot(int Index) => SaveDataManager.Instance.SlotData[Index];

    /// Closes the message, then buys the $10,000,000 pack in the armory.
    string BuyCash()
    {
        return Do("tap MessagePopupYesButton", "tap ShowWeaponList", "tap ConfirmPurchaseMoney", "tap PurchaseCashPack3", "tap MessagePopupYesButton");
    }

    [Fact]
    public void TimedCreditsFillASlotOnlyUpToThreeAndRestartItsClock()
    {
        Game = Host.Build(DataPath);
        (Slot(0).RemainingCredits, Slot(0).LastCreditRewardTimestamp) = (0, Now - 36000);
        (Slot(1).RemainingCredits, Slot(1).LastCreditRewardTimestamp) = (5, Now - 36000);
        (Slot(2).RemainingCredits, Slot(2).LastCreditRewardTimestamp) = (1, Now - 299);

        // Ten hours fill an empty slot to three, not 120; bought credits over three stay.
        Assert.Equal(3, GameManager.Instance.GetRemainingCredits(0));
        Assert.Equal(5, GameManager.Instance.GetRemainingCredits(1));
        Assert.Equal(1, GameManager.Instance.GetRemainingCredits(2));
        // The clock restarted: a credit spent now is not given straight back.
        GameManager.Instance.AddCredits(-1, 0);
        Assert.Equal(2, GameManager.Instance.GetRemainingCredits(0));
    }

    [Fact]
    public void AnUnsetOrFutureCreditClockStartsNowAndEarnsNothing()
    {
        Game = Host.Build(DataPath);
        (Slot(0).RemainingCredits, Slot(0).LastCreditRewardTimestamp) = (0, 0);
        (Slot(1).RemainingCredits, Slot(1).LastCreditRewardTimestamp) = (0, Now + 86400);

        GameManager.Instance.GetRemainingCredits(0);

        for(int i = 0; i < 2; i++)
        {
            Assert.Equal(0, Slot(i).RemainingCredits);
            Assert.InRange(Slot(i).LastCreditRewardTimestamp, Now - 5, Now);
        }
    }

    [Fact]
    public void APurchaseWaitsForItemDataAndForTheOpenPurchasesAnswer()
    {
        // A first run caches the prices; the next starts offline: no item data comes.
        Host.Build(DataPath).Command("pause");
        UnityPlayer.Reset();
        Application.persistentDataPath = DataPath;
        Scene.Build();
        UnityPlayer.LoadScene();
        GoogleIABAgent.OnItemDataReady = null;
        UnityPlayer.Frame();
        Game = new Host();
        EnterWaveOne();
        Assert.Contains("You need an active internet connection", BuyCash());

        // The store's failure falls back on the cached items; its next answer is held back.
        GoogleIABAgent.OnItemDataFailed("offline");
        Action<string> Cancelled = GoogleIABAgent.OnPurchaseCancelled;
        GoogleIABAgent.OnPurchaseCancelled = null;
        try
        {
            Assert.Contains("Popup: Loading..", BuyCash());
            Assert.Contains("You cannot start a new purchase", BuyCash());
        }
        finally
        {
            GoogleIABAgent.OnPurchaseCancelled = Cancelled;
        }
        Cancelled("600000_cash");
        GoogleIAB.ApproveNextPurchase();
        Assert.Contains("Popup: $10,000,000 Cash Purchased!", BuyCash());
    }

    [Fact]
    public void AReceiptCountsOnlyForAListedProductWithThisPurchasesPayload()
    {
        Game = Host.Build(DataPath);
        EnterWaveOne();
        Action<GoogleIABReceipt> Completed = GoogleIABAgent.OnPurchaseCompleted;
        try
        {
            foreach(Action<GoogleIABReceipt> Forge in new Action<GoogleIABReceipt>[] { R => R.developerPayload = "1", R => R.sku = "999999_cash" })
            {
                GoogleIABAgent.OnPurchaseCompleted = R => { Forge(R); Completed(R); };
                GoogleIAB.ApproveNextPurchase();
                BuyCash();
                Assert.Equal(0, GameManager.Instance.GetRemainingMoney());
            }
        }
        finally
        {
            GoogleIABAgent.OnPurchaseCompleted = Completed;
        }
        Assert.Contains("event: IAB / Purchase Errors / Invalid item purchase attempt (999999_cash) / 0", GoogleAnalytics.Instance.Hits);
        Assert.False(SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase);
        // Neither left the purchase open.
        GoogleIAB.ApproveNextPurchase();
        Assert.Contains("Popup: $10,000,000 Cash Purchased!", BuyCash());
    }

    /// The recharge reminder goes out on quit only while it and the other notifications are on.
    [Theory]
    [InlineData("EnableRechargeNotifications", 1)]
    [InlineData("DisableRechargeNotifications", 0)]
    [InlineData("DisableOtherNotifications", 0)]
    public void TheRechargeReminderIsPostedOnlyWhileNotificationsAreOn(string Toggle, int Posted)
    {
        Game = Host.Build(DataPath);
        Do("tap MessagePopupYesButton", "tap MenuOptions", "tap " + Toggle);
        GameManager.Instance.AddCredits(-1, 0);
        Do("quit");
        Assert.Equal(Posted, OneSignal.Notifications.Count);
    }

    /// The checkpoint screen for a level time, once shown in full.
    string Checkpoint(float Time)
    {
        LevelEventManager.Instance.TotalLevelTime = Time;
        CheckpointScreenManager.Instance.ShowCheckpointScreen();
        string Screen = Do("wait 8");
        CheckpointScreenManager.Instance.Cleanup();
        return Screen;
    }

    [Fact]
    public void EachSectionKeepsItsOwnBestTime()
    {
        Game = Host.Build(DataPath);
        EnterWaveOne();
        Assert.Contains("New personal best time!", Checkpoint(100f));
        Assert.DoesNotContain("New personal best time!", Checkpoint(120f));

        Slot(0).HighestWaveReached = 18;
        LevelManager.Instance.LevelRespawn(false, false, false);
        Assert.Contains("New personal best time!", Checkpoint(120f));
        Assert.Equal(new[] { 100f, 120f, float.MaxValue }, Slot(0).BestTime[..3]);
    }

    /// Accuracy 40/60/75/90/100% gives 1-5 points, 5/10 headshots 1-2, 10/15/20% of 300 s left 1-3:
    /// 6 or more give S, 5 to 0 A to F.
    [Theory]
    [InlineData(0, 0, 0, 60f, "C")]
    [InlineData(0, 0, 0, 45f, "D")]
    [InlineData(0, 0, 0, 30f, "E")]
    [InlineData(0, 0, 0, 29f, "F")]
    [InlineData(10, 9, 5, 10f, "A")]
    [InlineData(4, 3, 0, 30f, "B")]
    [InlineData(5, 2, 10, 10f, "C")]
    [InlineData(5, 3, 0, 10f, "D")]
    [InlineData(2, 2, 0, 30f, "S")]
    public void TheRankAddsAccuracyHeadshotsAndTimeLeft(int Fired, int Hit, int Headshots, float Left, string Rank)
    {
        Game = Host.Build(DataPath);
        EnterWaveOne();
        LevelEventManager Events = LevelEventManager.Instance;
        (Events.TotalLevelShotsFired, Events.TotalLevelShotsHit, Events.TotalLevelHeadshots, Events.RemainingLevelTime) = (Fired, Hit, Headshots, Left);

        CheckpointScreenManager.Instance.ShowCheckpointScreen();

        Assert.Contains("CheckpointRank: Rank: " + Rank + "\n", Do("wait 1"));
    }
}
