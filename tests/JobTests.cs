/*
 * Tests the game's player-facing jobs by sending it text commands through Do and reading back the
 * screen text that Host.Show returns. The constructor clears the Play Games sign-in and then calls
 * Start, so each test begins as a fresh first launch on its own save folder. Calling Start again
 * rebuilds the game on the same folder, which lets a test check what survived a restart.
 * EnterLevel and Die are shortcuts through the first run: they close the welcome, play the intro
 * and reach the fail screen.
 */
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// One test per job of the menus, armory, credits, options, services, saves and input, each driving
/// the example's scene through the commands a player types.
[Collection("Scene")]
public class JobTests : SceneTest
{

    /// A fresh device (no Google account signed in yet) starting the game for the first time.
    public JobTests()
    {
        // The reset comes before Start and is not repeated by later Start calls. This is what lets
        // Job12 find its account still signed in on the second launch.
        PlayGamesPlatform.Reset();
        Start();
    }

    /// Starts the game (again) on this test's save folder.
    void Start()
    {
        // Rebuilding on the same DataPath reloads whatever the previous run saved. Assigning Game
        // also switches Do to drive the new host.
        Game = Host.Build(DataPath);
    }

    /// First run: the welcome closed, straight into slot 0, the intro cutscene watched and the first
    /// talk answered (or left open).
    void EnterLevel(bool AnswerTalk = true)
    {
        Do("tap MessagePopupYesButton", "tap MenuStart");
        // Polls in one-second steps, up to 120 of them, until the screen is in-game with a popup
        // open, meaning the intro has ended and the first talk is showing. If the limit runs out,
        // the method goes on without failing, so any error shows up in the test's later asserts.
        for(int i = 0; i < 120 && !Host.Show().StartsWith("Screens: Ingame\nPopup:"); i++)
            Do("wait 1");
        // Leaving the talk open keeps the level on hold. Job15 needs this to check that the back
        // key does nothing there.
        if(AnswerTalk)
            Do("tap MessagePopupYesButton");
    }

    /// Walks to the first wave's end and takes hits there (the soldiers may land some too) until the
    /// fail screen shows.
    string Die()
    {
        Do("wait 8");
        // Stops as soon as the fail screen is up. The 2.5-second gap between hits gives each hit
        // time to register before the next one.
        for(int i = 0; i < 10 && !Host.Show().StartsWith("Screens: Fail"); i++)
            Do("tap TakeDamage", "wait 2.5");
        // Returns the screen whether or not Fail was reached, so the caller's assert is what
        // catches a run that never died.
        return Host.Show();
    }

    [Fact]
    public void Job01_StartsToTheMenuWithItsMusicAndSavedSettings()
    {
        Assert.StartsWith("Screens: Menu\nPopup: Welcome", Host.Show());
        Assert.Equal(CameraManager.CameraMode.Menu, CameraManager.Instance.CurrentCameraMode);
        Assert.True(IsPlaying("MenuMusic"));
        Assert.False(GPGS_Manager.Instance.IsAuthenticated);
        // Slot 5 has never been played, yet its credit clock is already set, because the first
        // start stamps every slot's clock.
        Assert.True(SaveDataManager.Instance.SlotData[5].LastCreditRewardTimestamp > 0);

        Do("tap MessagePopupYesButton", "tap MenuOptions", "tap SetLowQualityMode");
        Start();

        // After the restart, the button's full alpha and the 0.04 fixed step show that the saved
        // low-quality option was applied again on load.
        Assert.Equal(1f, GameManager.Instance.LowQualityButton.alpha);
        Assert.Equal(0.04f, Time.fixedDeltaTime);
    }

    [Fact]
    public void Job02_StartsAStoryInASlotAndOffersModesAfterACompletion()
    {
        // With no saves, Start goes straight into the intro and creates slot 0. That is why the
        // next launch reports one active save.
        Assert.Contains("Screens: Cutscene", Do("tap MessagePopupYesButton", "tap MenuStart"));
        Start();

        Assert.Contains("ActiveSaves: (1 active save exists)", Do("tap MenuStart"));
        string Slots = Do("tap NewGame");
        Assert.Contains("SlotTitle: Select a new game slot", Slots);
        Assert.Contains("FileName: Progress: 0% / 3 Credits", Slots);
        Assert.Contains("FileName: Empty", Slots);
        // GameFile2 is the second slot, and ActiveSaveFile counts from zero, so it reads 1.
        Assert.Contains("Screens: Cutscene", Do("tap GameFile2"));
        Assert.Equal(1, GameManager.Instance.ActiveSaveFile);

        SaveDataManager.Instance.SlotData[0].TotalCompletions = 1;
        // Only the slot data is written before the restart. The reloaded slot 0 then counts as
        // completed, which adds the difficulty bonus and replaces the intro with the mode
        // selection.
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotData);
        Start();
        Assert.Contains("Difficulty Bonus +100%", Do("tap MenuStart", "tap ContinueGame"));
        Assert.Contains("Screens: ModeSelection", Do("tap GameFile1"));
        Assert.Contains("Popup: Chapter not yet available!", Do("tap Chapter2"));
        // The locked-chapter popup must be closed with Yes before Chapter1 can be tapped.
        Assert.Contains("Screens: Cutscene", Do("tap MessagePopupYesButton", "tap Chapter1"));
    }

    [Fact]
    public void Job09_ArmoryEquipsTheFreeWeaponAndSellsOnlyForEnoughCash()
    {
        EnterLevel();
        string Shop = Do("tap ShowWeaponList");
        Assert.Contains("Screens: Armory Ingame", Shop);
        Assert.Contains("Service Pistol / 1 Damage\nWeaponButtonLabel: Already Owned / (Equipped)", Shop);

        Assert.Contains("Popup: Purchase Snub Revolver?", Do("tap PurchaseWeapon0"));
        // Confirming a purchase without enough cash opens the cash-pack offer with its store
        // prices. Closing the offer removes the prices from the screen.
        Assert.Contains("Popup: Not enough cash!", Do("tap MessagePopupYesButton"));
        Assert.Contains("Price: 100000_cash: $0.99", Do("tap MessagePopupYesButton"));
        Assert.DoesNotContain("Price:", Do("tap CloseMoreCash", "show"));

        // The cash left afterwards is $0.00, so 5000 exactly matches the revolver's price.
        GameManager.Instance.AddMoney(5000);
        Shop = Do("tap PurchaseWeapon0", "tap MessagePopupYesButton");
        Assert.Contains("Popup: Purchase successful!", Shop);
        Assert.Contains("Snub Revolver / 1 Damage\nWeaponButtonLabel: Already Owned / (Equipped)", Shop);
        Assert.Contains("Cash Owned: $0.00", Shop);
        // Tapping a weapon that is already owned equips it instead of buying it, and the equipped
        // index follows the button number.
        Assert.Contains("Popup: Weapon equipped!", Do("tap MessagePopupYesButton", "tap PurchaseWeapon1"));
        Assert.Equal(1, WeaponManager.Instance.GetCurrentEquippedWeapon());
    }

    [Fact]
    public void Job10_CreditsRechargeAreEarnedByAdvertsAndRemindOnQuit()
    {
        EnterLevel();
        Assert.Contains("Credits: You have 3 remaining credits", Die());
        // Spending 2 of the 3 credits leaves 1, and the fail screen then shows the countdown to
        // the next credit.
        GameManager.Instance.AddCredits(-2);
        string Fail = Do("wait 0.1");
        Assert.Contains("Credits: You have 1 remaining credits", Fail);
        Assert.Contains("FreeCredit: Next credit earned in:", Fail);

        // In GameRulesTests, 299 seconds earned nothing. Moving the clock back 600 seconds earns
        // the two missing credits here, taking the count from 1 to 3.
        SaveDataManager.Instance.SlotData[0].LastCreditRewardTimestamp -= 600;
        Assert.Contains("Credits: You have 3 remaining credits", Do("wait 0.1"));

        Assert.Contains("Popup: Advert not ready!", Do("tap ShowUnityAdsAdvert"));
        // The advert refuses until it is made ready. A finished view adds one credit, giving 4,
        // which the three-credit refill cap does not lower.
        Advertisement.MakeReady(ShowResult.Finished);
        Fail = Do("tap MessagePopupYesButton", "tap ShowUnityAdsAdvert");
        Assert.Contains("Popup: Credit Rewarded!", Fail);
        Assert.Contains("You have 4 remaining credits", Fail);
        // No purchase is approved, so Buy3Credits leaves the count at 4.
        Assert.Contains("You have 4 remaining credits", Do("tap MessagePopupYesButton", "tap Buy3Credits"));

        // 4 minus 3 leaves 1, below full, so quitting posts one recharge reminder and resuming
        // clears it.
        GameManager.Instance.AddCredits(-3);
        Do("quit");
        Assert.Single(OneSignal.Notifications);
        Do("resume");
        Assert.Empty(OneSignal.Notifications);
    }

    [Fact]
    public void Job11_OptionsAreSavedAndOpenTheirLinks()
    {
        Do("tap MessagePopupYesButton", "tap MenuOptions", "tap SetControlMethodTilt", "tap EnableHighTarget", "tap DisableMusic",
            "tap DisableOtherNotifications", "tap DisableAutoLockMode");
        SaveSettingsStore Settings = SaveDataManager.Instance.SettingsData;
        Assert.Equal(GameManager.ControlMethod.Tilt, Settings.ControlMode);
        Assert.True(Settings.AimAboveFinger);
        Assert.Equal(0f, Settings.SoundMusicVolume);
        Assert.False(Settings.SendOtherNotifications);
        // Turning off the other notifications also dims the recharge-notification button, matching
        // the rule in GameRulesTests that the reminder needs both to be on.
        Assert.Equal(0.3921f, GameManager.Instance.EnableRechargeNotificationsButton.alpha);
        Assert.False(GameManager.Instance.UseAimAssist);

        Assert.Contains("Popup: Play with your controller!", Do("tap ShowGiveFeedback", "tap PlayWithControllerInfo"));
        Do("tap MessagePopupYesButton", "tap NewWeaponsSoon", "tap MessagePopupYesButton");
        string Credits = Do("tap ShowCredits", "tap DeveloperCredits");
        Assert.Contains("Screens: Options Credits", Credits);
        Assert.Contains("Popup: Confirm website visit?", Credits);
        Do("tap MessagePopupYesButton");
        // The links are recorded in the order they were confirmed: the feedback mail, the rate
        // option, then the developer link.
        Assert.StartsWith("mailto:", Application.OpenedURLs[0]);
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.shooter", Application.OpenedURLs[1]);
        Assert.Equal("https://studio.example", Application.OpenedURLs[2]);
        // A tap on plain text (the stand-in has no layout: a label with no link) asks nothing.
        UnityPlayer.FindAny("DeveloperCredits").GetComponent<UILabel>().text = "Made by Example Studio";
        Assert.DoesNotContain("Popup:", Do("tap DeveloperCredits"));
    }

    [Fact]
    public void Job12_GooglePlayConnectsFillsTheLeaderboardAndSignsInSilentlyNextTime()
    {
        string Menu = Do("tap MessagePopupYesButton", "tap MenuOnlineConnect");
        Assert.True(GPGS_Manager.Instance.IsAuthenticated);
        // Once signed in, the connect button is dimmed to 0.38 and the menu shows the first
        // checkpoint's all-time board.
        Assert.Equal(0.38f, GPGS_Manager.Instance.GooglePlayConnectButtons[1].alpha);
        Assert.Contains("HighscoreTitle: CgkIcheckpoint1 - all time", Menu);
        Assert.Contains("Popup: Already connected!", Do("tap MenuOnlineConnect"));

        PlayGamesPlatform.AddScore("rival", "Rival", 65430, "CgkIcheckpoint1");
        Start();
        Menu = Do("wait 0.1");
        Assert.True(GPGS_Manager.Instance.IsAuthenticated);
        // The rival's score of 65430 is read as milliseconds: 65.43 s is shown as 00 hours, 01
        // minute, 05 seconds, 43 hundredths. The board fills on the second launch without a tap,
        // because the sign-in was kept.
        Assert.Contains("Rival\nTopTime1: 00:01:05:43", Menu);
    }

    [Fact]
    public void Job13_BillingAnswersUnpaidUntilAPurchaseCompletesAndGrants()
    {
        EnterLevel();
        Assert.Contains("Price: 600000_cash: $4.99", Do("tap ShowWeaponList", "tap ConfirmPurchaseMoney"));
        // Without an approval the purchase stays on Loading and grants nothing. The popup must be
        // closed before the approved retry.
        Assert.Contains("Popup: Loading..\n", Do("tap PurchaseCashPack3", "tap MessagePopupYesButton"));
        Assert.Equal(0, GameManager.Instance.GetRemainingMoney());

        GoogleIAB.ApproveNextPurchase();
        string Shop = Do("tap MessagePopupYesButton", "tap PurchaseCashPack3", "tap MessagePopupYesButton");
        Assert.Contains("Popup: $10,000,000 Cash Purchased!", Shop);
        Assert.Contains("Cash Owned: $10,000,000.00", Shop);
        Assert.True(SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase);
        // A completed purchase is stored globally and turns off the AdMob adverts.
        Assert.False(AdMob_Manager.Instance.EnableAdMob);
    }

    [Fact]
    public void Job14_SavesKeepTheSlotAndItsThumbnailAndRestartFromTheFirstCheckpoint()
    {
        EnterLevel();
        Die();
        Do("wait 9");
        Assert.Contains("Popup: Restart from first checkpoint?", Do("tap RestartLevel"));
        Assert.Contains("Screens: Cutscene", Do("tap MessagePopupYesButton"));

        Start();
        // After the restart, slot 0 is back at 0% with 3 credits, and its saved thumbnail reloads
        // at 300 pixels wide.
        Assert.Contains("FileName: Progress: 0% / 3 Credits", Do("tap MenuStart", "tap ContinueGame"));
        Texture Thumbnail = UnityPlayer.FindAny("GameFile1").transform.Find("Thumbnail").GetComponent<UITexture>().mainTexture;
        Assert.Equal(300, Thumbnail.width);
    }

    [Fact]
    public void Job15_PausesResumesAndLeaves()
    {
        // The back key opens no pause over the talk that holds the level.
        EnterLevel(false);
        float Clock = LevelEventManager.Instance.RemainingLevelTime;
        Assert.StartsWith("Screens: Ingame\nPopup:", Do("back", "wait 1"));
        // The level clock is unchanged after a second of waiting, which shows the open talk holds
        // the level time.
        Assert.Equal(Clock, LevelEventManager.Instance.RemainingLevelTime);
        Do("tap MessagePopupYesButton");
        Assert.Contains("Screens: Options", Do("back"));
        // Back opens the options as a pause with a time scale of 0. Resume sets it back to 1, and
        // a second back closes the pause again.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Screens: Ingame", Do("tap Resume"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("Screens: Ingame", Do("back", "back"));
        Assert.Contains("Screens: Menu", Do("back", "tap QuitToMenu"));
        Assert.False(LevelManager.Instance.IsInLevel);

        Assert.Contains("Screens: Backscreen", Do("back"));
        Assert.Contains("Screens: Menu", Do("tap BackscreenResume"));
        Do("back", "tap BackscreenRate");
        Assert.Contains("https://play.google.com/store/apps/details?id=com.example.shooter", Application.OpenedURLs);
        Do("pause");
        // Pausing writes the purchase inventory file into the save folder. GameRulesTests reads
        // this file as its cached prices for an offline start.
        Assert.True(File.Exists(Path.Combine(DataPath, "IABInventory.xml")));
        Do("tap BackscreenQuit");
        Assert.True(Game.HasQuit);
    }

    [Fact]
    public void Job16_DebugToolsToggleTheListAndLoadingAndSubmitAScore()
    {
        Assert.Contains("TodoList: Unfinished WIP - todo: / - AI firing", Do("tap MessagePopupYesButton", "tap TodoList"));
        Assert.Contains("TodoList: Unfinished WIP - todo: / TAP TO SHOW", Do("tap TodoList"));
        string Loading = Do("tap DebugToggleLoading");
        Assert.Contains("Screens: Menu Loading", Loading);
        Assert.Contains("Hint: Tip: ", Loading);
        // The debug loading screen stops time while it is shown, and toggling it off restores
        // normal speed.
        Assert.Equal(0f, Time.timeScale);
        Assert.StartsWith("Screens: Menu\n", Do("tap DebugToggleLoading"));
        Assert.Equal(1f, Time.timeScale);

        Do("tap MenuOnlineConnect", "tap DebugSubmitRandomScore");
        // The debug score is submitted only after connecting, and with nobody else on the board it
        // ranks first.
        Assert.Equal(1, CheckpointScreenManager.Instance.LastLeaderboardPos);
    }

    [Fact]
    public void Job17_MenuTouchesLeaveBulletHolesAndMoveTheMenu()
    {
        // A menu tap leaves a bullet hole under the tapped button and plays a shot sound. The
        // title and background also move away from their resting values.
        Assert.Contains("MenuOptions [Button]\nBulletHole(Clone) [BulletHole]", Do("tap MessagePopupYesButton", "tap MenuOptions", "tap MenuBack"));
        Assert.True(IsPlaying("USPFire1"));
        GameObject Title = UnityPlayer.FindAny("Title");
        Assert.NotEqual(0f, Title.transform.rotation.x);
        Assert.Equal(1f, Title.GetComponent<UILabel>().alpha);
        Assert.NotEqual(0.8f, UnityPlayer.FindAny("Background").GetComponent<UITexture>().uvRect.x);

        UIPanel Panel = UnityPlayer.FindAny("CreditsPanel").GetComponent<UIPanel>();
        Do("tap MenuOptions", "tap ShowCredits");
        Panel.clipOffset = new Vector2(5f, 3f);
        Do("wait 0.1");
        // The credits panel resets a horizontal scroll back to 0 and keeps the vertical offset, so
        // only y stays at 3.
        Assert.Equal(new Vector2(0f, 3f), Panel.clipOffset);
    }

    [Fact]
    public void Job19_TiltMovesTheCrosshairFromTheCalibratedAngle()
    {
        // Recalibrating with the device at 0,0,-1 makes that reading the neutral angle. Tilting x
        // to 0.2 then moves the crosshair to positive x.
        Do("tilt 0 0 -1", "tap MessagePopupYesButton", "tap MenuOptions", "tap SetControlMethodTilt", "tap RecalibrateTilt", "tap MenuBack");
        EnterLevel();
        Assert.Contains("Crosshair [Crosshair]", Do("wait 8", "tilt 0.2 0 -1", "wait 0.5"));
        Assert.True(ControlManager.Instance.CrosshairPos.x > 0f);
        // Face down past upright, a positive y folds to full tilt up, as a negative one folds to full down.
        Do("tilt 0 0.1 0.3", "wait 1");
        // The folded angle is clamped to the range end, 1.
        Assert.Equal(1f, AccelerometerManager.Instance.RawSmoothedAngle.y);
    }

    [Fact]
    public void Job20_TheTextBoxTakesWhatIsTypedOnTheKeyboard()
    {
        // Typing with no text box focused only returns a message. Once Textbox is tapped, the same
        // command fills it.
        Assert.Equal("No keyboard is open.", Do("type Agent"));
        Assert.Contains("Textbox: Agent 47", Do("tap MessagePopupYesButton", "tap MenuOptions", "tap Textbox", "type Agent 47"));
    }
}
