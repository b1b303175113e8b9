/*
 * Each time the object is enabled, sets the slot-select screen's title and description, choosing
 * new-game or continue wording from GameManager's IsInNewGameMode.
 */
using UnityEngine;

public class SetSlotSelectModeTitles : MonoBehaviour 
{
	public UILabel ScreenTitle;
	public UILabel ScreenDescription;

	
	void OnEnable()
	{
		if (GameManager.Instance.IsInNewGameMode == true)
		{
			ScreenTitle.text = "Select a [c][FF5500]new game[-][/c] slot";
			ScreenDescription.text = "Select a slot to use for your [FF5500]new game[-]";
		}
		else
		{
			ScreenTitle.text = "Select a slot to [c][FF5500]continue[-][/c] from";
			ScreenDescription.text = "Select a slot to [FF5500]load your saved game[-]";
		}
	}
}
