// Stand-in for the Unity engine: Application, SystemInfo, PlayerPrefs, Resources, TextAsset, WWW, Debug, SocialPlatforms.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		/// <summary>Stand-in records (not Unity).</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static readonly List<string> Screenshots = new List<string>();

		public static void OpenURL(string url) { OpenedURLs.Add(url); EngineLoop.Output("OpenURL: " + url); }
		public static void CaptureScreenshot(string filename) { Screenshots.Add(filename); EngineLoop.Output("CaptureScreenshot: " + filename); }

		internal static void Reset()
		{
			platform = RuntimePlatform.WindowsPlayer; loadedLevelName = "";
			OpenedURLs.Clear(); Screenshots.Clear();
		}
	}

	public static class SystemInfo
	{
		internal const string DefaultDeviceModel = "PC";
		/// <summary>The device's, set by the host: an engine reset keeps it.</summary>
		public static string deviceModel { get; set; } = DefaultDeviceModel;
	}

	/// <summary>Kept in a text file whose path the host sets (PlayerPrefs.FilePath; setting it loads the file).</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		static string s_path;

		/// <summary>Stand-in only: the file the prefs are kept in; setting it clears memory and loads the file (if it exists).</summary>
		public static string FilePath
		{
			set { s_path = value; s_values.Clear(); if (value != null && File.Exists(value)) Load(value); }
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static float GetFloat(string key, float defaultValue) { return s_values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static string GetString(string key, string defaultValue) { return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { s_values[key] = value ?? ""; }

		/// <summary>Writes "type TAB key TAB value" lines (i/f/s; \t \n \r \\ escaped) to FilePath, if set.</summary>
		public static void Save()
		{
			if (s_path == null) return;
			var sb = new StringBuilder();
			foreach (var kv in s_values)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(s_path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(s_path, sb.ToString());
		}

		static void Load(string path)
		{
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) s_values[key] = i;
				else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) s_values[key] = f;
				else if (p[0] == "s") s_values[key] = v;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		internal static void ResetAll() { s_path = null; s_values.Clear(); }
	}

	public class TextAsset : Object
	{
		byte[] m_bytes;
		internal TextAsset(string name, byte[] bytes) { m_name = name; m_bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
	}

	/// <summary>Reads text assets from the Resources folder beside the program: Load("a/b") gives a TextAsset of the first
	/// file Resources/a/b.* found.</summary>
	public static class Resources
	{
		static readonly string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string full = Path.Combine(RootPath, path);
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, name + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
				if (Path.GetFileNameWithoutExtension(f) == name) return new TextAsset(name, File.ReadAllBytes(f));
			return null;
		}
		public static void UnloadUnusedAssets() { }
	}


	/// <summary>Nothing goes to the network: done at once, empty (the game makes none).</summary>
	public class WWW
	{
		public bool isDone { get { return true; } }
		public string error { get { return null; } }
		public string text { get { return ""; } }
	}

	/// <summary>Prints to EngineLoop.Output (warnings/errors prefixed "Warning: "/"Error: ").</summary>
	public static class Debug
	{
		static string Str(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { EngineLoop.Output(Str(message)); }
		public static void LogError(object message) { EngineLoop.Output("Error: " + Str(message)); }
		public static void LogException(Exception exception) { EngineLoop.Output(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement { }
}
