/*
 * Makes a light flicker by easing its intensity each frame toward a random value between
 * InitialBrightness minus 4 and InitialBrightness.
 */
using UnityEngine;

public class JitterLamp : MonoBehaviour
{
    public Light SelfLight;
    public float InitialBrightness = 5.5f;

    float CurIntensity = 5.5f;

    private void Update()
    {
        CurIntensity = Mathf.Lerp(CurIntensity, InitialBrightness - Random.Range(0.0f, 4.0f), Time.deltaTime * 10.0f);
        SelfLight.intensity = CurIntensity;
    }
}
