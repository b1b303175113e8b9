using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Input axes the game sets itself (tilt), each held for the frame it was set in and the next, so
/// the order of the scripts' updates does not matter. An axis it does not keep setting reads the
/// device's axis, such as a connected controller's stick.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager Instance;

    private Dictionary<string, float> Axes = new Dictionary<string, float>();
    private Dictionary<string, int> AxisFrames = new Dictionary<string, int>();

    void Awake()
    {
        Instance = this;
    }

    public void SetAxis(string AxisName, float Value)
    {
        Axes[AxisName] = Value;
        AxisFrames[AxisName] = Time.frameCount;
    }

    public float GetAxis(string AxisName)
    {
        float Value;
        return Axes.TryGetValue(AxisName, out Value) && Time.frameCount - AxisFrames[AxisName] <= 1 ? Value : Input.GetAxis(AxisName);
    }
}
