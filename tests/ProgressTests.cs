/*
 * Checks saved progress and achievements: finishing every level grants the networks trophy, the
 * stars trophy comes only with every star, and each trophy's analytics event is sent once. Mobile
 * social sign-in depends on reachability, and connecting on the web player writes portal stats
 * taken from saved progress.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Xunit;

public class ProgressTests : GameTest
{
	[Fact]
	public void FinishingEveryLevelGrantsTheTrophiesOnce ()
	{
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		WakeAnalytics ();

		// Every level complete, but level 4 with two wires where one is allowed.
		string output = Output (() =>
		{
			Play (1, "1-3", "1-2");
			Play (2, "1-3", "2-4");
			Play (3, "1-3", "2-4");
			// Two wires break level 4's one-signal objective, leaving the player exactly one star
			// short.
			Play (4, "1-2", "1-2");
			Play (5, "1-2", "1-3");
			Play (6, "1-4", "2-3");
			Play (7, "1-2", "1-3");
		});
		Assert.True (AchievementController.HasTrophyNetworks);
		Assert.False (AchievementController.HasTrophyStars);
		Assert.Equal (DataController.GetTotalStars () - 1, PlayerController.GetStars ());

		// Replaying level 4 with one wire earns the last star; replaying level 1 shows that
		// completed progress sends no second trophy or objective event.
		output += Output (() => Play (4, "1-2"));
		output += Output (() => Play (1, "1-3", "1-2"));
		Assert.True (AchievementController.HasTrophyStars);
		Assert.True (AchievementController.HasTrophyNetworks);
		// Single fails on zero or two matches, so each trophy event appeared exactly once across
		// all runs.
		Assert.Single (Regex.Matches (output, "ea=Complete&el=All%20Networks"));
		Assert.Single (Regex.Matches (output, "ea=Complete&el=All%20Stars"));
		Assert.Single (Regex.Matches (output, "ec=Objective&ea=Complete&el=1\n"));

		AchievementController.ClearAchievements ();
		Assert.False (AchievementController.HasTrophyStars);
		Assert.False (AchievementController.HasTrophyNetworks);
	}

	[Fact]
	public void MobileSignsInOnlyWhenOnline ()
	{
		Application.isMobilePlatform = true;
		AchievementController.Connect ();
		// The network is unreachable by the base default, so Connect leaves the user signed out.
		Assert.False (Social.localUser.authenticated);

		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Assert.Contains ("Social: Connected", Output (AchievementController.Connect));
		Assert.True (Social.localUser.authenticated);
	}

	[Fact]
	public void WebConnectSubmitsThePortalStats ()
	{
		// One play of level 1 with both wires gives the listed values: 3 stars, 1 level and 2
		// objectives.
		Play (1, "1-3", "1-2");

		Application.isWebPlayer = true;
		string output = Output (AchievementController.Connect);
		foreach (string stat in new string[] { "stars = 3", "levelsComplete = 1", "objectivesComplete = 2", "threeStarLevelsComplete = 1",
			"telegraphComplete = 1", "telephoneComplete = 0", "telephoneUnlocked = 1", "computerUnlocked = 0", "telegraphAllStars = 1" })
			Assert.Contains ("Portal: stat " + stat + "\n", output);
	}
}
