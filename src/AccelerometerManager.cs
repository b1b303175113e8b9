/*
 * Reads the device accelerometer, smooths it and re-expresses it relative to a pose captured at
 * startup, then feeds the x and y components into the horizontal and vertical input axes each
 * frame. This happens only when tilt control is selected and a level is active.
 * SetCalibrationAngle must run before GetAngle gives calibrated output, since the matrix starts as
 * all zeros.
 */
using UnityEngine;

public class AccelerometerManager : MonoBehaviour
{
	public static AccelerometerManager Instance;

	/// <summary>
	/// Inverse of the rotation taking (0,0,-1) to the calibration reading, so that reading maps
	/// back onto the -z direction.
	/// </summary>
	private Matrix4x4 CalibrationMatrix;

	public float LerpSpeed = 20.0f;
	public Vector3 RawSmoothedAngle { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		SetCalibrationAngle();
	}

	public void SetCalibrationAngle()
	{
		GetAngle(true);

		// Uses the uncalibrated stored vector, because GetAngle's return value has already been
		// rotated by the previous matrix.
		Quaternion quaternion = Quaternion.FromToRotation(new Vector3(0, 0, -1), RawSmoothedAngle);
		Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, quaternion, Vector3.one);
		this.CalibrationMatrix = m.inverse;
	}

	public Vector3 GetAngle(bool DoInstant = false)
	{
		// Unity's Lerp clamps t to 1; at 60 fps, 20 × 0.0167 ≈ 0.33 of the gap is closed per
		// frame.
		Vector3 fixed_angle = Vector3.Lerp(RawSmoothedAngle, Input.acceleration, DoInstant ? 1.0f : LerpSpeed * Time.unscaledDeltaTime);
		// When z is positive, a negative y becomes -1 and a positive y becomes 1.
		fixed_angle.y = fixed_angle.z > 0.0f ? (fixed_angle.y < 0.0f ? fixed_angle.y - (1.0f + fixed_angle.y) : fixed_angle.y + (1.0f - fixed_angle.y)) : fixed_angle.y;

		// Stored before calibration so that smoothing stays in device space.
		RawSmoothedAngle = fixed_angle;
		return CalibrationMatrix.MultiplyVector(RawSmoothedAngle);
	}

	public void Update()
	{
		if (GameManager.Instance.SelectedControlMethod != GameManager.ControlMethod.Tilt) return;
		if (LevelManager.Instance.IsInLevel == false) return;
		Vector3 fixed_angle = GetAngle();
		InputManager.Instance.SetAxis("Horizontal", fixed_angle.x);
		InputManager.Instance.SetAxis("Vertical", fixed_angle.y);
	}
}
