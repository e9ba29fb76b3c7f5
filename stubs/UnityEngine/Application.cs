// Stand-in for the Unity engine's Application, Time, Debug, Resources, SystemInfo, QualitySettings and TextAsset.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	/// <summary>The application: its platform comes from the setting STANDIN_PLATFORM (default Android).</summary>
	public static class Application
	{
		public static RuntimePlatform platform
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("STANDIN_PLATFORM");
				return !string.IsNullOrEmpty(s) && Enum.TryParse(s, out RuntimePlatform p) ? p : RuntimePlatform.Android;
			}
		}
		public static int targetFrameRate = -1;
		public static int loadedLevel { get; internal set; }
		/// <summary>The device's network; default on a local network. (Settable: the host's part, the device going off or on line.)</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>Destroys the objects not kept by DontDestroyOnLoad and sets loadedLevel (scenes are not written).</summary>
		public static void LoadLevel(int index) { PlayerLoop.LoadLevel(index); }
		public static AsyncOperation LoadLevelAsync(int index) { return PlayerLoop.LoadLevel(index); }
	}

	/// <summary>Frame time from the player loop; timeScale scales deltaTime and time.</summary>
	public static class Time
	{
		static float delta;
		internal static bool inFixedStep;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; internal set; }

		internal static void Advance(float dt)
		{
			delta = dt * timeScale;
			time += delta;
			timeSinceLevelLoad += delta;
			realtimeSinceStartup += dt;
		}
	}

	/// <summary>Writes the game's log to standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	/// <summary>A text file that the project ships.</summary>
	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	/// <summary>
	/// Loads what the project ships under Resources/ (next to the game's assembly); other textures, sounds and
	/// materials are blank placeholders named after their path; prefabs are those the host registered.
	/// </summary>
	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type type)
		{
			Object asset = PlayerLoop.FindAsset(path);
			if (asset != null) return asset;
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file != null)
			{
				byte[] data = File.ReadAllBytes(file);
				return new TextAsset { name = Path.GetFileNameWithoutExtension(file), bytes = data, text = System.Text.Encoding.UTF8.GetString(data) };
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(AudioClip) || type == null && path.StartsWith("Sounds/")) return new AudioClip { name = name };
			if (type == typeof(Material) || type == null && path.StartsWith("Materials/")) return new Material(Shader.Find("Diffuse")) { name = name };
			if (type == null && path.StartsWith("Textures/") || type != null && typeof(Texture).IsAssignableFrom(type)) return new Texture2D(1, 1) { name = name };
			return null;
		}
		public static Object[] LoadAll(string path, Type type)
		{
			Object one = Load(path, type);
			return one != null ? new[] { one } : new Object[0];
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Environment.GetEnvironmentVariable("STANDIN_DEVICE_ID") ?? "standin-device-0001"; }
		}
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
	}

	public static class QualitySettings
	{
		static int level = 5;
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}
}
