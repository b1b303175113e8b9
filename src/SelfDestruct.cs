/*
 * Destroys its GameObject once the summed frame time reaches LiveTime seconds.
 */
using UnityEngine;

public class SelfDestruct : MonoBehaviour
{
	private float CurrentLifetime = 0.0f;
	public float LiveTime = 0.5f;
	
	void Update()
	{
		CurrentLifetime += Time.deltaTime;
		if (CurrentLifetime >= LiveTime)
			Destroy(this.gameObject);
	}
}
