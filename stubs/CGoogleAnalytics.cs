// Stand-in for the Google Analytics plug-in (CGoogleAnalytics): not its code. Each hit is printed
// with the tag [ga] instead of being sent.
using UnityEngine;

public class CGoogleAnalytics : MonoBehaviour
{
	public CGoogleAnalytics analytics { get { return this; } }

	public void TrackSession(bool start) { Engine.Print("ga", "session " + (start ? "start" : "end")); }

	public void TrackAppview(string screen) { Engine.Print("ga", "appview " + screen); }

	public void TrackEvent(string category, string action, string label, long value)
	{
		Engine.Print("ga", "event " + category + " " + action + " " + label + " " + value);
	}
}
