using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Text of the default bitmap font: one quad per character, laid out left to right and centred on
/// the object's origin. Characters missing from the font's table are skipped. Its renderer draws
/// with the font's material.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class TextArea : MonoBehaviour {

	public string m_text  = string.Empty;
	public Color  m_color = Color.white;

	[HideInInspector]
	public GuiElement m_guiElement;

	private Font m_font;

	/// <summary>
	/// Runs from GuiElement.postInit, after the fonts are loaded. Without a RenderQueue component
	/// the text is drawn in the text queue, over the elements. A text kept from scene to scene is
	/// set up once and keeps what it shows (the loading label's "Level N" over a bare m_text).
	/// </summary>
	public void init()
	{
		if (m_font)
		{
			return;
		}
		m_font = FontManager.getInstance().getDefaultFont();

		if (!GetComponent<RenderQueue>())
		{
			RenderQueueGroups.getInstance()
							 .setRenderQueue(this.gameObject, RenderQueueGroups.QueueGroup.RQ_GUI_TEXTAREA, false);
		}
		setColor(m_color);

		GetComponent<MeshFilter>().mesh = new Mesh();
		setText(m_text);
	}

	public void setColor(Color color)
	{
		m_color = color;
		GetComponent<Renderer>().material.color = color;
	}

	public void setText(string text)
	{
		m_text = text;

		List<Vector3> verts = new List<Vector3>();
		List<int>     index = new List<int>();
		List<Vector2> uv    = new List<Vector2>();

		Vector2 quad = m_font.m_quadSize;
		float   x    = 0.0f;

		foreach (char c in text)
		{
			int frame = m_font.getFrame(c);
			if (frame < 0)
				continue;

			// The quad is trimmed like its UVs, by the glyph's empty margins in the frame.
			Vector2 minIndent = m_font.getMinIndent(frame);
			Vector2 maxIndent = m_font.getMaxIndent(frame);

			float left   = x;
			float right  = x + quad.x * (1.0f - minIndent.x - maxIndent.x);
			float bottom = quad.y * (minIndent.y - 0.5f);
			float top    = quad.y * (0.5f - maxIndent.y);

			// same order as the font's UVs: 0,1,2 | 3,4,5
			verts.Add(new Vector3(left,  top,    0.0f));
			verts.Add(new Vector3(right, top,    0.0f));
			verts.Add(new Vector3(left,  bottom, 0.0f));
			verts.Add(new Vector3(left,  bottom, 0.0f));
			verts.Add(new Vector3(right, top,    0.0f));
			verts.Add(new Vector3(right, bottom, 0.0f));

			Vector2[] coords = m_font.getCoords(frame);
			for (int k = 0; k < 6; ++k)
			{
				index.Add(index.Count);
				uv.Add(coords[k]);
			}

			// kerning is in quad widths
			x = right + (m_font.m_kerning + m_font.getKerning(c)) * quad.x;
		}

		// центрирую текст
		for (int i = 0; i < verts.Count; ++i)
		{
			Vector3 v = verts[i];
			v.x -= x * 0.5f;
			verts[i] = v;
		}

		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices  = verts.ToArray();
		mesh.triangles = index.ToArray();
		mesh.uv        = uv.ToArray();
	}
}
