/*
 * Runs a wave-by-wave on-rails shooter level from one scene singleton. Each frame it either moves
 * the player camera along the current wave's bezier segment or, once the player has stopped,
 * drives that wave's soldiers, and it ends the wave when none are left alive. A wave ends through
 * OnWaveEnd, which either saves a checkpoint or picks the next wave from the point type in the
 * level data; AIWaveJump then runs MoveToWave, SetupWave and OnWaveStart in that order to place
 * soldiers and start the next move. Player shots, damage, cover, pickups, explosions, pooled
 * particles and the death slow-motion all read and write the shared counters here, and LevelReset
 * puts them and the scene's rigidbodies back before LevelEnter starts again. Soldier lookups
 * depend on GetActiveAI mapping spawn data entries onto SoldierManager's list in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelEventManager : MonoBehaviour 
{
    #region VARIABLE DEFINITIONS
    /// <summary>
    /// Set in Awake to the first instance that wakes; other scripts reach this manager through it.
    /// </summary>
    public static LevelEventManager Instance;

    #region Reference Prefabs
    public GameObject BulletHoleDecal;
    public GameObject SmokeParticles;

    public MotionBlur DeathMotionBlur;
    public UIWidget DeathOverlay;
    public TweenAlpha DeathLabelTween;
    public UITweener DeathArmoryLabelTween;
    public PickupRewardTextHandler PickupRewardText;
    public PickupRewardTextHandler BonusRewardText;

    public WarehouseDoorHandler WarehouseDoor;

    public GameObject BossObject;
    #endregion

    #region Level State Variables
    /// <summary>
    /// Index into the current level's PlayerCameraData, and the WaveID that spawn data entries are
    /// matched against; changed by LevelReset, LevelEnter and MoveToWave.
    /// </summary>
    public int CurrentWave { get; set; }
    public bool IsPlayerMoving { get; set; }
    public bool IsPlayerInCover { get; set; }
    /// <summary>
    /// Progress from 0 to 1 along the current wave's player bezier; reaching 1 ends the move and
    /// calls OnReachWaveDestination.
    /// </summary>
    public float PlayerPercentFromDest { get; set; }
    /// <summary>
    /// Counts down in Update, and at zero or below the level ends on the Fail screen; shooting an
    /// ExtraTime pickup adds 30 seconds.
    /// </summary>
    public float RemainingLevelTime { get; set; }
    public float TotalLevelTime { get; set; }
    public int TotalLevelShotsFired { get; set; }
    public int TotalLevelShotsHit { get; set; }
    public int TotalLevelHeadshots { get; set; }
    public int TotalLevelEarnings { get; set; }

    /// <summary>
    /// Rounds left in the clip; refilled to the weapon's full amount on every cover toggle and
    /// every wave change.
    /// </summary>
    public int AmmoInClip { get; set; }
    /// <summary>
    /// Hit points: PlayerDamage takes one, a MedKit adds one while below 5, and zero or less starts
    /// the death sequence in Update.
    /// </summary>
    public int HealthRemaining { get; set; }

    /// <summary>
    /// Unscaled seconds since health reached zero; drives the slow-motion, blur and overlay, and
    /// the sequence finishes at 8.
    /// </summary>
    public float TimeSinceDeath { get; set; }

    /// <summary>
    /// Guards AIWaveJump so only one MoveToWave coroutine runs at a time; cleared at the end of
    /// that coroutine.
    /// </summary>
    private bool IsNextWavePending;

    public GameObject CutsceneSkipLabel;

    public GameObject HideToReloadTutorial;
    public GameObject LeaveCoverToShootTutorial;

    public GameObject DummyHelicopter;
    #endregion

    #region Internal State Variables
    /// <summary>
    /// Decals and smoke spawned by shots; destroyed and cleared in LevelReset.
    /// </summary>
    private List<GameObject> ActiveBulletHoles = new List<GameObject>();

    private List<GameObject> ActiveSmokeParticles = new List<GameObject>();
    
    /// <summary>
    /// Filled in the inspector; Awake stores each body's start pose at the same index in the two
    /// lists below, and LevelReset and DoExplosion walk this list.
    /// </summary>
    public List<Rigidbody> SceneRigidbodies = new List<Rigidbody>();
    private List<Vector3> StoredRigidbodyPositions = new List<Vector3>();
    private List<Quaternion> StoredRigidbodyRotations = new List<Quaternion>();

    /// <summary>
    /// Set when the last soldier of a stationary wave dies, so OnWaveEnd runs once per wave;
    /// OnWaveStart clears it.
    /// </summary>
    private bool HasCurrentWaveCompleted;
    /// <summary>
    /// True from the 5 second mark of the death sequence until it finishes, so the death label
    /// tween starts once.
    /// </summary>
    private bool IsDeathSequencePlaying;

    /// <summary>
    /// Camera rigidbody position on the previous moving frame; Vector3.zero means none yet, and the
    /// first step is then taken as zero distance.
    /// </summary>
    private Vector3 LastPosition = Vector3.zero;
    private float DistanceMoved;

    /// <summary>
    /// Headbob phase, kept roughly between 0 and 1, raised by walked distance while HeadbobUpwards
    /// is set and lowered otherwise.
    /// </summary>
    private float HeadbobValue;
    private bool HeadbobUpwards;

    /// <summary>
    /// Degrees of the camera roll, from 0 to 360, advanced while IsRollPending is set.
    /// </summary>
    private float RollValue;
    public bool IsRollPending { get; set; }
    #endregion
    #endregion

    /// <summary>
    /// The path percent advances by PlayerSpeed divided by the segment length each second, so this
    /// is world units per second; OnWaveStart changes it on some waves.
    /// </summary>
    public float PlayerSpeed = 0.25f;
    /// <summary>
    /// Base soldier speed along their spawn beziers, scaled per soldier by SpeedMultiplier and
    /// divided by the path length.
    /// </summary>
    public float AISpeed = 0.025f;
    /// <summary>
    /// Last point taken from the player bezier; Vector3.zero marks the first frame of a move, which
    /// skips the distance measurement, and it is set back to zero when the destination is reached.
    /// </summary>
    private Vector3 LastWantedPos = Vector3.zero;
    public GameObject ExplosionTemplate;
    public GameObject OilLeakTemplate;
    /// <summary>
    /// Whether the wave had live soldiers, or a boss controller from wave 82 on, when it started;
    /// decides the thumbnail save in OnWaveEnd and hiding the move-up message on arrival.
    /// </summary>
    private bool WaveHasEnemies;

    /// <summary>
    /// Keeps the first instance as Instance, then puts each listed rigidbody to sleep and records
    /// its pose. Missing entries are removed with RemoveAt(i--), so the loop revisits the index
    /// that now holds the next body and the pose lists stay in step with SceneRigidbodies.
    /// </summary>
    private void Awake()
    {
        Instance = (Instance == null) ? this : Instance;

        for(int i = 0; i < SceneRigidbodies.Count; i++)
        {
            if(SceneRigidbodies[i] != null)
            {
                SceneRigidbodies[i].Sleep();

                StoredRigidbodyPositions.Add(SceneRigidbodies[i].transform.position);
                StoredRigidbodyRotations.Add(SceneRigidbodies[i].transform.rotation);
            }
            else
            {
                Debug.LogWarning("Defined rigidbody was missing! Make sure to update the LevelEventManager list of SceneRigidbodies after making scene changes regarding rigidbodies!");
                SceneRigidbodies.RemoveAt(i--);
            }
        }
    }

    #region OBJECT RESETTERS
    /// <summary>
    /// When true, the next SetupWave or the end of PlayCutscene snaps the camera straight to the
    /// path point instead of easing toward a target, and clears the flag; LevelReset and
    /// PlayCutscene set it.
    /// </summary>
    private bool IsPendingForceCameraSet = true;

    /// <summary>
    /// Moves the helicopter and writes the position into the active slot, saving the slot data at
    /// once; LevelReset calls it with the saved values, so the stored position is rewritten
    /// unchanged.
    /// </summary>
    public void SetDummyHelicopterPosition(Vector3 Position)
    {
        DummyHelicopter.transform.position = Position;

        SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].DummyHelicopterPositionX = Position.x;
        SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].DummyHelicopterPositionY = Position.y;
        SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].DummyHelicopterPositionZ = Position.z;

        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotData);
    }
    #endregion

    #region UPDATE LOOPS
    /// <summary>
    /// Per-frame loop, idle outside a level. At zero health it plays the death sequence; otherwise
    /// it fades the hit overlay, runs the stationary wave (AI actions, then OnWaveEnd once no
    /// soldiers are left) or moves the camera along the path, and counts down the level timer.
    /// </summary>
    public void Update()
    {
        if(!LevelManager.Instance.IsInLevel)
            return;

        if(HealthRemaining <= 0)
        {
            // The Fail screen being active is what keeps this first-frame setup from repeating on
            // later death frames.
            if(!ScreenManager.Instance.IsScreenActive(ScreenManager.ScreenType.Fail))
            {
                ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Fail, true);

                if(SaveDataManager.Instance.SettingsData.QualityLevel != GameManager.QualityModes.Low)
                    GameManager.Instance.SaveSlotThumbnail(GameManager.Instance.ActiveSaveFile);
                    
                // Stores the health at death, zero or less; LevelReset reads it back and raises
                // anything at or below 3 to 3.
                SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].LastHealthRemaining = HealthRemaining;

                SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotData);

                // PlayReverse then ResetToBeginning returns the death label to its start, so
                // PlayForward at 5 seconds shows it from the beginning.
                DeathLabelTween.PlayReverse();
                DeathLabelTween.ResetToBeginning();

                DeathArmoryLabelTween.ResetToBeginning();

                if(!SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].HasViewedArmory)
                    DeathArmoryLabelTween.PlayForward();
                else
                    DeathArmoryLabelTween.enabled = false;

                DeathMotionBlur.enabled = true;

                SoundManager.Instance.StopAllSound(false);
                SoundManager.Instance.PlaySound("DeathMusic", 1f, 1f);
            }

            // Unscaled time is used because timeScale drops below 1 here. Example: at 0.1 s
            // timeScale is 1 - 0.5 = 0.5, from 0.19 s it stays at the 0.05 floor, and the overlay
            // alpha reaches 1 at 5 s.
            TimeSinceDeath += Time.unscaledDeltaTime;
            Time.timeScale = Mathf.Clamp(1f - (TimeSinceDeath * 5f), 0.05f, 1f);
            DeathMotionBlur.blurAmount = TimeSinceDeath / 2f;
            DeathOverlay.alpha = Mathf.Clamp01(TimeSinceDeath / 5f);

            CameraManager.Instance.CurrentCameraMode = CameraManager.CameraMode.IngameDeath;

            // The death camera aims from 2 units below and 3 units behind the wave's out-of-cover
            // spot, turned 70 degrees about its x axis.
            Transform WantedTransform = LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].OutCover;

            if(WantedTransform != null)
            {
                CameraManager.Instance.SetMainTargetPosition(
                    WantedTransform.position + Vector3.down * 2f - (WantedTransform.forward * 3f)
                );

                CameraManager.Instance.SetMainTargetRotation(
                    WantedTransform.rotation * Quaternion.Euler(new Vector3(-70f, 0f, 0f))
                );
            }

            // The label starts once at 5 seconds; after IsDeathSequencePlaying is set, later
            // frames fall through to the 8 second check that finishes the sequence.
            if(TimeSinceDeath >= 5f && !IsDeathSequencePlaying)
            {
                IsDeathSequencePlaying = true;
                DeathLabelTween.PlayForward();
            }
            else if(TimeSinceDeath >= 8f)
            {
                DeathMotionBlur.extraBlur = false;
                // Clearing IsInLevel makes Update return early from the next frame, so this
                // cleanup runs once; time scale and effects go back to normal before the menu
                // camera and level cleanup.
                LevelManager.Instance.IsInLevel = false;

                DeathMotionBlur.blurAmount = 0f;
                DeathMotionBlur.enabled = false;
                Time.timeScale = 1f;

                DeathOverlay.alpha = 0f;

                IsDeathSequencePlaying = false;

                SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotThumbnailData);

                CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
                LevelManager.Instance.LevelCleanup(false);

                // Logs the wave of death and the last path choice to analytics.
                GoogleAnalytics.Instance.LogEvent("Death", "Wave " + CurrentWave, "Last path wave " + PathSelectPopup.Instance.LastPathSelectWaveID + " selected path " + PathSelectPopup.Instance.LastPathSelectPath, 0);

                // On wave 85 a tips message follows the return to the menu.
                if(CurrentWave == 85)
                    MessagePopupManager.Instance.ShowMessage("Boss Tips", "Patience is key! Take cover whilst bullets are being fired near you! A new weapon will also deal more damage to the helicopter!");
            }
        }
        else
        {
            // Fades the hit overlay by 0.25 per second, stopping at 0. From the 0.5 set by
            // PlayerDamage this takes 2 seconds, and PlayerDamage ignores hits during that time.
            if(DeathOverlay.alpha > 0f)
                DeathOverlay.alpha = (DeathOverlay.alpha - (Time.deltaTime * 0.25f) <= 0f) ? 0f : (DeathOverlay.alpha - (Time.deltaTime * 0.25f));

            // Alive non-vehicle soldiers of this wave, as indexes into SoldierManager's list.
            List<int> AliveAIIds = GetActiveAI(CurrentWave);

            LevelEventData LevelData = LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel];

            if(!IsPlayerMoving)
            {
                // The wave stays active while any listed soldier lives, or on wave 85 while a boss
                // controller exists; only when neither holds does the wave end, once.
                if(AliveAIIds.Count > 0 || BossHeliController.Instance != null && CurrentWave == 85)
                    UpdateAIActions(AliveAIIds);
                else if(!HasCurrentWaveCompleted)
                {
                    HasCurrentWaveCompleted = true;
                    OnWaveEnd();
                }
            }
            else
            {
                Vector3 CalcPosition = Vector3.zero;
                Quaternion CalcRotation = Quaternion.identity;

                // These checks only log, and the frame carries on.
                if(LevelData == null)
                    Debug.LogError("LevelData is null!");

                if(LevelData.PlayerMovementBezier == null)
                    Debug.LogError("PlayerMovementBezier is null!");

                if(CameraManager.Instance.MainCameraRigidbody == null)
                    Debug.LogError("MainCameraRigidbody is null!");

                // An ordinary segment is walked smoothly. A teleport point jumps the camera to the
                // start of the next wave's segment and finishes the move in one frame.
                if(LevelData.PlayerMovementBezier.IsTeleportPoint(CurrentWave) == false)
                {
                    float BezierLength = LevelData.PlayerMovementBezier.GetLength(CurrentWave, 5);

                    // The two factors of 30 cancel, leaving PlayerSpeed / length per second.
                    // Example: speed 0.25 on a 5 unit segment gives 0.05 per second, so the move
                    // takes 20 seconds; Clamp01 stops it at exactly 1.
                    PlayerPercentFromDest = 
                        Mathf.Clamp01(PlayerPercentFromDest + (PlayerSpeed * 30) / (BezierLength * 30) * Time.deltaTime);

                    float DistanceMoved = 0f;

                    // The first frame of a move only records the start point, so the walked
                    // distance stays zero.
                    if(LastWantedPos == Vector3.zero)
                    {
                        CalcPosition = LevelData.PlayerMovementBezier.GetPoint(PlayerPercentFromDest, CurrentWave);

                        LastWantedPos = CalcPosition;
                    }
                    else
                    {
                        // Distance is measured on the camera rigidbody, not the bezier point, so
                        // the bob follows how far the camera actually travelled.
                        if(LastPosition != Vector3.zero)
                            DistanceMoved = ((CameraManager.Instance.MainCameraRigidbody.transform.position - LastPosition)).magnitude; 
                        else
                            DistanceMoved = 0f;
                    }
                    
                    LastPosition = CameraManager.Instance.MainCameraRigidbody.transform.position;

                    // The phase rises by half the walked distance and falls by two thirds of it.
                    // Example: at 0.1 units per frame it gains 0.05 and reaches 1 after 20 frames,
                    // then flips; on the way down it returns to 0 in 15 frames and plays a random
                    // Stone1 to Stone5 footstep.
                    HeadbobValue += DistanceMoved / ((HeadbobUpwards) ? 2f : -1.5f);

                    if(HeadbobValue >= 1f && HeadbobUpwards)
                    {
                        HeadbobUpwards = false;
                    }
                    else if(HeadbobValue <= 0f && !HeadbobUpwards)
                    {
                        HeadbobUpwards = true;

                        SoundManager.Instance.PlaySound("Stone" + (UnityEngine.Random.Range(0, 5) + 1), 1f, 1f);
                    }

                    CalcPosition = LevelData.PlayerMovementBezier.GetPoint(PlayerPercentFromDest, CurrentWave);

                    LastWantedPos = CalcPosition;

                    // The bob lifts the camera up to 0.4 units and sweeps pitch from -1 to 2
                    // degrees and roll from -0.5 to 0.5 degrees as the phase goes from 0 to 1.
                    Vector3 HeadbobPositionOffset = 
                        Vector3.up * 0.4f * HeadbobValue;

                    CalcRotation = LevelData.PlayerMovementBezier.GetDirection(PlayerPercentFromDest, CurrentWave);

                    Quaternion HeadbobRotationOffset = 
                        Quaternion.Euler(Vector3.right * Mathf.Lerp(-1f, 2f, HeadbobValue)) *
                        Quaternion.Euler(Vector3.forward * Mathf.Lerp(-0.5f, 0.5f, HeadbobValue));


                    // The roll turns 360 degrees per second, so a pending roll takes about one
                    // second before it resets and clears the flag.
                    if(IsRollPending)
                    {
                        RollValue += Time.deltaTime * 360f;

                        if(RollValue >= 360f)
                        {
                            RollValue = 0f;
                            IsRollPending = false;
                        }
                    }

                    // While the roll is pending, the camera is also lowered by 2 units.
                    Vector3 CutsceneOffsetPosition = Vector3.down * (IsRollPending ? 2f : 0f);
                    Quaternion CutsceneOffsetRotation = Quaternion.Euler(Vector3.right * RollValue);

                    CalcPosition = CalcPosition + HeadbobPositionOffset;
                    CalcRotation = CalcRotation * HeadbobRotationOffset;


                    CalcPosition = CalcPosition + CutsceneOffsetPosition;
                    CalcRotation = CalcRotation * CutsceneOffsetRotation;

                    // Vector3.zero and Quaternion.identity act as "no value" here, so a point
                    // exactly at the origin is not sent.
                    if(CalcPosition != Vector3.zero)
                    {
                        CameraManager.Instance.SetMainTargetPosition(CalcPosition);

                        if(CalcRotation != Quaternion.identity)
                            CameraManager.Instance.SetMainTargetRotation(CalcRotation);
                    }


                }
                else
                {
                    // PlayerPercentFromDest is still 0 from SetupWave here, so this reads the
                    // start of the next wave's segment; setting it to 1 then completes the move
                    // below.
                    Vector3 NextPosition = LevelData.PlayerMovementBezier.GetPoint(PlayerPercentFromDest, CurrentWave + 1);

                    PlayerPercentFromDest = 1f;

                    CalcPosition = NextPosition;
                    CalcRotation = LevelData.PlayerMovementBezier.GetDirection(PlayerPercentFromDest, CurrentWave + 1);
                    
                    // SetMainPosition snaps rather than easing toward a target.
                    CameraManager.Instance.SetMainPosition(CalcPosition);
                }

                // Clearing LastWantedPos makes the next move start with a zero-distance frame.
                if(PlayerPercentFromDest >= 1f)
                {
                    LastWantedPos = Vector3.zero;
                    OnReachWaveDestination();
                }
            }

            // Both timers use scaled time, so a zero timeScale freezes them.
            TotalLevelTime += Time.deltaTime;
            RemainingLevelTime -= Time.deltaTime;

            // Running out of time goes straight to the Fail screen, without the death sequence.
            if(RemainingLevelTime <= 0f)
            {
                LevelManager.Instance.IsInLevel = false;
                ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Fail, true);
            }
        }
    }
    #endregion

    #region OLD WAVE EVENTS
    /// <summary>
    /// Public entry that runs PlayCutscene as a coroutine on this component.
    /// </summary>
    public void StartPlayCutscene(int ForceCutsceneId = -1)
    {
        StartCoroutine(PlayCutscene(ForceCutsceneId));
    }

    /// <summary>
    /// Leaves level play, shows the cutscene screen, resets CameraManager's cutscene state and
    /// polls each frame until CameraManager.CutsceneFinished turns true. It then records the wave
    /// as LastCutscene, returns to the in-game camera, waits half a real-time second, snaps the
    /// camera to the path point and resumes play, completing the level if this wave is an EndPoint.
    /// </summary>
    public IEnumerator PlayCutscene(int ForceCutsceneId = -1)
    {
        LevelManager.Instance.IsInLevel = false;

        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Cutscene);

        // The skip label shows after at least one completion, or when this wave's cutscene was the
        // last one watched.
        if(SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].TotalCompletions >= 1 ||
           (SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].LastCutscene == LevelEventManager.Instance.CurrentWave))
        {
            CutsceneSkipLabel.SetActive(true);
        }
        else
            CutsceneSkipLabel.SetActive(false);
        
        

        CameraManager.Instance.CutsceneFinished = false;
        CameraManager.Instance.CutsceneTimer = 0f;
        CameraManager.Instance.CutsceneStage = 0;
        CameraManager.Instance.LastRegisteredCutsceneStage = -1;
        CameraManager.Instance.PendingStageChange = false;

        // A non-negative ForceCutsceneId wins. Otherwise the id comes from the active checkpoint
        // section, and sections other than 0, 3, 4 and 5 keep whatever id CameraManager already
        // holds.
        if(ForceCutsceneId >= 0)
            CameraManager.Instance.CutsceneId = ForceCutsceneId;
        else
        {
            switch(LevelManager.Instance.ActiveCheckpointSection)
            {
                case 0:
                    CameraManager.Instance.CutsceneId = 0;
                break;

                case 3:
                    CameraManager.Instance.CutsceneId = 1;
                break;

                case 4:
                    CameraManager.Instance.CutsceneId = 3;
                break;

                case 5:
                    CameraManager.Instance.CutsceneId = 4;
                break;
            }
        }

        CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Cutscene);

        while(CameraManager.Instance.CutsceneFinished == false)
            yield return null;

        MessagePopupManager.Instance.CloseMessageBox();

        SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].LastCutscene = CurrentWave;
        SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotData);

        // Set before the wait so the camera snap below happens whatever the flag held before.
        IsPendingForceCameraSet = true;

        CutsceneEventManager.Instance.EndCutscene();

        // After cutscene 2, the boss controller's Cleanup is called.
        if(CameraManager.Instance.CutsceneId == 2)
            BossHeliController.Instance.Cleanup();

        CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Ingame);

        // Real-time wait, unaffected by timeScale.
        yield return new WaitForSecondsRealtime(0.5f);

        LevelEventData LevelData = LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel];

        if(IsPendingForceCameraSet)
        {
            Vector3 NextPosition = LevelData.PlayerMovementBezier.GetPoint(PlayerPercentFromDest, CurrentWave);

            Quaternion NextRotation = LevelData.PlayerMovementBezier.GetDirection(PlayerPercentFromDest, CurrentWave);

            CameraManager.Instance.SetMainPosition(NextPosition);
            CameraManager.Instance.SetMainRotation(NextRotation);

            IsPendingForceCameraSet = false;
        }

        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);

        LevelManager.Instance.IsInLevel = true;

        // EndPoint waves reach the cutscene through OnWaveEnd, so the cutscene is followed by
        // level completion.
        if(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PointType == LevelManager.PointTypes.EndPoint)
            LevelManager.Instance.LevelComplete();
    }

    /// <summary>
    /// Waits in scaled seconds, so a zero timeScale holds the jump, then advances to the next wave.
    /// </summary>
    private IEnumerator WaveJumpAfterSeconds(float Time)
    {
        yield return new WaitForSeconds(Time);

        AIWaveJumpNextWave();
    }

    /// <summary>
    /// Runs at the end of SetupWave, after CurrentWave has changed. It eases the camera toward the
    /// start of the new segment, triggers scene props tied to particular wave numbers, sets the
    /// elevator flag and player speed, starts a cutscene or a pausing talk popup for those point
    /// types, and records whether the wave has enemies.
    /// </summary>
    private void OnWaveStart()
    {
        HasCurrentWaveCompleted = false;

        LevelUIManager.Instance.ShowMoveUpMessage();

        LevelEventData LevelData = LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel];

        if(LevelData.PlayerCameraData[CurrentWave] != null)
        {
            Vector3 FirstPosition = 
                LevelData.PlayerMovementBezier.GetPoint(0f, CurrentWave);

            // This only sets an easing target; any hard snap has already happened in SetupWave.
            CameraManager.Instance.SetMainTargetPosition(FirstPosition);
            CameraManager.Instance.SetMainTargetRotation(LevelData.PlayerMovementBezier.GetDirection(0f, CurrentWave));

            
        }

        if(CurrentWave == 2)
            WarehouseDoor.SetDoorWantedOpen(true);

        if(CurrentWave == 8 || CurrentWave == 12)
            SoundManager.Instance.PlaySound("OutsideAmbience", 1f, 1f);

        if(CurrentWave == 82)
            Instantiate(BossObject, BossObject.transform.position, BossObject.transform.rotation);

        if(CurrentWave == 46 || CurrentWave == 140)
            RoofDoorHandler.Instance.OpenDoor();

        if(CurrentWave == 47 || CurrentWave == 141)
            RoofDoorHandler.Instance.CloseDoor();

        // A PlayerSpeed set here stays in force on later waves until another of these waves
        // changes it.
        if(CurrentWave == 49)
            PlayerSpeed = 5f;

        if(CurrentWave == 50)
        {
            PlayerSpeed = 4f;
            ElevatorHandler.Instance.OpenDoors();
        }

        if(CurrentWave == 53)
        {
            ElevatorHandler.Instance.SetUpLightState(true);
            ElevatorHandler.Instance.CloseDoors();
        }

        if(CurrentWave == 54)
        {
            ElevatorHandler.Instance.OpenHatch();
            ElevatorHandler.Instance.SetWarningLightState(true);
        }

        if(CurrentWave == 58)
            PlayerSpeed = 8f;

        // Waves 53 to 55 and every wave from 132 on count as inside the elevator; all others clear
        // the flag.
        if(CurrentWave == 53 || CurrentWave == 54 || CurrentWave == 55 || CurrentWave >= 132)
            ElevatorHandler.Instance.IsPlayerInElevator = true;
        else
            ElevatorHandler.Instance.IsPlayerInElevator = false;

        switch(LevelData.PlayerCameraData[CurrentWave].PointType)
        {
            case LevelManager.PointTypes.Cutscene:
                StartCoroutine(PlayCutscene());
            break;

            // Pauses and shows the talk text. The Continue callback only unpauses, and the wave
            // then goes on to its normal end.
            case LevelManager.PointTypes.PlayerTalkStart:
                GameManager.Instance.SetPauseState(true, false);

                MessagePopupManager.Instance.ShowMessage(string.Empty,
                                                         LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PlayerTalkString,
                                                         UnpauseTimescale,
                                                         "Continue");
            break;
        }

        // Uses the overload that checks CurrentWave without vehicles; from wave 82 an existing
        // boss controller also counts.
        if(GetActiveAI(true).Count > 0 || BossHeliController.Instance != null && CurrentWave >= 82)
            WaveHasEnemies = true;
        else
            WaveHasEnemies = false;
    }

    /// <summary>
    /// Continue callback for the PlayerTalkStart popup.
    /// </summary>
    private void UnpauseTimescale()
    {
        GameManager.Instance.SetPauseState(false);
    }

    /// <summary>
    /// Called once per wave from Update when no soldiers remain. A checkpoint wave beyond the saved
    /// progress is stored and the checkpoint screen shown, with no wave change here. Otherwise the
    /// point type decides whether to move on, ask for a path, show talk, wait, jump or play the end
    /// cutscene.
    /// </summary>
    private void OnWaveEnd()
    {
        // Takes a slot thumbnail only if none is stored yet, quality is not Low and the wave had
        // enemies.
        if(SaveDataManager.Instance.SettingsData.QualityLevel != GameManager.QualityModes.Low && WaveHasEnemies)
        {
            SaveSlotThumbnailStore SelectedStore =
                SaveDataManager.Instance.SlotThumbnailData[GameManager.Instance.ActiveSaveFile];

            if(SelectedStore.SaveFileScreenshot == null || SelectedStore.SaveFileScreenshot.Length <= 0)
                GameManager.Instance.SaveSlotThumbnail(GameManager.Instance.ActiveSaveFile);
        }
        
        // Example: clearing checkpoint wave 10 with 7 saved stores 11. Replaying wave 10 later
        // finds 10 not above 11, so it falls through to the point-type switch and moves on.
        if(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].IsCheckpoint &&
            CurrentWave > SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].HighestWaveReached)
        {
            SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].HighestWaveReached = CurrentWave + 1;
            SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].LastHealthRemaining = HealthRemaining;

            SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_SlotData);

            CheckpointScreenManager.Instance.ShowCheckpointScreen();
        }
        else
        {
            switch(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PointType)
            {
                case LevelManager.PointTypes.Normal:
                case LevelManager.PointTypes.PlayerTalkStart:
                    AIWaveJumpNextWave();
                break;

                // Only these wave numbers have prompts; a path-selection point at any other wave
                // shows nothing and waits. OnPathASelected, OnPathBSelected and OnPathCSelected
                // act only while the current point is a path selection.
                case LevelManager.PointTypes.PlayerPathSelection:
                    switch(CurrentWave)
                    {
                        case 2:
                            PathSelectPopup.Instance.ShowPathPrompt("Which direction?", "Left", "Forward", "LeftArrow", "ForwardArrow");
                            break;
                        case 18:
                            PathSelectPopup.Instance.ShowPathPrompt("Climb ladder?", "Climb ladder", "Don't climb ladder", "Ladder", "ForwardArrow");
                            break;
                        case 32:
                            PathSelectPopup.Instance.ShowPathPrompt("Select a path!", "Down Stairs", "Up Stairs", "Elevator", "StairsDown", "StairsUp", "Elevator");
                            break;
                        case 69:
                            PathSelectPopup.Instance.ShowPathPrompt("Investigate room?", "No continue up stairs", "Yes explore room", "Cross", "Tick");
                            break;
                        case 94:
                            PathSelectPopup.Instance.ShowPathPrompt("Climb out window?", "Yes", "No", "ClimbOut", "Cross");
                            break;
                        case 123:
                            PathSelectPopup.Instance.ShowPathPrompt("Select a path!", "Out window", "Down stairs", "Climbout", "StairsDown");
                            break;
                    }
                break;

                // Unlike PlayerTalkStart, Continue here moves to the next wave.
                case LevelManager.PointTypes.PlayerTalk:
                    GameManager.Instance.SetPauseState(true, false);

                    MessagePopupManager.Instance.ShowMessage(
                        string.Empty, 
                        LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PlayerTalkString,
                        AIWaveJumpNextWave,
                        "Continue");
                break;

                // The percent is forced to 1, and the jump goes to PathJumpValue instead of the
                // next index.
                case LevelManager.PointTypes.AutoJumpToNextPath:
                    PlayerPercentFromDest = 1f;
                    AIWaveJump(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PathJumpValue);
                break;

                case LevelManager.PointTypes.EndPoint:
                    StartCoroutine(PlayCutscene());
                break;

                // PlayerWaitTime seconds of scaled time pass before the next wave.
                case LevelManager.PointTypes.PlayerWait:
                    StartCoroutine(WaveJumpAfterSeconds(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PlayerWaitTime));
                break;

                case LevelManager.PointTypes.Cutscene:
                    AIWaveJumpNextWave();
                break;
            }
        }
    }
   
    /// <summary>
    /// Called from Update when the path percent reaches 1. IsPlayerMoving is cleared first, so the
    /// check below reduces to the player being out of cover with an OutCover point;
    /// SetPlayerCoverMode(false) then eases the camera there and refills the clip.
    /// </summary>
    private void OnReachWaveDestination()
    {
        LevelEventData LevelData = LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel];

        IsPlayerMoving = false;

        if(WaveHasEnemies)
            LevelUIManager.Instance.HideMoveUpMessage();

        if(!IsPlayerInCover && !IsPlayerMoving && LevelData.PlayerCameraData[CurrentWave].OutCover != null)
            SetPlayerCoverMode(false);
    }
    #endregion

    #region MISC FUNCTIONS
    /// <summary>
    /// Runs soldier movement on the physics step while the player is stationary and alive. Unlike
    /// Update it includes vehicles, and the two index lists come from the same walk, so entry i
    /// matches in both.
    /// </summary>
    private void FixedUpdate() 
    {
        if(!LevelManager.Instance.IsInLevel)
            return;

        if(HealthRemaining > 0)
        {
            if(!IsPlayerMoving)
            {
                List<int> ActiveSoldiers = GetActiveAI(CurrentWave, true);

                if(ActiveSoldiers.Count > 0)
                {
                    List<int> ActiveSoldierSpawnDataIDs = GetActiveAI(CurrentWave, true, false);

                    UpdateAIMovement(ActiveSoldiers, ActiveSoldierSpawnDataIDs);
                }
            }
        }
    }

    /// <summary>
    /// Puts level counters, health, death effects, scene props and rigidbodies back to their
    /// starting state and destroys spawned decals, smoke and particles; LevelEnter then starts the
    /// waves.
    /// </summary>
    public void LevelReset()
    {
        CurrentWave = 0;
        TotalLevelTime = 0f;

        TotalLevelShotsFired = 0;
        TotalLevelShotsHit = 0;
        TotalLevelHeadshots = 0;

        TotalLevelEarnings = 0;

        #region SET AMMO/HEALTH
        AmmoInClip = WeaponManager.Instance.GetWeaponAmmo(WeaponManager.Instance.GetCurrentEquippedWeapon());

        // Saved health above 3 is kept; anything else, including the zero stored on death,
        // restarts at 3. Example: 4 stays 4, 0 becomes 3.
        if(SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].LastHealthRemaining > 3)
            HealthRemaining = SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].LastHealthRemaining;
        else
            HealthRemaining = 3;
        #endregion

        IsPlayerMoving = false;
        PlayerPercentFromDest = 0f;

        #region RESET DEATH SEQUENCE
        DeathMotionBlur.blurAmount = 0f;
        DeathOverlay.alpha = 0f;
        TimeSinceDeath = 0f;
        #endregion

        IsPendingForceCameraSet = true;

        ElevatorHandler.Instance.ResetElevator();
        RoofDoorHandler.Instance.ResetDoorState();
        PathSelectPopup.Instance.ResetPathSelectionLast();

        if(ControlManager.Instance != null)
            ControlManager.Instance.ResetCrosshair();

        // Awake drops missing entries, so the index matches the stored transforms. A shot body
        // is put to sleep again where it started.
        for(int i = 0; i < SceneRigidbodies.Count; i++)
        {
            SceneRigidbodies[i].transform.position = StoredRigidbodyPositions[i];
            SceneRigidbodies[i].transform.rotation = StoredRigidbodyRotations[i];
            SceneRigidbodies[i].Sleep();

            // Barrels and pickups may have been hidden by shots or explosions, so they are shown
            // again.
            switch(SceneRigidbodies[i].gameObject.tag)
            {
                case "Barrel":
                    SceneRigidbodies[i].gameObject.SetActive(true);
                break;

                case "MedKit":
                case "ExtraTime":
                    SceneRigidbodies[i].gameObject.SetActive(true);
                break;
            }
        }

        CleanupParticles();

        Vector3 DummyLoadedPosition = Vector3.zero;
        DummyLoadedPosition.x = SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].DummyHelicopterPositionX;
        DummyLoadedPosition.y = SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].DummyHelicopterPositionY;
        DummyLoadedPosition.z = SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].DummyHelicopterPositionZ;

        // Reloads the helicopter position from the active slot, which also writes it back and
        // saves.
        SetDummyHelicopterPosition(DummyLoadedPosition);
        DummyHelicopter.SetActive(true);

        for(int i = 0 ; i < ActiveBulletHoles.Count; i++)
            Destroy(ActiveBulletHoles[i]);
        ActiveBulletHoles.Clear();
        
        for(int i = 0; i < ActiveSmokeParticles.Count; i++)
            Destroy(ActiveSmokeParticles[i]);
        ActiveSmokeParticles.Clear();

        WarehouseDoor.ResetState();
    }

    /// <summary>
    /// Sets the starting wave, restores the door and ambience for waves already passed, and starts
    /// the wave through SetupWave.
    /// </summary>
    public void LevelEnter(int WaveID = 0)
    {
        LevelUIManager.Instance.OnLevelEntered();

        CurrentWave = WaveID;

        // The door is open from wave 2 and closed again from wave 14.
        if(CurrentWave >= 14)
            WarehouseDoor.SetDoorWantedOpen(false);
        else if(CurrentWave >= 2)
            WarehouseDoor.SetDoorWantedOpen(true);

        // Ambience plays when entering at wave 8 or later.
        if(CurrentWave >= 8)
            SoundManager.Instance.PlaySound("OutsideAmbience", 1f, 1f);

        SetupWave();
    }

    /// <summary>
    /// Removes one health point. Hits are ignored after death, while the hit overlay is still
    /// fading, while moving or in cover, and outside a level. The overlay set to 0.5 takes 2
    /// seconds to fade in Update, so hits closer together than that are dropped.
    /// </summary>
    public void PlayerDamage()
    {
        if(HealthRemaining <= 0 || DeathOverlay.alpha > 0f || (IsPlayerMoving || IsPlayerInCover) || !LevelManager.Instance.IsInLevel)
            return;

        Handheld.Vibrate();

        DeathOverlay.alpha = 0.5f;

        // Plays PlayerHit1 or PlayerHit2 at random.
        SoundManager.Instance.PlaySound("PlayerHit" + (UnityEngine.Random.Range(0, 2) + 1), 1f, 2f);

        HealthRemaining -= 1;

        LevelUIManager.Instance.OnHealthChange();
        
    }

    /// <summary>
    /// Particle pool: the object at each index and its ParticleSystem share that index, so both
    /// lists are added to and removed from together.
    /// </summary>
    private List<GameObject> ActiveParticleObjects = new List<GameObject>();
    private List<ParticleSystem> ActiveParticleSystems = new List<ParticleSystem>();

    /// <summary>
    /// Adds an instance of the template to the pool, inactive and stopped, ready for
    /// ActivateParticle.
    /// </summary>
    public void InstantiateParticle(GameObject WantedTemplate, Vector3 Position)
    {
        ActiveParticleObjects.Add(
            Instantiate(WantedTemplate, Position, Quaternion.identity)
        );

        ActiveParticleSystems.Add(ActiveParticleObjects[ActiveParticleObjects.Count - 1].GetComponent<ParticleSystem>());

        ActiveParticleObjects[ActiveParticleObjects.Count - 1].SetActive(false);
        ActiveParticleSystems[ActiveParticleObjects.Count - 1].Stop(true);
    }

    /// <summary>
    /// Returns the first pooled entry equal to the template whose system is not playing. Otherwise
    /// it adds a new instance and returns its index, which is the last one.
    /// </summary>
    public int GetInactiveParticleId(GameObject WantedTemplate)
    {
        for(int i = 0; i < ActiveParticleObjects.Count; i++)
        {
            if(ActiveParticleObjects[i] == WantedTemplate)
            {
                if(!ActiveParticleSystems[i].isPlaying)
                    return i;
            }
        }

        InstantiateParticle(WantedTemplate, Vector3.zero);

        return ActiveParticleObjects.Count - 1;
    }

    /// <summary>
    /// Takes a free pool index, shows the object, reparents it (null puts it at the scene root) and
    /// plays it at the given pose.
    /// </summary>
    public void ActivateParticle(GameObject WantedTemplate, Vector3 Position, Quaternion Rotation, Transform Parent = null)
    {
        int Index = GetInactiveParticleId(WantedTemplate);

        ActiveParticleObjects[Index].SetActive(true);
        ActiveParticleObjects[Index].transform.parent = Parent;
        ActiveParticleObjects[Index].transform.position = Position;
        ActiveParticleObjects[Index].transform.rotation = Rotation;

        ActiveParticleSystems[Index].Play(true);
    }

    /// <summary>
    /// Walks backward so RemoveAt does not shift entries not yet visited; every pooled object is
    /// stopped and destroyed.
    /// </summary>
    public void CleanupParticles()
    {
        for(int i = ActiveParticleObjects.Count - 1; i >= 0; i--)
        {
            ActiveParticleSystems[i].Stop(true);

            ActiveParticleObjects[i].SetActive(false);
            Destroy(ActiveParticleObjects[i]);

            ActiveParticleObjects.RemoveAt(i);
            ActiveParticleSystems.RemoveAt(i);
        }
    }

    /// <summary>
    /// Logs and does nothing when no template is assigned.
    /// </summary>
    public void DoOilLeak(Vector3 Position, Quaternion Rotation, Transform Parent)
    {
        if(OilLeakTemplate == null)
            Debug.LogError("OilLeakTemplate is missing! Oil leaks will not have any visual effects");
        else
            ActivateParticle(OilLeakTemplate, Position, Rotation, Parent);
    }

    /// <summary>
    /// Plays the explosion effect and pushes every scene rigidbody with force 2000 within 40 units.
    /// It plays a random BarrelExplosion1 to 3 at the spot, deals 5 damage to each soldier within
    /// 10 units and, if allowed, hurts an uncovered player within 10 units. A missing template only
    /// skips the visual effect.
    /// </summary>
    public void DoExplosion(Vector3 Position, bool CanDamagePlayer = false, Transform Parent = null)
    {
        if(ExplosionTemplate == null)
            Debug.LogError("ExplosionTemplate is missing! Explosions will not have any visual effects!");
        else
            ActivateParticle(ExplosionTemplate, Position, Quaternion.identity, Parent);

        for(int i = 0; i < SceneRigidbodies.Count; i++)
            SceneRigidbodies[i].AddExplosionForce(2000f, Position, 40f);

        SoundManager.Instance.PlaySound("BarrelExplosion" + (UnityEngine.Random.Range(0, 3) + 1), Position, 1f, 2f);

        List<GameObject> SceneSoldiers = SoldierManager.Instance.CurrentLevelSoldiers;

        for(int i = 0; i < SceneSoldiers.Count; i++)
        {
            if(Vector3.Distance(SceneSoldiers[i].transform.position, Position) < 10f)
                SceneSoldiers[i].GetComponent<SoldierHandler>().HitSoldier(5);
        }

        if(CanDamagePlayer && !IsPlayerInCover && Vector3.Distance(CameraManager.Instance.MainCamera.transform.position, Position) < 10f)
            PlayerDamage();
    }

    /// <summary>
    /// Handles a player shot along BulletRay. Shots are ignored while moving or outside a level and
    /// do nothing in cover, and an empty clip clicks and shows the reload tutorial. Otherwise the
    /// shot spends one round, plays the weapon's sound and casts one ray, or eight for a shotgun.
    /// </summary>
    public void BulletFired(Ray BulletRay)
    {
        if(IsPlayerMoving || !LevelManager.Instance.IsInLevel)
            return;

        if(!IsPlayerInCover)
        {
            if(AmmoInClip > 0)
            {
                AmmoInClip -= 1;

                LevelUIManager.Instance.OnAmmoChange();

                TotalLevelShotsFired++;

                // Weapon ids 4 to 8 have their own fire sounds; every other id plays a Deagle
                // sound.
                switch(WeaponManager.Instance.GetCurrentEquippedWeapon())
                {
                    case 4:
                        SoundManager.Instance.PlaySound("USPFire1", 1f, 1f);
                    break;

                    case 5:
                        SoundManager.Instance.PlaySound("ShotgunFire1", 1f, 1f);
                    break;

                    case 6:
                        SoundManager.Instance.PlaySound("MP5Fire" + (UnityEngine.Random.Range(0, 2) + 1), 1f, 1f);
                    break;

                    case 7:
                        SoundManager.Instance.PlaySound("AK47Fire" + (UnityEngine.Random.Range(0, 2) + 1), 1f, 1f);
                    break;

                    case 8:
                        SoundManager.Instance.PlaySound("MinigunFire" + (UnityEngine.Random.Range(0, 4) + 1), 1f, 1f);
                    break;

                    default:
                        SoundManager.Instance.PlaySound("DeagleFire" + (UnityEngine.Random.Range(0, 2) + 1), 1f, 1f);
                    break;
                }

                bool IsShotgun = WeaponManager.Instance.GetWeaponIsShotgun(WeaponManager.Instance.GetCurrentEquippedWeapon());

                // A shotgun fires 8 rays, each spread off the aim line.
                Vector3 AimDirection = BulletRay.direction;
                for(int i = 0; i < (IsShotgun ? 8 : 1); i++)
                {
                    if(IsShotgun)
                        BulletRay.direction = AimDirection + (UnityEngine.Random.insideUnitSphere * 0.05f);

                    RaycastHit BulletRaycast;
                    // Range is 1000 units against all layers (-1).
                    if(Physics.Raycast(BulletRay, out BulletRaycast, 1000f, -1))
                    {
                        // The collider tag chooses the effect. Each ray counts at most one hit in
                        // TotalLevelShotsHit; Pipe hits and untagged hits without a rigidbody do
                        // not count.
                        switch(BulletRaycast.collider.tag)
                        {
                            case "Soldier":
                                BulletRaycast.collider.gameObject.GetComponentInParent<SoldierHandler>().
                                    HitSoldier(WeaponManager.Instance.GetWeaponDamage(WeaponManager.Instance.GetCurrentEquippedWeapon()),
                                               BulletRaycast.collider.gameObject);

                                TotalLevelShotsHit++;
                            break;

                            case "Boss":
                                BulletRaycast.collider.gameObject.GetComponentInParent<BossHeliController>().
                                    TakeDamage(WeaponManager.Instance.GetWeaponDamage(WeaponManager.Instance.GetCurrentEquippedWeapon()),
                                               BulletRaycast.collider.gameObject);

                                TotalLevelShotsHit++;
                            break;

                            case "Barrel":
                                BulletRaycast.collider.gameObject.GetComponent<BarrelHandler>().OnHit(BulletRaycast.point, BulletRaycast.normal);
                                
                                TotalLevelShotsHit++;
                            break;

                            case "Pipe":
                                GameObject NewSmoke = Instantiate(SmokeParticles, BulletRaycast.point, Quaternion.LookRotation(BulletRaycast.normal));
                                NewSmoke.transform.SetParent(BulletRaycast.collider.transform);
                                ActiveSmokeParticles.Add(NewSmoke);
                            break;

                            // The kit is only taken below 5 health, but the shot counts as a hit
                            // either way.
                            case "MedKit":
                                if(HealthRemaining < 5)
                                {
                                    BulletRaycast.collider.gameObject.SetActive(false);
                                    HealthRemaining++;
                                    PickupRewardText.SetAtPosition(BulletRaycast.point, "+Health");

                                    LevelUIManager.Instance.OnHealthChange();
                                }
                                
                                TotalLevelShotsHit++;
                            break;

                            case "ExtraTime":
                                BulletRaycast.collider.gameObject.SetActive(false);

                                RemainingLevelTime += 30f;

                                PickupRewardText.SetAtPosition(BulletRaycast.point, "+Extra Time");
                                
                                TotalLevelShotsHit++;
                            break;
                            
                            default:
                                // An untagged body is made dynamic and pushed with force 3000
                                // within 100 units of the hit.
                                Rigidbody WantedRigidbody = BulletRaycast.collider.gameObject.GetComponent<Rigidbody>();
                                if(WantedRigidbody != null)
                                {
                                    WantedRigidbody.isKinematic = false;
                                    WantedRigidbody.useGravity = true;

                                    BulletRaycast.collider.gameObject.GetComponent<Rigidbody>().AddExplosionForce(3000f, BulletRaycast.point, 100f);
                                    
                                    TotalLevelShotsHit++;
                                }
                            break;
                        }

                        // Decals go on everything but the boss. Each is set 0.01 units out along
                        // the surface normal so it does not sit inside the surface, and parented
                        // to the hit object so it moves with it.
                        if(BulletHoleDecal != null && BulletRaycast.collider.tag != "Boss")
                        {
                            GameObject NewBulletHole = 
                                Instantiate(BulletHoleDecal, BulletRaycast.point, Quaternion.LookRotation(BulletRaycast.normal));

                            NewBulletHole.transform.position = NewBulletHole.transform.position + (NewBulletHole.transform.forward * 0.01f);

                            NewBulletHole.transform.SetParent(BulletRaycast.collider.transform);

                            ActiveBulletHoles.Add(NewBulletHole);
                        }
                    }
                }
            }
            else
            {
                // With an empty clip, going into cover refills it, which the tutorial points to.
                SoundManager.Instance.PlaySound("NoAmmoClick", 1f, 1f);
                HideToReloadTutorial.SetActive(true);
            }
        }
    }
    #endregion

    #region AI HANDLERS
    /// <summary>
    /// Shortcut for the current wave, without vehicles.
    /// </summary>
    public List<int> GetActiveAI(bool UseCurrentLevelSoldierIds = true)
    {
        return GetActiveAI(CurrentWave, false, UseCurrentLevelSoldierIds);
    }
    /// <summary>
    /// Lists the alive soldiers of WaveID. SoldierManager's list is expected to hold one object per
    /// spawn entry whose wave lies in the active min/max range, in spawn-data order, so a separate
    /// counter advances only on in-range entries. Example: entries with waves 3, 5, 5, 9 and range
    /// 5 to 9 map entries 1, 2, 3 to soldiers 0, 1, 2; wave 5 returns 0 and 1, or 1 and 2 when
    /// UseCurrentLevelSoldierIds is false.
    /// </summary>
    public List<int> GetActiveAI(int WaveID, bool IncludeVehicles = false, bool UseCurrentLevelSoldierIds = true)
    {
        List<int> ReturnList = new List<int>();

        List<LevelEnemySpawnData> SceneLevelSoldiers = LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].EnemySpawnData;

        List<GameObject> CurrentLevelSoldiers = SoldierManager.Instance.CurrentLevelSoldiers;

        int CurrentLevelSoldiersIndex = 0;

        // With no spawned soldiers the list comes back empty.
        if(CurrentLevelSoldiers.Count > 0)
        {
            for(int i = 0; i < SceneLevelSoldiers.Count; i++)
            {
                if(SceneLevelSoldiers[i].WaveID < LevelManager.Instance.ActiveMinWaveID ||
                   SceneLevelSoldiers[i].WaveID > LevelManager.Instance.ActiveMaxWaveID)
                    continue;

                SoldierHandler CheckedHandler = CurrentLevelSoldiers[CurrentLevelSoldiersIndex].GetComponent<SoldierHandler>();

                if(SceneLevelSoldiers[i].WaveID == WaveID && CheckedHandler.Data.IsAlive)
                {
                    if(IncludeVehicles || !CheckedHandler.Data.IsVehicle)
                        ReturnList.Add((UseCurrentLevelSoldierIds) ? CurrentLevelSoldiersIndex : i);
                }

                CurrentLevelSoldiersIndex++;
            }
        }
        
        return ReturnList;
    }

    /// <summary>
    /// Same walk as GetActiveAI, but dead soldiers count too; MoveToWave uses it to decide whether
    /// to wait before moving on.
    /// </summary>
    public List<int> GetTotalAI(int WaveID, bool IncludeVehicles = false, bool UseCurrentLevelSoldierIds = true)
    {
        List<int> ReturnList = new List<int>();

        List<LevelEnemySpawnData> SceneLevelSoldiers = LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].EnemySpawnData;

        List<GameObject> CurrentLevelSoldiers = SoldierManager.Instance.CurrentLevelSoldiers;

        int CurrentLevelSoldiersIndex = 0;

        if(CurrentLevelSoldiers.Count > 0)
        {
            for(int i = 0; i < SceneLevelSoldiers.Count; i++)
            {
                if(SceneLevelSoldiers[i].WaveID < LevelManager.Instance.ActiveMinWaveID ||
                   SceneLevelSoldiers[i].WaveID > LevelManager.Instance.ActiveMaxWaveID)
                    continue;

                SoldierHandler CheckedHandler = CurrentLevelSoldiers[CurrentLevelSoldiersIndex].GetComponent<SoldierHandler>();

                if(SceneLevelSoldiers[i].WaveID == WaveID)
                {
                    if(IncludeVehicles || !CheckedHandler.Data.IsVehicle)
                        ReturnList.Add((UseCurrentLevelSoldierIds) ? CurrentLevelSoldiersIndex : i);
                }

                CurrentLevelSoldiersIndex++;
            }
        }
        
        return ReturnList;
    }

    /// <summary>
    /// Per-frame soldier behaviour for stationary waves: soldiers that have reached their spot
    /// toggle between hiding and showing on timers, and fire or reload when allowed. Entry i of the
    /// argument must match entry i of the spawn-data list built here. That holds when the caller
    /// used GetActiveAI(CurrentWave) with vehicles excluded.
    /// </summary>
    public void UpdateAIActions(List<int> ActiveSoldierIDs)
    {
        if(ActiveSoldierIDs == null || ActiveSoldierIDs.Count <= 0)
            return;

        List<int> ActiveSoldierSpawnDataIDs = GetActiveAI(CurrentWave, false, false);
        for(int i = 0; i < ActiveSoldierIDs.Count; i++)
        {
            SoldierHandler CurrentSoldierInstance = 
                SoldierManager.Instance.CurrentLevelSoldiers[ActiveSoldierIDs[i]].GetComponent<SoldierHandler>();

            // Vehicles are skipped here; they only move, in UpdateAIMovement.
            if(CurrentSoldierInstance.Data.IsVehicle)
                continue;

            if(!CurrentSoldierInstance.Data.HasReachedDestination || !CurrentSoldierInstance.Data.IsAlive)
                continue;

            LevelEnemySpawnData SceneLevelSoldier = LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].EnemySpawnData[ActiveSoldierSpawnDataIDs[i]];

            // Hiding soldiers crouch within 0.5 units of their hide point and leave cover after
            // SoldierHideTime; a soldier with no hide point leaves at once.
            if(CurrentSoldierInstance.Data.IsHiding)
            {
                if(SceneLevelSoldier.HidePos != null)
                {
                    CurrentSoldierInstance.Data.TimeSinceSoldierToggleHide += Time.deltaTime;

                    if(Vector3.Distance(CurrentSoldierInstance.transform.position, SceneLevelSoldier.HidePos.position) <= 0.5f
                        && !CurrentSoldierInstance.Data.IsCrouched)
                    {
                        CurrentSoldierInstance.Data.IsCrouched = true;

                        CurrentSoldierInstance.UpdatePosition();
                    }

                    if(CurrentSoldierInstance.Data.TimeSinceSoldierToggleHide >= CurrentSoldierInstance.Data.SoldierHideTime)
                        CurrentSoldierInstance.LeaveCover();
                }
                else
                {
                    CurrentSoldierInstance.LeaveCover();
                }
            }
            else
            {
                // Shown soldiers go back into cover after SoldierShowTime.
                CurrentSoldierInstance.Data.TimeSinceSoldierToggleHide += Time.deltaTime;

                if(CurrentSoldierInstance.Data.TimeSinceSoldierToggleHide >= CurrentSoldierInstance.Data.SoldierShowTime)
                    CurrentSoldierInstance.EnterCover();
            }

            // Until the first weapon pull-out, the soldier switches weapon instead of fighting.
            if(CurrentSoldierInstance.Data.HasDoneInitialWeaponPullOut)
            {
                // A soldier shown for at least one second fires when off cooldown with ammo,
                // otherwise reloads. Hiding or newly shown soldiers take the branch below and fire
                // only with line of sight to the camera.
                if(!CurrentSoldierInstance.Data.IsHiding && CurrentSoldierInstance.Data.TimeSinceSoldierToggleHide >= 1f)
                {
                    if(!CurrentSoldierInstance.Data.IsWaitingOnWeaponCooldown)
                    {
                        if(!CurrentSoldierInstance.Data.IsReloading && CurrentSoldierInstance.Data.AmmoRemaining > 0)
                        {
                            // The cooldown flag is set before firing, so the following frames do
                            // not fire again while it stays set.
                            CurrentSoldierInstance.Data.IsWaitingOnWeaponCooldown = true;
                            CurrentSoldierInstance.FireWeapon(true);
                        }
                        else if(!CurrentSoldierInstance.Data.IsReloading)
                            CurrentSoldierInstance.ReloadWeapon();
                    }
                }
                else if(HasLineOfSightWithPlayer(CurrentSoldierInstance.transform.position) && !CurrentSoldierInstance.Data.IsWaitingOnWeaponCooldown)
                {
                    if(!CurrentSoldierInstance.Data.IsReloading && CurrentSoldierInstance.Data.AmmoRemaining > 0)
                    {
                        CurrentSoldierInstance.Data.IsWaitingOnWeaponCooldown = true;
                        CurrentSoldierInstance.FireWeapon(true);
                    }
                    else if(!CurrentSoldierInstance.Data.IsReloading)
                        CurrentSoldierInstance.ReloadWeapon();
                    
                }
            }
            else if(!CurrentSoldierInstance.Data.IsSwitchingWeapon)
                CurrentSoldierInstance.ChangeWeapon();
        }
    }

    /// <summary>
    /// Casts from 1.5 units above Position toward the main camera and returns true only when the
    /// first collider hit is tagged Player; a miss returns false.
    /// </summary>
    public bool HasLineOfSightWithPlayer(Vector3 Position)
    {
        Position = Position + (Vector3.up * 1.5f);

        RaycastHit BulletRayScan;
        Vector3 DirectionToPlayer = CameraManager.Instance.MainCamera.transform.position - Position;

        if(Physics.Raycast(Position, DirectionToPlayer, out BulletRayScan, 1000f, -1))
            return BulletRayScan.collider.CompareTag("Player");

        return false;        
    }
    /// <summary>
    /// Moves soldiers along their spawn beziers and, once they arrive, between the hide point and
    /// the fighting spot. ActiveSoldierCurrentLevelIDs and ActiveSoldierSpawnDataIDs must come from
    /// matching GetActiveAI walks.
    /// </summary>
    public void UpdateAIMovement(List<int> ActiveSoldierCurrentLevelIDs, List<int> ActiveSoldierSpawnDataIDs)
    {
        for(int i = 0; i < ActiveSoldierCurrentLevelIDs.Count; i++)
        {
            SoldierHandler CurrentSoldierInstance = 
                SoldierManager.Instance.CurrentLevelSoldiers[ActiveSoldierCurrentLevelIDs[i]].GetComponent<SoldierHandler>();

            LevelEnemySpawnData SceneSoldierData =
                LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].EnemySpawnData[ActiveSoldierSpawnDataIDs[i]];

            if(!CurrentSoldierInstance.Data.HasReachedDestination)
            {
                // During the spawn delay the soldier idles on a random idle_01 to idle_06
                // animation. Unless WaitForSpawn is set, seeing the player ends the delay at once.
                if(CurrentSoldierInstance.Data.RemainingDelay > 0f)
                {
                    CurrentSoldierInstance.Data.RemainingDelay -= Time.deltaTime;

                    CurrentSoldierInstance.Data.IsMoving = false;

                    int RandomIdleAnimationID = UnityEngine.Random.Range(0, 6) + 1;
                    
                    CurrentSoldierInstance.QueueAnimation("idle_0" + RandomIdleAnimationID, 1f);

                    if(!CurrentSoldierInstance.Data.WaitForSpawn)
                    {
                        // This extra unit plus the 1.5 added in HasLineOfSightWithPlayer casts
                        // from 2.5 units above the soldier.
                        if(HasLineOfSightWithPlayer(CurrentSoldierInstance.transform.position + Vector3.up))
                            CurrentSoldierInstance.Data.RemainingDelay = 0f;
                    }
                }
                else
                {
                    if(!CurrentSoldierInstance.Data.HasSpawned)
                    {
                        CurrentSoldierInstance.Data.HasSpawned = true;
                        CurrentSoldierInstance.gameObject.SetActive(true);
                    }

                    // The length is measured once and cached; zero or less means not yet measured.
                    if(CurrentSoldierInstance.Data.BezierLength <= 0f)    
                        CurrentSoldierInstance.Data.BezierLength = SceneSoldierData.Bezier.GetLength(0, 10);
                    
                    if(CurrentSoldierInstance.Data.CurPercentFromDest < 1f)
                    {
                        // Example: AISpeed 0.025, multiplier 2 and a 10 unit path give 0.005 per
                        // second; Clamp01 stops the percent at 1.
                        CurrentSoldierInstance.Data.CurPercentFromDest = Mathf.Clamp01(CurrentSoldierInstance.Data.CurPercentFromDest + AISpeed * CurrentSoldierInstance.Data.SpeedMultiplier / CurrentSoldierInstance.Data.BezierLength * Time.deltaTime);
                    }

                    CurrentSoldierInstance.MoveRigidbody(SceneSoldierData.Bezier.GetPoint(CurrentSoldierInstance.Data.CurPercentFromDest, 0), SceneSoldierData.Bezier.GetDirection(CurrentSoldierInstance.Data.CurPercentFromDest, 0));

                    if(CurrentSoldierInstance.Data.CurPercentFromDest >= 1f)
                    {
                        CurrentSoldierInstance.Data.HasReachedDestination = true;

                        CurrentSoldierInstance.Data.IsMoving = false;


                        // On arrival the soldier turns to face the camera about the vertical axis
                        // only; x and z angles are zeroed so it stays upright.
                        if(!CurrentSoldierInstance.Data.IsVehicle)
                        {
                            Vector3 DirectionToRotateTo = CameraManager.Instance.MainCamera.transform.position - CurrentSoldierInstance.transform.position;
                            Quaternion RotationToRotateTo = Quaternion.LookRotation(DirectionToRotateTo);

                            Vector3 EulerVectorToCopy = RotationToRotateTo.eulerAngles;
                            
                            EulerVectorToCopy.x = 0f;
                            EulerVectorToCopy.z = 0f;

                            CurrentSoldierInstance.MoveRigidbody(CurrentSoldierInstance.transform.position, Quaternion.Euler(EulerVectorToCopy), true);
                        }
                    }
                    else
                        CurrentSoldierInstance.Data.IsMoving = true;
                }
            }
            else if(!CurrentSoldierInstance.Data.IsVehicle)
            {
                if(CurrentSoldierInstance.Data.HasDoneInitialWeaponPullOut)
                {
                    if(CurrentSoldierInstance.Data.IsHiding)
                    {
                        if(SceneSoldierData.HidePos != null)
                        {
                            // Heads for the hide point at speed 2 until within 0.1 units; without
                            // a hide point it stops hiding.
                            if(Vector3.Distance(CurrentSoldierInstance.transform.position, SceneSoldierData.HidePos.position) > 0.1f)
                            {
                                CurrentSoldierInstance.MoveTowardPosition(SceneSoldierData.HidePos.position, 2f);
                                CurrentSoldierInstance.Data.IsMoving = true;
                            }
                            else
                                CurrentSoldierInstance.Data.IsMoving = false;
                        }
                        else
                        {
                            CurrentSoldierInstance.Data.IsHiding = false;
                        }
                    }
                    else
                    {
                        // When shown, the soldier shuffles around the path end. Each time it gets
                        // within 0.2 units of its target a new offset is picked, up to 1.5 units
                        // along x and 0.5 along z.
                        Vector3 PositionToGoTo = SceneSoldierData.Bezier.GetPoint(1f, 0) + CurrentSoldierInstance.Data.CurrentRandomMoveAmount;

                        if(Vector3.Distance(CurrentSoldierInstance.transform.position, PositionToGoTo) > 0.2f)
                        {
                            CurrentSoldierInstance.MoveTowardPosition(PositionToGoTo, 2f);
                            CurrentSoldierInstance.Data.IsMoving = true;
                        }
                        else
                        {
                            CurrentSoldierInstance.Data.CurrentRandomMoveAmount = 
                                new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0f, UnityEngine.Random.Range(-0.5f, 0.5f));

                            CurrentSoldierInstance.Data.IsMoving = false;
                        }
                    }
                }
                else
                    CurrentSoldierInstance.Data.IsMoving = false;
            }
        }
    }

    /// <summary>
    /// True only when stationary, out of cover, alive and in a level.
    /// </summary>
    public bool CanPlayerFire()
    {
        return (!IsPlayerMoving && !IsPlayerInCover && HealthRemaining > 0 && LevelManager.Instance.IsInLevel);
    }

    /// <summary>
    /// Unpauses and moves to the following wave index; used as a popup callback and for normal wave
    /// ends.
    /// </summary>
    public void AIWaveJumpNextWave()
    {   
        GameManager.Instance.SetPauseState(false, true);

        AIWaveJump(CurrentWave + 1);
    }

    /// <summary>
    /// Ignored while a move is pending, so repeated calls in that window start a single MoveToWave.
    /// </summary>
    public void AIWaveJump(int WaveID)
    {
        if(IsNextWavePending)
            return;

        IsNextWavePending = true;

        StartCoroutine(MoveToWave(WaveID));
    }

    /// <summary>
    /// Waits 2 scaled seconds after a wave that had any soldiers, then sets the wave, refills the
    /// clip and runs SetupWave. An out-of-range WaveID only logs, and the pending flag is cleared
    /// either way.
    /// </summary>
    private IEnumerator MoveToWave(int WaveID)
    {
        if(GetTotalAI(CurrentWave).Count > 0)
            yield return new WaitForSeconds(2f);

        if(WaveID < LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData.Count)
        {
            CurrentWave = WaveID;

            AmmoInClip = WeaponManager.Instance.GetWeaponAmmo(WeaponManager.Instance.GetCurrentEquippedWeapon());

            LevelUIManager.Instance.OnAmmoChange();

            SetupWave();
        }
        else
            Debug.LogError("Wanted WaveID of " + WaveID + " was out of the " + LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData.Count + "!");
    
        IsNextWavePending = false;
    }

    public void SetupWave()
    {
        SetupWave(CurrentWave);
    }

    /// <summary>
    /// Starts WaveID: the player begins moving from 0, stops firing and leaves cover, the wave's
    /// soldiers are placed at the start of their paths, the camera is snapped if pending, then
    /// OnWaveStart runs. Callers set CurrentWave first, because the cover, camera and OnWaveStart
    /// steps read CurrentWave.
    /// </summary>
    public void SetupWave(int WaveID)
    {
        List<int> ActiveSoldierIds = GetActiveAI(WaveID);
        List<int> ActiveSoldierSpawnDataIDs = GetActiveAI(WaveID, false, false);
        LevelEventData LevelData = LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel];

        IsPlayerMoving = true;
        PlayerPercentFromDest = 0f;

        ControlManager.Instance.OnWantFire(false);
        // Leaving cover also refills the clip and plays the cover sound.
        SetPlayerCoverMode(false);


        for(int i = 0; i < ActiveSoldierIds.Count; i++)
        {
            SoldierHandler CurrentSoldierInstance = SoldierManager.Instance.CurrentLevelSoldiers[ActiveSoldierIds[i]].GetComponent<SoldierHandler>();

            // ActiveSoldierIds and ActiveSoldierSpawnDataIDs come from the same GetActiveAI walk, so
            // entry i of each refers to the same soldier in the two index spaces.
            Vector3 SpawnPosition = LevelData.EnemySpawnData[ActiveSoldierSpawnDataIDs[i]].Bezier.GetPoint(0f, 0);
            Quaternion SpawnQuaternion = LevelData.EnemySpawnData[ActiveSoldierSpawnDataIDs[i]].Bezier.GetDirection(0f, 0);

            CurrentSoldierInstance.SetPosition(SpawnPosition, SpawnQuaternion);
            CurrentSoldierInstance.SetSpawnPosition(SpawnPosition, SpawnQuaternion);

            // WaitForSpawn soldiers stay hidden until UpdateAIMovement shows them after their
            // delay.
            if(!CurrentSoldierInstance.Data.WaitForSpawn)
                CurrentSoldierInstance.gameObject.SetActive(true);
        }

        // Only the first wave after a reset or a cutscene snaps the camera; later waves ease in
        // through OnWaveStart's targets.
        if(IsPendingForceCameraSet)
        {
            Vector3 NextPosition =
                LevelData.PlayerMovementBezier.GetPoint(PlayerPercentFromDest, CurrentWave);

            Quaternion NextRotation = 
                LevelData.PlayerMovementBezier.GetDirection(PlayerPercentFromDest, CurrentWave);

            CameraManager.Instance.SetMainPosition(NextPosition);
            CameraManager.Instance.SetMainRotation(NextRotation);

            IsPendingForceCameraSet = false;
        }

        OnWaveStart();
    }
    #endregion

    /// <summary>
    /// Path choice handler: jumps to PathJumpA only while the current point is a path selection, so
    /// a call on any other point does nothing.
    /// </summary>
    public void OnPathASelected()
    {
        if(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PointType ==
           LevelManager.PointTypes.PlayerPathSelection)
        {
            AIWaveJump(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PathJumpA);
        }
    }

    /// <summary>
    /// Same as OnPathASelected, but with PathJumpB.
    /// </summary>
    public void OnPathBSelected()
    {
        if(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PointType ==
           LevelManager.PointTypes.PlayerPathSelection)
        {
            AIWaveJump(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PathJumpB);
        }
    }

    /// <summary>
    /// Same as OnPathASelected, but with PathJumpC.
    /// </summary>
    public void OnPathCSelected()
    {
        if(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PointType ==
           LevelManager.PointTypes.PlayerPathSelection)
        {
            AIWaveJump(LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel].PlayerCameraData[CurrentWave].PathJumpC);
        }
    }

    /// <summary>
    /// Cover cannot change while moving.
    /// </summary>
    public void TogglePlayerCoverMode()
    {
        if(!IsPlayerMoving)
            SetPlayerCoverMode(!IsPlayerInCover);
    }

    /// <summary>
    /// Sets cover and plays a random ToggleCover1 to 5, plus a reload sound when entering. It eases
    /// the camera to the wave's InCover or OutCover transform when one is set, refills the clip,
    /// hides both tutorials and updates the UI. Every call refills the clip, so ducking into cover
    /// is the reload.
    /// </summary>
    public void SetPlayerCoverMode(bool InCover)
    {
        IsPlayerInCover = InCover;

        SoundManager.Instance.PlaySound("ToggleCover" + (UnityEngine.Random.Range(0, 5) + 1), 1f, 1f);

        if(IsPlayerInCover)
        {
            // Only ids 5, 6 and 7 have their own reload sounds; all other ids play USPReload.
            switch(WeaponManager.Instance.GetCurrentEquippedWeapon())
            {
                case 4:
                    SoundManager.Instance.PlaySound("USPReload", 1f, 1f);
                    break;

                case 5:
                    SoundManager.Instance.PlaySound("ShotgunReload", 1f, 1f);
                    break;

                case 6:
                    SoundManager.Instance.PlaySound("MP5Reload", 1f, 1f);
                    break;

                case 7:
                    SoundManager.Instance.PlaySound("AK47Reload", 1f, 1f);
                break;

                case 8:
                    SoundManager.Instance.PlaySound("USPReload", 1f, 1f);
                break;

                default:
                    SoundManager.Instance.PlaySound("USPReload", 1f, 1f);
                break;
            }
        }

        LevelEventData LevelData = LevelManager.Instance.LevelData[LevelManager.Instance.CurrentLevel];

        if(IsPlayerInCover)
        {
            if(LevelData.PlayerCameraData[CurrentWave].InCover != null)
            {
                CameraManager.Instance.SetMainTargetPosition(LevelData.PlayerCameraData[CurrentWave].InCover.position);
                
                CameraManager.Instance.SetMainTargetRotation(LevelData.PlayerCameraData[CurrentWave].InCover.rotation);
            }
        }
        else
        {
            if(LevelData.PlayerCameraData[CurrentWave].OutCover != null)
            {
                CameraManager.Instance.SetMainTargetPosition(LevelData.PlayerCameraData[CurrentWave].OutCover.position);
                
                CameraManager.Instance.SetMainTargetRotation(LevelData.PlayerCameraData[CurrentWave].OutCover.rotation);
            }
        }

        AmmoInClip = WeaponManager.Instance.GetWeaponAmmo(WeaponManager.Instance.GetCurrentEquippedWeapon());

        if(HideToReloadTutorial.activeSelf)
            HideToReloadTutorial.SetActive(false);

        if(LeaveCoverToShootTutorial.activeSelf)
            LeaveCoverToShootTutorial.SetActive(false);

        LevelUIManager.Instance.OnCoverChange();

        LevelUIManager.Instance.OnAmmoChange();
    }
}
