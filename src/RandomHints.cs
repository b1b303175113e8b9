/*
 * Each time it is enabled, shows one hint chosen at random from Hints, in yellow after a "Tip:"
 * prefix.
 */
#pragma warning disable 0649
using UnityEngine;
using System.Collections.Generic;

public class RandomHints : MonoBehaviour
{
    public UILabel SelfLabel;
    public List<string> Hints = new List<string>();

    void OnEnable()
    {
        SelfLabel.text = "Tip: [FFFF00]" + Hints[Random.Range(0, Hints.Count)] + "[-]";
    }
}
