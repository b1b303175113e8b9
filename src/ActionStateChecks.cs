/*
 * Keeps a list of flag-and-message pairs, and lets a list of booleans overwrite the flags by
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionStateChecks
{
    public bool State { set; get; }
    public string LogMessage { private set; get; }

    public ActionStateChecks(bool inState, string inLogMessage)
    {
        this.State = inState;
        this.LogMessage = inLogMessage;
    }
}

public class ActionStateItems
{
    public List<ActionStateChecks> items = new List<ActionStateChecks>();

    public void UpdateItems(List<bool> inItems)
    {
        // A mismatch is only logged; the overlapping prefix is still copied, so with 3 items and 2
        // inputs the third keeps its old state.
        if (items.Count != inItems.Count)
        {
            Debug.Log("Invalid inItem count!");
        }

        for (int i = 0; i < items.Count && i < inItems.Count; ++i)
        {
            items[i].State = inItems[i];
        }
    }
}
