/*
 * Reads the level data once, on the class's first use, into a list of worlds and a list of levels
 * in file order, then answers lookups by id or index and sums the stars on offer.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public static class DataController 
{
	private static readonly List<WorldVO> _worlds = new List<WorldVO> ();
	private static readonly List<LevelVO> _levels = new List<LevelVO> ();
	
	
	static DataController ()
	{
		XmlDocument document = new XmlDocument ();
		// A missing or malformed file makes the type initializer throw, and every later use of the
		// class then fails.
		document.LoadXml (Resources.Load<TextAsset> ("Data/Levels").text);
		
		foreach (XmlNode worldNode in document.DocumentElement.SelectNodes ("world"))
		{
			WorldVO world = new WorldVO (worldNode);
			_worlds.Add (world);
			
			foreach (XmlNode levelNode in worldNode.SelectNodes ("level"))
				_levels.Add (new LevelVO (levelNode, world.id));
		}
	}
	
	
	//  Public Methods
	//------------------------------
	public static WorldVO GetWorldForID (int id)
	{
		return _worlds.Find (world => world.id == id);
	}
	
	public static LevelVO GetLevelForID (int id)
	{
		// Gives null for an unknown id.
		return _levels.Find (level => level.id == id);
	}
	
	public static LevelVO GetLevelAt (int index)
	{
		return _levels [index];
	}
	
	public static int GetNumOfLevels ()
	{
		return _levels.Count;
	}
	
	/// <summary>
	/// Each level gives 1 star for completion plus 1 per objective.
	/// </summary>
	public static int GetTotalStars ()
	{
		int stars = 0;
		// Two levels with 2 and 0 objectives give 3 + 1 = 4.
		for (int i = 0, l = _levels.Count; i < l; i++)
			stars += 1 + _levels [i].objectives.Length;
		
		return stars;
	}
}
