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

    /// Each set axis: its value and the frame it was set in.
    private Dictionary<string, (float Value, int Frame)> Axes = new Dictionary<string, (float Value, int Frame)>();

    void Awake()
    {
        Instance = this;
    }

    public void SetAxis(string AxisName, float Value)
    {
        Axes[AxisName] = (Value, Time.frameCount);
    }

    public float GetAxis(string AxisName)
    {
        (float Value, int Frame) Set;
        return Axes.TryGetValue(AxisName, out Set) && Time.frameCount - Set.Frame <= 1 ? Set.Value : Input.GetAxis(AxisName);
    }
}
