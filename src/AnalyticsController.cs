/*
 * Sends usage analytics through GoogleUniversalAnalytics and posts per-level session records as
 * forms to a tracking server. State is static and shared: Awake stores the scene's instance and
 * reads the two opt-in flags, and Init, guarded by _init, configures the analytics client once and
 * sends a start-up view plus a batch of device-info events. Each analytics Track call checks for
 * an internet connection and its flag, runs Init lazily, then sends one hit. TrackSession instead
 * builds a WWWForm and needs the stored instance to run the upload coroutine. GetClientID keeps a
 * persistent random id in PlayerPrefs that Reset regenerates.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AnalyticsController : MonoBehaviour 
{
	public const string TRACKING_SERVER = "http://tracking.example/ia/services/";
	
	/// <summary>
	/// Set by Init and used by every analytics Track method; it stays null until Init has run once.
	/// </summary>
	private static GoogleUniversalAnalytics _gua = null;
	private static bool 					_init = false;
	/// <summary>
	/// The instance whose inspector ids Init reads and whose coroutines carry session uploads; each
	/// Awake overwrites it, so the most recent instance is used.
	/// </summary>
	private static AnalyticsController 		_instance;
	private static bool						_trackingSessions;
	private static bool						_trackingAnalytics;
	private static string					_hostName;

	public string webTrackingID = string.Empty;
	public string appTrackingID = string.Empty;
	public string appName = string.Empty;
	public bool useHTTPS = false;
	public bool sessionsInEditor = false;
	public bool analyticsInEditor = false;
	
	
	//  Public Accessors
	//------------------------------
	public static string hostname { get { return _hostName; } }
	/// <summary>
	/// The setter stores the choice as 1 or 0 under the PlayerPrefs key that Awake reads back; it
	/// does not call PlayerPrefs.Save itself.
	/// </summary>
	public static bool sessionTrackingEnabled 	
	{ 
		get { return _trackingSessions; } 
		set 
		{ 
			_trackingSessions = value; 
			PlayerPrefs.SetInt ("keyTrackingSessions", value ? 1 : 0); 
		} 
	}
	public static bool analyticsTrackingEnabled 
	{ 
		get { return _trackingAnalytics; } 
		set
		{
			_trackingAnalytics = value; 
			PlayerPrefs.SetInt ("keyTrackingAnalytics", value ? 1 : 0); 
		} 
	}
	
	//  MonoBehaviour Methods
	//------------------------------
	protected void Awake ()
	{	
		// Awake clears the flag, so a new instance runs Init again with its own tracking ids: here
		// when online and analytics tracking is on, else on the first tracking call that is.
		_init = false;
		_instance = this;
		
		// A flag is on only when the build is outside the editor, or the matching inspector option
		// allows it there, and the saved preference is missing or 1. So a first run defaults to
		// tracking, and a saved 0 turns it off.
		_trackingSessions  = (sessionsInEditor  || !Application.isEditor) && (!PlayerPrefs.HasKey ("keyTrackingSessions")  || PlayerPrefs.GetInt ("keyTrackingSessions")  == 1);
		_trackingAnalytics = (analyticsInEditor || !Application.isEditor) && (!PlayerPrefs.HasKey ("keyTrackingAnalytics") || PlayerPrefs.GetInt ("keyTrackingAnalytics") == 1);
		
		if (ApplicationController.HasInternetConnection && _trackingAnalytics)
			Init ();
	}

	
	//  Private Methods
	//------------------------------
	private static void Init ()
	{
		// The guard makes repeat calls do nothing; Awake and Reset clear _init to force a fresh
		// setup.
		if (_init)
			return;
		
		_init = true;
		_gua = GoogleUniversalAnalytics.Instance;
		_gua.useOfflineCache = false;
		// Mobile builds use appTrackingID and other platforms webTrackingID; the client id comes
		// from GetClientID, which creates and saves one if none is stored.
		_gua.initialize (_instance, 
		                 ApplicationController.platform == Platform.Mobile ? _instance.appTrackingID : _instance.webTrackingID, 
		                 GetClientID (), 
		                 _instance.appName, 
		                 "1.2.2", 
		                 _instance.useHTTPS,
		                 string.Empty);
		                 
		// Any exception while parsing the page URL leaves the host name empty, and that empty
		// value is then sent as the document host here and by TrackPage.
		try
		{
			_hostName = UtilsGeneric.GetHostName (Application.absoluteURL);
		}
		catch
		{
			_hostName = string.Empty;		
		}
		
		// Mobile sends an app view with a screen name, other platforms a page view with host, path
		// and title, so one start-up view is recorded per Init.
		_gua.beginHit (ApplicationController.platform == Platform.Mobile ? GoogleUniversalAnalytics.HitType.APPVIEW : GoogleUniversalAnalytics.HitType.PAGEVIEW);
		
		if (ApplicationController.platform == Platform.Mobile)
		{
			_gua.addScreenName ("Init");
		}
		else
		{
			_gua.addDocumentHostName (_hostName);
			_gua.addDocumentPath ("/Init", false);
			_gua.addDocumentTitle ("Init");
		}
		
		_gua.sendHit ();
		
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "ScreenDPI", ((int)Screen.dpi).ToString (), (int)Screen.dpi);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "ScreenResolution", string.Empty + Screen.currentResolution.width + "x" + Screen.currentResolution.height, -1);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "ViewportSize", string.Empty + Screen.width + "x" + Screen.height, -1);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "operatingSystem", SystemInfo.operatingSystem, -1);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "processorType", SystemInfo.processorType, -1);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "processorCount", SystemInfo.processorCount.ToString (), SystemInfo.processorCount);
		// Sizes are rounded down by integer division before being sent as the label, while the
		// exact value goes as the event value; for example 4000 becomes 128 times 31, 3968.
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "systemMemorySize", (128 * (SystemInfo.systemMemorySize / 128)).ToString (), SystemInfo.systemMemorySize);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "graphicsMemorySize", (16 * (SystemInfo.graphicsMemorySize / 16)).ToString (), SystemInfo.graphicsMemorySize);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "graphicsDeviceName", SystemInfo.graphicsDeviceName, -1);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor, -1);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "graphicsDeviceID", SystemInfo.graphicsDeviceID.ToString (), SystemInfo.graphicsDeviceID);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "graphicsDeviceVendorID", SystemInfo.graphicsDeviceVendorID.ToString (), SystemInfo.graphicsDeviceVendorID);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion, -1);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "graphicsShaderLevel", SystemInfo.graphicsShaderLevel.ToString (), SystemInfo.graphicsShaderLevel);
		
		// The rounding step shrinks as the fill rate drops, so small values keep more detail: 3700
		// is below 4000 but not below 1300, so the step is 500 and the label is 500 times 7, 3500;
		// 150 uses step 20 and gives 140.
		int roundingFillValue = 5000;
		if (SystemInfo.graphicsPixelFillrate < 40000)
			roundingFillValue = 2000;
		if (SystemInfo.graphicsPixelFillrate < 10000)
			roundingFillValue = 1000;
		if (SystemInfo.graphicsPixelFillrate < 4000)
			roundingFillValue = 500;
		if (SystemInfo.graphicsPixelFillrate < 1300)
			roundingFillValue = 100;
		if (SystemInfo.graphicsPixelFillrate < 200)
			roundingFillValue = 20;
		if (SystemInfo.graphicsPixelFillrate < 100)
			roundingFillValue = 10;
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "graphicsPixelFillrate", (roundingFillValue * (SystemInfo.graphicsPixelFillrate / roundingFillValue)).ToString (), SystemInfo.graphicsPixelFillrate);
		
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "deviceType", SystemInfo.deviceType.ToString (), -1);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "maxTextureSize", (512 * (SystemInfo.maxTextureSize / 512)).ToString (), SystemInfo.maxTextureSize);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supports3DTextures", SystemInfo.supports3DTextures ? "yes" : "no", SystemInfo.supports3DTextures ? 1 : 0);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supportsComputeShaders", SystemInfo.supportsComputeShaders ? "yes": "no", SystemInfo.supportsComputeShaders ? 1 : 0);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supportsInstancing", SystemInfo.supportsInstancing ? "yes" : "no", SystemInfo.supportsInstancing ? 1 : 0);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "npotSupport", SystemInfo.npotSupport.ToString (), -1);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supportsShadows", SystemInfo.supportsShadows ? "yes" : "no", SystemInfo.supportsShadows ? 1 : 0);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supportsRenderTextures", SystemInfo.supportsRenderTextures ? "yes" : "no", SystemInfo.supportsRenderTextures ? 1 : 0);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supportedRenderTargetCount", SystemInfo.supportedRenderTargetCount.ToString (), SystemInfo.supportedRenderTargetCount);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "deviceModel", SystemInfo.deviceModel, -1);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supportsAccelerometer", SystemInfo.supportsAccelerometer ? "yes" : "no", SystemInfo.supportsAccelerometer ? 1 : 0);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supportsGyroscope", SystemInfo.supportsGyroscope ? "yes" : "no", SystemInfo.supportsGyroscope ? 1 : 0);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supportsLocationService", SystemInfo.supportsLocationService ? "yes" : "no", SystemInfo.supportsLocationService ? 1 : 0);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supportsVibration", SystemInfo.supportsVibration ? "yes" : "no", SystemInfo.supportsVibration ? 1 : 0);
		_gua.sendEventHit ("SystemInfo_since_v1.2.2", "supportsImageEffects", SystemInfo.supportsImageEffects ? "yes" : "no", SystemInfo.supportsImageEffects ? 1 : 0);

		// Records the send time as whole seconds since the Unix epoch, then saves PlayerPrefs,
		// which also writes any flag changes made earlier.
		PlayerPrefs.SetInt ("GoogleUniversalAnalytics_SystemInfo_since_v1.2.2", GetPOSIXTime ());
		PlayerPrefs.Save ();
	}

	private void SendForm (WWWForm form)
	{
		// Coroutines need a MonoBehaviour, so session uploads go through the instance rather than
		// the static code.
		StartCoroutine (_SendForm (form));
	}

	private IEnumerator _SendForm (WWWForm form)
	{
		// Passing a form makes WWW send a POST; the coroutine only waits for the request to
		// finish.
		WWW www = new WWW (TRACKING_SERVER, form);
		yield return www;
	}
	
	//  Public Methods
	//------------------------------
	public static void Reset ()
	{
		// The new client id is saved first, so the re-run Init below reports under it; when
		// offline, Init waits for the next Track call that passes the same checks.
		GetClientID (true);
		_init = false;
		
		if (ApplicationController.HasInternetConnection && _trackingAnalytics)
			Init ();
	}
	
	public static void TrackError (string message, bool fatal)
	{
		if (ApplicationController.HasInternetConnection && _trackingAnalytics)
		{
			if (!_init)
				Init ();
		
			// Every analytics Track method follows this pattern: when offline or opted out,
			// nothing is sent and nothing is queued.
			_gua.sendExceptionHit (message, fatal);
		}
	}

	public static void TrackPage (string pageName)
	{
		if (ApplicationController.HasInternetConnection && _trackingAnalytics)
		{
			if (!_init)
				Init ();
		
			_gua.sendPageViewHit (_hostName, "/" + pageName, pageName);
		}
	}
	
	public static void TrackEvent (string category, string action, string label = "", int value = -1)
	{
		if (ApplicationController.HasInternetConnection && _trackingAnalytics)
		{
			if (!_init)
				Init ();
			_gua.sendEventHit (category, action, label, value);
		}
	}
	
	public static void TrackButtonEvent (string buttonName)
	{
		TrackEvent ("Button", buttonName, string.Empty, -1);
	}
	
	/// <summary>
	/// The play time is rounded to an integer for the event value, so 12.6 becomes 13; the default
	/// of -1 rounds to -1, the same value TrackEvent uses when none is given.
	/// </summary>
	public static void TrackLevelEvent (LevelVO level, string levelEvent, float playTime = -1)
	{
		TrackEvent ("Level", levelEvent, level.name, Mathf.RoundToInt (playTime));
	}

	public static void TrackObjectiveComplete (ObjectiveVO objective)
	{
		// Appending string.Empty turns the id into the label string.
		TrackEvent ("Objective", "Complete", objective.id + string.Empty);
	}
	
	public static void TrackAchievementComplete (string name)
	{
		TrackEvent ("Achievement", "Complete", name);
	}
	
	public static void TrackWorldComplete (WorldVO world)
	{
		TrackEvent ("World", "Complete", world.id + string.Empty);
	}
	
	public static void TrackWorldUnlocked (WorldVO world)
	{
		TrackEvent ("World", "Unlocked", world.id + string.Empty);
	}
	
	/// <summary>
	/// Gated by the session flag rather than the analytics flag, and it never calls Init; the
	/// upload needs an instance set by Awake.
	/// </summary>
	public static void TrackSession (int levelSessionID, SessionState state, float time, List<RecordedAction> actions, int playCount, ObjectiveVO[] objectives = null)
	{
		if (ApplicationController.HasInternetConnection && _trackingSessions)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("clientID", GetClientID ());
			form.AddField ("levelSessionID", levelSessionID);
			form.AddField ("state", state.ToString ());
			form.AddField ("time", time.ToString ());
			// string.Join calls ToString on each recorded action and separates them with
			// semicolons; objectives below are joined by id the same way.
			form.AddField ("actions", string.Join (";", actions));
			form.AddField ("playCount", playCount);
			
			if (objectives != null)
				form.AddField ("objectives", string.Join (";", Array.ConvertAll (objectives, objective => objective.id)));
			
			_instance.SendForm (form);
		}
	}

	/// <summary>
	/// Builds a new id when forced or when the stored one is shorter than 8 characters, which
	/// includes a missing key, since clientID then stays empty.
	/// </summary>
	public static string GetClientID (bool force = false)
	{
		string clientID = string.Empty;
		
		if (PlayerPrefs.HasKey ("keyAnalyticsClientID"))
		{
			clientID = PlayerPrefs.GetString ("keyAnalyticsClientID");
		}
		
		if (force || clientID.Length < 8)
		{
			// The id starts as the random number in exactly 8 hex digits followed by the device
			// identifier. The loop then swaps each of the first 8 characters with one at a random
			// position anywhere in the array, mixing the two parts.
			char[] clientIDRandom = (UnityEngine.Random.Range (0, int.MaxValue).ToString ("x8") + SystemInfo.deviceUniqueIdentifier).ToCharArray ();
			for (int i = 0; i < 8; i++)
			{
				var temp = clientIDRandom [i];
				var randomIndex = UnityEngine.Random.Range (0, clientIDRandom.Length);
				clientIDRandom [i] = clientIDRandom [randomIndex];
				clientIDRandom [randomIndex] = temp;
			}
			clientID = new string (clientIDRandom);
			PlayerPrefs.SetString ("keyAnalyticsClientID", clientID);
			PlayerPrefs.Save ();
		}
		
		return clientID;
	}
	
	private static int GetPOSIXTime ()
	{
		// Whole seconds since the Unix epoch, with the fraction dropped by the cast to int.
		return (int)(DateTime.UtcNow - new DateTime (1970, 1, 1)).TotalSeconds;
	}
}
