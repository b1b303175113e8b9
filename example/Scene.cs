// The scene as the Unity player would load it: the managers, the cameras and the UI screens.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Audio;
using Button = ButtonHandler.ButtonType;

/// <summary>
/// Builds the whole loaded scene in code, in a fixed order. It makes each manager as a root object,
/// gives the main camera its player collider, makes one sound source per played name and nine
/// weapon stat entries, then builds each UI screen under the NGUI root and stores the labels,
/// sprites and buttons in the managers' fields. LevelBuilder.Build comes last. Buttons is shared
/// state: Build clears it, Btn fills it as buttons are made, and the end of Build reads it to hand
/// the option buttons to GameManager. Those lookups therefore need every such button made by Btn
/// earlier in the same call.
/// </summary>
public static class Scene
{
    /// The sprite of the first button made for each action.
    static readonly Dictionary<Button, UISprite> Buttons = new Dictionary<Button, UISprite>();

    /// <summary>
    /// LevelBuilder makes its objects through this method too, with its own root as the default
    /// parent, and sets their world position afterwards.
    /// </summary>
    internal static GameObject Make(string Name, Transform Parent, bool Active = true)
    {
        GameObject Go = new GameObject(Name);
        // Passing false keeps the new object's local transform, so a child starts at its parent's
        // origin. A null parent leaves the object at the scene root.
        if(Parent != null)
            Go.transform.SetParent(Parent, false);
        // Activity is set after parenting, so an object made with Active false stays hidden even
        // under an active screen. The in-game cover indicator and the popup containers start that
        // way.
        Go.SetActive(Active);
        return Go;
    }

    static T Add<T>(string Name, Transform Parent, bool Active = true) where T : Component
    {
        return Make(Name, Parent, Active).AddComponent<T>();
    }

    /// <summary>
    /// The text defaults to empty; scripts fill most labels once the scene wakes.
    /// </summary>
    static UILabel Label(string Name, Transform Parent, string Text = "")
    {
        UILabel Label = Add<UILabel>(Name, Parent);
        Label.text = Text;
        return Label;
    }

    static UISprite Sprite(string Name, Transform Parent, string SpriteName = null, bool Active = true)
    {
        UISprite Sprite = Add<UISprite>(Name, Parent, Active);
        // A null sprite name falls back to the object's name: Sprite("Crosshair", S) shows sprite
        // "Crosshair", while buttons pass "Button" explicitly.
        Sprite.spriteName = SpriteName ?? Name;
        return Sprite;
    }

    /// A button: an object named after its action, with a sprite and a ButtonHandler.
    static UISprite Btn(Button Type, Transform Parent)
    {
        // The object's name is the enum name, so Button.MenuBack gives "MenuBack", and Host's tap
        // finds buttons by that name. Several screens carry a MenuBack button, so that name
        // repeats.
        UISprite Sprite = Scene.Sprite(Type.ToString(), Parent, "Button");
        Sprite.gameObject.AddComponent<ButtonHandler>().ButtonActionType = Type;
        // Only the first sprite per action is kept. The MenuOnlineConnect sprite stored here is
        // the one on the menu screen, not the checkpoint label, which gets its ButtonHandler
        // without Btn and is never registered.
        if(!Buttons.ContainsKey(Type))
            Buttons[Type] = Sprite;
        return Sprite;
    }

    static void Btns(Transform Parent, params Button[] Types)
    {
        // Buttons are made in the order given, which is their order among the parent's children.
        foreach(Button Type in Types)
            Btn(Type, Parent);
    }

    static Transform Screen(ScreenManager Screens, string Name, Transform Parent)
    {
        // Screens stand shown in the scene, as authored, so their buttons wake with it; the fail
        // screen stands hidden (the menu camera plays no music over it). GameManager.Start shows the menu.
        GameObject Container = Make(Name + "Screen", Parent, Name != "Fail");
        // Containers gains one entry per call, in the order the screens are built below.
        Screens.Containers.Add(Container);
        return Container.transform;
    }

    static TweenAlpha Tween(GameObject Go, float From, float To)
    {
        // The tween starts disabled, so it holds its from value's place untouched until a script
        // enables it; each one here runs for 0.5 s.
        TweenAlpha Tween = Go.AddComponent<TweenAlpha>();
        Tween.from = From;
        Tween.to = To;
        Tween.duration = 0.5f;
        Tween.enabled = false;
        return Tween;
    }

    public static void Build()
    {
        // Buttons is static, so without this a second Build would keep the previous scene's
        // sprites, and the first-made rule would hand back stale ones.
        Buttons.Clear();

        // Managers first, in the order they must wake.
        Add<SaveDataManager>("SaveDataManager", null);
        Add<GoogleAnalytics>("GoogleAnalytics", null);
        Add<AdMob_Manager>("AdMob_Manager", null);
        Add<IAS_Manager>("IAS_Manager", null);
        ScreenManager Screens = Add<ScreenManager>("ScreenManager", null);
        GameManager Game = Add<GameManager>("GameManager", null);
        Game.gameObject.AddComponent<DontDestroyOnLoad>();
        SoundManager Sound = Add<SoundManager>("SoundManager", null);
        Add<InputManager>("InputManager", null);
        Add<AccelerometerManager>("AccelerometerManager", null);
        WeaponManager Weapons = Add<WeaponManager>("WeaponManager", null);
        Add<LevelManager>("LevelManager", null);
        LevelEventManager Events = Add<LevelEventManager>("LevelEventManager", null);
        Add<SoldierManager>("SoldierManager", null);
        CutsceneEventManager Cutscenes = Add<CutsceneEventManager>("CutsceneEventManager", null);
        GPGS_Manager Gpgs = Add<GPGS_Manager>("GPGS_Manager", null);
        IAB_Manager Iab = Add<IAB_Manager>("IAB_Manager", null);
        UnityAdsManager Ads = Add<UnityAdsManager>("UnityAdsManager", null);
        CameraManager Cameras = Add<CameraManager>("CameraManager", null);

        // Cameras: the level camera is the player (its collider is what soldiers aim at).
        Camera Main = Add<Camera>("MainCamera", null);
        Main.gameObject.tag = "Player";
        // A kinematic body is moved only by its transform, so the camera's collider follows the
        // camera and physics never pushes it.
        Main.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        Main.gameObject.AddComponent<SphereCollider>();
        Main.gameObject.AddComponent<AudioListener>();
        Camera Skybox = Add<Camera>("SkyboxCamera", null);
        Skybox.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        Cameras.MainCamera = Main;
        Cameras.SkyboxCamera = Skybox;
        // The menu's listener is a separate object from the level camera's own AudioListener.
        Cameras.MenuAudioListener = Add<AudioListener>("MenuCamera", null);

        // Sounds: one source per name the scripts play ("Name*3" is Name1..Name3), each with a blank clip
        // of its name; music and ambience loop.
        Sound.MainAudioMixer = new AudioMixer();
        foreach(string Entry in ("MenuMusic IngameMusic OutsideAmbience BossMusic Cutscene1Music Cutscene2and3Music Cutscene4Music EndGameMusic " +
            "DeathMusic WomanScream CarScreech NoAmmoClick USPFire1 ShotgunFire1 USPReload ShotgunReload MP5Reload AK47Reload MinigunWarmUp " +
            "MinigunCooldown Stone*5 PlayerHit*2 BarrelExplosion*3 MP5Fire*2 AK47Fire*2 MinigunFire*4 DeagleFire*2 ToggleCover*5 Ricochet*5").Split(' '))
        {
            // "Stone*5" splits into "Stone" and "5", so the loop makes Stone1 to Stone5;
            // "MenuMusic" has one part and makes one source named just MenuMusic.
            string[] Parts = Entry.Split('*');
            for(int i = 1; i <= (Parts.Length > 1 ? int.Parse(Parts[1]) : 1); i++)
            {
                string Name = Parts[0] + (Parts.Length > 1 ? i.ToString() : string.Empty);
                AudioSource Source = Add<AudioSource>(Name, Sound.transform);
                // OutsideAmbience and every ...Music name loop with a 120 s clip. Every other
                // name, such as USPReload, gets a 2 s clip that plays once.
                bool Loops = Name.EndsWith("Music") || Name.EndsWith("Ambience");
                Source.clip = new AudioClip { name = Name, length = Loops ? 120f : 2f };
                Source.loop = Loops;
                // RefName is the same name as the object and the clip.
                Sound.PlaySoundList.Add(new PlaySoundAudioData { Obj = Source.gameObject, Source = Source, RefName = Name });
            }
        }

        // Weapons: the second one is free (WeaponManager.Start buys it silently).
        string[] WeaponNames = { "Snub Revolver", "Service Pistol", "Desert Eagle", "Magnum", "Silenced USP", "Shotgun", "MP5", "AK47", "Minigun" };
        int[] Prices = { 5000, 0, 25000, 60000, 100000, 250000, 500000, 1000000, 5000000 };
        for(int i = 0; i < 9; i++)
        {
            // Worked through: i = 8 (Minigun) gives tier 9, damage 1 + 8/2 = 5, 100 rounds, Hold,
            // 0.5 s wind-up. i = 5 (Shotgun) gives tier 6, damage 3, 6 rounds, Press, 0.3 s
            // between shots and IsShotgun. Host's touch holds for the wind-up plus 0.1 s, so 0.6 s
            // with the Minigun.
            Weapons.WeaponData.Add(new WeaponStats
            {
                Name = WeaponNames[i], Price = Prices[i], Tier = i + 1, DamageAmount = 1 + i / 2,
                AmmoAmount = i == 8 ? 100 : i >= 6 ? 30 : i == 5 ? 6 : 8,
                FireMethod = i >= 6 ? WeaponManager.FireMethods.Hold : WeaponManager.FireMethods.Press,
                WaitBeforeFire = i == 8 ? 0.5f : 0.1f, WaitBetweenShots = i >= 6 ? 0.1f : 0.3f, IsShotgun = i == 5
            });
        }

        // The UI.
        UIRoot Root = Add<UIRoot>("UIRoot", null);
        Transform UI = Root.transform;
        Camera UICam = Add<Camera>("UICamera", UI);
        // NGUI's camera: orthographic over the root's units, here the screen's pixels.
        UICam.orthographic = true;
        // orthographicSize is half the view's height, so halving activeHeight makes the camera
        // span exactly the root's height.
        UICam.orthographicSize = Root.activeHeight / 2f;
        UICam.gameObject.AddComponent<UICamera>();
        Cameras.UICamera = UICam;
        // ControlManager's object is what Host's drag command and screen touches press when the
        // fire button is hidden.
        ControlManager Control = Add<ControlManager>("ControlManager", UI);
        Control.MainUIRoot = Root;
        Control.MainUICamera = UICam;
        Game.MainUIRoot = Root;

        UIBulletHoleManager Holes = Add<UIBulletHoleManager>("UIBulletHoleManager", UI);
        Holes.BulletHoleContainer = Make("BulletHolesContainer", Holes.transform).transform;
        // The bullet-hole template is made inactive so it never shows itself; copies go into the
        // container, which the camera manager also holds.
        Holes.BulletHoleTemplate = Sprite("BulletHole", Holes.transform, null, false).gameObject;
        Cameras.BulletHolesContainer = Holes.BulletHoleContainer.gameObject;

        // Menu
        Transform S = Screen(Screens, "Menu", UI);
        Add<UITexture>("Background", S).gameObject.AddComponent<ZoomAndPan>();
        // The colour tags are NGUI label markup around the text.
        UILabel Title = Label("Title", S, "[FF5500]Main menu[-]");
        Tween(Title.gameObject, 0f, 1f);
        Title.gameObject.AddComponent<TweenReset>();
        Title.gameObject.AddComponent<RandomUIRotations>();
        Btns(S, Button.MenuStart, Button.MenuOptions, Button.MenuOnlineConnect, Button.MenuMoreGames, Button.ShowLeaderboardUI,
            Button.DebugToggleLoading, Button.DebugSubmitRandomScore);
        DebugToggleTodoList Todo = Add<DebugToggleTodoList>("TodoList", S);
        Todo.SelfLabel = Todo.gameObject.AddComponent<UILabel>();
        Todo.SelfLabel.text = "[FF0000]Unfinished WIP - todo:[-]\n[FFFF00]TAP TO SHOW[-]";
        ScoreboardHandler Board = Add<ScoreboardHandler>("Leaderboard", S);
        // LeaderboardTimeSpan comes from the GooglePlayGames API; this board shows all-time
        // scores.
        Board.TimeSpan = LeaderboardTimeSpan.AllTime;
        Board.HighscoreTitle = Label("HighscoreTitle", Board.transform, "Leaderboard");
        // Six top rows, each a name and a time label; then three standings rows of rank, name and
        // time.
        for(int i = 1; i <= 6; i++)
        {
            Board.Top6Names.Add(Label("TopName" + i, Board.transform));
            Board.Top6Times.Add(Label("TopTime" + i, Board.transform));
        }
        for(int i = 1; i <= 3; i++)
        {
            Board.PlayerStandingsRanks.Add(Label("StandingRank" + i, Board.transform));
            Board.PlayerStandingsNames.Add(Label("StandingName" + i, Board.transform));
            Board.PlayerStandingsTimes.Add(Label("StandingTime" + i, Board.transform));
        }
        Board.Top6LoadingLabel = Label("Top6Loading", Board.transform);
        // Each loading overlay is its loading label's own object, so hiding the overlay hides the
        // label.
        Board.Top6LoadingOverlay = Board.Top6LoadingLabel.gameObject;
        Board.PlayerStandingsLoadingLabel = Label("StandingsLoading", Board.transform);
        Board.PlayerStandingsLoadingOverlay = Board.PlayerStandingsLoadingLabel.gameObject;
        // The board is registered with the play-services manager, which fills it.
        Gpgs.Scoreboards.Add(Board);

        // NewContinue
        S = Screen(Screens, "NewContinue", UI);
        Btns(S, Button.NewGame, Button.ContinueGame, Button.MenuBack);
        // The label and the save counter share one object, so the counter can write its own label.
        Make("ActiveSaves", S).AddComponent<UILabel>().gameObject.AddComponent<CountActiveSaves>();

        // SelectSaveFile: six slots
        S = Screen(Screens, "SelectSaveFile", UI);
        SetSlotSelectModeTitles Titles = S.gameObject.AddComponent<SetSlotSelectModeTitles>();
        Titles.ScreenTitle = Label("SlotTitle", S);
        Titles.ScreenDescription = Label("SlotDescription", S);
        for(int i = 0; i < 6; i++)
        {
            // GameFile1 + i relies on the six slot actions having consecutive enum values: i = 2
            // gives the third slot, with SlotID 2.
            UISprite Slot = Btn(Button.GameFile1 + i, S);
            SavedSlotHandler Handler = Slot.gameObject.AddComponent<SavedSlotHandler>();
            Handler.SlotID = i;
            Handler.Background = Slot;
            Handler.ActionIcon = Sprite("ActionIcon", Slot.transform);
            Handler.Thumbnail = Add<UITexture>("Thumbnail", Slot.transform);
            Handler.FileName = Label("FileName", Slot.transform);
            Handler.DifficultyBonus = Label("DifficultyBonus", Slot.transform);
        }
        Btns(S, Button.PlaySelectedGameFile, Button.DeleteSelectedGameFile, Button.MenuBack);

        // ModeSelection
        S = Screen(Screens, "ModeSelection", UI);
        Btns(S, Button.Chapter1, Button.Chapter2, Button.Chapter3, Button.TargetPractice, Button.MenuBack);

        // Options (in a level also the pause screen)
        S = Screen(Screens, "Options", UI);
        Btns(S, Button.Resume, Button.QuitToMenu, Button.SetLowQualityMode, Button.SetMediumQualityMode, Button.SetHighQualityMode,
            Button.SetControlMethodTapScreen, Button.SetControlMethodScreenDrag, Button.SetControlMethodJoystick, Button.SetControlMethodButtons,
            Button.SetControlMethodTilt, Button.EnableAutoLockMode, Button.DisableAutoLockMode, Button.RecalibrateTilt, Button.EnableHighTarget,
            Button.DisableHighTarget);
        // Every action from EnableMusic to DisableNotificationSound by enum value gets a button.
        // The music, SFX and notification lookups at the end need this range to cover them.
        for(Button Type = Button.EnableMusic; Type <= Button.DisableNotificationSound; Type++)
            Btn(Type, S);
        Btns(S, Button.SetHoldCoverMode, Button.SetToggleCoverMode, Button.SetEnabledDebugMode, Button.SetDisabledDebugMode,
            Button.ShowGiveFeedback, Button.RestorePurchases, Button.ConnectGoogleAccount, Button.DisconnectGoogleAccount,
            Button.NewWeaponsSoon, Button.PlayWithControllerInfo, Button.ShowCredits, Button.MenuBack);
        TextboxInputHandler Textbox = Add<TextboxInputHandler>("Textbox", S);
        // The textbox's label is on the handler's own object, with placeholder text.
        Textbox.TextboxLabel = Textbox.gameObject.AddComponent<UILabel>();
        Textbox.TextboxLabel.text = "Your name";

        // Credits
        S = Screen(Screens, "Credits", UI);
        UIPanel CreditsPanel = Add<UIPanel>("CreditsPanel", S);
        CreditsPanel.gameObject.AddComponent<MovingPanelBugfix>();
        Label("DeveloperCredits", CreditsPanel.transform, "Made by [url=https://studio.example]Example Studio[/url], sounds from [url=https://sounds.example]Free Sounds[/url]")
            .gameObject.AddComponent<DeveloperCreditsHandler>();
        Btn(Button.MenuBack, S);

        // Loading
        S = Screen(Screens, "Loading", UI);
        Label("LoadingLabel", S, "Loading..");
        RandomHints Hints = Add<RandomHints>("Hint", S);
        Hints.SelfLabel = Hints.gameObject.AddComponent<UILabel>();
        // The hints are fixed strings that RandomHints picks from for its label.
        Hints.Hints.AddRange(new[] { "Hide in cover to reload", "Shoot barrels to blow up nearby enemies", "Headshots earn extra cash", "Shoot med kits to heal" });

        // Armory: the weapon list and the more-cash overlay
        S = Screen(Screens, "Armory", UI);
        Weapons.ShopScreenTitle = Label("ShopTitle", S);
        UIPanel List = Add<UIPanel>("WeaponList", S);
        // NGUI's clip region is centre x, centre y, width and height: here offset 40 to the right,
        // 1200 wide and 500 high.
        List.baseClipRegion = new Vector4(40f, 0f, 1200f, 500f);
        FixPanelCenter Center = List.gameObject.AddComponent<FixPanelCenter>();
        Center.OffscreenTransform = Make("OffscreenTransform", S).transform;
        for(int i = 0; i < 9; i++)
        {
            // Slots 0 to 3 use PurchaseWeapon0 + i and slots 4 to 8 count on from PurchaseWeapon4;
            // i = 6 gives PurchaseWeapon4 + 2. ShopData index i lines up with WeaponData index i.
            UISprite Item = Btn(i < 4 ? Button.PurchaseWeapon0 + i : Button.PurchaseWeapon4 + i - 4, List.transform);
            Weapons.ShopData.Add(new WeaponShopObjects
            {
                Container = Item.gameObject, WeaponBackground = Item, WeaponTexture = Add<UITexture>("WeaponTexture", Item.transform),
                WeaponInfo = Label("WeaponInfo", Item.transform), WeaponButtonLabel = Label("WeaponButtonLabel", Item.transform)
            });
        }
        Btns(S, Button.ConfirmPurchaseMoney, Button.HideWeaponList, Button.MenuBack);
        // The more-cash overlay starts hidden and holds the three cash-pack buttons.
        Game.MoreCashOverlay = Make("MoreCashOverlay", S, false);
        for(int i = 0; i < 3; i++)
            Game.PriceHandlers.Add(Price(Btn(Button.PurchaseCashPack1 + i, Game.MoreCashOverlay.transform), new[] { "100000_cash", "250000_cash", "600000_cash" }[i]));
        // The close button calls GameManager's method by its name string, so that method must keep
        // the name HideMoreCashOverlay.
        Sprite("CloseMoreCash", Game.MoreCashOverlay.transform, "Button").gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(Game, "HideMoreCashOverlay"));

        // Ingame: the HUD
        S = Screen(Screens, "Ingame", UI);
        // The HUD manager sits on the UI root and stays active, while its labels live inside the
        // Ingame screen.
        LevelUIManager Hud = Add<LevelUIManager>("LevelUIManager", UI);
        Hud.AmmoLabel = Label("Ammo", S);
        Hud.HealthLabel = Label("Health", S);
        Hud.WeaponLabel = Label("Weapon", S);
        Hud.TimeLabel = Label("Time", S);
        Hud.CoverIndicator = Sprite("InCover", S, null, false).gameObject;
        Hud.MoveUpMessage = Label("MoveUp", S, "Move up!").gameObject;
        Hud.BossHealthBar = Sprite("BossHealthBar", S, null, false).gameObject;
        Hud.BossHealthFill = Sprite("BossHealthFill", Hud.BossHealthBar.transform).transform;
        Control.Crosshair = Sprite("Crosshair", S);
        Game.JoystickControlContainer = Sprite("JoystickControlContainer", S, "Joystick", false).gameObject;
        Game.ButtonControlContainer = Make("ButtonControlContainer", S);
        // Host's Fire picks this object while it is active in the hierarchy, else the
        // ControlManager object.
        Game.IngameFireButton = Sprite("FireButton", S).gameObject;
        Game.IngameFireButton.AddComponent<FireButton>();
        Btns(S, Button.ToggleCover, Button.DoTacticalRoll, Button.ShowWeaponList, Button.TakeDamage);
        Make("DebugData", S).AddComponent<UILabel>().gameObject.AddComponent<DebugIngameData>();
        Events.HideToReloadTutorial = Label("HideToReload", S, "Out of ammo! Take cover to reload").gameObject;
        Events.LeaveCoverToShootTutorial = Label("LeaveCoverToShoot", S, "Leave cover to shoot").gameObject;
        // Both tutorials start hidden; the level events show them.
        Events.HideToReloadTutorial.SetActive(false);
        Events.LeaveCoverToShootTutorial.SetActive(false);

        // Cutscene
        S = Screen(Screens, "Cutscene", UI);
        Cameras.CutsceneLabel = Label("CutsceneCaption", S);
        Cameras.CutsceneFade = Tween(Sprite("CutsceneFade", S, "Black").gameObject, 0f, 1f);
        Cutscenes.Talkbox = Label("Talkbox", S);
        // The skip label the level events hold is the skip button's own object.
        Events.CutsceneSkipLabel = Btn(Button.CutsceneSkip, S).gameObject;

        // Fail: the death labels, credits and the way back
        S = Screen(Screens, "Fail", UI);
        // Both death labels fade in through their tweens when a script starts them.
        Events.DeathLabelTween = Tween(Label("DeathLabel", S, "You died!").gameObject, 0f, 1f);
        Events.DeathArmoryLabelTween = Tween(Label("DeathArmoryLabel", S, "Buy better weapons in the armory!").gameObject, 0f, 1f);
        Game.TotalCreditsDisplay = Add<DisplayTotalCredits>("Credits", S);
        // The credits display writes to a label on its own object.
        Game.TotalCreditsDisplay.SelfLabel = Game.TotalCreditsDisplay.gameObject.AddComponent<UILabel>();
        Make("FreeCredit", S).AddComponent<UILabel>().gameObject.AddComponent<FreeCreditCountdown>();
        Btns(S, Button.ContinueCheckpoint, Button.RestartLevel, Button.ShowUnityAdsAdvert);
        // These two price handlers follow the three cash-pack handlers in PriceHandlers.
        Game.PriceHandlers.Add(Price(Btn(Button.Buy3Credits, S), "3_credits"));
        Game.PriceHandlers.Add(Price(Btn(Button.Buy15Credits, S), "15_credits"));
        Btns(S, Button.ShowWeaponList, Button.QuitToMenu);
        // One weapon-screen entry holds the fail screen's current-weapon texture, weapon info,
        // new-weapons info and money labels.
        Weapons.WeaponScreenObjs.Add(new WeaponScreenObjects
        {
            ActiveWeaponTexture = Add<UITexture>("ActiveWeaponTexture", S), ActiveWeaponInfo = Label("ActiveWeapon", S),
            NewWeaponInfo = Label("NewWeapons", S), MoneyInfo = Label("Money", S)
        });

        // Backscreen
        S = Screen(Screens, "Backscreen", UI);
        Label("BackscreenTitle", S, "Leave the game?");
        Btns(S, Button.BackscreenQuit, Button.BackscreenResume, Button.BackscreenRate);

        // GameComplete
        S = Screen(Screens, "GameComplete", UI);
        Label("GameCompleteTitle", S, "Mission complete!");
        Btns(S, Button.GameCompleteMenu, Button.GameCompleteViewWeapons);

        // The checkpoint screen, over the level
        CheckpointScreenManager Checkpoint = Add<CheckpointScreenManager>("CheckpointScreenManager", UI);
        // The checkpoint, path and message containers are children of their always-active managers
        // and start hidden; their managers show them.
        Checkpoint.Container = Make("CheckpointScreen", Checkpoint.transform, false);
        S = Checkpoint.Container.transform;
        Checkpoint.TimeLabel = Label("CheckpointTime", S);
        Checkpoint.AccuracyLabel = Label("CheckpointAccuracy", S);
        Checkpoint.HeadshotsLabel = Label("CheckpointHeadshots", S);
        Checkpoint.EarningsLabel = Label("CheckpointEarnings", S);
        Checkpoint.RankLabel = Label("CheckpointRank", S);
        Checkpoint.LeaderboardRankLabel = Label("CheckpointLeaderboardRank", S);
        // This label acts as a connect button but has no sprite and is not in Buttons.
        Checkpoint.LeaderboardRankLabel.gameObject.AddComponent<ButtonHandler>().ButtonActionType = Button.MenuOnlineConnect;
        Btns(S, Button.CheckpointContinue, Button.CheckpointMenu, Button.ModeSelection);

        // The path prompt
        PathSelectPopup Paths = Add<PathSelectPopup>("PathSelectPopup", UI);
        Paths.Container = Make("PathSelect", Paths.transform, false);
        S = Paths.Container.transform;
        Paths.TitleLabel = Label("PathTitle", S);
        UISprite PathA = Btn(Button.SelectPathA, S), PathB = Btn(Button.SelectPathB, S), PathC = Btn(Button.SelectPathC, S);
        Paths.PathALabel = Label("PathALabel", PathA.transform);
        Paths.PathAIcon = Sprite("PathAIcon", PathA.transform);
        Paths.PathBLabel = Label("PathBLabel", PathB.transform);
        Paths.PathBIcon = Sprite("PathBIcon", PathB.transform);
        Paths.PathCLabel = Label("PathCLabel", PathC.transform);
        Paths.PathCIcon = Sprite("PathCIcon", PathC.transform);
        // The C button's object is stored apart from its label and icon.
        Paths.PathCButton = PathC.gameObject;

        // The message box, over everything
        MessagePopupManager Popup = Add<MessagePopupManager>("MessagePopupManager", UI);
        Popup.Container = Make("MessagePopup", Popup.transform, false);
        S = Popup.Container.transform;
        // Host's show command reads Container.activeSelf and this title label to report an open
        // message.
        Popup.TitleLabel = Label("PopupTitle", S);
        Popup.MessageLabel = Label("PopupMessage", S);
        Popup.YesLabel = Label("YesLabel", Btn(Button.MessagePopupYesButton, S).transform);
        // Only the No button's object is stored; the Yes side is reached through its label.
        Popup.NoButton = Btn(Button.MessagePopupNoButton, S).gameObject;
        Popup.NoLabel = Label("NoLabel", Popup.NoButton.transform);

        // The red damage flash, shown over the level and the fail screen
        Events.DeathOverlay = Sprite("DamageOverlay", UI, "Red");
        Events.DeathOverlay.alpha = 0f;
        Events.DeathMotionBlur = Main.gameObject.AddComponent<MotionBlur>();

        // The game's option buttons are the sprites of their buttons.
        Game.LowQualityButton = Buttons[Button.SetLowQualityMode];
        Game.MediumQualityButton = Buttons[Button.SetMediumQualityMode];
        Game.HighQualityButton = Buttons[Button.SetHighQualityMode];
        Game.TapScreenButton = Buttons[Button.SetControlMethodTapScreen];
        Game.DragScreenButton = Buttons[Button.SetControlMethodScreenDrag];
        Game.OnScreenJoystickButton = Buttons[Button.SetControlMethodJoystick];
        Game.OnScreenButtonsButton = Buttons[Button.SetControlMethodButtons];
        Game.DeviceTiltingButton = Buttons[Button.SetControlMethodTilt];
        Game.EnableRechargeNotificationsButton = Buttons[Button.EnableRechargeNotifications];
        Game.DisableRechargeNotificationsButton = Buttons[Button.DisableRechargeNotifications];
        Game.EnableOtherNotificationsButton = Buttons[Button.EnableOtherNotifications];
        Game.DisableOtherNotificationsButton = Buttons[Button.DisableOtherNotifications];
        Game.EnableNotificationVibrationButton = Buttons[Button.EnableNotificationVibration];
        Game.DisableNotificationVibrationButton = Buttons[Button.DisableNotificationVibration];
        Game.EnableNotificationSoundButton = Buttons[Button.EnableNotificationSound];
        Game.DisableNotificationSoundButton = Buttons[Button.DisableNotificationSound];
        Game.MusicEnabledButton = Buttons[Button.EnableMusic];
        Game.MusicDisabledButton = Buttons[Button.DisableMusic];
        Game.SFXEnabledButton = Buttons[Button.EnableSFX];
        Game.SFXDisabledButton = Buttons[Button.DisableSFX];
        Game.HigherAimingOffButton = Buttons[Button.DisableHighTarget];
        Game.HigherAimingOnButton = Buttons[Button.EnableHighTarget];
        Game.MoreGamesURL = "https://play.google.com/store/apps/developer?id=Example+Studio";
        Game.WhiteSquare = new Texture2D(4, 4) { name = "WhiteSquare" };
        Game.PlaceholderSaveThumbnail = new Texture2D(4, 4) { name = "PlaceholderSaveThumbnail" };

        // Online services: a leaderboard per checkpoint section, the products the game sells.
        for(int i = 1; i <= 6; i++)
            Gpgs.LeaderboardIds.Add("CgkIcheckpoint" + i);
        // The connect buttons are the menu's first MenuOnlineConnect sprite and the Options
        // screen's connect button.
        Gpgs.GooglePlayConnectButtons.Add(Buttons[Button.MenuOnlineConnect]);
        Gpgs.GooglePlayConnectButtons.Add(Buttons[Button.ConnectGoogleAccount]);
        Iab.PublicKey = "PublicKey";
        Iab.MinLogLevel = LogType.Warning;
        // The product ids are the same strings given to the price handlers above.
        foreach(string Product in new[] { "3_credits", "15_credits", "100000_cash", "250000_cash", "600000_cash" })
            Iab.ItemDetailsList.Add(new ItemDetails(Product));
        Ads.GameID = "GameID";

        // World objects the UI scripts hold: the floating pickup texts.
        Events.PickupRewardText = Add<PickupRewardTextHandler>("PickupRewardText", null);
        Events.PickupRewardText.SelfTextMesh = Events.PickupRewardText.gameObject.AddComponent<TextMesh>();
        Events.BonusRewardText = Add<PickupRewardTextHandler>("BonusRewardText", null);
        Events.BonusRewardText.SelfTextMesh = Events.BonusRewardText.gameObject.AddComponent<TextMesh>();
        // LevelBuilder finds this container by name to hold the cutscene cast, so it has to exist
        // before the next call.
        Cutscenes.CutsceneContainer = Make("CutsceneContainer", null);

        // LevelBuilder looks up the managers by type name, so it runs only after all of them are
        // made.
        LevelBuilder.Build();
    }

    /// Shows a product's price on a label under the button.
    static IABPriceHandler Price(UISprite Button, string Product)
    {
        // The price label goes on a child named "Price" under the button.
        IABPriceHandler Handler = Add<IABPriceHandler>("Price", Button.transform);
        Handler.SelfUILabel = Handler.gameObject.AddComponent<UILabel>();
        Handler.SelfProductID = Product;
        // The label's text starts with the product id, e.g. "3_credits: ", with nothing appended.
        Handler.PrependString = Product + ": ";
        Handler.AppendString = string.Empty;
        return Handler;
    }
}

/// The in-level fire button: pressing it fires, as the scene's press trigger does.
public class FireButton : MonoBehaviour
{
    void OnPress(bool IsDown)
    {
        // Host's touch sends a press down and then a press up to this object, which become
        // OnWantFire(true) and then OnWantFire(false).
        ControlManager.Instance.OnWantFire(IsDown);
    }
}
