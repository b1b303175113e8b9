using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// The jobs that play the level (jobs.md 3-8 and 18), each from the start through the host's commands.
[Collection("Scene")]
public class LevelJobTests : SceneTest
{
    int Runs;

    /// A first run (own save folder) tapping Start, straight into slot 0 at the section beginning at
    /// Wave, its cutscene seen (so skippable); a health over 3 is kept.
    Host Play(int Wave = 0, int Health = 0, int Completions = 0, int LastCutscene = -2)
    {
        Host Game = Host.Build(Path.Combine(DataPath, (++Runs).ToString()));
        Game.Command("tap MessagePopupYesButton");
        SaveSlotStore Slot = SaveDataManager.Instance.SlotData[0];
        (Slot.HighestWaveReached, Slot.LastHealthRemaining, Slot.TotalCompletions) = (Wave, Health, Completions);
        Slot.LastCutscene = LastCutscene == -2 ? Wave : LastCutscene;
        Game.Command("tap MenuStart");
        return Game;
    }

    /// A touch (a shot) where the point is seen on screen.
    static string Touch(Host Game, Vector3 Point)
    {
        Vector3 At = CameraManager.Instance.MainCamera.WorldToScreenPoint(Point);
        return Game.Command(string.Format(CultureInfo.InvariantCulture, "touch {0} {1}", At.x, At.y));
    }

    static SoldierHandler Soldier(int Index) => SoldierManager.Instance.CurrentLevelSoldiers[Index].GetComponent<SoldierHandler>();

    static Vector3 At(string Name) => UnityPlayer.FindAny(Name).transform.position;

    /// Into cover (a full clip) and out again.
    static void Reload(Host Game)
    {
        Game.Command("tap ToggleCover");
        Game.Command("tap ToggleCover");
    }

    /// Shoots the wave's soldiers in the chest until none is alive.
    static void ClearWave(Host Game)
    {
        LevelEventManager Events = LevelEventManager.Instance;
        for(int i = 0; i < 300 && Events.GetActiveAI(true).Count > 0; i++)
        {
            SoldierHandler Target = Soldier(Events.GetActiveAI(true)[0]);
            if(!Target.gameObject.activeSelf || Events.IsPlayerMoving)
                Game.Command("wait 0.5");
            else if(Events.AmmoInClip == 0)
                Reload(Game);
            else
                Touch(Game, Target.transform.position + Vector3.up);
        }
        Assert.Empty(Events.GetActiveAI(true));
    }

    /// Runs until the wave has begun.
    static void WaitWave(Host Game, int Wave)
    {
        for(int i = 0; i < 200 && LevelEventManager.Instance.CurrentWave < Wave; i++)
            Game.Command("wait 0.1");
        Assert.Equal(Wave, LevelEventManager.Instance.CurrentWave);
    }

    [Fact]
    public void Job3PlayAWave()
    {
        Host Game = Play(1);
        LevelEventManager Events = LevelEventManager.Instance;
        Assert.Contains("This must be the warehouse", Game.Command("show"));
        Game.Command("tap MessagePopupYesButton");
        Game.Command("tap DoTacticalRoll");
        Assert.True(Events.IsRollPending && Events.IsPlayerMoving);
        // The level's music and the footsteps of the move.
        Assert.True(IsPlaying("IngameMusic") && Array.Exists(new[] { 1, 2, 3, 4, 5 }, i => IsPlaying("Stone" + i)));
        Game.Command("wait 2");
        Assert.False(Events.IsPlayerMoving || Events.IsRollPending);

        // Pickups: health (below 5) and time.
        Assert.Contains("Health: 4", Touch(Game, At("MedKit")));
        Assert.Equal("+Health", Events.PickupRewardText.SelfTextMesh.text);
        float Time = Events.RemainingLevelTime;
        Touch(Game, At("ExtraTime"));
        Assert.InRange(Events.RemainingLevelTime, Time + 29f, Time + 30f);
        // A pipe smokes, a crate flies, an oil barrel leaks, an explosive one kills the soldier by it.
        Touch(Game, At("Pipe"));
        Assert.Equal("Pipe", UnityPlayer.FindAny("PipeSmoke(Clone)").transform.parent.name);
        Vector3 Crate = At("Crate1");
        Touch(Game, Crate);
        Game.Command("wait 0.5");
        Assert.NotEqual(Crate, At("Crate1"));
        Touch(Game, At("OilBarrel"));
        Assert.True(UnityPlayer.FindAny("OilLeak(Clone)").activeSelf);
        Game.Command("wait 3");
        Assert.True(Soldier(0).Data.HasReachedDestination);
        Assert.Contains("Ammo: 2/8", Touch(Game, At("ExplosiveBarrel")));
        Assert.False(UnityPlayer.FindAny("ExplosiveBarrel").activeSelf || Soldier(0).Data.IsAlive);
        Assert.Equal(5, Events.TotalLevelShotsHit);
        Assert.NotNull(UnityPlayer.FindAny("BulletHoleDecal(Clone)"));

        // Cover reloads; out of time the level fails.
        Assert.Contains("Ammo: 8/8", Game.Command("tap ToggleCover"));
        Events.RemainingLevelTime = 0.01f;
        Assert.Contains("Screens: Fail", Game.Command("wait 0.1"));
        Assert.False(LevelManager.Instance.IsInLevel);
    }

    [Fact]
    public void Job4EnemySoldiers()
    {
        Host Game = Play(1, 50, 1);
        // One soldier or vehicle per spawn of the section, tougher by a completion.
        Assert.Equal(11, SoldierManager.Instance.CurrentLevelSoldiers.Count);
        Assert.True(Soldier(7).Data.IsVehicle);
        SoldierHandler Enemy = Soldier(0);
        Assert.Equal(2, Enemy.Data.Tier);
        Assert.Equal(4, Enemy.Data.RemainingHealth);
        Assert.Single(Enemy.Parts.Body, P => P.activeSelf);
        Game.Command("tap MessagePopupYesButton");
        Game.Command("wait 6");
        Assert.True(Enemy.Data.HasReachedDestination && Enemy.Data.HasDoneInitialWeaponPullOut);
        Assert.InRange(Enemy.transform.position.z, -273f, -270.5f);
        // It shows itself, fires, hides, and reloads when its clip is out.
        bool Hid = false, Fired = false, Reloaded = false;
        for(int i = 0; i < 150 && !(Hid && Fired && Reloaded); i++)
        {
            Game.Command("wait 0.2");
            Hid |= Enemy.Data.IsHiding;
            Fired |= UnityPlayer.FindAny("Tracer(Clone)") != null;
            Reloaded |= Enemy.Data.IsReloading;
        }
        Assert.True(Hid && Fired && Reloaded);
        Game.Command("wait 2.1");
        Assert.True(Enemy.Data.AmmoRemaining >= Enemy.Data.AmmoPerClip - 1);
        // Four headshots kill it: twice the tier's reward.
        int Money = SaveDataManager.Instance.GlobalData.TotalMoney;
        Reload(Game);
        for(int i = 0; i < 8 && Enemy.Data.IsAlive; i++)
            Touch(Game, Enemy.transform.position + Vector3.up * 1.8f);
        Assert.False(Enemy.Data.IsAlive);
        Assert.Equal(4, LevelEventManager.Instance.TotalLevelHeadshots);
        Assert.Equal(Money + 400, SaveDataManager.Instance.GlobalData.TotalMoney);
    }

    [Fact]
    public void Job5WaveFlow()
    {
        Host Game = Play(2, 50);
        LevelEventManager Events = LevelEventManager.Instance;
        Assert.True(Events.WarehouseDoor.DoorWantOpen);
        string Screen = Game.Command("wait 2");
        Assert.Contains("PathTitle: Which direction?", Screen);
        Assert.DoesNotContain("SelectPathC", Screen);
        Game.Command("tap SelectPathB");
        // A wait point, then a talk point, then an auto jump on to wave 16.
        Game.Command("wait 3");
        Assert.Equal(8, Events.CurrentWave);
        Assert.Contains("The yard is clear", Game.Command("wait 3.5"));
        Game.Command("tap MessagePopupYesButton");
        Game.Command("wait 2.5");
        Assert.Equal(16, Events.CurrentWave);
        Assert.True(Events.IsPlayerMoving);
        ClearWave(Game);
        // The checkpoint at 17: the stats, then the rating prompt once, then the next section.
        Game.Command("wait 5");
        Assert.Equal(17, Events.CurrentWave);
        Assert.Equal(18, SaveDataManager.Instance.SlotData[0].HighestWaveReached);
        Screen = Game.Command("wait 8");
        Assert.Contains("CheckpointRank: Rank: ", Screen);
        Assert.Contains("New personal best time! / Tap here to Connect to Google Play", Screen);
        Game.Command("tap CheckpointLeaderboardRank");
        Assert.Contains("Your best leaderboard rank for this checkpoint: 1st", Game.Command("wait 8"));
        Assert.Contains("Hold on!", Game.Command("tap CheckpointContinue"));
        Game.Command("tap MessagePopupNoButton");
        Game.Command("tap MessagePopupYesButton");
        Game.Command("tap CheckpointContinue");
        Assert.Equal(1, LevelManager.Instance.ActiveCheckpointSection);
        Assert.Equal(18, Events.CurrentWave);
        Assert.False(Events.WarehouseDoor.DoorWantOpen);
        Assert.Contains("Climb ladder?", Game.Command("wait 2.5"));
        // Leaving the level closes the prompt and its pause.
        Game.Command("back");
        Assert.DoesNotContain("Climb ladder?", Game.Command("tap QuitToMenu"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job6DeathAndFail()
    {
        Host Game = Play(1);
        // Three hits (each once the red flash is gone) kill: time slows, then the fail screen.
        void Die()
        {
            Game.Command("tap MessagePopupYesButton");
            for(int i = 0; i < 3; i++)
            {
                Game.Command("wait 2.1");
                Game.Command("tap TakeDamage");
            }
        }
        Die();
        Assert.Contains("Screens: Fail", Game.Command("wait 0.3"));
        Assert.True(Time.timeScale < 0.1f);
        Assert.Contains("DeathLabel: You died!", Game.Command("wait 8"));
        Assert.False(LevelManager.Instance.IsInLevel);
        Assert.Equal(1f, Time.timeScale);
        // A restart is asked first (no keeps all); a continue costs a credit.
        Assert.Contains("Restart from first checkpoint?", Game.Command("tap RestartLevel"));
        Assert.Contains("Screens: Fail", Game.Command("tap MessagePopupNoButton"));
        Assert.Contains("Health: 3", Game.Command("tap ContinueCheckpoint"));
        Assert.Equal(2, SaveDataManager.Instance.SlotData[0].RemainingCredits);
        Assert.True(LevelManager.Instance.IsInLevel);
        // A second death, on a wave with no out-of-cover view, then the story restarts from the intro.
        LevelManager.Instance.LevelData[0].PlayerCameraData[1].OutCover = null;
        Die();
        Game.Command("wait 10");
        Game.Command("tap RestartLevel");
        Assert.Contains("Screens: Cutscene", Game.Command("tap MessagePopupYesButton"));
        Assert.Equal(0, SaveDataManager.Instance.SlotData[0].HighestWaveReached);
    }

    [Fact]
    public void Job7Cutscenes()
    {
        // The intro: captions, dialogue and the van, not skippable the first time.
        Host Game = Play(LastCutscene: -1);
        Assert.Contains("CutsceneCaption: 10:27PM / Westfall Industrial", Game.Command("show"));
        Assert.True(IsPlaying("Cutscene1Music"));
        Assert.Contains("Nothing named", Game.Command("tap CutsceneSkip"));
        Vector3 Van = At("Van");
        Assert.Contains("Britney:", Game.Command("wait 12"));
        Assert.NotEqual(Van, At("Van"));
        Assert.True(UnityPlayer.FindAny("Thug").activeSelf);
        Assert.Contains("10:43PM", Game.Command("wait 10"));
        // The last stage has no speed of its own: it runs at speed 1.
        CameraManager.Instance.CutsceneBeziers[0].CameraSpeed.RemoveAt(2);
        Assert.Contains("Screens: Ingame", Game.Command("wait 30"));
        Assert.Equal(0, SaveDataManager.Instance.SlotData[0].LastCutscene);

        // The ending at the end point: the jeep drives off; once seen it skips, and the game is done.
        Game = Play(144);
        Game.Command("wait 3");
        Vector3 Jeep = At("Jeep");
        Assert.Contains("Screens: Cutscene", Game.Command("wait 6"));
        Assert.NotEqual(Jeep, At("Jeep"));
        Assert.Equal("Run_Impulse", CutsceneEventManager.Instance.ActiveWifeAnimationName);
        Game.Command("tap CutsceneSkip");
        Assert.Contains("Mission complete!", Game.Command("tap MessagePopupYesButton") + Game.Command("wait 1"));
        Assert.Equal(1, SaveDataManager.Instance.SlotData[0].TotalCompletions);
    }

    [Fact]
    public void Job8BossFight()
    {
        Host Game = Play(82, 100);
        BossHeliController Boss = BossHeliController.Instance;
        Assert.Same(Boss.transform, CameraManager.Instance.CutsceneBeziers[1].LookTowards[0]);
        Assert.True(IsPlaying("Cutscene2and3Music") && !IsPlaying("Cutscene1Music"));
        Assert.Contains("Skip Cutscene", Game.Command("tap CutsceneSkip"));
        Game.Command("tap MessagePopupYesButton");
        Assert.Contains("BossHealthBar", Game.Command("wait 10"));
        Assert.Equal(85, LevelEventManager.Instance.CurrentWave);
        // It flies up and fires.
        Assert.True(Boss.transform.position.y > 38f);
        AudioSource Gun = Boss.WeaponPivot[0].GetComponent<AudioSource>();
        for(int i = 0; i < 100 && !Gun.isPlaying; i++)
            Game.Command("wait 0.2");
        Assert.True(Gun.isPlaying && Boss.HelicopterSound.isPlaying);
        // Turned so the player lies well to its left, it holds fire; its pivot turns with it.
        Vector3 Look = Quaternion.LookRotation(CameraManager.Instance.MainCamera.transform.position - Boss.transform.position).eulerAngles;
        Boss.transform.rotation = Quaternion.Euler(Look.x, Look.y + 90f, 0f);
        Gun.Stop();
        Game.Command("wait 0.1");
        Assert.False(Gun.isPlaying);
        Assert.InRange(Boss.Pivot.eulerAngles.y - Boss.transform.eulerAngles.y, -1f, 1f);
        // Hit down to low health, then to death: the reward, the crash and the wreck.
        Boss.RemainingHealth = 26;
        int Money = SaveDataManager.Instance.GlobalData.TotalMoney;
        for(int i = 0; i < 200 && BossHeliController.Instance != null && LevelManager.Instance.IsInLevel; i++)
        {
            if(LevelEventManager.Instance.AmmoInClip == 0)
                Reload(Game);
            Touch(Game, Boss.transform.position);
        }
        Assert.Equal(25f, Boss.MaxSpeed);
        Assert.Equal(Money + 10000, SaveDataManager.Instance.GlobalData.TotalMoney);
        Assert.Equal(2, CameraManager.Instance.CutsceneId);
        Assert.True(UnityPlayer.FindAny("HelicopterWreck").activeSelf);
        Game.Command("wait 12");
        Assert.Null(BossHeliController.Instance);
        Assert.Equal(140f, SaveDataManager.Instance.SlotData[0].DummyHelicopterPositionX);
        Assert.Equal(86, SaveDataManager.Instance.SlotData[0].HighestWaveReached);
    }

    [Fact]
    public void Job18LevelProps()
    {
        // An editor helper hides; the lamp flickers, the fan turns; the billboard and the fog follow the camera.
        Host Game = Play(1, 50);
        Assert.False(UnityPlayer.FindAny("PathGenerator").activeSelf);
        Game.Command("tap MessagePopupYesButton");
        Light Lamp = UnityPlayer.FindAny("Lamp").GetComponent<Light>();
        float Brightness = Lamp.intensity;
        Transform Fan = UnityPlayer.FindAny("CeilingFan").transform;
        Quaternion Turn = Fan.rotation;
        Game.Command("wait 2");
        Assert.NotEqual(Brightness, Lamp.intensity);
        Assert.NotEqual(Turn, Fan.rotation);
        Transform Eye = CameraManager.Instance.MainCamera.transform;
        Assert.Equal(Eye.rotation, UnityPlayer.FindAny("Billboard").transform.rotation);
        Assert.Equal(Eye.position.z, At("GroundFog").z, 3);
        // A pipe's smoke and a soldier's tracer go by themselves.
        Touch(Game, At("Pipe"));
        GameObject Smoke = UnityPlayer.FindAny("PipeSmoke(Clone)");
        GameObject Tracer = null;
        for(int i = 0; i < 100 && Tracer == null; i++)
        {
            Game.Command("wait 0.1");
            Tracer = UnityPlayer.FindAny("Tracer(Clone)");
        }
        Game.Command("wait 0.6");
        Assert.True(Tracer == null);
        Game.Command("wait 10");
        Assert.True(Smoke == null);
        // The warehouse door rises from wave 2.
        ClearWave(Game);
        float Door = At("WarehouseDoor").y;
        WaitWave(Game, 2);
        Game.Command("wait 1");
        Assert.True(At("WarehouseDoor").y > Door + 1f);

        // The roof door swings open at wave 46 and back at 47.
        Game = Play(46, 50);
        Transform Roof = UnityPlayer.FindAny("RoofDoor").transform;
        Game.Command("wait 1.5");
        // Its right axis turns off +x by the swing (x is the angle's cosine).
        float Open = Roof.right.x;
        Assert.True(Open < 0.95f);
        WaitWave(Game, 48);
        Assert.True(Roof.right.x > Open);

        // The elevator: doors open at 50; at 53 the up light, doors shut; at 54 hatch and warning
        // light; it rides up with the player and breaks down between the floors.
        Game = Play(49, 50);
        ElevatorHandler Lift = ElevatorHandler.Instance;
        float Left = Lift.LeftElevatorDoor.transform.localPosition.y;
        WaitWave(Game, 52);
        Assert.True(Lift.LeftElevatorDoor.transform.localPosition.y > Left + 0.5f);
        WaitWave(Game, 53);
        Assert.True(Lift.UpLightLit.activeSelf && !Lift.UpLightUnlit.activeSelf && Lift.IsPlayerInElevator);
        WaitWave(Game, 55);
        Assert.True(Lift.WarningLightLit.activeSelf && Lift.Hatch.transform.localEulerAngles.x > 45f);
        WaitWave(Game, 57);
        Assert.False(Lift.IsElevatorWorking || Lift.IsPlayerInElevator);
        Assert.InRange(Lift.transform.position.y, 15f, 16f);
    }
}
