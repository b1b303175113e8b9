using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Input axes the game sets itself (tilt). An axis it never set reads the device's axis, such as
/// a connected controller's stick.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager Instance;

    private Dictionary<string, float> Axes = new Dictionary<string, float>();

    void Awake()
    {
        Instance = this;
    }

    public void SetAxis(string AxisName, float Value)
    {
        Axes[AxisName] = Value;
    }

    public float GetAxis(string AxisName)
    {
        float Value;
        return Axes.TryGetValue(AxisName, out Value) ? Value : Input.GetAxis(AxisName);
    }
}
