// Stand-in for the analytics service behind GoogleAnalyticsController (MainMenuInputListener).
// Nothing is sent: each event is recorded and printed.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleAnalyticsController
{
	/// <summary>Events sent, oldest first: "button click NAME".</summary>
	public static List<string> Records = new List<string>();

	public static void EventButtonClick(string buttonName)
	{
		Records.Add("button click " + buttonName);
		Debug.Log("[Analytics] button click " + buttonName);
	}
}
