using UnityEngine;

/**
 * Some stuff like generators meant to Editor use only
 * leave it on scene after export to mobile device
 * this script hides it
 */
public class HideAtRuntime: MonoBehaviour {
		
	/// <summary>
	/// Awake runs before the first frame, so the object is never drawn.
	/// </summary>
	private void Awake () {
		gameObject.SetActive (false);
	}
}
