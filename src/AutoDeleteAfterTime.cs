/*
 * Counts frame time and destroys its own GameObject once TimeUntilDeletion seconds have passed.
 */
using UnityEngine;

public class AutoDeleteAfterTime : MonoBehaviour
{
    float TotalTime = 0;
    public float TimeUntilDeletion = 30;

    void Update()
    {
        TotalTime += Time.deltaTime;
        if (TotalTime >= TimeUntilDeletion)
            Destroy(this.gameObject);
    }
}
