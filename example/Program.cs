// The host's part: sets the build target, creates the scene's objects, sends them their messages,
// hands on the wires the player draws and runs a few frames.
using UnityEngine;
using System;

public static class Program
{
	/// <summary>
	/// Expects a platform, a level id and any number of FROM-TO wires by creation id, e.g. "web 3
	/// 1-2 2-5"; returns 1 on a bad platform or too few arguments, else 0.
	/// </summary>
	public static int Main (string[] args)
	{
		if (args.Length < 2 || (args [0] != "web" && args [0] != "mobile"))
		{
			Console.WriteLine ("usage: PLATFORM LEVEL [FROM-TO ...]   (PLATFORM: web or mobile)");
			return 1;
		}
		
		// Exactly one flag is set; ApplicationController.platform reads only isMobilePlatform, so
		// "web" comes out as Web.
		Application.isWebPlayer = args [0] == "web";
		Application.isMobilePlatform = args [0] == "mobile";
		Application.absoluteURL = Application.isWebPlayer ? "http://localhost/game/index.html" : string.Empty;
		// Any value but NotReachable makes ApplicationController.HasInternetConnection true.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		
		GameObject application = new GameObject ("Application");
		AnalyticsController analytics = application.AddComponent<AnalyticsController> ();
		// The stub's AddComponent wakes nothing, so these fields are in place before Awake and
		// Start are sent below.
		analytics.webTrackingID = "UA-WEB-1";
		analytics.appTrackingID = "UA-APP-1";
		analytics.appName = "Game";
		application.AddComponent<ApplicationController> ();
		application.SendMessage ("Awake");
		application.SendMessage ("Start");
		
		GameObject game = new GameObject ("Game");
		GameEngine engine = game.AddComponent<GameEngine> ();
		// Must be set before Start is sent, which loads the level by this id; int.Parse throws on
		// a non-number.
		engine.levelID = int.Parse (args [1]);
		game.SendMessage ("Start");
		PrintElements ("Loaded");
		
		for (int i = 2; i < args.Length; i++)
		{
			// "4-7" splits into two ids; "4" or "4-7-9" do not, and the wire is skipped.
			string[] ends = args [i].Split ('-');
			// An element that is not a transmitter here, or not a receiver below, gives null
			// through as, which also skips the wire.
			ITransmitter from = ends.Length == 2 ? FindElement (ends [0]) as ITransmitter : null;
			IReceiver to = ends.Length == 2 ? FindElement (ends [1]) as IReceiver : null;
			if (from == null || to == null)
				Console.WriteLine ("Wire " + args [i] + ": no transmitter to receiver, skipped");
			else if (engine.CreateSignal (from, to) == null)
				Console.WriteLine ("Wire " + args [i] + ": refused");
		}
		
		// Each frame steps every transmitter, then checks whether all receivers have their
		// targets.
		for (int frame = 0; frame < 3; frame++)
			game.SendMessage ("Update");
		PrintElements ("After " + engine.signalCount + " wire(s)");
		
		LevelVO level = DataController.GetLevelForID (engine.levelID);
		Console.WriteLine ("Level " + level.id + " \"" + level.name + "\": " + (engine.levelComplete ? "complete" : "not complete"));
		// A level offers 1 star for completion plus 1 per objective, so one with 2 objectives
		// shows "of 3".
		Console.WriteLine ("Stars: " + PlayerController.GetStars (level) + " of " + (1 + level.objectives.Length) + " in this level, " + PlayerController.GetStars () + " of " + DataController.GetTotalStars () + " in all");
		Console.WriteLine ("All Networks: " + (AchievementController.HasTrophyNetworks ? "yes" : "no") + ", All Stars: " + (AchievementController.HasTrophyStars ? "yes" : "no"));
		
		// As the engine does on quitting.
		PlayerPrefs.Save ();
		return 0;
	}
	
	/// <summary>
	/// Compares ids as text and returns the first active match, or null where none has that id.
	/// </summary>
	private static AbstractElement FindElement (string creationID)
	{
		foreach (AbstractElement element in UnityEngine.Object.FindObjectsOfType<AbstractElement> ())
			if (element.creationID.ToString () == creationID)
				return element;
		
		return null;
	}
	
	private static void PrintElements (string heading)
	{
		Console.WriteLine (heading + ":");
		foreach (AbstractElement element in UnityEngine.Object.FindObjectsOfType<AbstractElement> ())
		{
			AbstractTransmitterReceiver receiver = element as AbstractTransmitterReceiver;
			Console.WriteLine ("  " + element.creationID + " " + element.GetType ().Name + " at (" + element.transform.position.x + ", " + element.transform.position.y + ")"
				+ (receiver != null ? " received " + receiver.informationRecieved + "/" + receiver.informationTarget : string.Empty));
		}
	}
}
