// Stand-in for the Unity engine's PlayerPrefs: kept in a file, so a saved profile survives a restart.
// The file is playerprefs.json in the folder named by STANDIN_PREFS_DIR (default: the current directory).
// It is read on first use (and again whenever that setting changes) and written after every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.json";

		// One stored value: exactly one of the three is set, as a Unity key holds one type.
		sealed class Entry
		{
			public int? Int { get; set; }
			public float? Float { get; set; }
			public string String { get; set; }
		}

		static readonly object gate = new object();
		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
		{
			WriteIndented = true,
			DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
		};
		static Dictionary<string, Entry> values;
		static string loadedPath;

		internal static string CurrentPath()
		{
			string dir = Environment.GetEnvironmentVariable("STANDIN_PREFS_DIR");
			if (string.IsNullOrEmpty(dir))
				dir = Directory.GetCurrentDirectory();
			return Path.GetFullPath(Path.Combine(dir, FileName));
		}

		// Loads the file if it has not been loaded yet or the folder setting now names another file.
		static Dictionary<string, Entry> Values()
		{
			string path = CurrentPath();
			if (values == null || path != loadedPath)
			{
				values = File.Exists(path)
					? JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path), jsonOptions) ?? new Dictionary<string, Entry>()
					: new Dictionary<string, Entry>();
				loadedPath = path;
			}
			return values;
		}

		static void Write()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
			string temp = loadedPath + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(values, jsonOptions));
			File.Move(temp, loadedPath, true);
		}

		static void Set(string key, Entry entry)
		{
			lock (gate)
			{
				Values()[key] = entry;
				Write();
			}
		}

		static Entry Get(string key)
		{
			lock (gate)
			{
				Entry entry;
				return Values().TryGetValue(key, out entry) ? entry : null;
			}
		}

		public static void SetInt(string key, int value) { Set(key, new Entry { Int = value }); }
		public static void SetFloat(string key, float value) { Set(key, new Entry { Float = value }); }
		public static void SetString(string key, string value) { Set(key, new Entry { String = value ?? "" }); }

		public static int GetInt(string key)
		{
			Entry entry = Get(key);
			return entry != null && entry.Int.HasValue ? entry.Int.Value : 0;
		}

		public static float GetFloat(string key)
		{
			Entry entry = Get(key);
			return entry != null && entry.Float.HasValue ? entry.Float.Value : 0f;
		}

		public static string GetString(string key)
		{
			Entry entry = Get(key);
			return entry != null && entry.String != null ? entry.String : "";
		}

		public static bool HasKey(string key)
		{
			return Get(key) != null;
		}

		public static void DeleteKey(string key)
		{
			lock (gate)
			{
				if (Values().Remove(key))
					Write();
			}
		}
	}
}
