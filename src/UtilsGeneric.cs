using UnityEngine;
using System;

public static class UtilsGeneric 
{
	/// <summary>
	/// Throws where the URL cannot be parsed.
	/// </summary>
	public static string GetHostName (string url)
	{
		return new Uri (url).Host;
	}
	
	public static T InstantiateResource<T> (string path) where T : Component
	{
		return UnityEngine.Object.Instantiate (Resources.Load<T> (path));
	}
}
