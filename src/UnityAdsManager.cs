/*
 * Starts the ads service with the inspector's GameID and TestMode, shows an ad on request, and
 * turns the ad's outcome into a message. One credit is granted only when the ad was watched to the
 * end.
 */
using UnityEngine;

public class UnityAdsManager : MonoBehaviour {

	public static UnityAdsManager	Instance;

	public string					GameID;
	public bool						TestMode;

	void Awake() {
		Instance	= (Instance == null ? this : Instance);

		UnityEngine.Advertisements.Advertisement.Initialize( GameID, TestMode );
	}

	public void ShowAdvert() {
		// When no ad is ready, the message depends on whether the device has any network
		// reachability.
		if( UnityEngine.Advertisements.Advertisement.IsReady() == false ) {
			if( Application.internetReachability == NetworkReachability.NotReachable ) {
				MessagePopupManager.Instance.ShowMessage( "Advert not ready!", "Make sure you have an active internet connection and try again!" );
			} else {
				MessagePopupManager.Instance.ShowMessage( "Advert not ready!", "Sorry there's no ads available right now, try again later!" );
			}
			return;
		}

		UnityEngine.Advertisements.ShowOptions	ShowOptions = new UnityEngine.Advertisements.ShowOptions();
		// The reward is decided in OnAdvertEnded, which the ads service calls with the result.
		ShowOptions.resultCallback	= OnAdvertEnded;

		UnityEngine.Advertisements.Advertisement.Show( ShowOptions );
	}

	private void OnAdvertEnded( UnityEngine.Advertisements.ShowResult Result ) {
		switch( Result ) {
			case UnityEngine.Advertisements.ShowResult.Finished:
				MessagePopupManager.Instance.ShowMessage( "Credit Rewarded!", "You've been rewarded 1 credit!" );
				GameManager.Instance.AddCredits( 1, -1 );
				break;
			case UnityEngine.Advertisements.ShowResult.Skipped:
				MessagePopupManager.Instance.ShowMessage( "Reward Skipped!", "Sorry but you skipped the advert, you must watch the full advert to earn a credit reward!" );
				break;
			// Default shares the Failed section, so any other result shows the failure message.
			default:
			case UnityEngine.Advertisements.ShowResult.Failed:
				MessagePopupManager.Instance.ShowMessage( "Failed to show advert!", "Sorry but something went wrong and we failed to display an advert, please try again later!" );
				break;
		}
	}

}
