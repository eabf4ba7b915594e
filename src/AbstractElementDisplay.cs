using UnityEngine;
using System;

public abstract class AbstractElementDisplay : MonoBehaviour 
{
	//  Events
	//------------------------------
	public event Action<AbstractElementDisplay> EventUpdated;
	
	
	//  Public Methods
	//------------------------------
	/// <summary>
	/// Called when the element's packets change.
	/// </summary>
	public virtual void UpdateDisplay ()
	{
		if (EventUpdated != null)
			EventUpdated (this);
	}
}
