/*
 * On enable, counts the non-empty saves among slots 0 to 5 and shows the count with singular or
 * plural wording.
 */
using UnityEngine;

public class CountActiveSaves : MonoBehaviour
{
	UILabel SelfUILabel;

	void Awake()
	{
		SelfUILabel = GetComponent<UILabel>();
	}

	void OnEnable()
	{
		int ActiveSaves = 0;
		for(int i = 0; i < 6; i++)
		{
			ActiveSaves += SaveDataManager.Instance.SlotData[i].IsEmptySave ? 0 : 1;
		}

		SelfUILabel.text = "(" + ActiveSaves + " active " + (ActiveSaves == 1 ? "save exists" : "saves exist") + ")";
	}
}
