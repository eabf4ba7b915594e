// Stand-in for the game engine's scripting API (UnityEngine), holding only what the game's scripts
// call. Nothing is drawn: the host (example/) creates the objects and sends them their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Clones a component's GameObject with a fresh component of each type it carries; fields are
		// not copied.
		public static T Instantiate<T> (T original) where T : Object
		{
			GameObject source = (original as Component).gameObject;
			GameObject clone = new GameObject (source.name + "(Clone)");
			foreach (Component component in source.components)
				clone.AddComponent (component.GetType ());
			return clone.GetComponent (original.GetType ()) as T;
		}

		// As in the engine, only the components of active objects in the scene are found.
		public static T[] FindObjectsOfType<T> () where T : Object
		{
			List<T> found = new List<T> ();
			foreach (GameObject gameObject in GameObject.scene)
				if (gameObject.activeSelf)
					foreach (Component component in gameObject.components)
						if (component is T)
							found.Add (component as T);
			return found.ToArray ();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return GetComponent<Collider> (); } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
	}

	public class Collider : Component {}

	public class MonoBehaviour : Component
	{
		// Runs the coroutine to its end at once.
		public void StartCoroutine (IEnumerator routine)
		{
			// Yielded values are ignored, so waits end at once, where Unity resumes the routine on
			// later frames.
			while (routine.MoveNext ()) {}
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject> ();
		internal readonly List<Component> components = new List<Component> ();

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; }

		public GameObject (string name)
		{
			this.name = name;
			this.activeSelf = true;
			// The Transform is not put in components, so GetComponent<Transform> () gives null
			// here, unlike Unity.
			this.transform = new Transform ();
			this.transform.gameObject = this;
			scene.Add (this);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		// Adds first what the type requires; the new component is not woken.
		public Component AddComponent (Type type)
		{
			// Unity calls Awake on the new component at once; this stub leaves that to the host's
			// SendMessage.
			foreach (RequireComponent required in type.GetCustomAttributes (typeof(RequireComponent), true))
				if (GetComponent (required.type) == null)
					AddComponent (required.type);

			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			return (T)GetComponent (typeof(T));
		}

		public Component GetComponent (Type type)
		{
			return components.Find (type.IsInstanceOfType);
		}

		public void SetActive (bool value)
		{
			// Only the flag changes: no OnEnable or OnDisable runs, as it would in Unity.
			activeSelf = value;
		}

		// Calls the method of that name, private or not, on each component that has one.
		public void SendMessage (string methodName)
		{
			foreach (Component component in components.ToArray ())
			{
				MethodInfo method = component.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				// A message no component takes is dropped silently, where Unity's default logs an
				// error.
				if (method != null)
					method.Invoke (component, null);
			}
		}
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent (Type type)
		{
			this.type = type;
		}
	}

	public struct Vector3
	{
		public static readonly Vector3 zero = new Vector3 (0f, 0f, 0f);

		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public static class Mathf
	{
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		public static int Min (int a, int b) { return Math.Min (a, b); }
		public static float Abs (float value) { return Math.Abs (value); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static int RoundToInt (float value) { return (int)Math.Round (value); }

		// The shortest turn from current to target, between -180 and 180 degrees.
		public static float DeltaAngle (float current, float target)
		{
			// A turn of exactly -180 stays -180, where Unity gives 180: current 180, target 0
			// gives -180 here.
			float delta = (target - current) % 360f;
			if (delta > 180f)
				delta -= 360f;
			else if (delta < -180f)
				delta += 360f;
			return delta;
		}
	}

	public static class Random
	{
		private static readonly System.Random _random = new System.Random ();

		// max is exclusive.
		public static int Range (int min, int max)
		{
			return _random.Next (min, max);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	// Kept in memory; loaded from and saved to one plain file in the working folder, a line a key:
	// kind, key and value, tab-separated.
	public static class PlayerPrefs
	{
		public const string FILE = "PlayerPrefs.txt";

		private static readonly Dictionary<string, object> _values = new Dictionary<string, object> ();

		static PlayerPrefs ()
		{
			if (!File.Exists (FILE))
				return;
			foreach (string line in File.ReadAllLines (FILE))
			{
				string[] parts = line.Split ('\t', 3);
				_values [parts [1]] = parts [0] == "int" ? int.Parse (parts [2]) : parts [2];
			}
		}

		public static bool HasKey (string key) { return _values.ContainsKey (key); }
		public static int GetInt (string key) { return _values.TryGetValue (key, out object value) && value is int ? (int)value : 0; }
		public static string GetString (string key) { return _values.TryGetValue (key, out object value) && value is string ? (string)value : string.Empty; }
		public static void SetInt (string key, int value) { _values [key] = value; }
		public static void SetString (string key, string value) { _values [key] = value; }
		public static void DeleteKey (string key) { _values.Remove (key); }
		public static void DeleteAll () { _values.Clear (); }

		public static void Save ()
		{
			// Only this call writes the file; Unity also saves on quitting, which the host mirrors
			// by calling Save.
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, object> pair in _values)
				lines.Add ((pair.Value is int ? "int" : "string") + "\t" + pair.Key + "\t" + pair.Value);
			File.WriteAllLines (FILE, lines);
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	// The build target: the host sets these.
	public static class Application
	{
		public static bool isEditor;
		public static bool isWebPlayer;
		public static bool isMobilePlatform;
		public static string absoluteURL = string.Empty;
		public static NetworkReachability internetReachability;
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static float dpi = 96f;
		public static Resolution currentResolution = new Resolution { width = 1280, height = 720 };
		public static int width = 1280;
		public static int height = 720;
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public enum NPOTSupport { None, Restricted, Full }

	// This machine's values where .NET gives them; fixed ones for the graphics device.
	public static class SystemInfo
	{
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString (); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo ().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static string deviceUniqueIdentifier { get { return File.Exists ("/etc/machine-id") ? File.ReadAllText ("/etc/machine-id").Trim () : Environment.MachineName; } }
		public static string deviceModel { get { return Environment.MachineName; } }
		public static DeviceType deviceType = DeviceType.Desktop;

		public static int graphicsMemorySize = 0;
		public static string graphicsDeviceName = "none";
		public static string graphicsDeviceVendor = "none";
		public static int graphicsDeviceID = 0;
		public static int graphicsDeviceVendorID = 0;
		public static string graphicsDeviceVersion = "none";
		public static int graphicsShaderLevel = 0;
		public static int graphicsPixelFillrate = 0;
		public static int maxTextureSize = 0;
		public static NPOTSupport npotSupport = NPOTSupport.None;
		public static int supportedRenderTargetCount = 0;
		public static bool supports3DTextures, supportsComputeShaders, supportsInstancing, supportsShadows, supportsRenderTextures, supportsImageEffects;
		public static bool supportsAccelerometer, supportsGyroscope, supportsLocationService, supportsVibration;
	}

	public class WWWForm
	{
		internal readonly List<string> fields = new List<string> ();

		public void AddField (string fieldName, string value) { fields.Add (fieldName + "=" + value); }
		public void AddField (string fieldName, int value) { AddField (fieldName, value.ToString ()); }
	}

	// Logs the request; sends nothing.
	public class WWW
	{
		public WWW (string url)
		{
			Debug.Log ("WWW GET " + url);
		}

		public WWW (string url, WWWForm form)
		{
			Debug.Log ("WWW POST " + url + " " + string.Join ("&", form.fields));
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		// A TextAsset reads Resources/<path>.xml beside the program. Any other type is missing art:
		// a blank placeholder, outside the scene, carrying that component.
		public static T Load<T> (string path) where T : Object
		{
			// A missing file throws here, and any other type gets a placeholder, where Unity's
			// Load returns null for a missing asset.
			if (typeof(T) == typeof(TextAsset))
				return new TextAsset { text = File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".xml")) } as T;

			GameObject placeholder = new GameObject (path);
			GameObject.scene.Remove (placeholder);
			return placeholder.AddComponent (typeof(T)) as T;
		}
	}

	public static class Social
	{
		private class LocalUser : SocialPlatforms.ILocalUser
		{
			public bool authenticated { get; private set; }

			// Signs in at once and succeeds.
			public void Authenticate (Action<bool> callback)
			{
				authenticated = true;
				callback (true);
			}
		}

		public static readonly SocialPlatforms.ILocalUser localUser = new LocalUser ();

		public static void LoadAchievements (Action<SocialPlatforms.IAchievement[]> callback)
		{
			// Always reports no achievements, unlike Unity, which loads them from the signed-in
			// platform.
			callback (new SocialPlatforms.IAchievement[0]);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement {}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}
}
