// Stand-in for the Unity engine: Input, Touch, KeyCode and Screen; values are set by the host (Input.Set*, Screen setters).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Ended }
	public enum DeviceOrientation { Unknown, Portrait, LandscapeLeft, LandscapeRight }
	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }

	public struct Touch
	{
		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
		public TouchPhase phase { get; }
	}

	/// <summary>Host-set input that stays until changed; Down/Up are edges against the previous frame.</summary>
	public static class Input
	{
		static Vector3 s_mouse;
		static readonly bool[] s_buttons = new bool[7], s_prevButtons = new bool[7];
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_prevKeys = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static Touch[] s_touches = new Touch[0];
		static DeviceOrientation s_orientation;

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static bool GetMouseButtonDown(int button) { return s_buttons[button] && !s_prevButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_buttons[button] && s_prevButtons[button]; }
		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && !s_prevKeys.Contains(key); }
		/// <summary>
		/// An axis name the host never set reads 0 here, while Unity throws an ArgumentException
		/// for an axis that is not set up in its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
		/// <summary>
		/// No setter fills the touch array, so in this stub touchCount stays 0 and GetTouch throws
		/// for every index, while Unity reports the device's real touches.
		/// </summary>
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static DeviceOrientation deviceOrientation { get { return s_orientation; } }

		// host setters (stand-in only)
		public static void SetMousePosition(Vector3 position) { s_mouse = position; }
		public static void SetMouseButton(int button, bool down) { s_buttons[button] = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) s_keys.Add(key); else s_keys.Remove(key); }
		public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
		public static void SetDeviceOrientation(DeviceOrientation orientation) { s_orientation = orientation; }

		internal static void EndFrame()
		{
			Array.Copy(s_buttons, s_prevButtons, s_buttons.Length);
			s_prevKeys.Clear();
			s_prevKeys.UnionWith(s_keys);
		}

		internal static void Reset()
		{
			s_mouse = Vector3.zero;
			Array.Clear(s_buttons, 0, s_buttons.Length); Array.Clear(s_prevButtons, 0, s_prevButtons.Length);
			s_keys.Clear(); s_prevKeys.Clear(); s_axes.Clear();
			s_touches = new Touch[0]; s_orientation = DeviceOrientation.Unknown;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		internal static void Reset() { width = 1024; height = 768; orientation = ScreenOrientation.LandscapeLeft; }
	}

	public enum KeyCode
	{
		A = 97, D = 100, S = 115, W = 119, Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}
}
