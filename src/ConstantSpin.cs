using UnityEngine;

public class ConstantSpin : MonoBehaviour
{
	/// <summary>
	/// Replaces the world rotation outright, so the caller supplies every new angle.
	/// </summary>
	public void UpdateRotation(Quaternion Rotation)
	{
		transform.rotation = Rotation;
	}
}
