/*
 * Swings a roof door open or shut: OpenDoor and CloseDoor set the target, and Update eases the
 * door's local Y angle between 0 and 80 degrees at 0.3 of the travel per second, so a full swing
 * takes about 3.3 seconds. ResetDoorState snaps it closed at once.
 */
using UnityEngine;

public class RoofDoorHandler : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static RoofDoorHandler Instance;

    public GameObject Door;
    bool DoorWantedOpen;
    float DoorOpenPercent;

    void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    void Update()
    {
        if (DoorWantedOpen && DoorOpenPercent < 1.0f)
        {
            DoorOpenPercent = (DoorOpenPercent + Time.deltaTime * 0.3f) >= 1.0f ? 1.0f : DoorOpenPercent + Time.deltaTime * 0.3f;
            Door.transform.localEulerAngles = new Vector3(-90.0f, DoorOpenPercent * 80.0f, 0.0f);
        }
        else if (!DoorWantedOpen && DoorOpenPercent > 0.0f)
        {
            DoorOpenPercent = (DoorOpenPercent - Time.deltaTime * 0.3f) <= 0.0f ? 0.0f : DoorOpenPercent - Time.deltaTime * 0.3f;
            Door.transform.localEulerAngles = new Vector3(-90.0f, DoorOpenPercent * 80.0f, 0.0f);
        }
    }

    public void ResetDoorState()
    {
        DoorWantedOpen = false;
        DoorOpenPercent = 0.0f;
        Door.transform.localEulerAngles = new Vector3(-90.0f, DoorOpenPercent * 80.0f, 0.0f);
    }

    public void OpenDoor()
    {
        DoorWantedOpen = true;
    }

    public void CloseDoor()
    {
        DoorWantedOpen = false;
    }
}
