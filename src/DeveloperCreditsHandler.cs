/*
 * When the label is clicked, finds the link under the last touch position, stores it on
 * GameManager and asks the player through a popup whether to open it in the browser. An analytics
 * event is logged each time the popup is shown.
 */
#pragma warning disable 0649
using UnityEngine;

public class DeveloperCreditsHandler : MonoBehaviour
{
    UILabel SelfLabel;

    void Awake()
    {
        SelfLabel = GetComponent<UILabel>();
    }

    void OnClick()
    {
        // Check link portion that is clicked
        string LastClickedURL = SelfLabel.GetUrlAtPosition(UICamera.lastWorldPosition);
        // A tap on plain text, off every link, asks nothing.
        if (string.IsNullOrEmpty(LastClickedURL))
        {
            return;
        }
        // Overwritten on every link tap, so it holds the latest link tapped.
        GameManager.Instance.LastClickedCreditsURL = LastClickedURL;
        MessagePopupManager.Instance.ShowMessage(  "Confirm website visit?",
                                                    "You are about to open a link to " + LastClickedURL + " this will open in your browser, do you want to continue?",
                                                    GameManager.Instance.OpenLastCreditsURL, null, "Continue to website", "No thanks");

        // Analytics
        GoogleAnalytics.Instance.LogEvent("Copyright Credits", "Ask if want to visit website", string.Empty, 0);
    }
}
