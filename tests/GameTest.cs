/*
 * Base for the game's tests: its constructor gives each test empty prefs and an offline,
 * non-editor, non-web, non-mobile platform, and its static helpers capture console output, play a
 * level by sending the scene messages by hand, find elements by creation id and wake the analytics
 * component with fixed tracking IDs.
 */
using UnityEngine;
using System;
using System.IO;
using Xunit;

// The game keeps static state (progress, analytics, the portal), so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public abstract class GameTest
{
	protected GameTest ()
	{
		PlayerPrefs.DeleteAll ();
		Application.isEditor = false;
		Application.isWebPlayer = false;
		Application.isMobilePlatform = false;
		Application.absoluteURL = string.Empty;
		Application.internetReachability = NetworkReachability.NotReachable;
	}

	protected static string Output (Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		try
		{
			action ();
		}
		finally
		{
			// Restoring in finally keeps a throwing action from leaving later tests writing into
			// this buffer.
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	// Loads the level as the scene does, draws the wires ("FROM-TO" by creation id) and runs a frame.
	protected static GameEngine Play (int levelID, params string[] wires)
	{
		GameEngine engine = new GameObject ("Game").AddComponent<GameEngine> ();
		engine.levelID = levelID;
		// Start loads the level so its elements exist before the wires are drawn, and the single
		// Update after them runs one frame with every wire in place.
		engine.gameObject.SendMessage ("Start");
		foreach (string wire in wires)
			Wire (engine, wire);
		engine.gameObject.SendMessage ("Update");
		return engine;
	}

	protected static Signal Wire (GameEngine engine, string wire)
	{
		// "1-3" splits into transmitter 1 and receiver 3; a non-numeric end makes int.Parse throw.
		string[] ends = wire.Split ('-');
		return engine.CreateSignal ((ITransmitter)Element (engine, int.Parse (ends [0])), (IReceiver)Element (engine, int.Parse (ends [1])));
	}

	protected static AbstractTransmitterReceiver Receiver (GameEngine engine, int creationID)
	{
		return (AbstractTransmitterReceiver)Element (engine, creationID);
	}

	protected static AbstractElement Element (GameEngine engine, int creationID)
	{
		// Filtering by engine matters because elements from earlier Play calls are still found;
		// Array.Find returns null when nothing matches.
		return Array.Find (UnityEngine.Object.FindObjectsOfType<AbstractElement> (), element => element.engine == engine && element.creationID == creationID);
	}

	protected static bool ObjectiveDone (int levelID, int index)
	{
		return PlayerController.IsObjectiveComplete (DataController.GetLevelForID (levelID).objectives [index]);
	}

	protected static void WakeAnalytics ()
	{
		GameObject application = new GameObject ("Application");
		AnalyticsController analytics = application.AddComponent<AnalyticsController> ();
		// These are set before Awake is sent, so waking sends hits under UA-WEB or UA-APP.
		analytics.webTrackingID = "UA-WEB";
		analytics.appTrackingID = "UA-APP";
		analytics.appName = "Game";
		application.SendMessage ("Awake");
	}
}
