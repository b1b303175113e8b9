/*
 * Holds per-player statistics as plain public fields with no behaviour: session counts and length,
 * recency, purchases and spend and churn estimates.
 */
using UnityEngine;

public class GPGSUserData {
	public float AvgSessionLength;
	public float ChurnProbability;
	public int DaysSinceLastPlayed;
	public float HighSpenderProbability;
	public int NumberOfPurchases;
	public int NumberOfSessions;
	public float SessPercentile;
	public float SpendPercentile;
	public float SpendProbability;
	public float TotalSpendNext28Days;
}
