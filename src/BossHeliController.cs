/*
 * Drives a boss helicopter that flies a timed script, aims at the main camera and shoots at it.
 * Update runs the AI step, which writes AccelerationInput, TiltInput and RotationInput, then ticks
 * the weapon cooldowns and animates the windows, rotors, sound and exhaust from the current engine
 * force. FixedUpdate turns those inputs into rigidbody forces and angular velocity, limits speed,
 * height and tilt, and keeps Pivot on the body's position and yaw. Damage lowers health and
 * switches to a low-health mode at 25 or below. Death sets a crash flag, which the AI and
 * collision handling then act on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossHeliController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake and cleared in OnDestroy.
    /// </summary>
    public static BossHeliController Instance;

    public Transform MainRotor;
    public Transform TailRotor;
    public Transform PilotWindow;
    public Transform GunnerWindow;
    public AudioSource HelicopterSound;
    public ParticleSystem ExhaustParticles;
    public ParticleSystem SmokeParticles;
    public ParticleSystem FireParticles;
    public Transform GunPod;
    public Transform GunBarrel;
    /// <summary>
    /// Window openness from 0 (closed) to 1 (open), moved by UpdateWindows at one unit per second.
    /// </summary>
    float PilotWindowOpenPercent;
    float GunnerWindowOpenPercent;

    /// <summary>
    /// Aim on each axis, clamped to 0..1: x yaws the gun pod and y pitches the barrel.
    /// </summary>
    public Vector2 GunRotation;
    /// <summary>
    /// Index 0 is the gun muzzle, and indices 1 and 2 are the rocket launchers that FireRocket
    /// picks between. Each one needs an AudioSource and a ParticleSystem.
    /// </summary>
    public Transform[] WeaponPivot;

    public Transform Pivot;

    public float RocketCooldownTime = 5f;
    /// <summary>
    /// Counts down in Update, and a weapon fires only while its current cooldown is zero or below.
    /// </summary>
    float CurRocketCooldownTime;
    public float BulletCooldownTime = 0.05f;
    float CurBulletCooldownTime;

    public float MaxHeight = 200f;
    public float MinHeight = 0f;
    Vector3 LastPosition;
    public float MaxSpeed = 20f;
    public float MaxAngle = 30f;
    public float MaxEngineForce = 1100;
    /// <summary>
    /// Engine force fraction below which FixedUpdate applies no forces or steering.
    /// </summary>
    public float EngineForcePercentForTakeoff = 0.3f;
    public float VerticalAcceleration = 0.6f;
    public float HorizontalAcceleration = 20f;
    public float RotationSpeed = 3f;
    public float TiltSpeed = 3f;
    public float StabilizationForce = 1f;
    Rigidbody SelfRigidbody;

    public bool WantPilotWindowOpen { get; set; }
    public bool WantGunnerWindowOpen { get; set; }

    /// <summary>
    /// Throttle that can briefly exceed 1 before it is eased back down; it scales the rotor speed,
    /// sound and exhaust.
    /// </summary>
    public float CurEngineForcePercent { get; set; }

    /// <summary>
    /// AccelerationInput 0..1 selects a throttle rate between -VerticalAcceleration and
    /// +VerticalAcceleration. RotationInput is a yaw rate, TiltInput.x rolls and TiltInput.y
    /// pitches.
    /// </summary>
    public float AccelerationInput = 1f;
    /// <summary>
    /// Multiplier on tilt-driven thrust. It drains while the body is rolled near 90 degrees and
    /// regrows toward HorizontalAcceleration.
    /// </summary>
    public float CurHorizontalAcceleration { get; set; }
    public float RotationInput = 0f;
    public Vector2 TiltInput = Vector2.one;

    //AI
    float EventTimer = 0f;
    /// <summary>
    /// Awake multiplies this by completions plus one, so after two completions a boss with 100
    /// health starts with 300.
    /// </summary>
    public int MaxHealth = 100;
    public int RemainingHealth = 100;
    /// <summary>
    /// LowHealthMode is set once. WantToCrash marks death. HasCrashed is set on the first AI frame
    /// after death. IsDead keeps OnBossDeath from running twice.
    /// </summary>
    bool LowHealthMode = false;
    bool WantToCrash = false;
    bool HasCrashed = false;
    bool IsDead = false;
    public LayerMask WeaponHitLayermask;

    private void Awake()
    {
        if (!Instance) Instance = this;
        CurHorizontalAcceleration = HorizontalAcceleration;
        SelfRigidbody = GetComponent<Rigidbody>();
        // Health scales with the active save slot's completion count only when both managers
        // exist; otherwise the inspector values stay.
        if (SaveDataManager.Instance && GameManager.Instance)
        {
            MaxHealth *= (SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions + 1);
            RemainingHealth = MaxHealth;
        }

        if (LevelUIManager.Instance)
            LevelUIManager.Instance.OnBossSpawn();
        // Points the second and third cutscene curves at this helicopter, so CutsceneBeziers needs
        // at least three entries.
        if (CameraManager.Instance)
        {
            CameraManager.Instance.CutsceneBeziers[1].LookTowards[0] = transform;
            CameraManager.Instance.CutsceneBeziers[2].LookTowards[0] = transform;
        }
    }

    private void OnDestroy()
    {
        Instance = null;
        if (LevelUIManager.Instance)
            LevelUIManager.Instance.OnBossDespawn();
    }

    /// <summary>
    /// Health has no lower bound and can go negative. Every hit that leaves 25 or less enables
    /// smoke, and low-health mode starts on the first such hit. The UI is told on every hit.
    /// OnBossDeath runs once, the first time health reaches zero or below. Example: at 30 health, a
    /// 10-damage hit leaves 20, which starts low-health mode and smoke but does not kill.
    /// </summary>
    public void TakeDamage(int Damage, GameObject Hit)
    {
        RemainingHealth -= Damage;
        if (RemainingHealth <= 25)
        {
            EnterLowHealthMode();
            var EmissionOptions = SmokeParticles.emission;
            EmissionOptions.enabled = true;
        }
        LevelUIManager.Instance.OnBossHealthChange();
        if(RemainingHealth <= 0 && !IsDead)
        {
            IsDead = true;
            OnBossDeath();
        }
    }

    /// <summary>
    /// Pays 10000 plus 5000 per completion, so two completions give 20000. It then sets the crash
    /// flag, plays cutscene 2, enables an entry of the current level's map zone list and hides the
    /// dummy helicopter.
    /// </summary>
    public void OnBossDeath()
    {
        var EmissionOptions = FireParticles.emission;
        EmissionOptions.enabled = true;
        GameManager.Instance.AddMoney(10000 + (5000 * SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions), false);
        WantToCrash = true;
        LevelEventManager.Instance.StartPlayCutscene(2);
        LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].MapZoneObjectList[37].SetActive(true);
        LevelEventManager.Instance.DummyHelicopter.SetActive(false);
    }

    public void Cleanup()
    {
        Destroy(this.gameObject);
    }

    private void Update()
    {
        // The whole per-frame update, AI included, is skipped while no level UI exists.
        if (!LevelUIManager.Instance)
            return;
        DoAICalculations();
        if (CurBulletCooldownTime > 0f)
            CurBulletCooldownTime -= Time.deltaTime;
        if (CurRocketCooldownTime > 0f)
            CurRocketCooldownTime -= Time.deltaTime;
        UpdateWindows();
        UpdateRotors();
        UpdateWeaponRotations();
    }

    void UpdateWeaponRotations()
    {
        // After clamping, (v+1)/2 spans only 0.5..1. The pod yaw therefore runs from 90 degrees at
        // x=0 to 205 at x=1, and the barrel from 0 at y=0 to 15 at y=1.
        GunRotation.x = Mathf.Clamp01(GunRotation.x);
        GunRotation.y = Mathf.Clamp01(GunRotation.y);
        GunPod.localEulerAngles = new Vector3(0f, (((230f * ((GunRotation.x + 1f) * 0.5f)) - 25f)), 0f);
        GunBarrel.localEulerAngles = new Vector3(0f,0f, ((30f * ((GunRotation.y + 1f) * 0.5f)) - 15f));
    }

    /// <summary>
    /// Rotations are written only while a window is moving. A fully open window sits at 100 degrees
    /// on z, negative for the gunner.
    /// </summary>
    void UpdateWindows()
    {
        var ShouldUpdatePilot = false;
        var ShouldUpdateGunner = false;

        if (WantPilotWindowOpen && PilotWindowOpenPercent < 1f)
        {
            PilotWindowOpenPercent += Time.deltaTime;
            ShouldUpdatePilot = true;
        }
        else
        if (!WantPilotWindowOpen && PilotWindowOpenPercent > 0f)
        {
            PilotWindowOpenPercent -= Time.deltaTime;
            ShouldUpdatePilot = true;
        }
        PilotWindowOpenPercent = Mathf.Clamp01(PilotWindowOpenPercent);
        if (WantGunnerWindowOpen && GunnerWindowOpenPercent < 1f)
        {
            GunnerWindowOpenPercent += Time.deltaTime;
            ShouldUpdateGunner = true;
        }
        else
        if (!WantGunnerWindowOpen && GunnerWindowOpenPercent > 0f)
        {
            GunnerWindowOpenPercent -= Time.deltaTime;
            ShouldUpdateGunner = true;
        }
        GunnerWindowOpenPercent = Mathf.Clamp01(GunnerWindowOpenPercent);
        if (ShouldUpdatePilot)
        {
            PilotWindow.localEulerAngles = new Vector3(7.6768f, 0f, PilotWindowOpenPercent * 100f);
        }
        if (ShouldUpdateGunner)
        {
            GunnerWindow.localEulerAngles = new Vector3(45.7234f, 0f, -GunnerWindowOpenPercent * 100f);
        }
    }

    void UpdateRotors()
    {
        // At full throttle the rotors turn 1460 degrees per second. Volume reaches 1 at about 0.3
        // throttle (0.3 × 3.333). At 0.5 throttle the exhaust runs at speed 2 with a cap of 50
        // particles.
        if (CurEngineForcePercent > 0f)
        {
            MainRotor.Rotate(new Vector3(0f, -1460f * CurEngineForcePercent * Time.deltaTime, 0f), Space.Self);
            TailRotor.Rotate(new Vector3(0f, 0f, 1460f * CurEngineForcePercent * Time.deltaTime), Space.Self);
            if(!HelicopterSound.isPlaying)
                HelicopterSound.Play();
            HelicopterSound.pitch = 0.1f + CurEngineForcePercent;
            HelicopterSound.volume = Mathf.Clamp01(CurEngineForcePercent * 3.333f);
            if(!ExhaustParticles.isPlaying)
                ExhaustParticles.Play();
            var MainOptions = ExhaustParticles.main;
            MainOptions.startSpeed = new ParticleSystem.MinMaxCurve(4f * CurEngineForcePercent);
            MainOptions.maxParticles = Mathf.FloorToInt(100f * CurEngineForcePercent);
        }
        else
		{
            if(HelicopterSound.isPlaying)
                HelicopterSound.Stop();
            if (ExhaustParticles.isPlaying)
                ExhaustParticles.Stop();
        }
    }

    void FixedUpdate()
    {
        // With the default 0.6, input 1 adds 0.6 per second and input 0.1 gives -0.48 per second.
        // Above 1 the throttle eases back toward 1, and below 0 it is held at 0.
        CurEngineForcePercent += (Time.deltaTime * Mathf.Lerp(-VerticalAcceleration, VerticalAcceleration, AccelerationInput));
        if(CurEngineForcePercent >= 1f)
            CurEngineForcePercent = Mathf.Lerp(CurEngineForcePercent, 1f, Time.deltaTime * 5f);
        else
        if (CurEngineForcePercent <= 0f)
            CurEngineForcePercent = 0f;
        if (CurEngineForcePercent >= EngineForcePercentForTakeoff)
        {
            var CurRotation = this.transform.localEulerAngles;
            SelfRigidbody.AddForce(Vector3.up * (CurEngineForcePercent * MaxEngineForce * VerticalAcceleration)); //Moving Up
            // Adds exactly the body's weight upward, so the lift above is all net upward force.
            SelfRigidbody.AddForce(Vector3.up * (SelfRigidbody.mass * Mathf.Abs(Physics.gravity.y))); //Gravity
            var ShouldTiltX = !Mathf.Approximately(TiltInput.x, 0f);
            var ShouldSpin = !Mathf.Approximately(RotationInput, 0f);
            var ShouldTiltZ = !Mathf.Approximately(TiltInput.y, 0f);
            // With no tilt input, the offset is minus the current signed angle, so the body levels
            // out. TiltInput.x drives the z (roll) angle and TiltInput.y drives the x (pitch)
            // angle.
            float TiltOffsetX = ((ShouldTiltX ? TiltInput.x * TiltSpeed : -FixAngle(this.transform.localEulerAngles.z)) * Time.deltaTime);
            float SpinOffset = ((ShouldSpin ? (RotationInput) * RotationSpeed : 0f) * Time.deltaTime);
            float TiltOffsetZ = ((ShouldTiltZ ? TiltInput.y * TiltSpeed : -FixAngle(this.transform.localEulerAngles.x)) * Time.deltaTime);
            // A tilt step is dropped if it would carry the angle past ±MaxAngle in the direction
            // it is moving.
            if ((FixAngle(this.transform.localEulerAngles.z) + TiltOffsetX > FixAngle(MaxAngle) && TiltOffsetX > 0f)
                || (FixAngle(this.transform.localEulerAngles.z + TiltOffsetX) < -FixAngle(MaxAngle) && TiltOffsetX < 0f))
                TiltOffsetX = 0f;
            if ((FixAngle(this.transform.localEulerAngles.x + TiltOffsetZ) > FixAngle(MaxAngle) && TiltOffsetZ > 0f)
                || (FixAngle(this.transform.localEulerAngles.x + TiltOffsetZ) < -FixAngle(MaxAngle) && TiltOffsetZ < 0f))
                TiltOffsetZ = 0f;
            // Each axis eases toward its target at rate 1 with input, or StabilizationForce
            // without. The three lerps run in turn, so each one acts on the result of the one
            // before.
            SelfRigidbody.angularVelocity = Vector3.Lerp(SelfRigidbody.angularVelocity, this.transform.up * (SpinOffset), ((ShouldSpin ? 1f : StabilizationForce) * Time.deltaTime));
            SelfRigidbody.angularVelocity = Vector3.Lerp(SelfRigidbody.angularVelocity, this.transform.forward * TiltOffsetX, ((ShouldTiltX ? 1f : StabilizationForce) * Time.deltaTime));
            SelfRigidbody.angularVelocity = Vector3.Lerp(SelfRigidbody.angularVelocity, this.transform.right * TiltOffsetZ, ((ShouldTiltZ ? 1f : StabilizationForce) * Time.deltaTime));
            // Speed above MaxSpeed is eased down toward the cap rather than cut off, so brief
            // overshoot remains.
            if(SelfRigidbody.velocity.magnitude > MaxSpeed)
                SelfRigidbody.velocity = Vector3.Lerp(SelfRigidbody.velocity, SelfRigidbody.velocity.normalized * MaxSpeed, Time.deltaTime * 5f);
            // Tilt becomes local thrust: a roll of z degrees pushes sideways by -z times the
            // multiplier, and a pitch of x degrees pushes forward by x times it. Example: a
            // 10-degree pitch with multiplier 20 gives 200 forward.
            SelfRigidbody.AddRelativeForce(new Vector3((CurRotation.z <= 180f ? -CurRotation.z : 360f - CurRotation.z) * CurHorizontalAcceleration, 0f, (CurRotation.x <= 180f ? CurRotation.x : -(360f - CurRotation.x)) * CurHorizontalAcceleration));
            // While rolled between 80 and 100 or between 260 and 280 degrees, the multiplier
            // drains 10 per second while regrowing 2, a net loss of 8 per second.
            if ((CurRotation.z < 100f && CurRotation.z > 80f && CurHorizontalAcceleration > 0f) || (CurRotation.z < 280f && CurRotation.z > 260f && CurHorizontalAcceleration > 0f))
                CurHorizontalAcceleration -= (Time.deltaTime * 10f);
            if (CurHorizontalAcceleration < HorizontalAcceleration)
                CurHorizontalAcceleration += (Time.deltaTime * 2f);
        }
        // Height limits apply only before the crash. Velocity eases toward a vertical speed equal
        // to the overshoot, so being 10 above MaxHeight pulls toward 10 downward.
        if(!WantToCrash)
        {
            if (this.transform.position.y > MaxHeight)
                SelfRigidbody.velocity = Vector3.Lerp(SelfRigidbody.velocity, Vector3.down * (this.transform.position.y - MaxHeight), Time.deltaTime);
            else
            if (this.transform.position.y < MinHeight)
                SelfRigidbody.velocity = Vector3.Lerp(SelfRigidbody.velocity, Vector3.up * (MinHeight - this.transform.position.y), Time.deltaTime);
        }
        Pivot.position = this.transform.position;
        // Pivot copies the position and only the yaw of the rotation.
        Pivot.rotation = Quaternion.Euler(0f, this.transform.eulerAngles.y, 0f);
        LastPosition = this.transform.position;
    }

    /// <summary>
    /// Acts only after the crash teleport and while the cutscene is unfinished. The dummy
    /// helicopter goes to the impact point at ground height, or to a fixed spot if that point is
    /// within 100 units of the origin.
    /// </summary>
    public void OnCollisionEnter(Collision CollisionData)
    {
        if (!HasCrashed || !CameraManager.Instance || CameraManager.Instance.CutsceneFinished)
            return;
        LevelEventManager.Instance.DoExplosion(this.transform.position, false);
        var Position = this.transform.position;
        Position.y = 0f;
        if (Vector3.Distance(Position, Vector3.zero) < 100f)
            Position = new Vector3(140f, 0f, -125f);
        LevelEventManager.Instance.SetDummyHelicopterPosition(Position);
    }

    /// <summary>
    /// Outside a level the AI idles unless the boss is crashing. On the first crashing call the
    /// body is teleported and moved to layer 0. After that, input 0.1 winds the throttle down at
    /// 0.48 per second while full tilt input is held.
    /// </summary>
    void DoAICalculations()
    {
        if (!LevelManager.Instance.IsInLevel && !WantToCrash)
        {
            return;
        }
        EventTimer += Time.deltaTime;
        bool ShouldAimAndFire = true;
        if (WantToCrash)
        {
            if (!HasCrashed)
            {
                this.transform.position = new Vector3(65.7f, 78.9f, 8.2f);
                this.gameObject.layer = 0;
                HasCrashed = true;
            }
            AccelerationInput = 0.1f;
            TiltInput = Vector2.one;
        }
        else
        {
            // Heading and pitch errors toward the camera, each wrapped to -180..180; they drive
            // the yaw input and the pitch input and decide when to fire.
            var LookAngle = Quaternion.LookRotation(CameraManager.Instance.MainCamera.transform.position - this.transform.position).eulerAngles;
            float YAngleDifference = FixAngle(LookAngle.y - this.transform.eulerAngles.y);
            float XAngleDifference = FixAngle(LookAngle.x - this.transform.eulerAngles.x);
            var DistanceFromPlayer = Vector3.Distance(this.transform.position, CameraManager.Instance.MainCamera.transform.position);
            // From 0 to 6 seconds the boss climbs and holds fire unless in low-health mode. From 6
            // to 15 it closes in or backs off by distance. Roll phases then alternate until 41.
            // After that the timer jumps back to 5, so later cycles climb for only one second.
            if (EventTimer >= 0f && EventTimer <= 6f)
            {
                AccelerationInput = 1f;
                if (!LowHealthMode)
                    ShouldAimAndFire = false;
            }
            else if (EventTimer > 6f && EventTimer <= 15f)
            {
                AccelerationInput = 1f;
                if (DistanceFromPlayer >= 100f)
                    TiltInput.y = 1f;
                else if (DistanceFromPlayer < 50f)
                    TiltInput.y = -1f;
                else
                    TiltInput.y = 0f;
            }
            else if (EventTimer > 15f && EventTimer <= 18f)
            {
                AccelerationInput = 1f;
                TiltInput.x = 1f;
            }
            else if (EventTimer > 18f && EventTimer <= 25f)
            {
                AccelerationInput = 1f;
                TiltInput.x = -1f;
            }
            else if (EventTimer > 25f && EventTimer <= 31f)
            {
                AccelerationInput = 1f;
                TiltInput.x = 1f;
            }
            else if (EventTimer > 31f && EventTimer <= 37f)
            {
                AccelerationInput = 1f;
                TiltInput.x = -1f;
                TiltInput.y = 0f;
            }
            else if (EventTimer > 37f && EventTimer <= 41f)
            {
                AccelerationInput = 1f;
                TiltInput.x = 1f;
            }
            else
            {
                AccelerationInput = 1f;
                TiltInput.x = 0f;
                EventTimer = 5f;
            }
            // Beyond 100 units the boss pitches forward. Under 30 it backs off and stays latched
            // backing off until 60. In between it pitches by the vertical error clamped to -1..5.
            if (ShouldAimAndFire)
            {
                if (DistanceFromPlayer >= 100f)
                    TiltInput.y = 1f;
                else if (DistanceFromPlayer < 30f || (LockedUntilFar && DistanceFromPlayer < 60f))
                {
                    TiltInput.y = -1f;
                    LockedUntilFar = true;
                }
                else
                {
                    TiltInput.y = Mathf.Clamp(XAngleDifference, -1f, 5f);
                    LockedUntilFar = false;
                }

                // Fires only when both errors are under 10 degrees. Each such frame also has a
                // 1-in-250 chance of a rocket attempt, which is still subject to the rocket
                // cooldown.
                if (Mathf.Abs(XAngleDifference) < 10f && Mathf.Abs(YAngleDifference) < 10f)
                {
                    FireBullet();
                    if (Random.Range(0, 250) == 0)
                        FireRocket();
                }
                // Yaw input equals the heading error in degrees, so larger errors turn faster.
                RotationInput = YAngleDifference;
            }
        }
    }

    /// <summary>
    /// Latched while backing away from a close player, and cleared once the player is at least 60
    /// but under 100 units away.
    /// </summary>
    bool LockedUntilFar = false;

    /// <summary>
    /// Runs once: raises MaxSpeed by 25%, sets the rocket cooldown to 1 second and sets yaw speed
    /// to 6.
    /// </summary>
    public void EnterLowHealthMode()
    {
        if (LowHealthMode)
            return;
        LowHealthMode = true;
        MaxSpeed *= 1.25f;
        RocketCooldownTime = 1f;
        BulletCooldownTime = 0.05f;
        RotationSpeed = 6f;
    }

    /// <summary>
    /// The bullet's effect is delayed 0.012 seconds per unit of distance, so 100 units takes 1.2
    /// seconds. Sound, flash and cooldown happen whether or not the ray hit anything.
    /// </summary>
    public void FireBullet()
    {
        if (CurBulletCooldownTime > 0f)
            return;

        if(Physics.Raycast(WeaponPivot[0].transform.position, WeaponPivot[0].transform.forward, out RaycastHit Hit, Mathf.Infinity, WeaponHitLayermask))
        {
            StartCoroutine(BulletFlight(Hit.point, Hit.collider.gameObject, Vector3.Distance(WeaponPivot[0].transform.position, Hit.point) * 0.012f));
        }

        WeaponPivot[0].GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.2f);
        WeaponPivot[0].GetComponent<AudioSource>().Play();
        WeaponPivot[0].GetComponent<ParticleSystem>().Emit(1);

        CurBulletCooldownTime = BulletCooldownTime;
    }

    public void FireRocket()
    {
        if (CurRocketCooldownTime > 0f)
            return;
        // Random.Range(0, 2) returns 0 or 1, so the launcher is index 1 or 2.
        var Result = Random.Range(0, 2) + 1;
        WeaponPivot[Result].GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.1f);
        WeaponPivot[Result].GetComponent<AudioSource>().Play();
        WeaponPivot[Result].GetComponent<ParticleSystem>().Emit(1);
        if (Physics.Raycast(WeaponPivot[Result].position, WeaponPivot[Result].forward, out RaycastHit Hit, Mathf.Infinity, WeaponHitLayermask))
        {
            // The explosion is delayed 0.018 seconds per unit, so 50 units takes 0.9 seconds.
            StartCoroutine(RocketFlight(Hit.point, Hit.collider.gameObject, Vector3.Distance(WeaponPivot[Result].position, Hit.point) * 0.018f));
        }

        CurRocketCooldownTime = RocketCooldownTime;
    }

    /// <summary>
    /// A player target not in cover takes damage. Any other target, including a player in cover, is
    /// pushed along the boss's forward if it has a rigidbody and plays one of five ricochet sounds.
    /// </summary>
    IEnumerator BulletFlight(Vector3 Point, GameObject Target, float Time)
    {
        yield return new WaitForSeconds(Time);
        if(Target.CompareTag("Player") && !LevelEventManager.Instance.IsPlayerInCover)
        {
            LevelEventManager.Instance.PlayerDamage();
        }
        else
        {
            if (Target.GetComponent<Rigidbody>() != null)
            {
                Target.GetComponent<Rigidbody>().AddForce(transform.forward * 300f);
            }
            var RandomMetalHit = Random.Range(0, 5) + 1;
            SoundManager.Instance.PlaySound("Ricochet" + RandomMetalHit, Point, 1f, 2f);
        }
    }

    IEnumerator RocketFlight(Vector3 Point, GameObject Target, float Time)
    {
        yield return new WaitForSeconds(Time);
        LevelEventManager.Instance.DoExplosion(Point, true);
    }

    /// <summary>
    /// Folds the angle into 0..360 and then shifts the upper half down into -180..180. Example: 370
    /// gives 10, -90 goes to 270 and back to -90, and 200 gives -160.
    /// </summary>
    public float FixAngle(float Input)
    {
        float Result = Input;
        while (Result < 0) Result += 360;
        while (Result > 360) Result -= 360;
        while (Result > 180) Result -= 360;
        return Result;
    }
}
