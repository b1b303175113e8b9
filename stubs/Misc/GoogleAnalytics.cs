// Stand-in for Google Analytics: keeps the events and screens it is sent, in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics Instance;
    /// Every hit sent, e.g. "event: IAB / Completed Purchases / 3_credits / 0" or "screen: Armory".
    public List<string> Hits = new List<string>();

    public string AppVersion { get { return Application.version; } }

    void Awake()
    {
        Instance = this;
    }

    public void LogEvent(string Category, string Action, string Label, long Value = 0)
    {
        Hits.Add("event: " + Category + " / " + Action + " / " + Label + " / " + Value);
    }

    public void LogScreen(string Title)
    {
        Hits.Add("screen: " + Title);
    }
}
