/*
 * Reports the build target and connectivity from Application's flags, and connects achievements
 * when Start is sent; any build that is not mobile counts as Web.
 */
using UnityEngine;

public enum Platform { Web, Mobile }

public class ApplicationController : MonoBehaviour 
{
	//  Public Accessors
	//------------------------------
	public static Platform platform { get { return Application.isMobilePlatform ? Platform.Mobile : Platform.Web; } }
	public static bool HasInternetConnection { get { return Application.internetReachability != NetworkReachability.NotReachable; } }
	
	
	//  MonoBehaviour Methods
	//------------------------------
	protected void Start ()
	{
		AchievementController.Connect ();
	}
}
