using UnityEngine;

// There is a bug in UIPanel when moving the widget using physics
public class MovingPanelBugfix : MonoBehaviour
{
    UIPanel SelfUIPanel;

	void Awake ()
    {
        SelfUIPanel = GetComponent<UIPanel>();
	}

    void Update()
    {
        // Horizontal clip offset is pinned to zero each frame, and vertical offset is kept.
        SelfUIPanel.clipOffset = new Vector2(0.0f, SelfUIPanel.clipOffset.y);
        SelfUIPanel.ResetAnchors();
    }
}
