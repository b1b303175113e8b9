/*
 * Shows the active save slot's remaining credits whenever this object is enabled; other code can
 * call UpdateCredits to refresh it sooner.
 */
using UnityEngine;

public class DisplayTotalCredits : MonoBehaviour
{
    public UILabel SelfLabel;

    void Awake()
    {
        // Replaces any label assigned in the inspector with the one on this object.
        SelfLabel = GetComponent<UILabel>();
    }

    void OnEnable()
    {
        UpdateCredits();
    }

    public void UpdateCredits()
    {
        SelfLabel.text = "You have [c]" + GameManager.Instance.GetRemainingCredits(GameManager.Instance.ActiveSaveFile, true) + "[/c] remaining credits";
    }
}
