using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path of cubic bezier segments: segment i runs from Points[i * 3] through the two handles
/// Points[i * 3 + 1] and Points[i * 3 + 2] to Points[i * 3 + 3], so each segment takes three
/// points and the last point closes the path. The player's path has one segment per wave.
/// </summary>
public class BezierCurve : MonoBehaviour
{
    /// <summary>
    /// World positions, three per segment plus the last.
    /// </summary>
    public List<Vector3> Points = new List<Vector3>();

    /// <summary>
    /// Segments that are not walked: the player is set straight at the next segment's start.
    /// </summary>
    public List<int> TeleportPoints = new List<int>();

    /// <summary>
    /// The point at T (0 to 1) along a segment. With EvenPace T is the share of the segment's
    /// length, so a walk that adds speed / GetLength each second moves at that speed; the
    /// cutscenes pass false and step the curve's own parameter by their timers.
    /// </summary>
    public Vector3 GetPoint(float T, int Segment, bool EvenPace = true)
    {
        if(EvenPace)
        {
            // Walks the segment in 20 straight steps up to the one holding the wanted length.
            float Wanted = Mathf.Clamp01(T) * GetLength(Segment, 20);
            Vector3 Last = GetPoint(0f, Segment, false);

            for(int i = 1; i <= 20; i++)
            {
                Vector3 Next = GetPoint(i / 20f, Segment, false);
                float StepLength = Vector3.Distance(Last, Next);

                if(Wanted <= StepLength)
                    return (StepLength > 0f) ? Vector3.Lerp(Last, Next, Wanted / StepLength) : Last;

                Wanted -= StepLength;
                Last = Next;
            }

            return Last;
        }

        int First = Segment * 3;
        float U = 1f - T;

        return Points[First] * (U * U * U) + Points[First + 1] * (3f * U * U * T) +
               Points[First + 2] * (3f * U * T * T) + Points[First + 3] * (T * T * T);
    }

    /// <summary>
    /// Faces along the segment at T, from the points just before and after it.
    /// </summary>
    public Quaternion GetDirection(float T, int Segment)
    {
        return Quaternion.LookRotation(GetPoint(Mathf.Min(T + 0.01f, 1f), Segment) - GetPoint(Mathf.Max(T - 0.01f, 0f), Segment));
    }

    /// <summary>
    /// The segment's length measured as Steps straight pieces.
    /// </summary>
    public float GetLength(int Segment, int Steps)
    {
        float Length = 0f;

        for(int i = 1; i <= Steps; i++)
            Length += Vector3.Distance(GetPoint((i - 1) / (float)Steps, Segment, false), GetPoint(i / (float)Steps, Segment, false));

        return Length;
    }

    public bool IsTeleportPoint(int Segment)
    {
        return TeleportPoints.Contains(Segment);
    }
}
