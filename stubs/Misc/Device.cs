// Stand-in for the device plugins: JarLoader (Android haptic feedback) and the MotionBlur image effect; they record and draw nothing.
using UnityEngine;

public static class JarLoader
{
    /// How many haptic pulses were asked for, and the last strength.
    public static int HapticFeedbackCount;
    public static int LastHapticStrength;

    public static void DoHapticFeedback(int Strength)
    {
        HapticFeedbackCount++;
        LastHapticStrength = Strength;
    }
}

/// Image effect on a camera; keeps its settings.
public class MotionBlur : MonoBehaviour
{
    public float blurAmount = 0.8f;
    public bool extraBlur;
}
