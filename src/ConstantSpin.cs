using UnityEngine;

public class ConstantSpin : MonoBehaviour
{
	/// <summary>
	/// Degrees a second about each local axis.
	/// </summary>
	public Vector3 RotationSpeed;

	void Update()
	{
		UpdateRotation(transform.rotation * Quaternion.Euler(RotationSpeed * Time.deltaTime));
	}

	/// <summary>
	/// Replaces the world rotation outright, so the caller supplies every new angle.
	/// </summary>
	public void UpdateRotation(Quaternion Rotation)
	{
		transform.rotation = Rotation;
	}
}
