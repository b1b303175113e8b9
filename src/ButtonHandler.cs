/*
 * Routes UI input on one button to one game action chosen from a large enumeration. The input
 * handlers and Update all feed a single gate, ScheduleEventCall. That gate either runs CallEvent
 * at once, or marks the event pending and blinks the button's sprite for about a third of a second
 * before running it. Pending state is shared across all handlers through
 * GameManager.Instance.IsWaitingOnButton, so while one button counts down, presses on any other
 * handler are dropped. CallEvent clears that shared flag before switching on ButtonActionType and
 * calling the matching manager singleton, and OnDisable clears it too so a hidden button cannot
 * leave the gate shut.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour
{
    /// <summary>
    /// Chooses which input leads to ScheduleEventCall; only the handler matching this value reacts,
    /// and the others return without effect. OnUpdateWhilePressed polls from Update instead of
    /// reacting to a single message.
    /// </summary>
    public enum EventType
    {
        OnClick,
        OnPress,
        OnRelease,
        OnDoubleClick,
        OnUpdateWhilePressed
    }

    /// <summary>
    /// Each member is handled by exactly one case in CallEvent. Unity stores an enum field in a
    /// scene or prefab as its underlying integer, so inserting or reordering members would change
    /// the action of buttons already placed. New members belong at the end of the list, and each
    /// needs a matching case or it falls to the default log.
    /// </summary>
    public enum ButtonType
    {
        ToggleCover,
        RestartLevel,
        TakeDamage,
        MenuBack,
        SetLowQualityMode,
        SetMediumQualityMode,
        SetHighQualityMode,
        SetHoldCoverMode,
        SetToggleCoverMode,
        SetEnabledDebugMode,
        SetDisabledDebugMode,
        ShowGiveFeedback,
        RestorePurchases,
        ConnectGoogleAccount,
        DisconnectGoogleAccount,
        DebugToggleLoading,
        DebugSubmitRandomScore,
        ShowLeaderboardUI,
        MenuStart,
        MenuOptions,
        MenuOnlineConnect,
        MenuMoreGames,
        NewGame,
        ContinueGame,
        GameFile1,
        GameFile2,
        GameFile3,
        GameFile4,
        GameFile5,
        GameFile6,
        PlaySelectedGameFile,
        DeleteSelectedGameFile,
        MessagePopupYesButton,
        MessagePopupNoButton,
        QuitToMenu,
        SetControlMethodTapScreen,
        SetControlMethodScreenDrag,
        SetControlMethodJoystick,
        SetControlMethodButtons,
        SetControlMethodTilt,
        EnableAutoLockMode,
        DisableAutoLockMode,
        RecalibrateTilt,
        EnableHighTarget,
        DisableHighTarget,
        SelectPathA,
        SelectPathB,
        SelectPathC,
        ShowUnityAdsAdvert,
        Buy3Credits,
        Buy15Credits,
        ContinueCheckpoint,
        ShowWeaponList,
        HideWeaponList,
        PurchaseWeapon0,
        PurchaseWeapon1,
        PurchaseWeapon2,
        PurchaseWeapon3,
        Resume,
        DoTacticalRoll,
        CheckpointContinue,
        CheckpointMenu,
        BackscreenQuit,
        BackscreenResume,
        BackscreenRate,
        NewWeaponsSoon,
        PlayWithControllerInfo,
        ConfirmPurchaseMoney,
        CutsceneSkip,
        ShowCredits,

        EnableMusic,
        DisableMusic,

        EnableSFX,
        DisableSFX,

        EnableRechargeNotifications,
        DisableRechargeNotifications,

        EnableOtherNotifications,
        DisableOtherNotifications,

        EnableNotificationVibration,
        DisableNotificationVibration,

        EnableNotificationSound,
        DisableNotificationSound,
        GameCompleteMenu,
        GameCompleteViewWeapons,
        PurchaseCashPack1,
        PurchaseCashPack2,
        PurchaseCashPack3,
        Chapter1,
        Chapter2,
        Chapter3,
        TargetPractice,
        ModeSelection,
        PurchaseWeapon4,
        PurchaseWeapon5,
        PurchaseWeapon6,
        PurchaseWeapon7,
        PurchaseWeapon8,
    }

    //Public variables
    public EventType ButtonEventType;
    /// <summary>
    /// Set per button in the Inspector alongside ButtonEventType. CallEvent reads it only at the
    /// moment the event fires, so changing it while an event is pending changes which action runs.
    /// </summary>
    public ButtonType ButtonActionType;

    /// <summary>
    /// When true, the haptic call runs each time ScheduleEventCall gets past the shared gate,
    /// before the action is run or scheduled. With OnUpdateWhilePressed and DelayedAction off, that
    /// is once per frame while the button is held.
    /// </summary>
    public bool DoHapticFeedback = true;
    /// <summary>
    /// Chooses between running the action on the same frame as the input (false) and running it
    /// after the 0.33 second blink in Update (true). Only the delayed path sets the shared waiting
    /// flag, so immediate buttons never block others.
    /// </summary>
    public bool DelayedAction = true;

    //Private variables
    private UISprite SelfSprite;
    /// <summary>
    /// Alpha of the sprite as it was at Awake, written back after the blink so the button returns
    /// to its designed look rather than to whatever value the blink last produced.
    /// </summary>
    private float OrigAlpha;

    /// <summary>
    /// Tracks whether the pointer is still down; it is set from OnPress and read by Update for
    /// OnUpdateWhilePressed. OnDisable resets it so a button hidden mid-press does not resume
    /// firing when enabled again.
    /// </summary>
    private bool IsPressDown;
    /// <summary>
    /// True between scheduling and CallEvent; while set, Update advances the timer and blinks the
    /// sprite. It mirrors the shared GameManager flag for this one handler, which lets OnDisable
    /// tell whether this button is the one holding the gate.
    /// </summary>
    private bool IsEventPending;
    /// <summary>
    /// Seconds of unscaled time since scheduling. It is compared against 0.33 to fire and fed into
    /// the blink formula.
    /// </summary>
    private float TimeSinceEventPending;

    /// <summary>
    /// Runs once before any input can arrive, so SelfSprite and OrigAlpha are ready before the
    /// first blink. Buttons without a UISprite keep SelfSprite null and skip every alpha step in
    /// Update.
    /// </summary>
    void Awake()
    {
        //Self-sprite will exist if the button-handler is used on buttons created with UISprites
        SelfSprite = GetComponent<UISprite>();
        if (SelfSprite != null)
        {
            OrigAlpha = SelfSprite.alpha;
        }
    }

    /// <summary>
    /// If this handler is disabled while its event is pending, Update stops running and CallEvent
    /// would never clear GameManager.Instance.IsWaitingOnButton. Since ScheduleEventCall returns
    /// early while that flag is set, every button would then stop responding. Clearing it here
    /// drops the pending action without running it. The flag is cleared only when this handler was
    /// the pending one, so disabling an idle button leaves another button's countdown intact.
    /// </summary>
    void OnDisable()
    {
        IsPressDown = false;
        if (IsEventPending)
        {
            IsEventPending = false;
            TimeSinceEventPending = 0f;
            GameManager.Instance.IsWaitingOnButton = false;
        }
    }

    /// <summary>
    /// Receives the click message from the UI; a click schedules the action only on buttons set to
    /// OnClick.
    /// </summary>
    void OnClick()
    {
        if (ButtonEventType == EventType.OnClick)
        {
            ScheduleEventCall();
        }
    }

    void OnPress(bool IsDown)
    {
        // Recorded on both press and release; OnPress acts on the down edge, OnRelease on the up edge.
        IsPressDown = IsDown;
        // One handler serves both edge types. For an OnRelease button, pressing arrives with
        // IsDown true and only records IsPressDown; lifting arrives with false and schedules. For
        // an OnPress button it is the reverse.
        if ((ButtonEventType == EventType.OnPress && IsDown) ||
            (ButtonEventType == EventType.OnRelease && !IsDown))
        {
            ScheduleEventCall();
        }
    }

    /// <summary>
    /// Double-click messages schedule only on buttons set to OnDoubleClick.
    /// </summary>
    void OnDoubleClick()
    {
        if (ButtonEventType == EventType.OnDoubleClick)
        {
            ScheduleEventCall();
        }
    }

    /// <summary>
    /// Does two jobs each frame: polling held buttons and advancing any pending countdown. The
    /// order matters on the first frame, because a held button scheduled at the top is already
    /// timed and blinked by the block below in the same Update.
    /// </summary>
    void Update()
    {
        // With DelayedAction on, the first frame sets the shared waiting flag, and later frames
        // return early in ScheduleEventCall until CallEvent clears it. A held button therefore
        // repeats about every 0.33 seconds. With DelayedAction off, CallEvent and the haptic call
        // run on every frame the button is held.
        if (ButtonEventType == EventType.OnUpdateWhilePressed &&
            IsPressDown)
        {
            ScheduleEventCall();
        }

        if (IsEventPending)
        {
            // Unscaled time keeps the countdown and blink running when Time.timeScale is 0, as it
            // is after DebugToggleLoading freezes the game. Scaled deltaTime would stop a pending
            // button from ever firing while time is frozen.
            TimeSinceEventPending += Time.unscaledDeltaTime;
            if (SelfSprite != null)
            {
                // The remainder repeats every 0.15 seconds and 6.666... is its reciprocal, so the
                // product ramps from 0 to 1 in each cycle, and the clamp floors it at 0.5. At t =
                // 0.03 the raw value is 0.2, shown as 0.5; at t = 0.12 it is 0.8; at t = 0.16 it
                // wraps to about 0.07 and shows 0.5 again. Over the 0.33 second wait the sprite
                // pulses just over twice.
                SelfSprite.alpha = Mathf.Clamp((TimeSinceEventPending % 0.15f) * 6.66666666666f, 0.5f, 1f);
            }

            // Checked after the blink step, so on the firing frame the blink value is overwritten
            // by OrigAlpha right after CallEvent. The threshold trips on the first frame whose
            // accumulated time reaches 0.33, so the real delay can be up to one frame longer.
            if (TimeSinceEventPending >= 0.33f)
            {
                // CallEvent clears IsEventPending, so the next Update does nothing further for
                // this button unless it is scheduled again.
                CallEvent();

                if (SelfSprite != null)
                {
                    SelfSprite.alpha = OrigAlpha;
                }
            }
        }
    }

    /// <summary>
    /// Single entry point for all input paths. The shared flag is checked first, so a blocked press
    /// gives no haptic feedback and does not reset any countdown already running.
    /// </summary>
    void ScheduleEventCall()
    {
        if (GameManager.Instance.IsWaitingOnButton)
        {
            return;
        }

        if (DoHapticFeedback)
        {
            JarLoader.DoHapticFeedback(1);
        }

        // Delayed mode restarts the timer at 0 and sets the shared flag, so no handler can
        // schedule until this one fires or is disabled.
        if (DelayedAction)
        {
            IsEventPending = true;
            TimeSinceEventPending = 0f;
            GameManager.Instance.IsWaitingOnButton = true;
        }
        else
        {
            // Immediate mode goes straight to CallEvent, which also clears the shared flag; that
            // changes nothing here, because the check above already found it false.
            CallEvent();
        }
    }

    /// <summary>
    /// Public, so other code can fire this button's action directly, bypassing the gate, the
    /// haptics and the blink. The pending state and the shared flag are reset before the switch. An
    /// action that opens a popup, changes screens or disables this object therefore leaves no stale
    /// lock behind, and a direct call also ends any countdown in progress on this handler.
    /// </summary>
    public void CallEvent()
    {
        IsEventPending = false;
        TimeSinceEventPending = 0f;
        GameManager.Instance.IsWaitingOnButton = false;

        switch (ButtonActionType)
        {
            case ButtonType.ToggleCover:
                {
                    LevelEventManager.Instance.TogglePlayerCoverMode();
                    break;
                }

            // Opens a confirmation popup instead of resetting directly. The reset or cancel runs
            // later through the two LevelManager callbacks, which pair with the two button
            // captions given last.
            case ButtonType.RestartLevel:
                {
                    MessagePopupManager.Instance.ShowMessage("Restart from first checkpoint?", "Are you sure you want to reset back to the first checkpoint? (Completion rewards will not be lost but you'll start from the beinning of the story!)",
                        LevelManager.Instance.ConfirmStoryOnlySaveReset, LevelManager.Instance.DenySaveReset, "Yes, restart checkpoints", "No, keep checkpoint progress");
                    break;
                }

            // Applies player damage on demand through LevelEventManager; nothing here checks game
            // state first.
            case ButtonType.TakeDamage:
                {
                    LevelEventManager.Instance.PlayerDamage();
                    break;
                }

            // The back behaviour is left entirely to ScreenManager.DoBackAction; this handler
            // passes no screen of its own.
            case ButtonType.MenuBack:
                {
                    ScreenManager.Instance.DoBackAction();
                    break;
                }

            // The three quality buttons differ only in the GameManager.QualityModes value they
            // pass.
            case ButtonType.SetLowQualityMode:
                {
                    GameManager.Instance.SetQualityMode(GameManager.QualityModes.Low);
                    break;
                }

            case ButtonType.SetMediumQualityMode:
                {
                    GameManager.Instance.SetQualityMode(GameManager.QualityModes.Medium);
                    break;
                }

            case ButtonType.SetHighQualityMode:
                {
                    GameManager.Instance.SetQualityMode(GameManager.QualityModes.High);
                    break;
                }

            case ButtonType.SetHoldCoverMode:
                {
                    break;
                }

            case ButtonType.SetToggleCoverMode:
                {
                    break;
                }

            case ButtonType.SetEnabledDebugMode:
                {
                    break;
                }

            case ButtonType.SetDisabledDebugMode:
                {
                    break;
                }

            case ButtonType.ShowGiveFeedback:
                {
                    // The subject is built from Application.productName, so it follows the build's
                    // product name without editing this code. OpenURL hands the finished mailto
                    // link to whatever the device uses to open such links.
                    string recipient = "feedback@studio.example";
                    string subject = Application.productName + " Feedback";
                    string body = string.Empty;

                    // Each part is escaped on its own so spaces or symbols in the product name
                    // cannot break the mailto query; a space goes as %20, since mail links read no
                    // plus as a space. The body is left empty.
                    Application.OpenURL("mailto:" + WWW.EscapeURL(recipient) + "?subject=" + WWW.EscapeURL(subject).Replace("+", "%20") + "&body=" + WWW.EscapeURL(body));
                    break;
                }

            case ButtonType.RestorePurchases:
                {
                    break;
                }

            case ButtonType.ConnectGoogleAccount:
                {
                    // Sign-in starts only when not already authenticated; otherwise the popup
                    // names the connected player through GetPlayerName, so a second press never
                    // starts a second sign-in.
                    if (GPGS_Manager.Instance.IsAuthenticated == false)
                    {
                        GPGS_Manager.Instance.Authenticate();
                    }
                    else
                    {
                        MessagePopupManager.Instance.ShowMessage("Already connected!", "Your Google account is already connected as " + GPGS_Manager.Instance.GetPlayerName() + "!");
                    }
                    break;
                }

            case ButtonType.DisconnectGoogleAccount:
                {
                    break;
                }

            case ButtonType.DebugToggleLoading:
                {
                    // Shows or hides the loading screen and freezes or restores game time to
                    // match: showing sets timeScale to 0, and hiding sets it back to 1. Because
                    // the blink and countdown use unscaled time, this button can still be pressed
                    // again to undo the freeze.
                    if (ScreenManager.Instance.IsScreenActive(ScreenManager.ScreenType.Loading) == true)
                    {
                        ScreenManager.Instance.HideScreen(ScreenManager.ScreenType.Loading, false);
                        Time.timeScale = 1f;
                    }
                    else
                    {
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Loading, false);
                        Time.timeScale = 0f;
                    }
                    break;
                }

            case ButtonType.DebugSubmitRandomScore:
                {
                    // Random.Range with float arguments returns a value from 10 to 1000, so the
                    // submitted score lies between 10,000 and 1,000,000; for example, 42.5 becomes
                    // 42,500.
                    GPGS_Manager.Instance.SetLeaderboardScore("YOUR_LEADERBOARD_ID", Random.Range(10f, 1000f) * 1000f);
                    break;
                }

            case ButtonType.ShowLeaderboardUI:
                {
                    GPGS_Manager.Instance.ShowLeaderboard();
                    break;
                }

            case ButtonType.MenuStart:
                {
                    // On first launch the start button skips the save-slot screens.
                    // HasPlayedBefore is set and the global data saved before the level begins, so
                    // the shortcut happens at most once, even if the session ends early.
                    if (SaveDataManager.Instance.GlobalData.HasPlayedBefore == false)
                    {
                        //Cutscene not yet loaded, start first save and first wave straight away
                        SaveDataManager.Instance.GlobalData.HasPlayedBefore = true;
                        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_GlobalData);

                        //Basically a skip to first cutscene
                        GameManager.Instance.IsInNewGameMode = true;
                        // Slot 0 is used directly in new-game mode, the same index GameFile1
                        // selects. SetPauseState follows the slot selection, the same order the
                        // GameFile cases use.
                        GameManager.Instance.ActiveSaveFile = 0;
                        LevelManager.Instance.OnSlotSelected(false);
                        GameManager.Instance.SetPauseState(false, true);
                    }
                    else
                    {
                        //Cutscene has been played before
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.NewContinue, true);
                    }
                    break;
                }

            case ButtonType.MenuOptions:
                {
                    ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Options, true);
                    break;
                }

            case ButtonType.MenuOnlineConnect:
                {
                    // Same sign-in check as ConnectGoogleAccount, but the already-connected popup
                    // omits the player name.
                    if (GPGS_Manager.Instance.IsAuthenticated == false)
                    {
                        GPGS_Manager.Instance.Authenticate();
                    }
                    else
                    {
                        MessagePopupManager.Instance.ShowMessage("Already connected!", "Your Google account is already connected!");
                    }
                    break;
                }

            case ButtonType.MenuMoreGames:
                {
                    // Opens a fixed store page through Application.OpenURL; nothing in the game
                    // changes.
                    Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
                    break;
                }

            case ButtonType.NewGame:
                {
                    // NewGame and ContinueGame open the same save-slot screen. They differ only in
                    // the IsInNewGameMode value recorded on GameManager first.
                    GameManager.Instance.IsInNewGameMode = true;
                    ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.SelectSaveFile, true);
                    break;
                }

            case ButtonType.ContinueGame:
                {
                    GameManager.Instance.IsInNewGameMode = false;
                    ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.SelectSaveFile, true);
                    break;
                }

            case ButtonType.GameFile1:
                {
                    // Each GameFile case maps to a zero-based slot, GameFile1 to 0 through
                    // GameFile6 to 5. The slot must be stored in ActiveSaveFile before SlotData is
                    // indexed with it. A slot with no story completions goes straight into the
                    // level through OnSlotSelected(false); a slot completed at least once opens
                    // ModeSelection. For example, GameFile3 sets slot 2, and a
                    // SlotData[2].TotalCompletions of 1 opens ModeSelection. SetPauseState runs on
                    // both branches.
                    GameManager.Instance.ActiveSaveFile = 0;
                    if (SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions <= 0)
                    {
                        //First game has not been completed in-story, load up first level
                        LevelManager.Instance.OnSlotSelected(false);
                    }
                    else
                    {
                        //First game has been completed, show mode selection screen!
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ModeSelection, true);
                    }
                    GameManager.Instance.SetPauseState(false, true);
                    break;
                }

            case ButtonType.GameFile2:
                {
                    // Slot index 1, with the same completion check and flow as GameFile1.
                    GameManager.Instance.ActiveSaveFile = 1;
                    if (SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions <= 0)
                    {
                        //First game has not been completed in-story, load up first level
                        LevelManager.Instance.OnSlotSelected(false);
                    }
                    else
                    {
                        //First game has been completed, show mode selection screen!
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ModeSelection, true);
                    }
                    GameManager.Instance.SetPauseState(false, true);
                    break;
                }

            case ButtonType.GameFile3:
                {
                    // Slot index 2, with the same completion check and flow as GameFile1.
                    GameManager.Instance.ActiveSaveFile = 2;
                    if (SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions <= 0)
                    {
                        //First game has not been completed in-story, load up first level
                        LevelManager.Instance.OnSlotSelected(false);
                    }
                    else
                    {
                        //First game has been completed, show mode selection screen!
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ModeSelection, true);
                    }
                    GameManager.Instance.SetPauseState(false, true);
                    break;
                }

            case ButtonType.GameFile4:
                {
                    // Slot index 3, with the same completion check and flow as GameFile1.
                    GameManager.Instance.ActiveSaveFile = 3;
                    if (SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions <= 0)
                    {
                        //First game has not been completed in-story, load up first level
                        LevelManager.Instance.OnSlotSelected(false);
                    }
                    else
                    {
                        //First game has been completed, show mode selection screen!
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ModeSelection, true);
                    }
                    GameManager.Instance.SetPauseState(false, true);
                    break;
                }

            case ButtonType.GameFile5:
                {
                    // Slot index 4, with the same completion check and flow as GameFile1.
                    GameManager.Instance.ActiveSaveFile = 4;
                    if (SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions <= 0)
                    {
                        //First game has not been completed in-story, load up first level
                        LevelManager.Instance.OnSlotSelected(false);
                    }
                    else
                    {
                        //First game has been completed, show mode selection screen!
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ModeSelection, true);
                    }
                    GameManager.Instance.SetPauseState(false, true);
                    break;
                }

            case ButtonType.GameFile6:
                {
                    // Slot index 5, the last of the six slots, with the same flow as GameFile1.
                    GameManager.Instance.ActiveSaveFile = 5;
                    if (SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions <= 0)
                    {
                        //First game has not been completed in-story, load up first level
                        LevelManager.Instance.OnSlotSelected(false);
                    }
                    else
                    {
                        //First game has been completed, show mode selection screen!
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ModeSelection, true);
                    }
                    GameManager.Instance.SetPauseState(false, true);
                    break;
                }

            case ButtonType.PlaySelectedGameFile:
                {
                    break;
                }

            case ButtonType.DeleteSelectedGameFile:
                {
                    break;
                }

            case ButtonType.MessagePopupYesButton:
                {
                    // The popup manager runs whichever yes callback was supplied to ShowMessage,
                    // such as the LevelManager reset offered by RestartLevel.
                    MessagePopupManager.Instance.OnYesClick();
                    break;
                }

            case ButtonType.MessagePopupNoButton:
                {
                    // Runs the no callback the popup was opened with, if one was given.
                    MessagePopupManager.Instance.OnNoClick();
                    break;
                }

            case ButtonType.QuitToMenu:
                {
                    // Level state is cleaned up before the menu screen and menu camera are set,
                    // and SetPauseState runs last.
                    LevelManager.Instance.LevelCleanup(true);

                    ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Menu, true);
                    CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
                    GameManager.Instance.SetPauseState(false, true);
                    break;
                }

            case ButtonType.SetControlMethodTapScreen:
                {
                    // Each of the five control method buttons passes its own
                    // GameManager.ControlMethod value to the same setter.
                    GameManager.Instance.SetControlMethod(GameManager.ControlMethod.TapScreen);
                    break;
                }

            case ButtonType.SetControlMethodScreenDrag:
                {
                    GameManager.Instance.SetControlMethod(GameManager.ControlMethod.ScreenDrag);
                    break;
                }

            case ButtonType.SetControlMethodJoystick:
                {
                    GameManager.Instance.SetControlMethod(GameManager.ControlMethod.Joystick);
                    break;
                }

            case ButtonType.SetControlMethodButtons:
                {
                    GameManager.Instance.SetControlMethod(GameManager.ControlMethod.Buttons);
                    break;
                }

            case ButtonType.SetControlMethodTilt:
                {
                    GameManager.Instance.SetControlMethod(GameManager.ControlMethod.Tilt);
                    break;
                }

            case ButtonType.EnableAutoLockMode:
                {
                    // Aim assist is a plain flag on GameManager; these two buttons write it
                    // directly rather than through a setter method.
                    GameManager.Instance.UseAimAssist = true;
                    break;
                }

            case ButtonType.DisableAutoLockMode:
                {
                    GameManager.Instance.UseAimAssist = false;
                    break;
                }

            case ButtonType.RecalibrateTilt:
                {
                    // Recalibration is delegated to AccelerometerManager.SetCalibrationAngle,
                    // called with no arguments.
                    AccelerometerManager.Instance.SetCalibrationAngle();
                    break;
                }

            case ButtonType.EnableHighTarget:
                {
                    // The high-target buttons call SetHigherAimMode with true or false.
                    GameManager.Instance.SetHigherAimMode(true);
                    break;
                }

            case ButtonType.DisableHighTarget:
                {
                    GameManager.Instance.SetHigherAimMode(false);
                    break;
                }

            case ButtonType.SelectPathA:
                {
                    // Each path button forwards to the matching PathSelectPopup handler.
                    PathSelectPopup.Instance.OnPathAClicked();
                    break;
                }

            case ButtonType.SelectPathB:
                {
                    PathSelectPopup.Instance.OnPathBClicked();
                    break;
                }

            case ButtonType.SelectPathC:
                {
                    PathSelectPopup.Instance.OnPathCClicked();
                    break;
                }

            // The advert is refused once the active slot holds 5 or more unspent credits: with 4
            // credits the advert is shown, while with 5 the popup explains why not. The second
            // GetRemainingCredits argument is the same true that ContinueCheckpoint passes.
            case ButtonType.ShowUnityAdsAdvert:
                {
                    //Already have plenty of credits - show error
                    if (GameManager.Instance.GetRemainingCredits(GameManager.Instance.ActiveSaveFile, true) >= 5)
                    {
                        MessagePopupManager.Instance.ShowMessage("Too many unspent credits!", "You cannot watch an advert for more credits whilst you already have 5 or more credits!");
                    }
                    else
                    {
                        UnityAdsManager.Instance.ShowAdvert();
                    }
                    break;
                }

            case ButtonType.Buy3Credits:
                {
                    // The product ID string goes to IAB_Manager.PurchaseItem unchanged; the two
                    // credit buttons differ only in that string.
                    IAB_Manager.Instance.PurchaseItem("3_credits");
                    break;
                }

            case ButtonType.Buy15Credits:
                {
                    IAB_Manager.Instance.PurchaseItem("15_credits");
                    break;
                }

            case ButtonType.ContinueCheckpoint:
                {
                    //Show the armory if the player can afford anything in there AND they have not been asked to visit armory during this savegame yet
                    int AffordableWeaponCount = WeaponManager.Instance.GetTotalWeaponsCanAfford();
                    // The armory offer appears only when at least one weapon is affordable and
                    // this slot has not been told yet. The flag is set and the slot data saved
                    // right away, so the offer is made once per save slot. On the press that shows
                    // it, no respawn happens.
                    if (AffordableWeaponCount > 0 &&
                        SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].HasBeenNotifiedAboutArmory == false)
                    {
                        // The plural suffix follows the count: with 1 weapon the title reads "1
                        // available weapon!", and with 3 it reads "3 available weapons!".
                        // ToString("N") formats the money with group separators and two decimals
                        // in the current culture, for example 12500 as "12,500.00" in en-US.
                        MessagePopupManager.Instance.ShowMessage(AffordableWeaponCount + " available weapon" + (AffordableWeaponCount == 1 ? string.Empty : "s") + "!", "You have $" + GameManager.Instance.GetRemainingMoney().ToString("N") + " and can afford " + AffordableWeaponCount + " different weapon" + (AffordableWeaponCount == 1 ? string.Empty : "s") + "! Would you like to visit the armory now?",
                            GameManager.Instance.AskOpenArmoryYes, GameManager.Instance.AskOpenArmoryNo, "Visit Armory", "No thanks");

                        // The analytics event is sent only when the popup is actually shown.
                        GoogleAnalytics.Instance.LogEvent("View Armory Popup", "Asked View Armory", string.Empty, 0);
                        SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].HasBeenNotifiedAboutArmory = true;
                        // Saving only the slot data is enough here, since
                        // HasBeenNotifiedAboutArmory is the only value changed.
                        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotData);
                    }
                    else
                    {
                        //If there are any remaining credits the player has left
                        if (GameManager.Instance.GetRemainingCredits(GameManager.Instance.ActiveSaveFile, true) > 0)
                        {
                            // Respawn is reached only when the armory offer is skipped and the
                            // slot still has credits; with zero credits the popup is shown
                            // instead.
                            LevelManager.Instance.LevelRespawn(true, false, false);
                        }
                        else
                        {
                            MessagePopupManager.Instance.ShowMessage("Not Enough Credits!", "You're out of credits! Either wait for more credits to generate or get more credits above!");
                        }
                    }
                    break;
                }

            case ButtonType.ShowWeaponList:
                {
                    // The game is paused first, then the armory screen is shown on top.
                    GameManager.Instance.SetPauseState(true, false);
                    ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Armory, false);
                    break;
                }

            case ButtonType.HideWeaponList:
                {
                    break;
                }

            case ButtonType.PurchaseWeapon0:
                {
                    // Weapon buttons switch between equipping and buying by ownership. The buy
                    // popup's yes callback, WeaponManager.PurchaseWeapon, takes no index, so
                    // MarkPurchaseID records the weapon first. The popup has no no callback, so
                    // declining leaves that mark in place until another purchase button sets a new
                    // one.
                    if (WeaponManager.Instance.DoesOwnWeapon(0) == true)
                    {
                        //Equip weapon
                        WeaponManager.Instance.EquipWeapon(0, true);
                    }
                    else
                    {
                        //Buy weapon
                        WeaponManager.Instance.MarkPurchaseID(0);
                        // Name and price are read from WeaponManager for the same index that was
                        // marked; the "N" format shows a price of 1500 as "1,500.00" in en-US.
                        MessagePopupManager.Instance.ShowMessage("Purchase " + WeaponManager.Instance.GetWeaponName(0) + "?", "Would you like to purchase the '" + WeaponManager.Instance.GetWeaponName(0) + "' for $" + WeaponManager.Instance.GetWeaponPrice(0).ToString("N") + "?",
                            WeaponManager.Instance.PurchaseWeapon, "Yes", "No");
                    }
                    break;

                }

            case ButtonType.PurchaseWeapon1:
                {
                    // Same equip-or-buy flow as PurchaseWeapon0, for weapon index 1.
                    if (WeaponManager.Instance.DoesOwnWeapon(1) == true)
                    {
                        //Equip weapon
                        WeaponManager.Instance.EquipWeapon(1, true);
                    }
                    else
                    {
                        //Buy weapon
                        WeaponManager.Instance.MarkPurchaseID(1);
                        MessagePopupManager.Instance.ShowMessage("Purchase " + WeaponManager.Instance.GetWeaponName(1) + "?", "Would you like to purchase the '" + WeaponManager.Instance.GetWeaponName(1) + "' for $" + WeaponManager.Instance.GetWeaponPrice(1).ToString("N") + "?",
                            WeaponManager.Instance.PurchaseWeapon, "Yes", "No");
                    }
                    break;
                }

            case ButtonType.PurchaseWeapon2:
                {
                    // Same equip-or-buy flow as PurchaseWeapon0, for weapon index 2.
                    if (WeaponManager.Instance.DoesOwnWeapon(2) == true)
                    {
                        //Equip weapon
                        WeaponManager.Instance.EquipWeapon(2, true);
                    }
                    else
                    {
                        //Buy weapon
                        WeaponManager.Instance.MarkPurchaseID(2);
                        MessagePopupManager.Instance.ShowMessage("Purchase " + WeaponManager.Instance.GetWeaponName(2) + "?", "Would you like to purchase the '" + WeaponManager.Instance.GetWeaponName(2) + "' for $" + WeaponManager.Instance.GetWeaponPrice(2).ToString("N") + "?",
                            WeaponManager.Instance.PurchaseWeapon, "Yes", "No");
                    }
                    break;
                }

            case ButtonType.PurchaseWeapon3:
                {
                    // Same equip-or-buy flow as PurchaseWeapon0, for weapon index 3.
                    if (WeaponManager.Instance.DoesOwnWeapon(3) == true)
                    {
                        //Equip weapon
                        WeaponManager.Instance.EquipWeapon(3, true);
                    }
                    else
                    {
                        //Buy weapon
                        WeaponManager.Instance.MarkPurchaseID(3);
                        MessagePopupManager.Instance.ShowMessage("Purchase " + WeaponManager.Instance.GetWeaponName(3) + "?", "Would you like to purchase the '" + WeaponManager.Instance.GetWeaponName(3) + "' for $" + WeaponManager.Instance.GetWeaponPrice(3).ToString("N") + "?",
                            WeaponManager.Instance.PurchaseWeapon, "Yes", "No");
                    }

                    break;
                }

            case ButtonType.PurchaseWeapon4:
                {
                    // Same equip-or-buy flow as PurchaseWeapon0, for weapon index 4.
                    if (WeaponManager.Instance.DoesOwnWeapon(4) == true)
                    {
                        //Equip weapon
                        WeaponManager.Instance.EquipWeapon(4, true);
                    }
                    else
                    {
                        //Buy weapon
                        WeaponManager.Instance.MarkPurchaseID(4);
                        MessagePopupManager.Instance.ShowMessage("Purchase " + WeaponManager.Instance.GetWeaponName(4) + "?", "Would you like to purchase the '" + WeaponManager.Instance.GetWeaponName(4) + "' for $" + WeaponManager.Instance.GetWeaponPrice(4).ToString("N") + "?",
                            WeaponManager.Instance.PurchaseWeapon, "Yes", "No");
                    }

                    break;
                }

            case ButtonType.PurchaseWeapon5:
                {
                    // Same equip-or-buy flow as PurchaseWeapon0, for weapon index 5.
                    if (WeaponManager.Instance.DoesOwnWeapon(5) == true)
                    {
                        //Equip weapon
                        WeaponManager.Instance.EquipWeapon(5, true);
                    }
                    else
                    {
                        //Buy weapon
                        WeaponManager.Instance.MarkPurchaseID(5);
                        MessagePopupManager.Instance.ShowMessage("Purchase " + WeaponManager.Instance.GetWeaponName(5) + "?", "Would you like to purchase the '" + WeaponManager.Instance.GetWeaponName(5) + "' for $" + WeaponManager.Instance.GetWeaponPrice(5).ToString("N") + "?",
                            WeaponManager.Instance.PurchaseWeapon, "Yes", "No");
                    }

                    break;
                }

            case ButtonType.PurchaseWeapon6:
                {
                    // Same equip-or-buy flow as PurchaseWeapon0, for weapon index 6.
                    if (WeaponManager.Instance.DoesOwnWeapon(6) == true)
                    {
                        //Equip weapon
                        WeaponManager.Instance.EquipWeapon(6, true);
                    }
                    else
                    {
                        //Buy weapon
                        WeaponManager.Instance.MarkPurchaseID(6);
                        MessagePopupManager.Instance.ShowMessage("Purchase " + WeaponManager.Instance.GetWeaponName(6) + "?", "Would you like to purchase the '" + WeaponManager.Instance.GetWeaponName(6) + "' for $" + WeaponManager.Instance.GetWeaponPrice(6).ToString("N") + "?",
                            WeaponManager.Instance.PurchaseWeapon, "Yes", "No");
                    }

                    break;
                }

            case ButtonType.PurchaseWeapon7:
                {
                    // Same equip-or-buy flow as PurchaseWeapon0, for weapon index 7.
                    if (WeaponManager.Instance.DoesOwnWeapon(7) == true)
                    {
                        //Equip weapon
                        WeaponManager.Instance.EquipWeapon(7, true);
                    }
                    else
                    {
                        //Buy weapon
                        WeaponManager.Instance.MarkPurchaseID(7);
                        MessagePopupManager.Instance.ShowMessage("Purchase " + WeaponManager.Instance.GetWeaponName(7) + "?", "Would you like to purchase the '" + WeaponManager.Instance.GetWeaponName(7) + "' for $" + WeaponManager.Instance.GetWeaponPrice(7).ToString("N") + "?",
                            WeaponManager.Instance.PurchaseWeapon, "Yes", "No");
                    }

                    break;
                }

            case ButtonType.PurchaseWeapon8:
                {
                    // Same equip-or-buy flow as PurchaseWeapon0, for weapon index 8.
                    if (WeaponManager.Instance.DoesOwnWeapon(8) == true)
                    {
                        //Equip weapon
                        WeaponManager.Instance.EquipWeapon(8, true);
                    }
                    else
                    {
                        //Buy weapon
                        WeaponManager.Instance.MarkPurchaseID(8);
                        MessagePopupManager.Instance.ShowMessage("Purchase " + WeaponManager.Instance.GetWeaponName(8) + "?", "Would you like to purchase the '" + WeaponManager.Instance.GetWeaponName(8) + "' for $" + WeaponManager.Instance.GetWeaponPrice(8).ToString("N") + "?",
                            WeaponManager.Instance.PurchaseWeapon, "Yes", "No");
                    }

                    break;
                }

            case ButtonType.Resume:
                {
                    // The second SetPauseState argument depends on whether the path selection
                    // popup is open: false while PathSelectPopup.Container is active, true
                    // otherwise. The in-game screen is set in both cases.
                    if (PathSelectPopup.Instance.Container.activeSelf == true)
                    {
                        GameManager.Instance.SetPauseState(false, false);
                    }
                    else
                    {
                        GameManager.Instance.SetPauseState(false, true);
                    }
                    ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame, true);
                    break;
                }

            case ButtonType.DoTacticalRoll:
                {
                    // Only raises IsRollPending on LevelEventManager; the roll itself is not
                    // performed in this handler.
                    LevelEventManager.Instance.IsRollPending = true;
                    break;
                }

            case ButtonType.CheckpointContinue:
                {
                    // Both checkpoint exits, and ModeSelection further down, show the rating
                    // prompt instead while HasAskedRate is false, and on that press nothing else
                    // happens. Once the flag is true, the checkpoint screen cleanup runs before
                    // LevelCleanup with a wave reset, and only then is the next state set up.
                    if (SaveDataManager.Instance.GlobalData.HasAskedRate == false)
                    {
                        //First ask for a star rating first
                        GameManager.Instance.DisplayRateStage1();
                    }
                    else
                    {
                        CheckpointScreenManager.Instance.Cleanup();
                        LevelManager.Instance.LevelCleanup(IsWaveReset: true);
                        GameManager.Instance.IsInNewGameMode = false;
                        // IsInNewGameMode is cleared before OnSlotSelected(true) runs for the
                        // active slot, and SetPauseState follows.
                        LevelManager.Instance.OnSlotSelected(true);
                        GameManager.Instance.SetPauseState(false, true);
                    }
                    break;
                }

            case ButtonType.CheckpointMenu:
                {
                    // Same rating gate as CheckpointContinue. After cleanup the camera switches to
                    // menu mode before the menu screen is set, the reverse of the
                    // screen-then-camera order in QuitToMenu.
                    if (SaveDataManager.Instance.GlobalData.HasAskedRate == false)
                    {
                        //First ask for a star rating first
                        GameManager.Instance.DisplayRateStage1();
                    }
                    else
                    {
                        CheckpointScreenManager.Instance.Cleanup();
                        LevelManager.Instance.LevelCleanup(IsWaveReset: true);

                        CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Menu, true);
                        GameManager.Instance.SetPauseState(false, true);
                    }
                    break;
                }

            case ButtonType.BackscreenQuit:
                {
                    // The analytics event is logged before Application.Quit, which ends the app in
                    // a player build and has no effect in the Unity editor.
                    GoogleAnalytics.Instance.LogEvent("Backscreen", "Quit", string.Empty, 0);
                    Application.Quit();
                    break;
                }

            case ButtonType.BackscreenResume:
                {
                    // Logs the event, hides the back screen, then resets its banners through
                    // IAS_Manager.
                    GoogleAnalytics.Instance.LogEvent("Backscreen", "Resume (tapped)", string.Empty, 0);
                    ScreenManager.Instance.HideScreen(ScreenManager.ScreenType.Backscreen, true);
                    IAS_Manager.Instance.ResetBackscreenBanners();
                    break;
                }

            case ButtonType.BackscreenRate:
                {
                    // Logs the event, then opens the rating page through GameManager.OpenRateURL.
                    GoogleAnalytics.Instance.LogEvent("Backscreen", "Rate", string.Empty, 0);
                    GameManager.Instance.OpenRateURL();
                    break;
                }

            case ButtonType.NewWeaponsSoon:
                {
                    // The popup offers GameManager callbacks for both answers. The analytics event
                    // below is logged when the popup opens, not when the player answers.
                    MessagePopupManager.Instance.ShowMessage("New Weapons!", "We're planning on adding a range of new weapons with lots of fun special effects, let us know what weapons you would like to see too!",
                        GameManager.Instance.MoreWeaponsOpenRate, GameManager.Instance.MoreWeaponsNoThanks, "Visit Google Play to leave a Review", "No thanks");

                    GoogleAnalytics.Instance.LogEvent("More Weapons", "Button Clicked", string.Empty, 0);
                    break;
                }

            case ButtonType.PlayWithControllerInfo:
                {
                    // Information only; the popup is given no callbacks.
                    MessagePopupManager.Instance.ShowMessage("Play with your controller!", "Connect a compatible android controller and you can play with your controller! (Recommend to also select 'on screen joystick')");
                    break;
                }

            case ButtonType.ConfirmPurchaseMoney:
                {
                    // Delegates to GameManager.OpenMoreCashOverlay.
                    GameManager.Instance.OpenMoreCashOverlay();
                    break;
                }

            case ButtonType.PurchaseCashPack1:
                {
                    // The price text is found by scanning the in-app inventory for the product ID;
                    // if several entries match, the last one wins. An empty result means no entry
                    // matched, and that is reported as a connection failure instead of opening a
                    // purchase with no price.
                    string PriceText = string.Empty;
                    for (int Current = 0; Current < SaveDataManager.Instance.IABInventory.Count; ++Current)
                    {
                        if (SaveDataManager.Instance.IABInventory[Current].IsProductID("100000_cash") == true)
                        {
                            PriceText = SaveDataManager.Instance.IABInventory[Current].FormattedPrice;
                        }
                    }

                    if (PriceText != string.Empty)
                    {
                        // The ad-removal sentence is added only while HasMadeInAppPurchase is
                        // false. No callback is passed for "No thanks", so declining runs nothing.
                        MessagePopupManager.Instance.ShowMessage("Purchase $1,000,000 of ingame cash?", "Would you like to purchase $1,000,000 of ingame cash for " + PriceText + "?" + (SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase == false ? " This purchase will also remove all Google Advertisements from the game!" : string.Empty),
                            GameManager.Instance.StartPurchaseMoney1, null, "Yes show purchase window", "No thanks");
                    }
                    else
                    {
                        MessagePopupManager.Instance.ShowMessage("Connection failed!", "Sorry but you need an active internet connection to purchase more cash!");
                    }
                    break;
                }

            case ButtonType.PurchaseCashPack2:
                {
                    // Same lookup and popup as PurchaseCashPack1 for a different product ID, with
                    // StartPurchaseMoney2 as the yes callback.
                    string PriceText = string.Empty;
                    for (int Current = 0; Current < SaveDataManager.Instance.IABInventory.Count; ++Current)
                    {
                        if (SaveDataManager.Instance.IABInventory[Current].IsProductID("250000_cash") == true)
                        {
                            PriceText = SaveDataManager.Instance.IABInventory[Current].FormattedPrice;
                        }
                    }

                    if (PriceText != string.Empty)
                    {
                        MessagePopupManager.Instance.ShowMessage("Purchase $5,000,000 of ingame cash?", "Would you like to purchase $5,000,000 of ingame cash for " + PriceText + "?" + (SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase == false ? " This purchase will also remove all Google Advertisements from the game!" : string.Empty),
                            GameManager.Instance.StartPurchaseMoney2, null, "Yes show purchase window", "No thanks");
                    }
                    else
                    {
                        MessagePopupManager.Instance.ShowMessage("Connection failed!", "Sorry but you need an active internet connection to purchase more cash!");
                    }
                    break;
                }

            case ButtonType.PurchaseCashPack3:
                {
                    // Same lookup and popup as PurchaseCashPack1 for a different product ID, with
                    // StartPurchaseMoney3 as the yes callback.
                    string PriceText = string.Empty;
                    for (int Current = 0; Current < SaveDataManager.Instance.IABInventory.Count; ++Current)
                    {
                        if (SaveDataManager.Instance.IABInventory[Current].IsProductID("600000_cash") == true)
                        {
                            PriceText = SaveDataManager.Instance.IABInventory[Current].FormattedPrice;
                        }
                    }

                    if (PriceText != string.Empty)
                    {
                        MessagePopupManager.Instance.ShowMessage("Purchase $10,000,000 of ingame cash?", "Would you like to purchase $10,000,000 of ingame cash for " + PriceText + "?" + (SaveDataManager.Instance.GlobalData.HasMadeInAppPurchase == false ? " This purchase will also remove all Google Advertisements from the game!" : string.Empty), 
                            GameManager.Instance.StartPurchaseMoney3, null, "Yes show purchase window", "No thanks");
                    }
                    else
                    {
                        MessagePopupManager.Instance.ShowMessage("Connection failed!", "Sorry but you need an active internet connection to purchase more cash!");
                    }
                    break;
                }

            case ButtonType.CutsceneSkip:
                {
                    // IsSkipCutsceneVisible stops repeated presses from stacking prompts, so a
                    // press while the prompt is up does nothing. The prompt is offered only when
                    // this slot has at least one completion or its LastCutscene equals the current
                    // wave; otherwise the press is ignored. The flag is set after ShowMessage, and
                    // nothing in this handler resets it.
                    if (CameraManager.Instance.IsSkipCutsceneVisible == false)
                    {
                        //Already have played any level - cutscene could only be skipped in a level state
                        if (SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions >= 1 ||
                            SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].LastCutscene == LevelEventManager.Instance.CurrentWave)
                        {
                            MessagePopupManager.Instance.ShowMessage("Skip Cutscene", "Are you sure you want to skip this cutscene?",
                                CameraManager.Instance.SkipCutsceneYes, CameraManager.Instance.SkipCutsceneNo, "Skip", "Don't skip");

                            GoogleAnalytics.Instance.LogEvent("Skip Cutscene", "Prompted to skip", string.Empty, 0);
                            CameraManager.Instance.IsSkipCutsceneVisible = true;
                        }
                    }
                    break;
                }

            case ButtonType.ShowCredits:
                {
                    // The credits screen is shown through the same SetScreen call used for the
                    // other screens.
                    ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Credits, false);
                    break;
                }

            case ButtonType.EnableMusic:
                {
                    // The music and sound effect buttons set volume to full (1) or silent (0)
                    // rather than toggling the current value.
                    GameManager.Instance.SetMusicVolume(1f);
                    break;
                }

            case ButtonType.DisableMusic:
                {
                    GameManager.Instance.SetMusicVolume(0f);
                    break;
                }

            case ButtonType.EnableSFX:
                {
                    GameManager.Instance.SetSFXVolume(1f);
                    break;
                }

            case ButtonType.DisableSFX:
                {
                    GameManager.Instance.SetSFXVolume(0f);
                    break;
                }

            case ButtonType.EnableRechargeNotifications:
                {
                    // Each notification option has a matching enable and disable button that
                    // passes true or false to its GameManager setter.
                    GameManager.Instance.SetRechargeNotification(true);
                    break;
                }

            case ButtonType.DisableRechargeNotifications:
                {
                    GameManager.Instance.SetRechargeNotification(false);
                    break;
                }

            case ButtonType.EnableOtherNotifications:
                {
                    GameManager.Instance.SetOtherNotifications(true);
                    break;
                }

            case ButtonType.DisableOtherNotifications:
                {
                    GameManager.Instance.SetOtherNotifications(false);
                    break;
                }

            case ButtonType.EnableNotificationVibration:
                {
                    GameManager.Instance.SetNotificationVibration(true);
                    break;
                }

            case ButtonType.DisableNotificationVibration:
                {
                    GameManager.Instance.SetNotificationVibration(false);
                    break;
                }

            case ButtonType.EnableNotificationSound:
                {
                    GameManager.Instance.SetNotificationSound(true);
                    break;
                }

            case ButtonType.DisableNotificationSound:
                {
                    GameManager.Instance.SetNotificationSound(false);
                    break;
                }

            case ButtonType.GameCompleteMenu:
                {
                    // Returns to the menu screen without the level cleanup, camera change or
                    // unpause that QuitToMenu performs.
                    ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Menu, true);
                    break;
                }

            case ButtonType.GameCompleteViewWeapons:
                {
                    // On the press that shows the rating prompt the armory is not opened; a later
                    // press opens it, because the flag is now false.
                    if (SaveDataManager.Instance.GlobalData.WillAskRateAtFinish == true)
                    {
                        //First ask for a star rating first; asked once (DisplayRateStage1 saves the cleared flag)
                        SaveDataManager.Instance.GlobalData.WillAskRateAtFinish = false;
                        GameManager.Instance.DisplayRateStage1();
                    }
                    else
                    {
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Armory, false);
                    }
                    break;
                }

            case ButtonType.Chapter1:
                {
                    // Starts the story for whichever slot is already in
                    // GameManager.ActiveSaveFile, as chosen by the GameFile cases.
                    LevelManager.Instance.OnSlotSelected(false);
                    break;
                }

            case ButtonType.Chapter2:
                {
                    // Chapter2, Chapter3 and TargetPractice only show an informational popup and
                    // change no state.
                    MessagePopupManager.Instance.ShowMessage("Chapter not yet available!", "This chapter of the story is not yet available but it's coming soon! Try replaying previous chapters as after each completion the difficulty increases giving an extra challenge!");
                    break;
                }

            case ButtonType.Chapter3:
                {
                    MessagePopupManager.Instance.ShowMessage("Chapter not yet available!", "This chapter of the story is not yet available but it's coming soon! Try replaying previous chapters as after each completion the difficulty increases giving an extra challenge!");
                    break;
                }

            case ButtonType.TargetPractice:
                {
                    MessagePopupManager.Instance.ShowMessage("Target Practice not yet available!", "This mode is coming soon! Test your shooting skills at the agency HQ shooting range and compare your final score with others around the world!");
                    break;
                }

            case ButtonType.ModeSelection:
                {
                    // Same rating gate and cleanup as CheckpointMenu, but it opens ModeSelection
                    // instead of Menu.
                    if (SaveDataManager.Instance.GlobalData.HasAskedRate == false)
                    {
                        //First ask for a star rating first
                        GameManager.Instance.DisplayRateStage1();
                    }
                    else
                    {
                        CheckpointScreenManager.Instance.Cleanup();
                        LevelManager.Instance.LevelCleanup(IsWaveReset: true);

                        CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
                        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ModeSelection, true);
                        GameManager.Instance.SetPauseState(false, true);
                    }
                    break;
                }

            // Every named ButtonType has a case above, so this branch is reached only by a numeric
            // value that matches no member, such as an old integer kept in a serialized field.
            default:
                {
                    Debug.Log("Unknown button action!");
                    break;
                }
        }
    }
}
