/*
 * Loads a bitmap font: an XML description maps character codes to frame numbers and kerning, and
 * the font texture is cut into a grid of equal cells whose UV rectangles are then trimmed to their
 * visible pixels. load reads the XML from Resources once, and LoadingFont reads it from a WWW
 * request inside a coroutine; both pass the reader to parseFile, which fills the character table
 * and then builds per-frame UVs and indents. A renderer looks up a character with getFrame and
 * getKerning, then passes the frame number to getCoords, getMinIndent and getMaxIndent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class Font : MonoBehaviour {

	public Material m_material;
	
	[HideInInspector]
	public string 	 m_materialName= string.Empty;
	public string	 m_name;
	public string 	 m_filePath;
	public int		 m_frameWidth;
	public int 		 m_frameHeight;
	public int 		 m_frameCount;
	public Vector2 	 m_size;
	public Vector2	 m_quadSize;
	public float	 m_kerning;
	
	[HideInInspector]
	public Mesh			m_mesh;
	[HideInInspector]
	public GameObject 	m_gameObject;
	[HideInInspector]
	public Vector2		m_sizeUV;
	[HideInInspector]
	public bool 		m_isLoaded;
	
	/// <summary>
	/// Keyed by the ascii attribute; a repeated code replaces the earlier entry instead of
	/// throwing.
	/// </summary>
	private Dictionary<int, Char> 	m_frames = new Dictionary<int, Char>();
	/// <summary>
	/// One entry per texture cell in row-major order from the top-left, so the list index is the
	/// frame number read from the XML.
	/// </summary>
	private List<Vector2[]> 		m_uvCoords = new List<Vector2[]>();
	private List<Vector2> 			m_quadMinIndents = new List<Vector2>();
	private List<Vector2> 			m_quadMaxIndents = new List<Vector2>();
	
	public struct Char
	{
		public int   m_frameNumber;
		public float m_kerning;
	};
	
	void Awake()
	{
		m_isLoaded = false;
	}
	
    public void load()
	{
		load( m_filePath );
	}
	
	IEnumerator LoadingFont(WWW www)
    {
        float startingTime = Time.time;
		// The loop yields a frame between checks until the request is done or 5 s of game time
		// pass.
		do
		{
		    if (www.isDone)
			{
				XmlTextReader reader = new XmlTextReader(new StringReader(www.text));
				parseFile(reader);
				break;
			}

		    if (Time.time - startingTime > 5)
		        break;		
		    yield return null;
		}
		while(true);
		
		Debug.Log("[FONT] error:" + www.error);
		yield break;
    }
	
	public void load(string filePath)
	{
		// The flag is set before parsing, so any later load call, with any path, leaves the first
		// font in place.
		if (!m_isLoaded)
		{
	        m_isLoaded = true;
			
			TextAsset t = (TextAsset) Resources.Load(filePath, typeof(TextAsset));
			
			XmlTextReader reader = new XmlTextReader(new StringReader(t.text));
			parseFile(reader);
		}
	}
	
	void parseFile(XmlTextReader reader)
	{
		if ( reader != null )
		{
			reader.XmlResolver = null;
			
			while (reader.Read())
			{
		        XmlNodeType nType = reader.NodeType;
			    if ( nType != XmlNodeType.Element )
				    continue;
				
			    switch (reader.Name)
			    {
     				case "Char":
					{
						int   	ascii 	    = System.Convert.ToUInt16(reader.GetAttribute("ascii"));
						int     frameNumber = System.Convert.ToInt32 (reader.GetAttribute("frameNumber"));
						string  kerning		= reader.GetAttribute("kerning");
						
						float nKerning = 0.0f;
						if (kerning != string.Empty)
							nKerning = (float)System.Convert.ToDouble(kerning);
						
						Char tmp;
						
						tmp.m_frameNumber = frameNumber;			
						tmp.m_kerning 	  = nKerning;
			
						if (m_frames.ContainsKey(ascii))
							m_frames[ascii] = tmp;
						else
							m_frames.Add(ascii, tmp);
						break;
					}
			    }
			}
			
			// The mesh and object come from FontManager by material name, so FontManager needs an
			// entry for m_material before parsing.
			m_mesh 		 = FontManager.getInstance().getMeshFont(m_material.name);
			m_gameObject = FontManager.getInstance().getGameObjectFont(m_material.name);
	        
			// Grid size from texture and frame size: a 512×256 texture with 32×32 frames gives 16
			// columns and 8 rows, so each cell spans 1/16 = 0.0625 of U and 1/8 = 0.125 of V.
			int framesCount   = m_gameObject.GetComponent<Renderer>().material.mainTexture.width / m_frameWidth;
		int rows	    = m_gameObject.GetComponent<Renderer>().material.mainTexture.height / m_frameHeight;
			
			float widthBetweenSprite  = 1.0f / framesCount;
			float heightBetweenSprite = 1.0f / rows;
			
			Vector2 firstCoord = Vector3.zero;
			firstCoord.Set(0.0f, 1.0f);
			
			for(int kRow = 0; kRow < rows; kRow++)
			{
				for(int i = 0; i < framesCount; i++)
				{
					Vector2[] coords = new Vector2[6];	// 0,0 0,1 1,0 | 1,0 0,1 1,1
					
					for(int k = 0; k < 6; k++)
						coords[k] = firstCoord;
					
					// Two triangles share the diagonal: [0] top-left, [1] top-right, [2]
					// bottom-left, then [3] bottom-left, [4] top-right, [5] bottom-right.
					coords[1].x += widthBetweenSprite;
					coords[2].y -= heightBetweenSprite;
					
					coords[3] = coords[2];
					coords[4] = coords[1];
					coords[5].x += widthBetweenSprite;
					coords[5].y -= heightBetweenSprite;
					
					// получаем пиксельные отступы текстуры
			        Vector2 minIndent = Vector2.zero;
			        Vector2 maxIndent = Vector2.zero;
					
					// The cell's bottom-left and top-right UVs bound the search; the call fills
					// both borders and both indents through ref arguments, and the lines below
					// divide them as pixel values.
					Vector2 minBorder = Vector2.zero;
					Vector2 maxBorder = Vector2.zero;
					
			        GKitUtils.getBorderByAlpha(m_material.mainTexture as Texture2D,	// текстура
			                                   coords[2],	// минимальный UV
			                                   coords[1],	// максимальный UV
			                                ref maxBorder,	// максимальная граница в UV
			                                ref minBorder,	// минимальная граница в UV
			                                3, 3,			// начальная точка просмотра в пикселях
			                                ref minIndent,	// минимальный отступ
			                                ref maxIndent); // максимальный отступ
					
					// получаю UV-индент
					minIndent.x = 1.0f / ( m_frameWidth  / minIndent.x );
					// 1 / (frame size / indent) equals indent / frame size: 4 px of a 32 px frame
					// gives 0.125, and a zero indent gives 1 / infinity = 0 with no exception.
					minIndent.y = 1.0f / ( m_frameHeight / minIndent.y );
					
			        maxIndent.x = 1.0f / ( m_frameWidth  / maxIndent.x );
			        maxIndent.y = 1.0f / ( m_frameHeight / maxIndent.y );
			
			        // добавляем UV-индент
			        m_quadMinIndents.Add(minIndent);
			        m_quadMaxIndents.Add(maxIndent);
			
					// временные переменные, хранящие минимальные и максимальные UV в пикселях
					Vector2 tmpMin = Vector2.zero;
					Vector2 tmpMax = Vector2.zero;

					// получаю UV в пикселях
					tmpMin.x = minBorder.x / m_material.mainTexture.width;
					// Dividing by texture size turns border pixels into 0..1 UVs: x = 96 on a 512
					// px texture gives 0.1875.
					tmpMin.y = minBorder.y / m_material.mainTexture.height;
					
					tmpMax.x = maxBorder.x / m_material.mainTexture.width;
					tmpMax.y = maxBorder.y / m_material.mainTexture.height;
					
					// задаю UV c учетом пиксельного индента
					coords[0].x = tmpMin.x;
					coords[0].y = tmpMax.y;
					coords[1].x = tmpMax.x;
					coords[1].y = tmpMax.y;
					coords[2].x = tmpMin.x;
					coords[2].y = tmpMin.y;
					coords[3].x = tmpMin.x;
					coords[3].y = tmpMin.y;
					coords[4].x = tmpMax.x;
					coords[4].y = tmpMax.y;
					coords[5].x = tmpMax.x;
					coords[5].y = tmpMin.y;
					
					// добавляем UV-координаты
					m_uvCoords.Add(coords);
					
					firstCoord.x += widthBetweenSprite;
				}
				
				firstCoord.y -= heightBetweenSprite;
				firstCoord.x  = 0.0f;
			}
		}
			
		reader.Close();
	}
	public int getFrame(int ascii)
	{
		// An unknown code gives -1 rather than throwing.
		if (m_frames.ContainsKey(ascii))
			return m_frames[ascii].m_frameNumber;
		else
			return -1;
	}
	public Vector2[] getCoords(int frameNubmer)
	{
		// frameNubmer must lie in 0..rows×columns−1; the -1 from getFrame is out of range here.
		return m_uvCoords[frameNubmer];
	}
	
	public float getKerning(int ascii)
	{
		// The dictionary indexer throws KeyNotFoundException for a code not in the table, so check
		// getFrame first.
		return m_frames[ascii].m_kerning;
	}
	
	public Vector2 getMinIndent(int frameNubmer)
	{
		return m_quadMinIndents[frameNubmer];
	}
	
	public Vector2 getMaxIndent(int frameNubmer)
	{
		return m_quadMaxIndents[frameNubmer];
	}
}
