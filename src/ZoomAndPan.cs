/*
 * Moves the texture's UV offset back and forth between 0.8 and 1.2, shifting x and y by the same
 * amount.
 */
using UnityEngine;

public class ZoomAndPan : MonoBehaviour
{
	private UITexture SelfTexture;
	private float Progress = 0.8f;
	private bool IsMovingForward = true;

	public float Speed = 0.0005f;

	void Awake()
	{
		SelfTexture = GetComponent<UITexture>();
	}

	void Update()
	{
		Progress += (IsMovingForward ? 1.0f : -1.0f) * (Speed * Time.deltaTime);

		var uvRect = SelfTexture.uvRect;
		uvRect.x = Progress;
		uvRect.y = Progress;
		SelfTexture.uvRect = uvRect;

		// Reversal is checked after the offset is applied, so Progress can pass a bound by one
		// frame's step; at the default speed, each leg lasts 800 seconds.
		if(Progress >= 1.2f)
		{
			IsMovingForward = false;
		}
		if (Progress <= 0.8f)
		{
			IsMovingForward = true;
		}
	}
}
