/*
 * Tracks game-wide achievements as PlayerPrefs integers set to 1 under each achievement id, and
 * reports player progress to the platform's social service. Connect starts Social authentication
 * on mobile or a Kongregate connection in the web player. Both callbacks end in
 * UpdateAchievements, which submits Kongregate stats when running there and then re-tests the
 * all-stars and all-networks goals. The Has properties read the same keys back, and
 * ClearAchievements deletes them before reconnecting.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class AchievementController 
{
	/// <summary>
	/// These strings are also PlayerPrefs keys: a key holding 1 marks the achievement earned, and
	/// ClearAchievements deletes each of them.
	/// </summary>
	public const string kAchievement_AllStars = "iaAc_AllStars";
	public const string kAchievement_AllNetworks = "iaAc_AllNetworks";
	
	public const string kAchievement_Telegraph = "iaAc_Telegraph";
	public const string kAchievement_Telephone = "iaAc_Telephone";
	public const string kAchievement_Computer = "iaAc_Computer";
	public const string kAchievement_Broadcast = "iaAc_Broadcast";
	public const string kAchievement_Satellite = "iaAc_Satellite";
	public const string kAchievement_Cellular = "iaAc_Cellular";
	public const string kAchievement_Advanced = "iaAc_Advanced";
	
	public const string kLeaderboard_Stars = "iaLb_Stars";
	
	
	/// <summary>
	/// True only when the key exists and holds exactly 1; a missing key, or any other stored value,
	/// reads as not earned.
	/// </summary>
	public static bool HasTrophyStars { get { return PlayerPrefs.HasKey (kAchievement_AllStars) && PlayerPrefs.GetInt (kAchievement_AllStars) == 1; } }
	public static bool HasTrophyNetworks { get { return PlayerPrefs.HasKey (kAchievement_AllNetworks) && PlayerPrefs.GetInt (kAchievement_AllNetworks) == 1; } }
	
	
	/// <summary>
	/// The mobile branch is tested first, so the Kongregate branch is tried only when the mobile
	/// conditions fail; if neither matches, nothing happens.
	/// </summary>
	public static void Connect ()
	{
		if (ApplicationController.platform == Platform.Mobile && !Social.localUser.authenticated && ApplicationController.HasInternetConnection)
		{
			Social.localUser.Authenticate (HandleAuthentication);
		}
		else if (Application.isWebPlayer && !KongregateAPI.instance.IsConnected)
		{
			// Subscribing before Connect lets HandleKongregateConnected run UpdateAchievements
			// once the connection is made.
			KongregateAPI.instance.EventConnected += HandleKongregateConnected;
			KongregateAPI.instance.Connect ();
		}
	}
	
	
	public static void ClearAchievements ()
	{
		PlayerPrefs.DeleteKey (kAchievement_AllStars);
		PlayerPrefs.DeleteKey (kAchievement_AllNetworks);
		
		PlayerPrefs.DeleteKey (kAchievement_Telegraph);
		PlayerPrefs.DeleteKey (kAchievement_Telephone);
		PlayerPrefs.DeleteKey (kAchievement_Computer);
		PlayerPrefs.DeleteKey (kAchievement_Broadcast);
		PlayerPrefs.DeleteKey (kAchievement_Satellite);
		PlayerPrefs.DeleteKey (kAchievement_Cellular);
		PlayerPrefs.DeleteKey (kAchievement_Advanced);
		
		// Reconnecting after the deletes can lead back to UpdateAchievements through the connect
		// callbacks, which sets the all-stars and all-networks flags again if the player still
		// qualifies. Nothing happens if the mobile user is already authenticated or Kongregate is
		// already connected.
		Connect ();
	}
	
	/// <summary>
	/// Stats go to Kongregate before the local tests, and only when the game runs there; the two
	/// tests run on every call and update PlayerPrefs.
	/// </summary>
	public static void UpdateAchievements (int worldID)
	{
		if (KongregateAPI.instance.IsKongregate)
		{
			TestKongregate ();
		}
		
		TestStarsComplete ();
		TestNetworksComplete ();
	}
	
	/// <summary>
	/// Counts the world's levels that PlayerController reports complete and turns the count into a
	/// percentage; for example 3 of 4 levels gives 0.75, then 75, so nothing is awarded. A world
	/// with no levels divides 0 by 0, giving NaN, which fails the 100 test.
	/// </summary>
	private static void TestWorldComplete (int worldID, string achievementID)
	{
		WorldVO world = DataController.GetWorldForID (worldID);
		
		float worldPercent = 0;
		for (int j = 0, f = world.levels.Length; j < f; j++)
		{
			LevelVO worldLevel = DataController.GetLevelForID (world.levels [j]);
			if (PlayerController.IsLevelComplete (worldLevel))
				worldPercent++;
		}
		worldPercent /= world.levels.Length;
		worldPercent *= 100;
		
		// Here the flag and the analytics event are both written only when the key is absent, so
		// once set the key is never rewritten by this method.
		if (worldPercent >= 100 && !PlayerPrefs.HasKey (achievementID))
		{
			AnalyticsController.TrackAchievementComplete (world.name);
			PlayerPrefs.SetInt (achievementID, 1);
		}
	}

	private static void TestStarsComplete ()
	{
		// GetStars is cast to float, so the division is not rounded down. A total of 0 would give
		// Infinity or NaN.
		float starPercent = (float)PlayerController.GetStars () / DataController.GetTotalStars ();
		starPercent *= 100f;
		
		// Example: 60 of 60 stars gives 1.0 times 100, so the flag is set; 59 of 60 gives about
		// 98.3 and nothing changes.
		if (starPercent >= 100)
		{
			// The analytics event fires only while the key is absent, but the flag below is
			// rewritten on each qualifying call.
			if (!PlayerPrefs.HasKey (kAchievement_AllStars))
				AnalyticsController.TrackAchievementComplete ("All Stars");
			
			PlayerPrefs.SetInt (kAchievement_AllStars, 1);
		}
	}
	
	private static void TestNetworksComplete ()
	{
		float networkPercent = 0f;
		// Walks every level by index rather than by world, so the goal needs all levels complete;
		// with zero levels the division below is 0 by 0, NaN, and the test fails.
		for (int j = 0, f = DataController.GetNumOfLevels (); j < f; j++)
		{
			LevelVO level = DataController.GetLevelAt (j);
			if (PlayerController.IsLevelComplete (level))
				networkPercent++;
		}
		networkPercent /= DataController.GetNumOfLevels ();
		networkPercent *= 100f;
		
		if (networkPercent >= 100)
		{
			if (!PlayerPrefs.HasKey (kAchievement_AllNetworks))
				AnalyticsController.TrackAchievementComplete ("All Networks");
			
			PlayerPrefs.SetInt (kAchievement_AllNetworks, 1);
		}
	}
	
	/// <summary>
	/// Gathers overall counts and per-world flags and submits each as a Kongregate stat, with
	/// booleans sent as 1 or 0.
	/// </summary>
	private static void TestKongregate ()
	{
		int threeStarLevelsComplete = 0;
		for (int i = 0, l = DataController.GetNumOfLevels (); i < l; i++)
		{
			LevelVO level = DataController.GetLevelAt (i);
			// Only levels with exactly two objectives, both complete, are counted; levels with any
			// other objective count never add to this total.
			if (level.objectives.Length == 2 && PlayerController.GetObjectiveCompleteCount (level) == 2)
			{
				threeStarLevelsComplete++;
			}
		}
		
		KongregateAPI.instance.SubmitStat ("stars", PlayerController.GetStars ());
		KongregateAPI.instance.SubmitStat ("levelsComplete", PlayerController.GetLevelCompleteCount ());
		KongregateAPI.instance.SubmitStat ("objectivesComplete", PlayerController.GetObjectiveCompleteCount ());
		KongregateAPI.instance.SubmitStat ("threeStarLevelsComplete", threeStarLevelsComplete);
		
		// World ids 1 to 7 are fixed here and paired with the stat names below in this order, so a
		// change in world ids must be matched in these lines.
		WorldVO telegraph = DataController.GetWorldForID (1);
		WorldVO telephone = DataController.GetWorldForID (2);
		WorldVO computer  = DataController.GetWorldForID (3);
		WorldVO broadcast = DataController.GetWorldForID (4);
		WorldVO satellite = DataController.GetWorldForID (5);
		WorldVO cellular  = DataController.GetWorldForID (6);
		WorldVO advanced  = DataController.GetWorldForID (7);
				
		KongregateAPI.instance.SubmitStat ("telegraphComplete", 	PlayerController.IsWorldComplete (telegraph) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("telephoneComplete", 	PlayerController.IsWorldComplete (telephone) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("computerComplete", 		PlayerController.IsWorldComplete (computer) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("broadcastComplete", 	PlayerController.IsWorldComplete (broadcast) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("satelliteComplete", 	PlayerController.IsWorldComplete (satellite) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("cellularComplete", 		PlayerController.IsWorldComplete (cellular) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("advancedComplete", 		PlayerController.IsWorldComplete (advanced) ? 1 : 0);
				
		KongregateAPI.instance.SubmitStat ("telegraphUnlocked", 	PlayerController.IsWorldUnlocked (telegraph) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("telephoneUnlocked", 	PlayerController.IsWorldUnlocked (telephone) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("computerUnlocked", 		PlayerController.IsWorldUnlocked (computer) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("broadcastUnlocked", 	PlayerController.IsWorldUnlocked (broadcast) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("satelliteUnlocked", 	PlayerController.IsWorldUnlocked (satellite) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("cellularUnlocked", 		PlayerController.IsWorldUnlocked (cellular) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("advancedUnlocked", 		PlayerController.IsWorldUnlocked (advanced) ? 1 : 0);
				
		KongregateAPI.instance.SubmitStat ("telegraphAllStars", 	PlayerController.IsWorldFullyComplete (telegraph) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("telephoneAllStars", 	PlayerController.IsWorldFullyComplete (telephone) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("computerAllStars", 		PlayerController.IsWorldFullyComplete (computer) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("broadcastAllStars", 	PlayerController.IsWorldFullyComplete (broadcast) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("satelliteAllStars", 	PlayerController.IsWorldFullyComplete (satellite) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("cellularAllStars", 		PlayerController.IsWorldFullyComplete (cellular) ? 1 : 0);
		KongregateAPI.instance.SubmitStat ("advancedAllStars", 		PlayerController.IsWorldFullyComplete (advanced) ? 1 : 0);
	}
	
	/// <summary>
	/// On success the achievements are loaded, and their callback runs UpdateAchievements; on
	/// failure only a log line is written and nothing is retried.
	/// </summary>
	private static void HandleAuthentication (bool success)
	{
		if (success)
		{
			Debug.Log ("Social: Connected");
			Social.LoadAchievements (HandleLoadAchievements);
		}
		else
		{
			Debug.Log ("Social: Failed to connect");
		}
	}
	
	private static void HandleKongregateConnected (KongregateAPI sender)
	{
		AchievementController.UpdateAchievements (0);
	}
	

	/// <summary>
	/// The loaded array is not read; the callback only runs UpdateAchievements after loading
	/// finishes.
	/// </summary>
	private static void HandleLoadAchievements (IAchievement[] achievements)
	{
		AchievementController.UpdateAchievements (1);
	}

	private static void HandleAchievementReported (bool success)
	{}
	
	private static void HandleAchievementsReset (bool success)
	{}
}
