/*
 * While a level is running, rewrites this label every frame with the total money and the remaining
 * credits of the active save slot.
 */
using UnityEngine;

public class DebugIngameData : MonoBehaviour
{
    UILabel SelfLabel;

    void Awake()
    {
        SelfLabel = GetComponent<UILabel>();
    }

    void Update ()
    {
        if (!LevelManager.Instance.IsInLevel) { return; }
        SelfLabel.text = "(Debug) Total money: $" + GameManager.Instance.GetRemainingMoney().ToString("N") + "\n" +
            "Remaining credits in this slot: " + GameManager.Instance.GetRemainingCredits(GameManager.Instance.ActiveSaveFile, true);
    }
}
