// Stand-in for the web portal's API: in the web build it connects at once and logs each stat
// submitted.
using UnityEngine;
using System;

public class KongregateAPI
{
	public static readonly KongregateAPI instance = new KongregateAPI ();

	public event Action<KongregateAPI> EventConnected;

	public bool IsKongregate { get { return Application.isWebPlayer; } }
	public bool IsConnected { get; private set; }

	public void Connect ()
	{
		IsConnected = true;
		Debug.Log ("Portal: connected");

		if (EventConnected != null)
			EventConnected (this);
	}

	public void SubmitStat (string name, int value)
	{
		Debug.Log ("Portal: stat " + name + " = " + value);
	}
}
