/*
 * Central singleton for the game's settings, play credits, money and rating prompts. Each settings
 * setter applies its value to the relevant subsystem, writes it into SaveDataManager's settings,
 * saves that section and highlights one button of the matching option pair while dimming the
 * other. Start replays the saved settings through these same setters. Credits refill per save slot
 * on a timer: RewardTimedCredits turns elapsed time into credits up to a cap of three. A OneSignal
 * push is scheduled on quit for when the active slot will be full, and it is cleared on start and
 * on resume. Other helpers convert screen pixels to NGUI root units and drive pausing with a
 * counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OneSignalPush.MiniJSON;
using UnityEngine;
using Object = UnityEngine.Object;

public class GameManager : MonoBehaviour
{
    public enum ControlMethod
    {
        TapScreen = 0,

        ScreenDrag = 1,

        Joystick = 2,

        Buttons = 3,

        Tilt = 4
    }

    public enum QualityModes
    {
        Low = 0,

        Medium = 1,

        High = 2
    }

    /// <summary>
    /// Set by the first Awake to run; later instances leave it unchanged, so every other class
    /// reaches the first GameManager.
    /// </summary>
    public static GameManager Instance;

    public bool UseAimAssist;

    public ControlMethod SelectedControlMethod;

    public string MoreGamesURL;

    public GameObject JoystickControlContainer;

    public GameObject ButtonControlContainer;

    public UIRoot MainUIRoot;

    public int ActiveSaveFile;

    public Texture2D WhiteSquare;

    public Texture2D PlaceholderSaveThumbnail;

    public UISprite LowQualityButton;

    public UISprite MediumQualityButton;

    public UISprite HighQualityButton;

    public UISprite TapScreenButton;

    public UISprite DragScreenButton;

    public UISprite OnScreenJoystickButton;

    public UISprite OnScreenButtonsButton;

    public UISprite DeviceTiltingButton;

    public UISprite EnableRechargeNotificationsButton;

    public UISprite DisableRechargeNotificationsButton;

    public UISprite EnableOtherNotificationsButton;

    public UISprite DisableOtherNotificationsButton;

    public UISprite EnableNotificationVibrationButton;

    public UISprite DisableNotificationVibrationButton;

    public UISprite EnableNotificationSoundButton;

    public UISprite DisableNotificationSoundButton;

    public UISprite MusicEnabledButton;

    public UISprite MusicDisabledButton;

    public UISprite SFXEnabledButton;

    public UISprite SFXDisabledButton;

    public DisplayTotalCredits TotalCreditsDisplay;

    public GameObject MoreCashOverlay;

    public GameObject IngameFireButton;

    public List<IABPriceHandler> PriceHandlers = new List<IABPriceHandler>();

    /// <summary>
    /// Seconds needed to earn one credit. RewardTimedCredits uses it to hand out credits and
    /// ScheduleOneSignalCreditsReadyNotification uses it to time the push, so changing it affects
    /// both.
    /// </summary>
    public int SecondsPerCreditReward = 300;

    /// <summary>
    /// Guard against re-entry. GetRemainingCredits with its default argument calls
    /// RewardTimedCredits, so without this flag a nested call could award credits twice.
    /// </summary>
    private bool IsTimedCreditsProcessing;

    /// <summary>
    /// Set only by the success callback of PostNotification and cleared by
    /// CancelOneSignalCreditReadyNotification, so at most one push is outstanding.
    /// </summary>
    private bool IsOneSignalNotificationScheduled;

    public UISprite HigherAimingOffButton;

    public UISprite HigherAimingOnButton;

    /// <summary>
    /// Count of outstanding pause requests. Time only runs again when every pause has been matched
    /// by an unpause.
    /// </summary>
    private int TotalPauseStack;

    /// <summary>
    /// Unix epoch in UTC, assigned in Awake. Credit timestamps are stored as seconds since this
    /// point, so anything that reads them needs Awake to have run first.
    /// </summary>
    public DateTime EpochStart { get; private set; }

    public bool UseHigherCrosshair { get; set; }

    public string OneSignalUserID { get; set; }

    public string OneSignalPushToken { get; set; }

    public bool IsWaitingOnButton { get; set; }

    public bool IsInNewGameMode { get; set; }

    public string LastClickedCreditsURL { get; set; }

    void Awake()
    {
        // Keeps the existing Instance if one is already set, so the first GameManager stays the
        // singleton.
        Instance = Instance == null ? this : Instance;
        EpochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming during play.
        Screen.sleepTimeout = -1;
    }

    // Opens the last saved credits URL
    public void OpenLastCreditsURL()
    {
        if (LastClickedCreditsURL != string.Empty)
        {
            GoogleAnalytics.Instance.LogEvent("Copyright Credits", "Opened url after selecting yes", string.Empty, 0);
            Application.OpenURL(LastClickedCreditsURL);
        }
    }

    // Show rating screen
    public void DisplayRateStage1()
    {
        // The ask is recorded and saved before the popup opens, so it counts as asked even if the
        // player closes the game without answering.
        SaveDataManager.Instance.GlobalData.HasAskedRate = true;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_GlobalData);

        // Answering "Love it!" leads to DisplayRateStage2; "Hate it.." leads to
        // DislikeGameRateEnd.
        MessagePopupManager.Instance.ShowMessage(
            "Hold on!",
            "Hi there I'm the creator of this game and want your feedback! How's your experience with the game so far?",
            DisplayRateStage2,
            DislikeGameRateEnd,
            "Love it!",
            "Hate it..");

        GoogleAnalytics.Instance.LogEvent("Review Ask", "Ask Enjoying", string.Empty, 0);
    }

    public void DisplayRateStage2()
    {
        // "Yes" opens the store through AskRateOpenRateURL; "No thanks" goes to NoThanksRate,
        // which flags a later ask.
        MessagePopupManager.Instance.ShowMessage(
            "Leave a review?",
            "I'm glad you're enjoying it, I put a lot of effort into it! Would you like to leave us a review on the Google Play store? (It helps our game a lot)",
            AskRateOpenRateURL,
            NoThanksRate,
            "Visit Google Play to leave a Review",
            "No thanks");

        GoogleAnalytics.Instance.LogEvent("Review Ask", "Enjoying Game + Ask Rate", string.Empty, 0);
    }

    public void DislikeGameRateEnd()
    {
        MessagePopupManager.Instance.ShowMessage(
            "Aww ;_;",
            "Sorry you're not having fun.. Let us know any changes you would like to see by pressing the 'Give Feedback' button from the options menu to send me a message directly!",
            null,
            "Close");

        GoogleAnalytics.Instance.LogEvent("Review Ask", "Not Enjoying Game", string.Empty, 0);
    }

    public void NoThanksRate()
    {
        SaveDataManager.Instance.GlobalData.WillAskRateAtFinish = true;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_GlobalData);

        GoogleAnalytics.Instance.LogEvent("Review Ask", "Selected No to Ask Rate", string.Empty, 0);
    }

    void OnApplicationPause(bool IsPaused)
    {
        // On resume any pending credits push is cleared, because the player is back in the game;
        // the push is only scheduled again on quit.
        if (!IsPaused)
        {
            CancelOneSignalCreditReadyNotification();
        }
    }

    void OnApplicationQuit()
    {
        ScheduleOneSignalCreditsReadyNotification();
    }

    public void SaveSlotThumbnail(int SlotId)
    {
        StartCoroutine(CreateThumbnail(SlotId));
    }

    /// <summary>
    /// The screenshot can only be read after WaitForEndOfFrame, once the frame has finished
    /// rendering. The capture is a centred region of at most 800x600. On a 1920x1080 screen that
    /// gives PosX 560 and PosY 240. The image is then scaled to 300 pixels wide with the aspect
    /// ratio kept, so 800x600 becomes 300x225.
    /// </summary>
    public IEnumerator CreateThumbnail(int SlotId)
    {
        /// Create a thumbnail screenshot
        // Calculate sizes and locations for screenshot region
        int OrigWidth = (Screen.width >= 800) ? 800 : Screen.width;
        int OrigHeight = (Screen.height >= 600) ? 600 : Screen.height;
        int PosX = Mathf.RoundToInt((Screen.width - OrigWidth) / 2.0f);
        int PosY = Mathf.RoundToInt((Screen.height - OrigHeight) / 2.0f);

        // Create new texture 
        Texture2D NewThumbnail = new Texture2D(OrigWidth, OrigHeight, TextureFormat.RGB24, false);

        // Wait for frame to end
        yield return new WaitForEndOfFrame();

        // Read our picture data
        NewThumbnail.ReadPixels(new Rect(PosX, PosY, OrigWidth, OrigHeight), 0, 0);
        NewThumbnail.Apply();

        // Wait for frame to end or lag may occur
        yield return new WaitForEndOfFrame();
        //// resize screenshot 
        int ScaledWidth = 300;
        int ScaledHeight = Mathf.RoundToInt(OrigHeight * (ScaledWidth / (float)OrigWidth));

        TextureScale.Bilinear(NewThumbnail, ScaledWidth, ScaledHeight);

        yield return new WaitForEndOfFrame();

        // Create the png data for the screenshot and save it
        SaveDataManager.Instance.SlotThumbnailData[SlotId].SaveFileScreenshot = NewThumbnail.EncodeToPNG();
        Destroy(NewThumbnail);
        SaveDataManager.Instance.SlotThumbnailData[SlotId].IsPendingSave = true;
    }

    /// <summary>
    /// Runs over all six save slots. For each slot, every full SecondsPerCreditReward that has
    /// passed since the slot's timestamp becomes one credit, stopping once the slot would hold
    /// three. Example with 300 seconds per credit, 700 seconds elapsed and 1 credit: the loop adds
    /// 2 (700 to 400 to 100), the total reaches 3, and the timestamp becomes now minus 100. A slot
    /// already at 3 earns nothing and keeps its old timestamp.
    /// </summary>
    public void RewardTimedCredits()
    {
        if (IsTimedCreditsProcessing)
        {
            return;
        }

        IsTimedCreditsProcessing = true;

        double NowTimestamp = (DateTime.UtcNow - EpochStart).TotalSeconds;
        for (int Index = 0; Index < 6; Index++)
        {
            // A slot with no timestamp yet starts its timer now and earns nothing on this pass.
            if (SaveDataManager.Instance.SlotData[Index].LastCreditRewardTimestamp <= 0)
            {
                SaveDataManager.Instance.SlotData[Index].LastCreditRewardTimestamp = NowTimestamp;
                continue;
            }

            // A timestamp in the future, for example after the device clock moved backwards, is
            // clamped to now, so elapsed time is never negative.
            if (SaveDataManager.Instance.SlotData[Index].LastCreditRewardTimestamp > NowTimestamp)
            {
                SaveDataManager.Instance.SlotData[Index].LastCreditRewardTimestamp = NowTimestamp;
            }

            double ElapsedSeconds = NowTimestamp - SaveDataManager.Instance.SlotData[Index].LastCreditRewardTimestamp;

            int NewCredits = 0;
            // Passing false reads the stored count without calling back into this method.
            int WorkingRemainingCredits = GetRemainingCredits(Index, false);
            while (ElapsedSeconds >= SecondsPerCreditReward && ((WorkingRemainingCredits + NewCredits) < 3))
            {
                NewCredits++;
                ElapsedSeconds -= SecondsPerCreditReward;
            }

            if (NewCredits > 0)
            {
                // The timestamp moves back by the leftover part of a cycle, so it counts toward the
                // next credit.
                SaveDataManager.Instance.SlotData[Index].LastCreditRewardTimestamp = NowTimestamp - ElapsedSeconds % SecondsPerCreditReward;
                Instance.AddCredits(NewCredits, Index);
            }
        }

        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotData);

        IsTimedCreditsProcessing = false;
    }

    public void CancelOneSignalCreditReadyNotification()
    {
        OneSignal.ClearOneSignalNotifications();

        IsOneSignalNotificationScheduled = false;
    }

    /// <summary>
    /// The push is timed for when the active slot reaches three credits. Example: 1 credit held and
    /// 120 seconds into the current cycle gives CreditsToReceive 2 and RemainingSecondsInCycle 180,
    /// so the push is set for 180 + 300 = 480 seconds from now.
    /// </summary>
    public void ScheduleOneSignalCreditsReadyNotification()
    {
        // Only one reminder is scheduled at a time, until CancelOneSignalCreditReadyNotification
        // resets the flag, and none while recharge notifications are off.
        if (IsOneSignalNotificationScheduled || !SaveDataManager.Instance.SettingsData.SendRechargeNotifications)
        {
            return;
        }

        // This call uses the default argument, so pending timed credits are awarded before the
        // shortfall is measured.
        int CreditsToReceive = 3 - GetRemainingCredits(Instance.ActiveSaveFile);
        if (CreditsToReceive <= 0)
        {
            return;
        }

        double NowTimestamp = (DateTime.UtcNow - EpochStart).TotalSeconds;
        double ElapsedSeconds = NowTimestamp - SaveDataManager.Instance.SlotData[Instance.ActiveSaveFile].LastCreditRewardTimestamp;
        int RemainingSecondsInCycle = Mathf.RoundToInt(Instance.SecondsPerCreditReward - (float)ElapsedSeconds);

        int NotificationScheduleTime = RemainingSecondsInCycle + (SecondsPerCreditReward * (CreditsToReceive - 1));

        // The push targets this device's OneSignal user ID, which arrives asynchronously through
        // OnOneSignalIDsAvailable; without it nothing is sent.
        if (string.IsNullOrEmpty(OneSignalUserID))
        {
            Debug.LogWarning("OneSignal did not finish initializing before credits notification was scheduled!");
            return;
        }

        Dictionary<string, object> OneSignalNotificationData = new Dictionary<string, object>
        {
            {
                "contents", new Dictionary<string, string>
                {
                    { "en", "Your credits have finished recharging back to maximum! You now have 3 credits to complete your mission!" }
                }
            }
        };
        OneSignalNotificationData["include_player_ids"] = new List<string> { OneSignalUserID };
        // "U" is .NET's universal full date/time format; send_after is the time OneSignal waits
        // for before delivering.
        OneSignalNotificationData["send_after"] = DateTime.Now.ToUniversalTime().AddSeconds(NotificationScheduleTime).ToString("U");

        OneSignal.PostNotification(
            OneSignalNotificationData,
            delegate { IsOneSignalNotificationScheduled = true; },
            delegate(Dictionary<string, object> responseFailure)
            {
                Debug.LogError("OneSignal Failed to setup credits notification! " + Json.Serialize(responseFailure));
            });
    }

    /// <summary>
    /// Callback registered in Start through OneSignal.IdsAvailable; it supplies the ID needed for
    /// scheduling.
    /// </summary>
    void OnOneSignalIDsAvailable(string UserID, string PushToken)
    {
        OneSignalUserID = UserID;
        OneSignalPushToken = PushToken;
    }

    public void OpenRateURL()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
    }

    public void MoreWeaponsOpenRate()
    {
        GoogleAnalytics.Instance.LogEvent("More Weapons", "Selected Yes to Rating", string.Empty, 0);
        OpenRateURL();
    }

    public void MoreWeaponsNoThanks()
    {
        GoogleAnalytics.Instance.LogEvent("More Weapons", "Selected No to Rating", string.Empty, 0);
    }

    public void AskRateOpenRateURL()
    {
        GoogleAnalytics.Instance.LogEvent("Review Ask", "Selected Yes to Ask Rate", string.Empty, 0);
        OpenRateURL();
    }
    
    // Use this for initialization
    void Start()
    {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER").HandleNotificationOpened(OnNotificationOpened).EndInit();
        OneSignal.IdsAvailable(OnOneSignalIDsAvailable);
        
        OneSignal.SendTag("App Version", GoogleAnalytics.Instance.AppVersion);

        // Clears any push left from a previous quit, since the player is now in the game.
        CancelOneSignalCreditReadyNotification();

        CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Menu, true);

        if (SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase)
        {
            AdMob_Manager.Instance.EnableAdMob = false;
            AdMob_Manager.Instance.HideBanner(false);
            AdMob_Manager.Instance.CancelInterstitial();
        }

        // Reward credits
        RewardTimedCredits();

        SetQualityMode(SaveDataManager.Instance.SettingsData.QualityLevel);
        SetControlMethod(SaveDataManager.Instance.SettingsData.ControlMode);
        SetHigherAimMode(SaveDataManager.Instance.SettingsData.AimAboveFinger);
        // Other notifications are applied before the recharge, sound and vibration settings
        // because those three setters return early while it is off, leaving its dimmed buttons in
        // place.
        SetOtherNotifications(SaveDataManager.Instance.SettingsData.SendOtherNotifications);
        SetRechargeNotification(SaveDataManager.Instance.SettingsData.SendRechargeNotifications);
        SetNotificationSound(SaveDataManager.Instance.SettingsData.NotificationSoundEnabled);
        SetNotificationVibration(SaveDataManager.Instance.SettingsData.NotificationVibrationEnabled);

        // Set up sound manager
        SetMusicVolume(SaveDataManager.Instance.SettingsData.SoundMusicVolume);
        SetSFXVolume(SaveDataManager.Instance.SettingsData.SoundEffectsVolume);

        if (!SaveDataManager.Instance.GlobalData.HasPlayedBefore)
        {
            MessagePopupManager.Instance.ShowMessage("Welcome to Gun Assassin 3D!", "If the game runs slow on your phone/tablet try switching to  [c][FF0000]low quality mode[-][/c] from the [c][FF0000]options menu[-][/c]!");
        }
    }

    public void SetMusicVolume(float Volume)
    {
        SoundManager.Instance.SetMusicVolume(Volume);

        SaveDataManager.Instance.SettingsData.SoundMusicVolume = Volume;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);

        // The active button of each pair is drawn fully opaque and the other at the reduced alpha;
        // a volume of zero counts as disabled.
        MusicEnabledButton.alpha = (Volume > 0.0f) ? 1.0f : 0.3921f;
        MusicDisabledButton.alpha = (Volume <= 0.0f) ? 1.0f : 0.3921f;
    }

    public void SetSFXVolume(float Volume)
    {
        SoundManager.Instance.SetSoundEffectsVolume(Volume);
        SoundManager.Instance.SetGameSoundsVolume(Volume);

        SaveDataManager.Instance.SettingsData.SoundEffectsVolume = Volume;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);

        SFXEnabledButton.alpha = (Volume > 0.0f) ? 1.0f : 0.3921f;
        SFXDisabledButton.alpha = (Volume <= 0.0f) ? 1.0f : 0.3921f;
    }

    public void SetRechargeNotification(bool IsEnabled)
    {
        // Recharge, vibration and sound are sub-options of the notifications master switch. While
        // that switch is off, calls are ignored and the stored value is left unchanged.
        if (!SaveDataManager.Instance.SettingsData.SendOtherNotifications)
        {
            return;
        }

        SaveDataManager.Instance.SettingsData.SendRechargeNotifications = IsEnabled;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);

        EnableRechargeNotificationsButton.alpha = IsEnabled ? 1.0f : 0.3921f;
        DisableRechargeNotificationsButton.alpha = !IsEnabled ? 1.0f : 0.3921f;
    }

    /// <summary>
    /// Master switch for notifications. It updates the OneSignal subscription and tag, then either
    /// restores the sub-option buttons from their saved values or dims both buttons of every pair
    /// to show they are inactive.
    /// </summary>
    public void SetOtherNotifications(bool IsEnabled)
    {
        SaveDataManager.Instance.SettingsData.SendOtherNotifications = IsEnabled;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);

        GoogleAnalytics.Instance.LogEvent("Notifications", IsEnabled ? "Subscribed" : "Unsubscribed", string.Empty, 0);
        OneSignal.SendTag("Notification Subscribed", IsEnabled ? "Yes" : "No");
        OneSignal.SetSubscription(IsEnabled);

        EnableOtherNotificationsButton.alpha = IsEnabled ? 1.0f : 0.3921f;
        DisableOtherNotificationsButton.alpha = !IsEnabled ? 1.0f : 0.3921f;

        if (IsEnabled)
        {
            EnableRechargeNotificationsButton.alpha = SaveDataManager.Instance.SettingsData.SendRechargeNotifications ? 1.0f : 0.3921f;
            DisableRechargeNotificationsButton.alpha = !SaveDataManager.Instance.SettingsData.SendRechargeNotifications ? 1.0f : 0.3921f;

            EnableNotificationSoundButton.alpha = SaveDataManager.Instance.SettingsData.NotificationSoundEnabled ? 1.0f : 0.3921f;
            DisableNotificationSoundButton.alpha = !SaveDataManager.Instance.SettingsData.NotificationSoundEnabled ? 1.0f : 0.3921f;

            EnableNotificationVibrationButton.alpha = SaveDataManager.Instance.SettingsData.NotificationVibrationEnabled ? 1.0f : 0.3921f;
            DisableNotificationVibrationButton.alpha = !SaveDataManager.Instance.SettingsData.NotificationVibrationEnabled ? 1.0f : 0.3921f;
        }
        else
        {
            EnableRechargeNotificationsButton.alpha = 0.3921f;
            DisableRechargeNotificationsButton.alpha = 0.3921f;

            EnableNotificationSoundButton.alpha = 0.3921f;
            DisableNotificationSoundButton.alpha = 0.3921f;

            EnableNotificationVibrationButton.alpha = 0.3921f;
            DisableNotificationVibrationButton.alpha = 0.3921f;
        }
    }

    public void SetNotificationVibration(bool IsEnabled)
    {
        if (!SaveDataManager.Instance.SettingsData.SendOtherNotifications)
        {
            return;
        }

        GoogleAnalytics.Instance.LogEvent("Notifications", IsEnabled ? "Enabled Vibration" : "Disabled Vibration", string.Empty, 0);

        SaveDataManager.Instance.SettingsData.NotificationVibrationEnabled = IsEnabled;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);

        OneSignal.EnableVibrate(IsEnabled);

        EnableNotificationVibrationButton.alpha = IsEnabled ? 1.0f : 0.3921f;
        DisableNotificationVibrationButton.alpha = !IsEnabled ? 1.0f : 0.3921f;
    }

    public void SetNotificationSound(bool IsEnabled)
    {
        if (!SaveDataManager.Instance.SettingsData.SendOtherNotifications)
        {
            return;
        }

        GoogleAnalytics.Instance.LogEvent("Notifications", IsEnabled ? "Enabled Sound" : "Disabled Sound", string.Empty, 0);

        SaveDataManager.Instance.SettingsData.NotificationSoundEnabled = IsEnabled;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);

        OneSignal.EnableSound(IsEnabled);

        EnableNotificationSoundButton.alpha = IsEnabled ? 1.0f : 0.3921f;
        DisableNotificationSoundButton.alpha = !IsEnabled ? 1.0f : 0.3921f;
    }

    public void SetHigherAimMode(bool HighAimMode)
    {
        UseHigherCrosshair = HighAimMode;

        SaveDataManager.Instance.SettingsData.AimAboveFinger = HighAimMode;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);

        HigherAimingOffButton.alpha = HighAimMode ? 0.3921f : 1.0f;
        HigherAimingOnButton.alpha = HighAimMode ? 1.0f : 0.3921f;
    }

    /// <summary>
    /// All five control buttons are dimmed first and only the chosen one is raised to full alpha.
    /// Tap-screen is the only mode that hides the crosshair and the fire button. Tilt is the only
    /// mode with aim assist. Joystick is the only mode that shows the joystick container.
    /// </summary>
    public void SetControlMethod(ControlMethod SelectedMethod)
    {
        ControlManager.Instance.ResetCrosshair();

        SelectedControlMethod = SelectedMethod;

        SaveDataManager.Instance.SettingsData.ControlMode = SelectedMethod;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);

        TapScreenButton.alpha = 0.3921f;
        DragScreenButton.alpha = 0.3921f;
        OnScreenJoystickButton.alpha = 0.3921f;
        OnScreenButtonsButton.alpha = 0.3921f;
        DeviceTiltingButton.alpha = 0.3921f;

        switch (SelectedMethod)
        {
            case ControlMethod.Buttons:
                JoystickControlContainer.SetActive(false);

                ControlManager.Instance.HideCrosshairAfterTime = false;
                ControlManager.Instance.Crosshair.cachedGameObject.SetActive(true);
                UseAimAssist = false;
                IngameFireButton.SetActive(true);

                OnScreenButtonsButton.alpha = 1.0f;
                break;
            case ControlMethod.Joystick:
                JoystickControlContainer.SetActive(true);

                ControlManager.Instance.HideCrosshairAfterTime = false;
                ControlManager.Instance.Crosshair.cachedGameObject.SetActive(true);
                UseAimAssist = false;
                IngameFireButton.SetActive(true);

                OnScreenJoystickButton.alpha = 1.0f;
                break;
            case ControlMethod.ScreenDrag:
                JoystickControlContainer.SetActive(false);

                ControlManager.Instance.HideCrosshairAfterTime = false;
                ControlManager.Instance.Crosshair.cachedGameObject.SetActive(true);
                UseAimAssist = false;
                IngameFireButton.SetActive(true);

                DragScreenButton.alpha = 1.0f;
                break;
            case ControlMethod.TapScreen:
                JoystickControlContainer.SetActive(false);

                ControlManager.Instance.HideCrosshairAfterTime = true;
                ControlManager.Instance.Crosshair.cachedGameObject.SetActive(false);
                UseAimAssist = false;
                IngameFireButton.SetActive(false);

                TapScreenButton.alpha = 1.0f;
                break;
            case ControlMethod.Tilt:
                JoystickControlContainer.SetActive(false);

                ControlManager.Instance.HideCrosshairAfterTime = false;
                ControlManager.Instance.Crosshair.cachedGameObject.SetActive(true);
                UseAimAssist = true;
                IngameFireButton.SetActive(true);

                DeviceTiltingButton.alpha = 1.0f;
                break;
        }
    }

    public float GetUIRootHeight()
    {
        return MainUIRoot.activeHeight;
    }

    /// <summary>
    /// The width follows from the root's fixed active height times the screen aspect ratio. For
    /// example, height 720 on a 1920x1080 screen gives 1280.
    /// </summary>
    public float GetUIRootWidth()
    {
        float Ratio = NGUITools.screenSize.x / NGUITools.screenSize.y;
        return GetUIRootHeight() * Ratio;
    }

    /// <summary>
    /// Moves the origin to the screen centre and scales pixels into root units. With a 1920x1080
    /// screen and a 1280x720 root, the pixel (1920, 1080) maps to (960/1.5, 540/1.5), which is
    /// (640, 360).
    /// </summary>
    public Vector2 ScreenToNGUIPosition(Vector2 ScreenPos)
    {
        Vector2 NGUIPosition = Vector2.zero;
        NGUIPosition.x = (ScreenPos.x - (NGUITools.screenSize.x / 2.0f)) /
                         (NGUITools.screenSize.x / GetUIRootWidth());
        NGUIPosition.y = (ScreenPos.y - (NGUITools.screenSize.y / 2.0f)) /
                         (NGUITools.screenSize.y / GetUIRootHeight());

        return NGUIPosition;
    }

    /// <summary>
    /// The bottom-left screen corner in NGUI units, for example (-640, -360) in the 1920x1080 /
    /// 1280x720 case.
    /// </summary>
    public Vector2 NGUIMinScreenBounds()
    {
        Vector2 NGUIValues = Vector2.zero;
        NGUIValues.x = ((0 - (NGUITools.screenSize.x / 2.0f)) / (NGUITools.screenSize.x / GetUIRootWidth()));
        NGUIValues.y = ((0 - (NGUITools.screenSize.y / 2.0f)) / (NGUITools.screenSize.y / GetUIRootHeight()));

        return NGUIValues;
    }

    /// <summary>
    /// The top-right screen corner in NGUI units, for example (640, 360) in the same case.
    /// </summary>
    public Vector2 NGUIMaxScreenBounds()
    {
        Vector2 NGUIValues = Vector2.zero;
        NGUIValues.x = ((NGUITools.screenSize.x - (NGUITools.screenSize.x / 2.0f)) /
                        (NGUITools.screenSize.x / GetUIRootWidth()));
        NGUIValues.y = ((NGUITools.screenSize.y - (NGUITools.screenSize.y / 2.0f)) /
                        (NGUITools.screenSize.y / GetUIRootHeight()));

        return NGUIValues;
    }

    /// <summary>
    /// Root units per screen pixel on each axis, for example about 0.667 on both axes for 1920x1080
    /// pixels against a 1280x720 root.
    /// </summary>
    public Vector2 NGUIScreenSizeFactor()
    {
        Vector2 NGUIValues = Vector2.zero;
        NGUIValues.x = GetUIRootWidth() / NGUITools.screenSize.x;
        NGUIValues.y = GetUIRootHeight() / NGUITools.screenSize.y;

        return NGUIValues;
    }

    public static void OnNotificationOpened(OSNotificationOpenedResult NotificationResult)
    {
        GoogleAnalytics.Instance.LogEvent("Notifications", "Clicked", NotificationResult.notification.payload.title, 0);
    }

    /// <summary>
    /// The quality index 0, 1 or 2 is passed to QualitySettings, with the second argument applying
    /// expensive changes as well. Low raises fixedDeltaTime to 0.04, which is 25 physics steps a
    /// second instead of about 33, and lowers the frame-time caps. The setting is saved before
    /// LevelManager refreshes its low-quality objects.
    /// </summary>
    public void SetQualityMode(QualityModes Mode)
    {
        LowQualityButton.alpha = 0.3921f;
        MediumQualityButton.alpha = 0.3921f;
        HighQualityButton.alpha = 0.3921f;
        switch (Mode)
        {
            case QualityModes.Low:
                SaveDataManager.Instance.SettingsData.QualityLevel = QualityModes.Low;
                LowQualityButton.alpha = 1.0f;
                QualitySettings.SetQualityLevel(0, true);
                Time.fixedDeltaTime = 0.04f;
                Time.maximumDeltaTime = 0.3f;
                Time.maximumParticleDeltaTime = 0.3f;
                break;
            case QualityModes.Medium:
                SaveDataManager.Instance.SettingsData.QualityLevel = QualityModes.Medium;
                MediumQualityButton.alpha = 1.0f;
                QualitySettings.SetQualityLevel(1, true);
                Time.fixedDeltaTime = 0.03f;
                Time.maximumDeltaTime = 0.333f;
                Time.maximumParticleDeltaTime = 0.333f;
                break;
            case QualityModes.High:
                SaveDataManager.Instance.SettingsData.QualityLevel = QualityModes.High;
                HighQualityButton.alpha = 1.0f;
                QualitySettings.SetQualityLevel(2, true);
                Time.fixedDeltaTime = 0.03f;
                Time.maximumDeltaTime = 0.4f;
                Time.maximumParticleDeltaTime = 0.4f;
                break;
        }
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);

        LevelManager.Instance.UpdateAlwaysHiddenLowQualityObjects();
    }

    /// <summary>
    /// Pause requests nest. Two pauses followed by one unpause leave the count at 1, so the game
    /// stays paused. ForceResetStack zeroes the count before the change, so SetPauseState(false,
    /// true) always resumes, because the count drops to -1 and is clamped to 0.
    /// </summary>
    public void SetPauseState(bool IsPaused, bool ForceResetStack = false)
    {
        if (ForceResetStack) { TotalPauseStack = 0; }

        TotalPauseStack += IsPaused ? 1 : -1;
        if (TotalPauseStack < 0)
        {
            TotalPauseStack = 0;
        }

        Time.timeScale = TotalPauseStack >= 1 ? 0.0f : 1.0f;
        // While paused, music is muted. When resumed, it goes back to the saved music volume.
        SoundManager.Instance.SetMusicVolume(TotalPauseStack >= 1 ? 0.0f : SaveDataManager.Instance.SettingsData.SoundMusicVolume);
    }

    /// <summary>
    /// By default this first awards any timed credits for all slots, so the returned count is up to
    /// date.
    /// </summary>
    public int GetRemainingCredits(int SlotID, bool GetTimedCredits = true)
    {
        if (GetTimedCredits)
        {
            RewardTimedCredits();
        }
        return SaveDataManager.Instance.SlotData[SlotID].RemainingCredits;
    }

    /// <summary>
    /// A negative SaveFile, the default, means the active slot. The credit display is refreshed
    /// after saving.
    /// </summary>
    public void AddCredits(int Amount, int SaveFile = -1)
    {
        SaveFile = SaveFile < 0 ? ActiveSaveFile : SaveFile;
        SaveDataManager.Instance.SlotData[SaveFile].RemainingCredits += Amount;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotData);

        TotalCreditsDisplay.UpdateCredits();
    }

    public int GetRemainingMoney()
    {
        return SaveDataManager.Instance.GlobalData.TotalMoney;
    }

    /// <summary>
    /// A negative Amount spends money. Purchased money is also added to a separate total, and only
    /// positive amounts that were not purchased count toward the current level's earnings.
    /// </summary>
    public void AddMoney(int Amount, bool IsInAppPurchase = false)
    {
        SaveDataManager.Instance.GlobalData.TotalMoney += Amount;

        if (IsInAppPurchase)
        {
            SaveDataManager.Instance.GlobalData.TotalMoneyPurchased += Amount;
        }

        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_GlobalData);

        WeaponManager.Instance.UpdateValues();

        if (Amount > 0 && !IsInAppPurchase)
        {
            LevelEventManager.Instance.TotalLevelEarnings += Amount;
        }
    }

    public void StartPurchaseMoney1()
    {
        IAB_Manager.Instance.PurchaseItem("100000_cash");
    }

    public void StartPurchaseMoney2()
    {
        IAB_Manager.Instance.PurchaseItem("250000_cash");
    }

    public void StartPurchaseMoney3()
    {
        IAB_Manager.Instance.PurchaseItem("600000_cash");
    }

    public void OpenArmory()
    {
        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Armory);
    }

    public void AskOpenArmoryYes()
    {
        GoogleAnalytics.Instance.LogEvent("View Armory Popup", "Selected Yes", string.Empty, 0);
        OpenArmory();
    }

    public void AskOpenArmoryNo()
    {
        GoogleAnalytics.Instance.LogEvent("View Armory Popup", "Selected No", string.Empty, 0);
    }

    public void OpenMoreCashOverlay()
    {
        MoreCashOverlay.SetActive(true);

        GoogleAnalytics.Instance.LogScreen("Armory More Cash");
    }

    public void HideMoreCashOverlay()
    {
        GoogleAnalytics.Instance.LogScreen("Armory");

        MoreCashOverlay.SetActive(false);
    }
}
