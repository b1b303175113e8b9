/*
 * Each frame, while the active slot has fewer than three credits, shows the minutes and seconds
 * left until the next credit reward; otherwise the label is cleared.
 */
using UnityEngine;

public class FreeCreditCountdown : MonoBehaviour
{
    UILabel SelfUILabel;

    void Awake()
    {
        SelfUILabel = GetComponent<UILabel>();
    }

    void Update ()
    {
        if (GameManager.Instance.GetRemainingCredits(GameManager.Instance.ActiveSaveFile, true) < 3)
        {
            double CurrentEpoch = (System.DateTime.UtcNow - GameManager.Instance.EpochStart).TotalSeconds;

            // Seconds since the slot's last reward, subtracted from the reward interval to give
            // the time left.
            double SecondsSinceReward = CurrentEpoch - SaveDataManager.Instance.SlotData[GameManager.Instance.ActiveSaveFile].LastCreditRewardTimestamp;
            int SecRemaining = Mathf.RoundToInt(GameManager.Instance.SecondsPerCreditReward - (float)SecondsSinceReward);
            int Mins = Mathf.FloorToInt(SecRemaining / 60.0f);
            // For example, 125 seconds left gives 2 mins 5 secs.
            int Secs = SecRemaining % 60;
            SelfUILabel.text = "Next credit earned in: [c]" + Mins + "[sup]mins[/sup] " + Secs + "[sup]secs[/sup][/c]";
        }
        else
        {
            SelfUILabel.text = string.Empty;
        }
    }
}
