using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs by level and objective id.
/// </summary>
public static class PlayerController 
{
	//  Public Methods
	//------------------------------
	public static void SetLevelComplete (LevelVO level)
	{
		PlayerPrefs.SetInt ("keyLevelComplete_" + level.id, 1);
	}
	
	public static void SetObjectiveComplete (ObjectiveVO objective)
	{
		// Only the first completion is tracked.
		if (IsObjectiveComplete (objective))
			return;
		
		PlayerPrefs.SetInt ("keyObjectiveComplete_" + objective.id, 1);
		AnalyticsController.TrackObjectiveComplete (objective);
	}
	
	public static bool IsLevelComplete (LevelVO level)
	{
		return PlayerPrefs.GetInt ("keyLevelComplete_" + level.id) == 1;
	}
	
	public static bool IsObjectiveComplete (ObjectiveVO objective)
	{
		return PlayerPrefs.GetInt ("keyObjectiveComplete_" + objective.id) == 1;
	}
	
	public static int GetLevelCompleteCount ()
	{
		int count = 0;
		for (int i = 0, l = DataController.GetNumOfLevels (); i < l; i++)
			if (IsLevelComplete (DataController.GetLevelAt (i)))
				count++;
		
		return count;
	}
	
	public static int GetObjectiveCompleteCount (LevelVO level)
	{
		int count = 0;
		for (int i = 0, l = level.objectives.Length; i < l; i++)
			if (IsObjectiveComplete (level.objectives [i]))
				count++;
		
		return count;
	}
	
	public static int GetObjectiveCompleteCount ()
	{
		int count = 0;
		for (int i = 0, l = DataController.GetNumOfLevels (); i < l; i++)
			count += GetObjectiveCompleteCount (DataController.GetLevelAt (i));
		
		return count;
	}
	
	/// <summary>
	/// 1 star for a completed level plus 1 per completed objective.
	/// </summary>
	public static int GetStars (LevelVO level)
	{
		return (IsLevelComplete (level) ? 1 : 0) + GetObjectiveCompleteCount (level);
	}
	
	public static int GetStars ()
	{
		int stars = 0;
		for (int i = 0, l = DataController.GetNumOfLevels (); i < l; i++)
			stars += GetStars (DataController.GetLevelAt (i));
		
		return stars;
	}
	
	public static bool IsWorldComplete (WorldVO world)
	{
		for (int i = 0, l = world.levels.Length; i < l; i++)
			if (!IsLevelComplete (DataController.GetLevelForID (world.levels [i])))
				return false;
		
		return true;
	}
	
	/// <summary>
	/// Every level of the world and every objective of those levels is complete.
	/// </summary>
	public static bool IsWorldFullyComplete (WorldVO world)
	{
		for (int i = 0, l = world.levels.Length; i < l; i++)
		{
			LevelVO level = DataController.GetLevelForID (world.levels [i]);
			if (!IsLevelComplete (level) || GetObjectiveCompleteCount (level) < level.objectives.Length)
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// World 1 is always open; each later world opens when the one before it is complete.
	/// </summary>
	public static bool IsWorldUnlocked (WorldVO world)
	{
		return world.id == 1 || IsWorldComplete (DataController.GetWorldForID (world.id - 1));
	}
}
