using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The typed commands: each one sets the engine's input and runs frames until it is done.
	/// </summary>
	public static class Player
	{
		/// <summary>Runs one command line; false once it asks to quit.</summary>
		public static bool run(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return true;
			}
			switch (words[0])
			{
				case "click": click(number(words[1]), number(words[2])); break;
				case "press": press(words[1]); break;
				case "key": key((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
				case "scroll": scroll(number(words[1])); break;
				case "wait": EngineLoop.Run(number(words[1])); break;
				case "show": EngineLoop.Output(show()); break;
				case "quit": return false;
				default: EngineLoop.Output("unknown command: " + words[0]); break;
			}
			return true;
		}

		static float number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		public static void click(float x, float y)
		{
			Input.SetMousePosition(new Vector3(x, y, 0));
			Input.SetMouseButton(0, true);
			EngineLoop.Frame();
			Input.SetMouseButton(0, false);
			EngineLoop.Frame();
		}

		/// <summary>Clicks the screen point of the visible GUI element with this m_name.</summary>
		public static void press(string name)
		{
			GuiElement element = find(name);
			if (element == null)
			{
				EngineLoop.Output("no visible element " + name);
				return;
			}
			Collider collider = element.GetComponent<Collider>();
			Vector3 world = collider ? collider.bounds.center : element.transform.position;
			Vector3 screen = Camera.main.WorldToScreenPoint(world);
			click(screen.x, screen.y);
		}

		public static void key(KeyCode code)
		{
			Input.SetKey(code, true);
			EngineLoop.Frame();
			Input.SetKey(code, false);
			EngineLoop.Frame();
		}

		public static void scroll(float delta)
		{
			Input.SetAxis("Mouse ScrollWheel", delta);
			EngineLoop.Frame();
			Input.SetAxis("Mouse ScrollWheel", 0);
		}

		public static void quit()
		{
			EngineLoop.Quit();
		}

		public static GuiElement find(string name)
		{
			foreach (GuiElement element in UnityEngine.Object.FindObjectsOfType<GuiElement>())
			{
				if (element.m_name == name && visible(element))
				{
					return element;
				}
			}
			return null;
		}

		/// <summary>Drawn and on screen.</summary>
		static bool visible(GuiElement element)
		{
			Renderer renderer = element.GetComponent<Renderer>();
			Vector3 screen = Camera.main.WorldToScreenPoint(element.transform.position);
			return element.gameObject.activeInHierarchy && renderer != null && renderer.enabled
				&& screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height;
		}

		/// <summary>
		/// The scene name (in a level, with the view's size and centre), then a line per visible GUI
		/// element: m_name and its text.
		/// </summary>
		public static string show()
		{
			string text = Application.loadedLevelName;
			CameraController view = CameraController.getInstance();
			if (view)
			{
				Vector3 centre = view.transform.position;
				text += string.Format(CultureInfo.InvariantCulture, " (view size {0:0.00} at {1:0.00} {2:0.00})", view.Camera.orthographicSize, centre.x, centre.y);
			}
			foreach (GuiElement element in UnityEngine.Object.FindObjectsOfType<GuiElement>())
			{
				if (visible(element) && !string.IsNullOrEmpty(element.m_name))
				{
					TextArea area = element.GetComponent<TextArea>();
					text += "\n" + element.m_name + (area ? ": " + shownText(area) : "");
				}
			}
			return text;
		}

		/// <summary>
		/// What a text area's mesh shows, read back glyph by glyph from the font's UVs: m_text may
		/// hold a bare label while the mesh shows more (LevelSystem's "Level " + number).
		/// </summary>
		static string shownText(TextArea area)
		{
			Mesh mesh = area.GetComponent<MeshFilter>().sharedMesh;
			if (mesh == null)
			{
				return area.m_text;
			}
			Font font = FontManager.getInstance().getDefaultFont();
			Vector2[] uv = mesh.uv;
			string shown = "";
			for (int glyph = 0; glyph + 5 < uv.Length; glyph += 6)
			{
				for (int ascii = 32; ascii < 127; ascii++)
				{
					int frame = font.getFrame(ascii);
					if (frame >= 0 && font.getCoords(frame)[0] == uv[glyph] && font.getCoords(frame)[5] == uv[glyph + 5])
					{
						shown += (char)ascii;
						break;
					}
				}
			}
			return shown;
		}
	}
}
