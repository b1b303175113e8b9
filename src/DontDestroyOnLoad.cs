using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    // Use this for initialization
	void Awake ()
	{
        // This keeps the whole GameObject across scene loads, and it only takes effect on a root
        // object.
        DontDestroyOnLoad(this);
    }
}
