using UnityEngine;
using System.Text;

/// <summary>
/// Helpers shared by the GUI and the game: renderer and alpha switches over an object's children,
/// side points of a bounds, finger moves, the save text encoding and the alpha trimming of font
/// frames.
/// </summary>
public class GKitUtils
{
	/// <summary>
	/// Middle points of the four sides of a rectangle.
	/// </summary>
	public struct BorderRect
	{
		public Vector3 m_bottom;
		public Vector3 m_top;
		public Vector3 m_left;
		public Vector3 m_right;
	}

	private static GKitUtils m_Instance;

	public static GKitUtils getInstance()
	{
		if (m_Instance == null)
			m_Instance = new GKitUtils();
		return m_Instance;
	}

	/// <summary>
	/// Switches the renderers of all the object's descendants, not its own.
	/// </summary>
	public void setChildRenderer(GameObject obj, bool enabled)
	{
		for (int i = 0; i < obj.transform.childCount; ++i)
		{
			GameObject child = obj.transform.GetChild(i).gameObject;
			if (child.GetComponent<Renderer>())
				child.GetComponent<Renderer>().enabled = enabled;
			setChildRenderer(child, enabled);
		}
	}

	/// <summary>
	/// Sets the material alpha of the object and, with isSetChild, of all its descendants.
	/// </summary>
	public void setAlpha(GameObject obj, float alpha, bool isSetChild)
	{
		Renderer renderer = obj.GetComponent<Renderer>();
		if (renderer)
		{
			Color c = renderer.material.color;
			c.a = alpha;
			renderer.material.color = c;
		}

		if (isSetChild)
		{
			for (int i = 0; i < obj.transform.childCount; ++i)
				setAlpha(obj.transform.GetChild(i).gameObject, alpha, true);
		}
	}

	/// <summary>
	/// The side points of bounds moved to position, with the half sizes scaled by sizeFactor.
	/// </summary>
	public BorderRect getBorder(Bounds bounds, Vector3 position, float sizeFactor)
	{
		Vector3 extents = bounds.extents * sizeFactor;

		BorderRect border;
		border.m_bottom = position - new Vector3(0.0f, extents.y, 0.0f);
		border.m_top    = position + new Vector3(0.0f, extents.y, 0.0f);
		border.m_left   = position - new Vector3(extents.x, 0.0f, 0.0f);
		border.m_right  = position + new Vector3(extents.x, 0.0f, 0.0f);
		return border;
	}

	/// <summary>
	/// Distance between two screen points in screen fractions (x by width, y by height).
	/// </summary>
	public static float CalculateMoveFinger(Vector2 begin, Vector2 end)
	{
		Vector2 move = end - begin;
		move.x /= Screen.width;
		move.y /= Screen.height;
		return move.magnitude;
	}

	/// <summary>
	/// How much the distance between two fingers grew since their previous positions, in screen
	/// fractions; negative when they pinch together.
	/// </summary>
	public static float CalculateMoveTwoFinger(Vector2 onePrev, Vector2 one, Vector2 twoPrev, Vector2 two)
	{
		return CalculateMoveFinger(one, two) - CalculateMoveFinger(onePrev, twoPrev);
	}

	public static string ToBase64String(string text)
	{
		return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	public static string FromBase64String(string text)
	{
		return Encoding.UTF8.GetString(System.Convert.FromBase64String(text));
	}

	/// <summary>
	/// Finds the box of the pixels with alpha above zero inside the texture region minUV..maxUV,
	/// leaving marginX/marginY pixels out at each edge of the region. The borders are pixel
	/// coordinates of the box's edges; the indents are the empty pixels between the region and the
	/// box (min: left and bottom, max: right and top). A region with no such pixel gives the whole
	/// region and zero indents.
	/// </summary>
	public static void getBorderByAlpha(Texture2D texture, Vector2 minUV, Vector2 maxUV,
	                                    ref Vector2 maxBorder, ref Vector2 minBorder,
	                                    int marginX, int marginY,
	                                    ref Vector2 minIndent, ref Vector2 maxIndent)
	{
		int regionMinX = Mathf.RoundToInt(minUV.x * texture.width);
		int regionMinY = Mathf.RoundToInt(minUV.y * texture.height);
		int regionMaxX = Mathf.RoundToInt(maxUV.x * texture.width);
		int regionMaxY = Mathf.RoundToInt(maxUV.y * texture.height);

		int minX = regionMaxX;
		int minY = regionMaxY;
		int maxX = regionMinX;
		int maxY = regionMinY;

		for (int y = regionMinY + marginY; y < regionMaxY - marginY; ++y)
		{
			for (int x = regionMinX + marginX; x < regionMaxX - marginX; ++x)
			{
				if (texture.GetPixel(x, y).a > 0.0f)
				{
					minX = Mathf.Min(minX, x);
					minY = Mathf.Min(minY, y);
					maxX = Mathf.Max(maxX, x + 1);
					maxY = Mathf.Max(maxY, y + 1);
				}
			}
		}

		if (maxX <= minX)
		{
			minX = regionMinX;
			minY = regionMinY;
			maxX = regionMaxX;
			maxY = regionMaxY;
		}

		minBorder.Set(minX, minY);
		maxBorder.Set(maxX, maxY);
		minIndent.Set(minX - regionMinX, minY - regionMinY);
		maxIndent.Set(regionMaxX - maxX, regionMaxY - maxY);
	}

	/// <summary>
	/// Direct child of obj with that name, or null.
	/// </summary>
	public static GameObject getChildByName(GameObject obj, string name)
	{
		for (int i = 0; i < obj.transform.childCount; ++i)
		{
			if (obj.transform.GetChild(i).name == name)
				return obj.transform.GetChild(i).gameObject;
		}
		return null;
	}

	/// <summary>
	/// The text after the last ch: "village_level_01" with "_" gives "01".
	/// </summary>
	public static string getLeftToChar(string text, string ch)
	{
		return text.Substring(text.LastIndexOf(ch) + ch.Length);
	}

	/// <summary>
	/// Moves value toward target by step, without passing it.
	/// </summary>
	public static float smoothStaticStep(float value, float target, float step)
	{
		return Mathf.MoveTowards(value, target, step);
	}
}
