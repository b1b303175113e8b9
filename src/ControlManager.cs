/*
 * Turns touch, drag, tilt and axis input into a crosshair position in NGUI units and into shots.
 * Update moves and shows or hides the crosshair, UpdateFiring rate-limits shots, runs any weapon
 * warm-up and casts the firing ray from the main camera, and the scale and alpha methods animate
 * the crosshair after a shot. Optional aim assist pulls the crosshair toward the nearest soldier
 * on screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControlManager : MonoBehaviour
{
    public static ControlManager Instance;
    public UIRoot MainUIRoot;
    public Camera MainUICamera;
    public UISprite Crosshair;
    public float CrosshairSpeed = 1f;

    /// <summary>
    /// Makes sure the cooldown sound plays only after a warm-up sound on the same weapon.
    /// </summary>
    private bool IsCooldownSoundPending = false;
    
    /// <summary>
    /// NGUI units with (0, 0) at the screen centre, kept inside the NGUI screen bounds by
    /// UpdateCrosshairPosition.
    /// </summary>
    public Vector2 CrosshairPos
    {
        get;
        set;
    }

    public float CrosshairScale
    {
        get;
        set;
    }

    public float CrosshairTime
    {
        get;
        set;
    }

    /// <summary>
    /// When set, the crosshair fades out and hides after each shot instead of staying visible.
    /// </summary>
    public bool HideCrosshairAfterTime
    {
        get;
        set;
    }

    /// <summary>
    /// While set, Update tries to fire every frame; weapons fired by a single press clear it after
    /// each shot.
    /// </summary>
    public bool WantFiring
    {
        get;
        set;
    }

    public float TimeSinceLastBulletFired
    {
        get;
        set;
    }

    /// <summary>
    /// Time since the fire button went down, which sets the warm-up before the first shot.
    /// </summary>
    public float TimeSinceInitialFired
    {
        get;
        set;
    }

    void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    /// <summary>
    /// Only the tap-screen control method fires on press; the other methods are handled elsewhere.
    /// </summary>
    void OnPress(bool IsDown)
    {
        switch(GameManager.Instance.SelectedControlMethod)
        {
            case GameManager.ControlMethod.ScreenDrag:
                break;

            case GameManager.ControlMethod.Joystick:
                break;

            case GameManager.ControlMethod.Buttons:
                break;

            case GameManager.ControlMethod.TapScreen:
                OnWantFire(IsDown);
                break;

            case GameManager.ControlMethod.Tilt:
                break;

        }
    }

    /// <summary>
    /// Scales the screen-pixel drag into NGUI units before it moves the crosshair in screen-drag
    /// mode.
    /// </summary>
    void OnDrag(Vector2 Delta)
    {
        Delta.x *= GameManager.Instance.NGUIScreenSizeFactor().x;
        Delta.y *= GameManager.Instance.NGUIScreenSizeFactor().y;

        switch (GameManager.Instance.SelectedControlMethod)
        {
            case GameManager.ControlMethod.ScreenDrag:
                CrosshairPos += Delta * CrosshairSpeed;
                break;
        }
    }

    public void OnWantFire(bool WantFire)
    {
        // A request to start firing is dropped when the player can't fire, but a release always
        // goes through, so firing can always stop.
        if (WantFire && !LevelEventManager.Instance.CanPlayerFire())
        {
            return;
        }

        WantFiring = WantFire;
        TimeSinceInitialFired = 0;
        // Weapon 8 gets a warm-up sound on press and a cooldown sound on release.
        if (WeaponManager.Instance.GetCurrentEquippedWeapon() == 8)
        {
            if (WantFiring)
            {
                IsCooldownSoundPending = true;
                SoundManager.Instance.StopSound("MinigunCooldown");
                SoundManager.Instance.PlaySound("MinigunWarmUp", 1f,1f);
            }
            else if (IsCooldownSoundPending)
            {
                // The cooldown plays only if a warm-up started it, so a release without an earlier
                // press stays silent.
                SoundManager.Instance.StopSound("MinigunWarmUp");
                SoundManager.Instance.PlaySound("MinigunCooldown", 1f, 1f);
                IsCooldownSoundPending = false;
            }
        }
    }

    /// <summary>
    /// Clamps first, then moves the sprite, so the stored position never leaves the screen bounds.
    /// </summary>
    public void UpdateCrosshairPosition()
    {
        Vector2 MinimumScreenPosition = GameManager.Instance.NGUIMinScreenBounds();
        Vector2 MaximumScreenPosition = GameManager.Instance.NGUIMaxScreenBounds();
        CrosshairPos = new Vector2(Mathf.Clamp(CrosshairPos.x, MinimumScreenPosition.x, MaximumScreenPosition.x), Mathf.Clamp(CrosshairPos.y, MinimumScreenPosition.y, MaximumScreenPosition.y));
        Crosshair.cachedTransform.localPosition = CrosshairPos;
    }

    public void ResetCrosshair()
    {
        // Does nothing once the crosshair is hidden, so the reset runs only once for each period
        // the player can't fire.
        if(!Crosshair.cachedGameObject.activeSelf)
        { 
            return;
        }

        Crosshair.cachedGameObject.SetActive(false);
        CrosshairPos = Vector2.zero;
        Crosshair.alpha = 1f;
        CrosshairScale = 1f;
        Crosshair.cachedTransform.localScale = Vector3.one;
        CrosshairTime = 0f;
    }

    void Update()
    {
        if(!LevelManager.Instance.IsInLevel)
        {
            return;
        }

        // The shot timers run in scaled time, so they stop while the game is paused.
        TimeSinceLastBulletFired += Time.deltaTime;
        TimeSinceInitialFired += Time.deltaTime;

        // While firing is blocked, the crosshair is hidden and reset, and no input is read.
        if(!LevelEventManager.Instance.CanPlayerFire())
        {
            ResetCrosshair();
            return;
        }
        else if(!HideCrosshairAfterTime && !Crosshair.cachedGameObject.activeSelf)
        {
            Crosshair.cachedGameObject.SetActive(true);
        }

        switch(GameManager.Instance.SelectedControlMethod)
        {
            case GameManager.ControlMethod.Tilt:
                // Axis input is added per frame, not per second: 30 NGUI units per full tilt and
                // 10 otherwise.
                CrosshairPos += new Vector2(InputManager.Instance.GetAxis("Horizontal"), InputManager.Instance.GetAxis("Vertical")) * 30f;
                break;

            default:
                CrosshairPos += new Vector2(InputManager.Instance.GetAxis("Horizontal"), InputManager.Instance.GetAxis("Vertical")) * 10f;
                break;
        }

        if(WantFiring)
        {
            UpdateFiring();
        }

        // Aim assist runs before the clamp, so its pull also stays inside the screen.
        if(Crosshair.isActiveAndEnabled)
        {
            if(GameManager.Instance.UseAimAssist)
            {
                UpdateLockOn();
            }

            UpdateCrosshairPosition();
            UpdateCrosshairScale();
            UpdateCrosshairAlpha();
        }
    }

    /// <summary>
    /// Fires at most one shot per call. The first shots wait out the weapon's warm-up, during which
    /// the crosshair grows from 0 to full size.
    /// </summary>
    void UpdateFiring()
    {
        //If the time hasn't exceeded the min time allowed per shot
        if (TimeSinceLastBulletFired < WeaponManager.Instance.GetWeaponWaitBetweenShots(WeaponManager.Instance.GetCurrentEquippedWeapon()))
        {
            return;
        }

        //Grab last known touch screen location
        Vector3 LastKnownPosition = UICamera.lastEventPosition;

        if(GameManager.Instance.SelectedControlMethod != GameManager.ControlMethod.TapScreen)
        {
            // Outside tap mode the crosshair aims: its NGUI position back in screen pixels.
            LastKnownPosition = new Vector2(CrosshairPos.x / GameManager.Instance.NGUIScreenSizeFactor().x + NGUITools.screenSize.x / 2f, CrosshairPos.y / GameManager.Instance.NGUIScreenSizeFactor().y + NGUITools.screenSize.y / 2f);
        }
        else if(GameManager.Instance.UseHigherCrosshair)
        {
            // Tap mode can aim 160 screen pixels above the finger, so the finger doesn't cover the
            // target.
            LastKnownPosition = new Vector2(LastKnownPosition.x, LastKnownPosition.y + 160f);
        }

        //Setup raycast
        Ray R = CameraManager.Instance.MainCamera.ScreenPointToRay(new Vector3(LastKnownPosition.x, LastKnownPosition.y, CameraManager.Instance.MainCamera.nearClipPlane));

        // During the warm-up, the crosshair scale is the warm-up fraction done, and the method
        // returns before firing. TimeSinceLastBulletFired is left running, so the first real shot
        // isn't delayed further.
        if (TimeSinceInitialFired < WeaponManager.Instance.GetWeaponWaitBeforeFire(WeaponManager.Instance.GetCurrentEquippedWeapon()))
        {
            Crosshair.alpha = 1f;
            CrosshairTime = 1f;
            CrosshairScale = TimeSinceInitialFired / WeaponManager.Instance.GetWeaponWaitBeforeFire(WeaponManager.Instance.GetCurrentEquippedWeapon());
            Crosshair.cachedTransform.localScale = new Vector3(CrosshairScale, CrosshairScale, CrosshairScale);
            CrosshairPos = GameManager.Instance.ScreenToNGUIPosition(LastKnownPosition);
            Crosshair.cachedGameObject.SetActive(true);
            return;
        }
        else
        {
            // The shot goes along a ray from the main camera through the aim point, starting at
            // the near clip plane.
            LevelEventManager.Instance.BulletFired(R);

            // With ammo left, the crosshair pops to 1.5 scale at the aim point;
            // UpdateCrosshairScale shrinks it back to 1 in 0.5 s.
            if (LevelEventManager.Instance.AmmoInClip > 0)
            {
                CrosshairScale = 1.5f;
                CrosshairPos = GameManager.Instance.ScreenToNGUIPosition(LastKnownPosition);
                CrosshairTime = 1.5f;
                Crosshair.cachedGameObject.SetActive(true);
            }
        }

        //Reset timer used to time shots
        TimeSinceLastBulletFired = 0;

        //Based on the weapon being used..
        switch (WeaponManager.Instance.GetWeaponFireMethod(WeaponManager.Instance.GetCurrentEquippedWeapon()))
        {
            // Press weapons fire once per press; other fire methods keep firing while the button
            // is held.
            case WeaponManager.FireMethods.Press:
                WantFiring = false;
                break;
        }
    }

    /// <summary>
    /// When hiding after time, CrosshairTime counts down and the crosshair hides at 0. After a shot
    /// it starts at 1.5, stays fully opaque for 0.5 s, then fades over the last second.
    /// </summary>
    void UpdateCrosshairAlpha()
    {
        if (HideCrosshairAfterTime)
        {
            CrosshairTime -= Time.deltaTime;
            if (CrosshairTime <= 0)
            {
                Crosshair.cachedGameObject.SetActive(false);
            }
        }

        // The crosshair stays fully opaque while it is still enlarged or when hiding is off.
        Crosshair.alpha = Mathf.Clamp01(CrosshairScale > 1 || !HideCrosshairAfterTime ? 1f : CrosshairTime);
    }

    void UpdateCrosshairScale()
    {
        if (CrosshairScale > 1)
        {
            Crosshair.alpha = 1f;
            // Shrinks by one unit per second and never goes below 1.
            CrosshairScale = CrosshairScale - Time.deltaTime <= 1 ? 1 : CrosshairScale - Time.deltaTime;
            Crosshair.cachedTransform.localScale = new Vector3(CrosshairScale, CrosshairScale, CrosshairScale);
        }
    }

    /// <summary>
    /// Finds the active soldier whose aim point lies closest to the crosshair, within 50 screen
    /// pixels, and nudges the crosshair toward it.
    /// </summary>
    void UpdateLockOn()
    {
        List<int> ActiveAI = LevelEventManager.Instance.GetActiveAI(true);
        float DistToClosestSoldier = float.MaxValue;
        Vector2 ScreenPosToTarget = Vector2.zero;
        for(int I = 0; I < ActiveAI.Count; I++)
        {
            SoldierHandler SH = SoldierManager.Instance.CurrentLevelSoldiers[ActiveAI[I]].GetComponent<SoldierHandler>();
            // The aim point sits 1.5 units above the soldier's origin, compared in screen pixels
            // with the crosshair's screen position.
            Vector2 SoldierPos = CameraManager.Instance.MainCamera.WorldToScreenPoint(SH.transform.position + (Vector3.up * 1.5f));
            Vector2 CrosshairScreenPos = MainUICamera.WorldToScreenPoint(Crosshair.cachedTransform.position);
            float Distance = Vector2.Distance(CrosshairScreenPos, SoldierPos);

            // Only soldiers within 50 pixels count. For example, of two soldiers at 40 and 30
            // pixels, the one at 30 is chosen.
            if(Distance <= 50f && Distance < DistToClosestSoldier)
            {
                ScreenPosToTarget = SoldierPos - CrosshairScreenPos;
                DistToClosestSoldier = Distance;
            }
        }

        if(DistToClosestSoldier <= 50f)
        {
            // The crosshair moves 5 times deltaTime of the gap towards the target each frame; the
            // gap in screen pixels is scaled to NGUI units first.
            ScreenPosToTarget.x *= GameManager.Instance.NGUIScreenSizeFactor().x;
            ScreenPosToTarget.y *= GameManager.Instance.NGUIScreenSizeFactor().y;
            CrosshairPos += (ScreenPosToTarget * (Time.deltaTime * 5f));
        }
    }
}
