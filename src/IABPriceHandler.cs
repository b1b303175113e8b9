/*
 * When UpdateIABPrices is called, shows the formatted price of the first inventory entry matching
 * SelfProductID between the prepend and append text; with no match the label stays unchanged.
 */
using UnityEngine;

public class IABPriceHandler : MonoBehaviour
{
    public UILabel SelfUILabel;
    public string PrependString;
    public string AppendString;

    public string SelfProductID;

    public void UpdateIABPrices()
    {
        for(int i = 0; i < SaveDataManager.Instance.IABInventory.Count; i++)
        {
            if(SaveDataManager.Instance.IABInventory[i].IsProductID(SelfProductID))
            {
                // Literal backslash-n pairs typed in the inspector become real line breaks.
                SelfUILabel.text = PrependString.Replace("\\n", "\n") + SaveDataManager.Instance.IABInventory[i].FormattedPrice + AppendString.Replace("\\n", "\n");
                return;
            }
        }
    }
}
