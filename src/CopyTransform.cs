/*
 * Each frame, moves this object to follow TargetTransform's world position only on the flagged
 * axes, holding every other axis at its starting value.
 */
using UnityEngine;

public class CopyTransform : MonoBehaviour
{
    public Transform TargetTransform;
    public bool CopyX, CopyY, CopyZ;

    Vector3 OrigPosition;

    void Awake()
    {
        OrigPosition = transform.position;
    }

    void Update ()
    {
        transform.position = new Vector3(CopyX ? TargetTransform.position.x : OrigPosition.x, CopyY ? TargetTransform.position.y : OrigPosition.y, CopyZ ? TargetTransform.position.z : OrigPosition.z);
    }
}
