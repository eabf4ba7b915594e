/*
 * Checks what the analytics controller writes to the console: the tracking ID and first hit it
 * sends on waking, its silence when offline or opted out, how it keeps or replaces the stored
 * client ID, and when it posts a level session. Each test starts online, because this constructor
 * runs after the base one, which clears the prefs and leaves the network unreachable.
 */
using UnityEngine;
using System.Collections.Generic;
using Xunit;

public class AnalyticsTests : GameTest
{
	public AnalyticsTests ()
	{
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	[Fact]
	public void WakingSendsThePlatformsViewThenTheSystemInfo ()
	{
		Application.isMobilePlatform = true;
		string output = Output (WakeAnalytics);
		Assert.Contains ("tid=UA-APP&", output);
		// IndexOf gives -1 when the text is missing, so a lower bound of 0 fails if the view hit
		// is absent and also requires it to come before the operatingSystem event.
		Assert.InRange (output.IndexOf ("&t=appview&cd=Init\n"), 0, output.IndexOf ("&ea=operatingSystem&"));

		Application.isMobilePlatform = false;
		Application.isWebPlayer = true;
		// The page hit takes its host, localhost, from this URL, while its path and title are the
		// Init screen rather than the URL's path.
		Application.absoluteURL = "http://localhost/game/index.html";
		output = Output (WakeAnalytics);
		Assert.Contains ("tid=UA-WEB&", output);
		Assert.InRange (output.IndexOf ("&t=pageview&dh=localhost&dp=/Init&dt=Init\n"), 0, output.IndexOf ("&ea=operatingSystem&"));
	}

	[Fact]
	public void TrackingSendsNothingOfflineOrOptedOut ()
	{
		WakeAnalytics ();
		Assert.Contains ("ea=Play", Output (() => AnalyticsController.TrackButtonEvent ("Play")));

		// Going offline after a successful wake silences the same button event.
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Empty (Output (() => AnalyticsController.TrackButtonEvent ("Play")));

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		AnalyticsController.analyticsTrackingEnabled = false;
		Assert.Empty (Output (() => AnalyticsController.TrackButtonEvent ("Play")));

		// While opted out, even waking writes nothing, and so does a later event.
		Assert.Empty (Output (WakeAnalytics));
		Assert.Empty (Output (() => AnalyticsController.TrackButtonEvent ("Play")));

		AnalyticsController.analyticsTrackingEnabled = true;
		Application.internetReachability = NetworkReachability.NotReachable;
		// Tracking switched back on does not help while the network is unreachable.
		Assert.Empty (Output (WakeAnalytics));
	}

	[Fact]
	public void ResetGivesANewClientIDAndALongStoredOneIsKept ()
	{
		// The stored value "short" is replaced by a new ID that later calls return unchanged,
		// while a longer stored value such as the eight-character abcdefgh is returned as stored.
		PlayerPrefs.SetString ("keyAnalyticsClientID", "short");
		string clientID = AnalyticsController.GetClientID ();
		Assert.NotEqual ("short", clientID);
		Assert.Equal (clientID, AnalyticsController.GetClientID ());

		// Reset drops the stored ID, so the next call makes a fresh one.
		AnalyticsController.Reset ();
		Assert.NotEqual (clientID, AnalyticsController.GetClientID ());

		PlayerPrefs.SetString ("keyAnalyticsClientID", "abcdefgh");
		Assert.Equal ("abcdefgh", AnalyticsController.GetClientID ());
	}

	[Fact]
	public void SessionIsPostedOnlyWithSessionTrackingOn ()
	{
		WakeAnalytics ();
		List<RecordedAction> actions = new List<RecordedAction> { new RecordedAction { time = 2, action = "wire 1-3" } };
		AnalyticsController.sessionTrackingEnabled = false;
		// Session hits depend on their own switch, separate from event tracking, which is on here.
		Assert.Empty (Output (() => AnalyticsController.TrackSession (5, SessionState.Complete, 30, actions, 1)));

		AnalyticsController.sessionTrackingEnabled = true;
		string output = Output (() => AnalyticsController.TrackSession (5, SessionState.Complete, 30, actions, 1, DataController.GetLevelForID (1).objectives));
		Assert.StartsWith ("WWW POST " + AnalyticsController.TRACKING_SERVER + " clientID=" + AnalyticsController.GetClientID () + "&", output);
		// Each action is sent as time:action, giving 2:wire 1-3, and level 1's objectives appear
		// joined by a semicolon as 1;2.
		Assert.Contains ("&levelSessionID=5&state=Complete&time=30&actions=2:wire 1-3&playCount=1&objectives=1;2\n", output);
	}
}
