using UnityEngine;

// UIPanels that use AutoResize() to change size results in a weird offset on clipOffset
// that causes the center to be off, we'll have to fix this
public class FixPanelCenter : MonoBehaviour
{
    UIPanel SelfUIPanel;
    public Transform OffscreenTransform;

    void Awake()
    {
        SelfUIPanel = GetComponent<UIPanel>();
    }

    /// <summary>
    /// Runs in Start, after every Awake, so SelfUIPanel is already set.
    /// </summary>
    void Start()
    {
        // We're gonna assume that the UIPanel's top-left starts at origo
        Vector2 OrigOffset = new Vector2(SelfUIPanel.baseClipRegion.x, SelfUIPanel.baseClipRegion.y);
        Vector2 BackgroundSize = new Vector2(SelfUIPanel.baseClipRegion.z, SelfUIPanel.baseClipRegion.w);
        // The clip keeps its size but moves to the origin, e.g. (12, -8, 400, 300) becomes (0, 0,
        // 400, 300).
        Vector4 NewClipRegion = new Vector4(0.0f, 0.0f, BackgroundSize.x, BackgroundSize.y);

        // Reset the clipping region to cover the entire background
        SelfUIPanel.baseClipRegion = NewClipRegion;
        // Clippings offset is meant to center the clip-region the panel, so 0,0 is center
        SelfUIPanel.clipOffset = Vector2.zero;

        // Reset anchors, reset offscreen-position and reset panel
        SelfUIPanel.cachedTransform.localPosition = OffscreenTransform.localPosition;
        // Anchors are recomputed after the move to the offscreen position.
        SelfUIPanel.ResetAndUpdateAnchors();
        // Disabling and re-enabling runs OnDisable and OnEnable again with the new clip settings.
        SelfUIPanel.cachedGameObject.SetActive(false);
        SelfUIPanel.cachedGameObject.SetActive(true);
    }
}
