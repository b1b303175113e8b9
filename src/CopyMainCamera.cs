/*
 * Each frame, sets this object's rotation to match TargetCamera's world rotation.
 */
using UnityEngine;

public class CopyMainCamera : MonoBehaviour
{
    public Camera TargetCamera;

    void Update ()
    {
        transform.rotation = TargetCamera.transform.rotation;
    }
}
