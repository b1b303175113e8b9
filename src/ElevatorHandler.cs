/*
 * Drives an elevator car, its doors, roof hatch and indicator lights. OpenDoors, CloseDoors and
 * OpenHatch only record a target, and Update eases the parts toward it each frame while a level is
 * running. While working, Update also moves the car to follow the main camera's height, snapping
 * to 11-unit steps unless the player is flagged inside. ResetElevator returns every part to closed
 * and unlit.
 */
using UnityEngine;

public class ElevatorHandler : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static ElevatorHandler Instance;

    public GameObject LeftElevatorDoor;
    public GameObject RightElevatorDoor;
    public GameObject Hatch;
    public GameObject WarningLightUnlit, WarningLightLit;
    public GameObject UpLightUnlit, UpLightLit;
    public GameObject DownLightUnlit, DownLightLit;

    public bool IsElevatorWorking { get; set; }
    public bool IsPlayerInElevator { get; set; }

    /// <summary>
    /// World position at wake; car heights are offsets above it.
    /// </summary>
    Vector3 BasePosition;

    bool HatchWantedOpen;
    /// <summary>
    /// 0 is closed; 1 is fully open, 90 degrees about local X.
    /// </summary>
    float HatchOpenPercent;

    Vector3 BaseLocalLeftDoorPosition;
    Vector3 BaseLocalRightDoorPosition;
    bool DoorsWantedOpen;
    /// <summary>
    /// 0 is closed; at 1 the left door sits 2.5 units up its local Y and the right door 2.5 units
    /// down.
    /// </summary>
    float DoorsOpenPercent;

    void Awake()
    {
        Instance = Instance == null ? this : Instance;

        IsElevatorWorking = true;
        BasePosition = transform.position;

        BaseLocalLeftDoorPosition = LeftElevatorDoor.transform.localPosition;
        BaseLocalRightDoorPosition = RightElevatorDoor.transform.localPosition;
    }

    void Update()
    {
        if (!LevelManager.Instance.IsInLevel) { return; }

        // Hatch animation
        if (HatchWantedOpen && HatchOpenPercent < 1.0f)
        {
            // Opens over one second, clamped at 1.
            HatchOpenPercent = (HatchOpenPercent + Time.deltaTime) >= 1.0f ? 1.0f : HatchOpenPercent + Time.deltaTime;
            Hatch.transform.localEulerAngles = new Vector3(90.0f * HatchOpenPercent, 0.0f, 0.0f);
        }
        else if (!HatchWantedOpen && HatchOpenPercent > 0.0f)
        {
            // Closing is instant, unlike the doors.
            HatchOpenPercent = 0.0f;
            Hatch.transform.localEulerAngles = new Vector3(90.0f * HatchOpenPercent, 0.0f, 0.0f);
        }

        // Doors animation
        if (DoorsWantedOpen && DoorsOpenPercent < 1.0f)
        {
            // At 0.3 per second a full opening takes about 3.3 seconds; at 60 fps each frame adds
            // 0.005.
            DoorsOpenPercent = (DoorsOpenPercent + Time.deltaTime * 0.3f) >= 1.0f ? 1.0f : DoorsOpenPercent + Time.deltaTime * 0.3f;
            LeftElevatorDoor.transform.localPosition = BaseLocalLeftDoorPosition + new Vector3(0.0f, 2.5f * DoorsOpenPercent, 0.0f);
            RightElevatorDoor.transform.localPosition = BaseLocalRightDoorPosition - new Vector3(0.0f, 2.5f * DoorsOpenPercent, 0.0f);
        }
        else if (!DoorsWantedOpen && DoorsOpenPercent > 0.0f)
        {
            DoorsOpenPercent = (DoorsOpenPercent - Time.deltaTime * 0.3f) <= 0.0f ? 0.0f : DoorsOpenPercent - Time.deltaTime * 0.3f;
            LeftElevatorDoor.transform.localPosition = BaseLocalLeftDoorPosition + new Vector3(0.0f, 2.5f * DoorsOpenPercent, 0.0f);
            RightElevatorDoor.transform.localPosition = BaseLocalRightDoorPosition - new Vector3(0.0f, 2.5f * DoorsOpenPercent, 0.0f);
        }

        // Past here only the car's height is handled, so a stopped elevator still animates its
        // doors and hatch.
        if (!IsElevatorWorking) { return; }

        // Update elevator's height
        float Height = Mathf.Clamp(CameraManager.Instance.MainCamera.transform.position.y, 0.0f, 55.0f) - 4.0f;
        // Height is the camera's Y clamped to 0..55 minus 4, so it ranges from -4 to 51; once it
        // reaches 15 the car stops following on later frames, though this frame still moves it. A
        // camera at Y 20 gives 16 and stops it.
        if (Height >= 15.0f)
        {
            IsElevatorWorking = false;
        }

        if (!IsPlayerInElevator)
        {
            // Rounds to the nearest multiple of 11: a height of 7 becomes 11 and 5 becomes 0.
            Height = Mathf.Round(Height / 11.0f) * 11.0f;
        }
        transform.position = BasePosition + (Vector3.up * Height);
    }

    public void ResetElevator()
    {
        IsElevatorWorking = true;
        IsPlayerInElevator = false;
        HatchWantedOpen = false;
        HatchOpenPercent = 0.0f;
        Hatch.transform.localEulerAngles = new Vector3(90.0f * HatchOpenPercent, 0.0f, 0.0f);
        SetWarningLightState(false);
        SetUpLightState(false);
        SetDownLightState(false);

        DoorsWantedOpen = false;
        DoorsOpenPercent = 0.0f;
        LeftElevatorDoor.transform.localPosition = BaseLocalLeftDoorPosition + new Vector3(0.0f, 2.5f * DoorsOpenPercent, 0.0f);
        RightElevatorDoor.transform.localPosition = BaseLocalRightDoorPosition - new Vector3(0.0f, 2.5f * DoorsOpenPercent, 0.0f);
    }

    public void OpenDoors()
    {
        DoorsWantedOpen = true;
    }

    public void CloseDoors()
    {
        DoorsWantedOpen = false;
    }

    public void OpenHatch()
    {
        HatchWantedOpen = true;
    }

    public void SetWarningLightState(bool IsLit)
    {
        WarningLightUnlit.SetActive(!IsLit);
        WarningLightLit.SetActive(IsLit);
    }

    public void SetUpLightState(bool IsLit)
    {
        UpLightUnlit.SetActive(!IsLit);
        UpLightLit.SetActive(IsLit);
    }

    public void SetDownLightState(bool IsLit)
    {
        DownLightUnlit.SetActive(!IsLit);
        DownLightLit.SetActive(IsLit);
    }
}
