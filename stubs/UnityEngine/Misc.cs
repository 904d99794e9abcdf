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
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static int targetFrameRate = -1;
		public static string persistentDataPath
		{
			get { string p = Path.Combine(Path.GetTempPath(), "unity-standin-data"); Directory.CreateDirectory(p); return p; }
		}
		/// <summary>Stand-in records (not Unity).</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static readonly List<string> Screenshots = new List<string>();

		public static void OpenURL(string url) { OpenedURLs.Add(url); EngineLoop.Output("OpenURL: " + url); }
		public static void CaptureScreenshot(string filename) { Screenshots.Add(filename); EngineLoop.Output("CaptureScreenshot: " + filename); }
		public static void CaptureScreenshot(string filename, int superSize) { CaptureScreenshot(filename); }
		/// <summary>Sends OnApplicationQuit and saves PlayerPrefs (EngineLoop.Quit).</summary>
		public static void Quit() { EngineLoop.Output("Application.Quit"); EngineLoop.Quit(); }

		internal static void Reset()
		{
			platform = RuntimePlatform.WindowsPlayer; loadedLevelName = ""; loadedLevel = -1; targetFrameRate = -1;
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
			get { return s_path; }
			set { s_path = value; s_values.Clear(); if (value != null && File.Exists(value)) Load(value); }
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return s_values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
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
		byte[] m_bytes = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { m_name = name; m_bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }
		public override string ToString() { return text; }
	}

	/// <summary>Reads text assets from Resources.RootPath: Load("a/b") gives a TextAsset of the first file RootPath/a/b.* found.</summary>
	public static class Resources
	{
		public static readonly string DefaultRootPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Stand-in only: the folder of the game's resources.</summary>
		public static string RootPath = DefaultRootPath;

		public static Object Load(string path) { return Load(path, typeof(Object)); }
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
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static void UnloadUnusedAssets() { }
	}


	/// <summary>Nothing goes to the network: done at once, text/bytes from a local file path (or file:// URL), else empty.</summary>
	public class WWW
	{
		readonly byte[] m_bytes = new byte[0];
		public WWW(string url)
		{
			string path = url != null && url.StartsWith("file://") ? url.Substring(7) : url;
			if (!string.IsNullOrEmpty(path) && File.Exists(path)) m_bytes = File.ReadAllBytes(path);
		}
		public bool isDone { get { return true; } }
		public string error { get { return null; } }
		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }
	}

	/// <summary>Prints to EngineLoop.Output (warnings/errors prefixed "Warning: "/"Error: ").</summary>
	public static class Debug
	{
		static string Str(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { EngineLoop.Output(Str(message)); }
		public static void LogError(object message) { EngineLoop.Output("Error: " + Str(message)); }
		public static void LogException(Exception exception) { EngineLoop.Output(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; }
		void ReportProgress(Action<bool> callback);
	}
}
