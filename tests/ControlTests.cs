using UnityEngine;
using Xunit;

/// Shooting: how presses, holds, wind-ups, cover, the aim options and the control methods turn into
/// shots, at the warehouse (wave 1) once the player has stopped there.
[Collection("Scene")]
public class ControlTests : SceneTest
{
    LevelEventManager Events;

    /// Into the level at wave 1, its talk closed, until the player may fire; the weapon equipped.
    void Play(int Weapon = 1)
    {
        Game = Host.Build(DataPath);
        EnterWaveOne();
        Events = LevelEventManager.Instance;
        for(int i = 0; i < 100 && !Events.CanPlayerFire(); i++)
            Do("wait 0.1");
        Equip(Weapon);
    }

    /// Equips the weapon and reloads it in cover.
    void Equip(int Weapon)
    {
        WeaponManager.Instance.EquipWeapon(Weapon, false);
        Do("tap ToggleCover", "tap ToggleCover");
    }

    static bool IsTaken(string Pickup) => !UnityPlayer.FindAny(Pickup).activeSelf;

    /// The pistol (Press) fires once a press however long it is held; the MP5 (Hold) fires at its
    /// pace while held, stops on release, and once its clip is out only clicks.
    [Fact]
    public void APressWeaponFiresOncePerPressAndAHoldWeaponWhileHeldTillItsClipIsOut()
    {
        Play();
        Assert.Contains("Ammo: 7/8", Do("hold 400 300", "wait 1"));
        Assert.Contains("Ammo: 6/8", Do("release", "hold 400 300", "wait 1", "release"));

        Equip(6);
        Do("hold 400 300", "wait 1", "release");
        int Ammo = Events.AmmoInClip;
        Assert.InRange(Ammo, 30 - 11, 30 - 8);
        Do("wait 1");
        Assert.Equal(Ammo, Events.AmmoInClip);
        // Out of ammo the hold only clicks: no shot is marked, so the crosshair fades away.
        string Screen = Do("hold 400 300", "wait 5");
        Assert.Contains("Ammo: 0/30", Screen);
        Assert.Contains("Out of ammo!", Screen);
        Assert.DoesNotContain("Crosshair", Screen);
        Assert.True(IsPlaying("NoAmmoClick"));
    }

    /// The minigun's 0.5 s wind-up: the crosshair grows and no shot goes off before it; its
    /// cooldown sound plays only after a warm-up.
    [Fact]
    public void TheMinigunWindsUpBeforeItsFirstShot()
    {
        Play(8);
        Do("release");
        Assert.False(IsPlaying("MinigunCooldown"));
        Assert.Contains("Crosshair", Do("hold 400 300", "wait 0.3"));
        Assert.True(IsPlaying("MinigunWarmUp"));
        Assert.InRange(ControlManager.Instance.CrosshairScale, 0.5f, 0.9f);
        Do("release", "wait 1");
        Assert.Equal(100, Events.AmmoInClip);
        Assert.True(IsPlaying("MinigunCooldown") && !IsPlaying("MinigunWarmUp"));
        Do("hold 400 300", "wait 1", "release");
        Assert.InRange(Events.AmmoInClip, 100 - 7, 100 - 5);
    }

    /// With aim above finger on, a touch shoots 160 pixels above itself.
    [Fact]
    public void AimAboveFingerShootsAboveTheTouch()
    {
        Play();
        // 160 pixels below the extra time pickup (788, 177).
        Do("touch 788 17");
        Assert.False(IsTaken("ExtraTime"));
        Do("back", "tap EnableHighTarget", "tap Resume", "touch 788 17");
        Assert.True(IsTaken("ExtraTime"));
    }

    /// Going into cover stops a held fire; a release in cover is heard, a press there is not.
    [Fact]
    public void APressIsRefusedInCoverButAReleaseGetsThrough()
    {
        Play(6);
        Do("hold 400 300", "wait 0.5", "tap ToggleCover", "wait 0.5");
        Assert.Equal(30, Events.AmmoInClip);
        Do("release", "tap ToggleCover", "wait 0.5");
        Assert.Equal(30, Events.AmmoInClip);
        Do("tap ToggleCover", "hold 400 300", "tap ToggleCover", "wait 0.5");
        Assert.Equal(30, Events.AmmoInClip);
    }

    /// Only TapScreen fires from a press on the screen and only ScreenDrag aims by a drag; the fire
    /// button then shoots where the crosshair is.
    [Fact]
    public void InScreenDragOnlyADragAimsAndTheCrosshairStaysOnScreen()
    {
        Play();
        Do("drag 100 100");
        Assert.Equal(Vector2.zero, ControlManager.Instance.CrosshairPos);
        GameManager.Instance.SetControlMethod(GameManager.ControlMethod.ScreenDrag);
        GameObject Screen = ControlManager.Instance.gameObject;
        UICamera.Press(Screen, true, new Vector2(788f, 177f));
        Do("wait 0.5");
        UICamera.Press(Screen, false);
        Assert.Equal(8, Events.AmmoInClip);
        // A drag moves the crosshair, held within the screen.
        Do("drag 5000 0");
        Assert.Equal(new Vector2(640f, 0f), ControlManager.Instance.CrosshairPos);
    }

    /// Outside tap mode the fire button shoots through the crosshair, which stays where it is.
    [Fact]
    public void TheFireButtonShootsWhereTheCrosshairIs()
    {
        Play();
        Do("back", "tap SetControlMethodScreenDrag", "tap Resume");
        Transform Crate = UnityPlayer.FindAny("Crate2").transform;
        Vector3 Start = Crate.position;
        Vector2 At = CameraManager.Instance.MainCamera.WorldToScreenPoint(Start);
        Do($"drag {(int)At.x - Screen.width / 2} {(int)At.y - Screen.height / 2}");
        Vector2 Aim = ControlManager.Instance.CrosshairPos;
        Do("hold", "wait 0.2", "release", "wait 0.5");
        Assert.NotEqual(Start, Crate.position);
        Assert.Equal(Aim, ControlManager.Instance.CrosshairPos);
    }

    /// An axis tilt set is the device's again once tilt stops setting it: after a switch to the
    /// joystick nothing drifts and the stick aims.
    [Fact]
    public void AfterTiltTheStickAimsAgain()
    {
        Play();
        Do("back", "tap SetControlMethodTilt", "tap Resume", "tilt 0.2 0 -1", "back", "tap SetControlMethodJoystick", "tap Resume");
        Vector2 Aim = ControlManager.Instance.CrosshairPos;
        Do("wait 0.5");
        Assert.Equal(Aim, ControlManager.Instance.CrosshairPos);
        Do("stick -1 0", "wait 0.1");
        Assert.True(ControlManager.Instance.CrosshairPos.x < Aim.x);
    }
}
