// Stand-in for the analytics plug-in: each hit becomes the measurement query string (v, tid, cid, t
// and that hit's fields, escaped) and goes out through the engine's WWW, which logs it.
using UnityEngine;
using System;
using System.Text;

public class GoogleUniversalAnalytics
{
	public enum HitType { PAGEVIEW, APPVIEW, EVENT, EXCEPTION }

	public static readonly GoogleUniversalAnalytics Instance = new GoogleUniversalAnalytics ();

	public bool useOfflineCache;

	private string _collectURL;
	private string _common;
	private StringBuilder _hit;


	//  Public Methods
	//------------------------------
	/// <summary>
	/// extraParameters, when not empty, is a query string added to every hit as it is.
	/// </summary>
	public void initialize (MonoBehaviour owner, string trackingID, string clientID, string appName, string appVersion, bool useHTTPS, string extraParameters)
	{
		_collectURL = (useHTTPS ? "https" : "http") + "://www.google-analytics.com/collect";
		_common = "v=1&tid=" + Uri.EscapeDataString (trackingID) + "&cid=" + Uri.EscapeDataString (clientID) + "&an=" + Uri.EscapeDataString (appName) + "&av=" + Uri.EscapeDataString (appVersion);
		if (extraParameters != string.Empty)
			_common += "&" + extraParameters;
	}

	public void beginHit (HitType type)
	{
		_hit = new StringBuilder (_common).Append ("&t=").Append (type.ToString ().ToLower ());
	}

	public void addScreenName (string name) { Add ("cd", name); }
	public void addDocumentHostName (string host) { Add ("dh", host); }
	public void addDocumentTitle (string title) { Add ("dt", title); }

	public void addDocumentPath (string path, bool escape)
	{
		_hit.Append ("&dp=").Append (escape ? Uri.EscapeDataString (path) : path);
	}

	public void sendHit ()
	{
		new WWW (_collectURL + "?" + _hit);
	}

	/// <summary>
	/// A negative value is left out.
	/// </summary>
	public void sendEventHit (string category, string action, string label, int value)
	{
		beginHit (HitType.EVENT);
		Add ("ec", category);
		Add ("ea", action);
		Add ("el", label);
		if (value >= 0)
			Add ("ev", value.ToString ());
		sendHit ();
	}

	public void sendExceptionHit (string description, bool fatal)
	{
		beginHit (HitType.EXCEPTION);
		Add ("exd", description);
		Add ("exf", fatal ? "1" : "0");
		sendHit ();
	}

	public void sendPageViewHit (string host, string path, string title)
	{
		beginHit (HitType.PAGEVIEW);
		addDocumentHostName (host);
		addDocumentPath (path, true);
		addDocumentTitle (title);
		sendHit ();
	}


	//  Private Methods
	//------------------------------
	private void Add (string field, string value)
	{
		_hit.Append ('&').Append (field).Append ('=').Append (Uri.EscapeDataString (value));
	}
}
