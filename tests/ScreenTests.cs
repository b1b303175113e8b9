using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using Button = ButtonHandler.ButtonType;
using ScreenType = ScreenManager.ScreenType;

/// Screens and the back key, the message box, the path prompt and the HUD time, reached as the game does.
[Collection("Scene")]
public class ScreenTests : SceneTest
{
    readonly ScreenManager Screens;
    readonly MessagePopupManager Popup;
    readonly PathSelectPopup Paths;
    readonly LevelUIManager Hud;

    /// The managers these use, a container per screen, the popups and the HUD time, on the menu.
    public ScreenTests()
    {
        UnityPlayer.Reset();
        Application.persistentDataPath = DataPath;
        GameObject Managers = new GameObject();
        Managers.AddComponent<SaveDataManager>();
        // Its Start wakes the whole game; these screens need only its pause.
        Managers.AddComponent<GameManager>().enabled = false;
        Managers.AddComponent<GoogleAnalytics>();
        Managers.AddComponent<SoundManager>().MainAudioMixer = new AudioMixer();
        Managers.AddComponent<LevelManager>().LevelData.Add(new LevelEventData());
        Managers.AddComponent<LevelEventManager>();
        Screens = Managers.AddComponent<ScreenManager>();
        foreach(ScreenType Type in Enum.GetValues<ScreenType>())
            Screens.Containers.Add(new GameObject());
        Popup = Managers.AddComponent<MessagePopupManager>();
        Popup.Container = Hidden();
        Popup.NoButton = new GameObject();
        Popup.TitleLabel = Label();
        Popup.MessageLabel = Label();
        Popup.YesLabel = Label();
        Popup.NoLabel = Label();
        Paths = Managers.AddComponent<PathSelectPopup>();
        Paths.Container = new GameObject();
        Paths.PathCButton = new GameObject();
        Paths.TitleLabel = Paths.PathALabel = Paths.PathBLabel = Paths.PathCLabel = Label();
        Paths.PathAIcon = Paths.PathBIcon = Paths.PathCIcon = new GameObject().AddComponent<UISprite>();
        Managers.AddComponent<CheckpointScreenManager>().Container = Hidden();
        Hud = Managers.AddComponent<LevelUIManager>();
        Hud.TimeLabel = Label();
        UnityPlayer.LoadScene();
        Screens.SetScreen(ScreenType.Menu, true);
    }

    /// A closed screen's container.
    static GameObject Hidden()
    {
        GameObject Container = new GameObject();
        Container.SetActive(false);
        return Container;
    }

    static UILabel Label()
    {
        return new GameObject().AddComponent<UILabel>();
    }

    /// Runs a button's action as a tap on it does.
    static void Tap(Button Type)
    {
        ButtonHandler Handler = new GameObject(Type.ToString()).AddComponent<ButtonHandler>();
        Handler.ButtonActionType = Type;
        Handler.CallEvent();
    }

    static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        UnityPlayer.Frame();
    }

    /// The screens shown, e.g. "Menu Options".
    string Shown()
    {
        return string.Join(" ", Enum.GetValues<ScreenType>().Where(Screens.IsScreenActive));
    }

    [Fact]
    public void BackGoesToTheScreenBeforeOrFromTheMenuToTheBackscreen()
    {
        Tap(Button.MenuOptions);
        Tap(Button.ShowCredits);
        Assert.Equal("Options Credits", Shown());
        Assert.Contains("screen: Credits", GoogleAnalytics.Instance.Hits);
        Back();
        Assert.Equal("Options", Shown());
        Tap(Button.MenuBack);
        Assert.Equal("Menu", Shown());
        Back();
        Assert.Equal("Backscreen", Shown());
        Back();
        Assert.Equal("Menu", Shown());
    }

    [Fact]
    public void BackInALevelPausesUntilResumeOrBack()
    {
        Screens.SetScreen(ScreenType.Ingame, true);
        Back();
        Assert.Equal("Options", Shown());
        Assert.Equal(0f, Time.timeScale);
        Tap(Button.Resume);
        Assert.Equal("Ingame", Shown());
        Assert.Equal(1f, Time.timeScale);

        // The weapon list opens paused over the level; back ends that pause too.
        Tap(Button.ShowWeaponList);
        Assert.Equal("Armory Ingame", Shown());
        Assert.Equal(0f, Time.timeScale);
        Back();
        Assert.Equal("Ingame", Shown());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PopupButtonsCloseTheBoxThenCallBack()
    {
        GameManager.Instance.DisplayRateStage1();
        // Yes closes the box, then its callback opens the next question.
        Tap(Button.MessagePopupYesButton);
        Assert.True(Popup.Container.activeSelf);
        Assert.Equal("Leave a review?", Popup.TitleLabel.text);
        Tap(Button.MessagePopupNoButton);
        Assert.False(Popup.Container.activeSelf);

        // After a finish, View Weapons asks once, then opens the armory.
        Tap(Button.GameCompleteViewWeapons);
        Assert.Equal("Hold on!", Popup.TitleLabel.text);
        // A one-button message with no callback: No is hidden, Yes only closes the box.
        Tap(Button.MessagePopupNoButton);
        Assert.Equal("Aww ;_;", Popup.TitleLabel.text);
        Assert.Equal("Close", Popup.YesLabel.text);
        Assert.False(Popup.NoButton.activeSelf);
        Tap(Button.MessagePopupYesButton);
        Assert.False(Popup.Container.activeSelf);
        Tap(Button.GameCompleteViewWeapons);
        Assert.Equal("Menu Armory", Shown());
    }

    [Fact]
    public void PathPromptHoldsThePauseUntilAPathIsChosen()
    {
        // A Normal wave: the choice hands on but jumps nowhere (the wave flow is a job test).
        for(int i = 0; i < 3; i++)
            LevelManager.Instance.LevelData[0].PlayerCameraData.Add(new LevelWaveData());
        LevelEventManager.Instance.CurrentWave = 2;
        Screens.SetScreen(ScreenType.Ingame, true);

        Paths.ShowPathPrompt("Which direction?", "Left", "Forward", "LeftArrow", "ForwardArrow");
        Assert.False(Paths.PathCButton.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Resuming from a pause over the prompt leaves the prompt's own pause.
        Back();
        Tap(Button.Resume);
        Assert.Equal(0f, Time.timeScale);

        Tap(Button.SelectPathB);
        Assert.False(Paths.Container.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, Paths.LastPathSelectWaveID);
        Assert.Equal("B", Paths.LastPathSelectPath);
    }

    [Fact]
    public void TimesAreHoursMinutesSecondsHundredths()
    {
        Assert.Equal("00:01:05:43", Hud.TimeToFormattedOutput(65.43f, ":", true));
        // Leaderboard scores are in milliseconds.
        Assert.Equal("01.02.03.45", Hud.TimeToFormattedOutput(3723456, "."));
        // The HUD shows the level's remaining time each frame.
        LevelEventManager.Instance.RemainingLevelTime = 299.5f;
        UnityPlayer.Frame();
        Assert.Equal("00:04:59:50", Hud.TimeLabel.text);
    }
}
