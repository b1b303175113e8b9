/*
 * Gives an object a gentle random wobble: each frame a target angle drifts toward a random point
 * within MaxRotation degrees on the X and Y Euler axes, and the rotation eases toward it.
 */
using UnityEngine;

public class RandomUIRotations : MonoBehaviour
{
    public float MaxRotation = 1.0f;
    public float Speed = 1.0f;
    public float RandSpeed = 1.0f;
    Quaternion LastAngle;
    Vector3 LastRandAngle;

    void Update()
    {
        Vector3 NewRand = Vector3.Lerp(LastRandAngle, Random.insideUnitCircle * MaxRotation, Time.deltaTime * RandSpeed);
        LastRandAngle = NewRand;
        Quaternion NewRandAngle = Quaternion.Euler(NewRand);

        transform.rotation = Quaternion.Lerp(LastAngle, NewRandAngle, Time.deltaTime * Speed);
        LastAngle = transform.rotation;
    }
}
