/*
 * Drives the game's camera rig: a main camera with a Rigidbody, a skybox camera that copies its
 * rotation, and a menu audio listener, switched between menu, cutscene, in-game and death modes.
 * Callers and Update write goal values into TargetPosition and TargetRotation, and FixedUpdate
 * eases the main Rigidbody toward them at a rate set by the mode. In cutscene mode, Update walks
 * the camera along one Bezier path per stage and fades between stages. It sets CutsceneFinished
 * once every stage of the selected cutscene has played or a skip is confirmed. SetCameraMode also
 * picks the music for each mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake becomes the shared instance, and later ones leave it unchanged.
    /// </summary>
    public static CameraManager Instance;
    public Camera MainCamera;
    public Camera SkyboxCamera;
    public Camera UICamera;
    public AudioListener MenuAudioListener;
    public GameObject BulletHolesContainer;
    public UILabel CutsceneLabel;
    public TweenAlpha CutsceneFade;

    /// <summary>
    /// Indexed by CutsceneId; each entry holds per-stage lists (Bezier, LookTowards, CameraSpeed),
    /// and the Bezier count is how many stages that cutscene has.
    /// </summary>
    public List<CutsceneBezierData> CutsceneBeziers = new List<CutsceneBezierData>();

    public Rigidbody MainCameraRigidbody
    {
        get;
        set;
    }

    public Rigidbody SkyboxRigidbody
    {
        get;
        set;
    }

    public CameraMode CurrentCameraMode
    {
        get;
        set;
    }

    /// <summary>
    /// Goal pose only; FixedUpdate moves the camera toward it a fraction at a time, so writing it
    /// never moves the camera at once.
    /// </summary>
    public Vector3 TargetPosition
    {
        get;
        set;
    }

    public Quaternion TargetRotation
    {
        get;
        set;
    }

    /// <summary>
    /// Measured in path segments, not seconds: the whole part picks the segment and the fraction is
    /// the position within it.
    /// </summary>
    public float CutsceneTimer
    {
        get;
        set;
    }

    public bool CutsceneFinished
    {
        get;
        set;
    }

    public int CutsceneId
    {
        get;
        set;
    }

    public int CutsceneStage
    {
        get;
        set;
    }

    void Awake()
    {
        // Runs in Awake, so other scripts can use Instance from their Start onward.
        Instance = Instance == null ? this : Instance;

        MainCameraRigidbody = MainCamera.GetComponent<Rigidbody>();
        if(SkyboxCamera != null)
        {
            SkyboxRigidbody = SkyboxCamera.GetComponent<Rigidbody>();
        }

        // Every scene starts in menu mode, so MainCamera, SkyboxCamera, MenuAudioListener and
        // BulletHolesContainer must be assigned before Awake runs.
        SetCameraMode(CameraMode.Menu);
    }

    void Start()
    {

    }

    public void SetCameraFOV(float Amount)
    {
        MainCamera.fieldOfView = Amount;
        SkyboxCamera.fieldOfView = Amount;
    }

    /// <summary>
    /// Sets the mode that Update and FixedUpdate branch on, and applies the one-time setup for it:
    /// Rigidbody interpolation, which cameras and listener are active, music, and bullet-hole
    /// visibility.
    /// </summary>
    public void SetCameraMode(CameraMode RequestedMode)
    {
        CurrentCameraMode = RequestedMode;
        switch(RequestedMode)
        {
            case CameraMode.Menu:
                // The game cameras are switched off in menu mode, so only the menu listener hears
                // audio there.
                MainCameraRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                MainCamera.gameObject.SetActive(false);
                SkyboxCamera.gameObject.SetActive(false);
                MenuAudioListener.enabled = true;

                // While the fail screen is showing, the menu mode leaves the current sounds alone
                // instead of restarting the menu music.
                if(SoundManager.Instance != null && !ScreenManager.Instance.IsScreenActive(ScreenManager.ScreenType.Fail))
                {
                    SoundManager.Instance.StopAllSound(true);
                    SoundManager.Instance.PlaySound("MenuMusic", 1f, 1f);
                    SoundManager.Instance.StopSound("IngameMusic");
                    SoundManager.Instance.StopSound("OutsideAmbience");
                }

                BulletHolesContainer.SetActive(true);
                break;

            case CameraMode.Cutscene:
                MainCameraRigidbody.interpolation = RigidbodyInterpolation.None;
                MainCamera.gameObject.SetActive(true);
                SkyboxCamera.gameObject.SetActive(true);
                MenuAudioListener.enabled = false;

                SoundManager.Instance.StopAllSound(true);
                
                // Cutscene ids 1 and 2 share one track; any id outside 0 to 4 leaves silence after
                // StopAllSound.
                switch(Instance.CutsceneId)
                {
                    case 0:
                        SoundManager.Instance.PlaySound("Cutscene1Music", 1f,1f);
                        break;

                    case 1:
                    case 2:
                        SoundManager.Instance.PlaySound("Cutscene2and3Music", 1f, 1f);
                        break;

                    case 3:
                        SoundManager.Instance.PlaySound("Cutscene4Music", 1f, 1f);
                        break;

                    case 4:
                        SoundManager.Instance.PlaySound("EndGameMusic", 1f, 1f);
                        break;
                }


                BulletHolesContainer.SetActive(false);
                break;

            case CameraMode.Ingame:
            case CameraMode.IngameDeath:
                // Extrapolate suits the smooth, continuous chase that FixedUpdate runs toward the
                // target in these modes.
                MainCameraRigidbody.interpolation = RigidbodyInterpolation.Extrapolate;
                MainCamera.gameObject.SetActive(true);
                SkyboxCamera.gameObject.SetActive(true);
                MenuAudioListener.enabled = false;

                SoundManager.Instance.StopAllSound(true);

                // Checkpoint section 3 swaps the in-game track for the boss track; every other
                // section gets the in-game track.
                if(LevelManager.Instance.ActiveCheckpointSection == 3)
                {
                    SoundManager.Instance.StopSound("MenuMusic");
                    SoundManager.Instance.StopSound("IngameMusic");
                    SoundManager.Instance.PlaySound("BossMusic", 1f, 1f);
                }
                else
                {
                    SoundManager.Instance.StopSound("MenuMusic");
                    SoundManager.Instance.PlaySound("IngameMusic", 1f, 1f);
                    SoundManager.Instance.StopSound("BossMusic");
                }
                

                BulletHolesContainer.SetActive(false);
                break;
        }

    }

    /// <summary>
    /// Snaps the camera: the target and the actual transform both move, so FixedUpdate has no gap
    /// left to ease across.
    /// </summary>
    public void SetMainPosition(Vector3 Position)
    {
        TargetPosition = Position;
        MainCamera.transform.position = Position;
    }

    public void SetMainRotation(Quaternion Rotation)
    {
        TargetRotation = Rotation;
        MainCamera.transform.rotation = Rotation;
    }

    /// <summary>
    /// Sets only the goal; the camera glides there over the following physics steps.
    /// </summary>
    public void SetMainTargetPosition(Vector3 Position)
    {
        TargetPosition = Position;
    }

    public void SetMainTargetRotation(Quaternion Rotation)
    {
        TargetRotation = Rotation;
    }

    public void SkipCutscene()
    {
        // Update finishes the cutscene by this same flag, so a skip and a natural end look the
        // same to whoever polls it.
        Instance.CutsceneFinished = true;
    }

    public bool IsSkipCutsceneVisible
    {
        get;
        set;
    }

    /// <summary>
    /// Confirming the skip logs the choice, ends the cutscene and hides the prompt; declining only
    /// logs and hides.
    /// </summary>
    public void SkipCutsceneYes()
    {
        GoogleAnalytics.Instance.LogEvent("Skip Cutscene", "Selected Yes", string.Empty, 0);
        SkipCutscene();
        IsSkipCutsceneVisible = false;
    }

    public void SkipCutsceneNo()
    {
        GoogleAnalytics.Instance.LogEvent("Skip Cutscene", "Selected No", string.Empty, 0);
        IsSkipCutsceneVisible = false;
    }

    public int LastRegisteredCutsceneStage
    {
        get;
        set;
    }

    public bool PendingStageChange
    {
        get;
        set;
    }

    /// <summary>
    /// One-time setup for a new stage: starts its events, fades the screen back in, restarts the
    /// timer at 0 and snaps the camera to the stage start so it never glides over from the previous
    /// stage's end.
    /// </summary>
    void OnEnterCutsceneStage()
    {
        // Recording the stage here is what stops Update from calling this again until
        // CutsceneStage changes.
        LastRegisteredCutsceneStage = CutsceneStage;
        CutsceneEventManager.Instance.StartCutscene(CutsceneStage);
        CutsceneFade.PlayReverse();
        CutsceneFade.ResetToBeginning();
        CutsceneTimer = 0;
        switch (CutsceneId)
        {
            case 0:
                switch (CutsceneStage)
                {
                    case 0:
                        CutsceneLabel.text = "10:27PM" + "\n" + "Westfall Industrial";
                        break;

                    case 1:
                        CutsceneLabel.text = "10:43PM" + "\n" + "Westfall Shipping & Handling";
                        break;


                    case 2:
                        CutsceneLabel.text = "10:26AM" + "\n" + "Westfall Shipping & Handling";
                        break;
                }
                break;

            case 4: //epilogue
                CutsceneLabel.text = "4:19PM" + "\n" + "Westfall Shipping & Handling";
                break;

            default:
                CutsceneLabel.text = string.Empty;
                break;
        }

        // With the timer at 0, GetPoint(0, 0) is the very start of the first segment, and the
        // camera then faces the stage's look target.
        if (CutsceneBeziers[CutsceneId].Bezier[CutsceneStage].Points.Count > 0)
        {
            SetMainPosition(CutsceneBeziers[CutsceneId].Bezier[CutsceneStage].GetPoint(CutsceneTimer % 1, 0, false));
            SetMainRotation(Quaternion.LookRotation(CutsceneBeziers[CutsceneId].LookTowards[CutsceneStage].position - MainCamera.transform.position));
        }
        else
        {
            // A stage with no path points starts the camera 30 units above and 10 to the right of
            // the dummy helicopter.
            SetMainPosition(LevelEventManager.Instance.DummyHelicopter.transform.position + (Vector3.up * 30f) + (Vector3.right * 10.0f));
        }
    }

    void OnExitCutsceneStage()
    {
        // Starts the fade-out and flags the change; Update advances CutsceneStage only once the
        // path end is reached as well.
        PendingStageChange = true;
        CutsceneFade.PlayForward();
        CutsceneFade.ResetToBeginning();
    }

    void Update()
    {
        switch(CurrentCameraMode)
        {
            case CameraMode.Menu:
                break;

            case CameraMode.Cutscene:

                // Past the last stage: flags the end and does nothing more, leaving the camera
                // where it is.
                if (CutsceneStage >= CutsceneBeziers[CutsceneId].Bezier.Count)
                {
                    CutsceneFinished = true;
                    return;
                }

                // Catches each stage change, including the increment made further down in an
                // earlier frame.
                if(LastRegisteredCutsceneStage != CutsceneStage)
                {
                    OnEnterCutsceneStage();
                }

                // The segment index is taken before the timer advances this frame, so the stage
                // change below uses last frame's position.
                int CurrentPointPair = Mathf.FloorToInt(CutsceneTimer);
                // Every 3 points count as one segment, rounded. For example, 7 points give
                // RoundToInt(2.33) = 2 segments, so the timer runs from 0 to 2.
                int TotalPointPairs = Mathf.RoundToInt(CutsceneBeziers[CutsceneId].Bezier[CutsceneStage].Points.Count / 3f);
                // A stage past the end of the speed list runs at speed 1.
                float StageSpeed = CutsceneBeziers[CutsceneId].CameraSpeed.Count > CutsceneStage ? CutsceneBeziers[CutsceneId].CameraSpeed[CutsceneStage] : 1f;

                if(TotalPointPairs > 0)
                {
                    // Once the timer reaches the last segment, it and the target stop moving,
                    // which holds the camera at the path end until the stage changes.
                    if(CurrentPointPair < TotalPointPairs)
                    {
                        SetMainTargetPosition(CutsceneBeziers[CutsceneId].Bezier[CutsceneStage].GetPoint(CutsceneTimer % 1, CurrentPointPair, false));
                        SetMainTargetRotation(Quaternion.LookRotation(CutsceneBeziers[CutsceneId].LookTowards[CutsceneStage].position - MainCamera.transform.position));

                        CutsceneTimer += Time.deltaTime * StageSpeed;
                    }
                    
                }
                else
                {
                    // With no path, the camera drifts toward a point near the dummy helicopter.
                    // The Lerp factor is the timer itself, so it reaches that point once the timer
                    // hits 1.
                    SetMainTargetPosition(Vector3.Lerp(MainCamera.transform.position, LevelEventManager.Instance.DummyHelicopter.transform.position + (Vector3.up * 10f) + (Vector3.right * 10f) + (Vector3.back * 20f), CutsceneTimer));
                    SetMainTargetRotation(Quaternion.LookRotation(CutsceneBeziers[CutsceneId].LookTowards[CutsceneStage].position - MainCamera.transform.position));

                    CutsceneTimer += Time.deltaTime * StageSpeed;

                    // Treats the path-less stage as one segment long, so the fade and the stage
                    // change below fire at timer 1.
                    TotalPointPairs = 1;
                }

                // Starts the fade so that it ends as the path ends. With 2 segments, a 0.5 s fade
                // and speed 1, the fade-out begins at timer 1.5.
                if(!PendingStageChange && CutsceneTimer >= TotalPointPairs - (CutsceneFade.duration * StageSpeed))
                {
                    OnExitCutsceneStage();
                }
                else if(PendingStageChange && CurrentPointPair >= TotalPointPairs)
                {
                    // The next frame's entry check sees the new stage and runs its setup, or the
                    // end check above finishes the cutscene.
                    CutsceneStage++;
                    PendingStageChange = false;
                }
                break;

            case CameraMode.Ingame:
                // From wave 82 on, while a boss exists, the target rotation turns toward the boss
                // pivot by 20 times deltaTime of the remaining angle each frame.
                if(BossHeliController.Instance != null && LevelEventManager.Instance.CurrentWave >= 82)
                {
                    Quaternion Q = Quaternion.LookRotation(BossHeliController.Instance.Pivot.transform.position - MainCamera.transform.position);
                    Q = Quaternion.Lerp(MainCamera.transform.rotation, Q, Time.deltaTime * 20f);
                    SetMainTargetRotation(Q);
                }
                break;
        }
    }

    /// <summary>
    /// Moves the Rigidbodies in the physics step, so in here Time.deltaTime is the fixed step
    /// length.
    /// </summary>
    void FixedUpdate()
    {
        if (SkyboxRigidbody != null)
        {
            // The skybox camera only follows the main camera's rotation, never its position.
            SkyboxRigidbody.MoveRotation(MainCamera.transform.rotation
);
        }


        switch (CurrentCameraMode)
        {
            case CameraMode.Menu:
                break;

            case CameraMode.Ingame:
                if(LevelEventManager.Instance.IsPlayerMoving)
                {
                    // With a 0.02 s fixed step, the camera covers 20% of the remaining gap each
                    // step while the player moves and 10% otherwise, so it trails the target and
                    // settles in smoothly.
                    MainCameraRigidbody.MovePosition(Vector3.Lerp(MainCamera.transform.position, TargetPosition, 10f * Time.deltaTime));
                }
                else
                {
                    MainCameraRigidbody.MovePosition(Vector3.Lerp(MainCamera.transform.position, TargetPosition, 5f * Time.deltaTime));
                }

                MainCameraRigidbody.MoveRotation(Quaternion.Lerp(MainCamera.transform.rotation, TargetRotation, 7f * Time.deltaTime));
                break;


            case CameraMode.IngameDeath:
                // After death the camera closes only about 2% of the gap per 0.02 s step, giving a
                // slow drift.
                MainCameraRigidbody.MovePosition(Vector3.Lerp(MainCamera.transform.position, TargetPosition, 1f * Time.deltaTime));
                MainCameraRigidbody.MoveRotation(Quaternion.Lerp(MainCamera.transform.rotation, TargetRotation, 1f * Time.deltaTime));
                break;

            case CameraMode.Cutscene:
                MainCameraRigidbody.MovePosition(Vector3.Lerp(MainCamera.transform.position, TargetPosition, 5f * Time.deltaTime));
                MainCameraRigidbody.MoveRotation(Quaternion.Lerp(MainCamera.transform.rotation, TargetRotation, 8f * Time.deltaTime));
                break;
        }
    }

    /// <summary>
    /// Menu turns the game cameras off, and IngameDeath shares Ingame's setup but eases much more
    /// slowly in FixedUpdate.
    /// </summary>
    public enum CameraMode
    {
        Menu,
        Cutscene,
        Ingame,
        IngameDeath
    }
}
