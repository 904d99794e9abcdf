/*
 * Builds one shared render object per distinct font material and keeps it across scene loads. The
 * first init scans the scene for Font components, creates a disabled child under parent with an
 * empty Mesh for each new material, then loads and registers every font. Later init calls only
 * move the existing objects under the new parent and disable them again. The mesh helpers append
 * vertex, UV and triangle data to caller lists, and free detaches the objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontManager : MonoBehaviour 
{
    public Vector3 m_pivotLocalPosition;
    public string m_defaulFontName;

    /// <summary>
    /// Persists with this object across scene loads, which is why later init calls take the
    /// reparenting branch.
    /// </summary>
    private bool m_initialized = false;

    /// <summary>
    /// Keyed by material name; two different materials with the same name would make Add throw.
    /// </summary>
    private Dictionary<string, GameObject> m_fontObjects = new Dictionary<string,GameObject>();
    private List<Font> m_fonts = new List<Font>();
    private static FontManager m_Instance = null;

    public static FontManager getInstance()
    {
        return m_Instance;
    }
    private void initSingleton()
    {
        if (!m_Instance)
            m_Instance = this;
        else
            Debug.Log("Error! Create duplicate singleton");
    }

	private void Awake()
	{
        initSingleton();
        m_initialized = false;
        DontDestroyOnLoad(gameObject);
	}

    public void init(GameObject parent)
    {
        if(!m_initialized)
        {
            m_initialized = true;
            List<Material> materials = new List<Material>();
            // Fonts that share a material share one object: only the first such font creates it,
            // but every font is loaded and added to m_fonts.
            Font[] fonts = Object.FindObjectsOfType(typeof(Font)) as Font[];
            foreach (Font font in fonts)
            {
                if (!materials.Contains(font.m_material))
                {
                    GameObject childPivotObject = new GameObject(font.m_material.name);
                    DontDestroyOnLoad(childPivotObject.gameObject);
                    childPivotObject.transform.parent = parent.transform;
                    childPivotObject.transform.localPosition = m_pivotLocalPosition;
                    childPivotObject.gameObject.AddComponent<MeshRenderer>();
                    childPivotObject.gameObject.AddComponent<MeshFilter>();
                    childPivotObject.gameObject.GetComponent<MeshFilter>().mesh = new Mesh();
                    childPivotObject.GetComponent<Renderer>().material = font.m_material;
                    childPivotObject.active = false;
                    m_fontObjects.Add(childPivotObject.name, childPivotObject);
                    materials.Add(font.m_material);
                }
                font.load();
                m_fonts.Add(font);
            }
        }
        else {
            foreach (KeyValuePair<string, GameObject> keyValue in m_fontObjects)
            {
                keyValue.Value.transform.parent = parent.transform;
                keyValue.Value.transform.localPosition = m_pivotLocalPosition;
                keyValue.Value.active = false;
            }
        }
    }

    /// <summary>
    /// Looks up by material name, not the font's m_name; an unregistered name throws
    /// KeyNotFoundException.
    /// </summary>
    public Mesh getMeshFont(string name)
    {
        return m_fontObjects[name].GetComponent<MeshFilter>().mesh;
    }
    public GameObject getGameObjectFont(string name)
    {
        return m_fontObjects[name];
    }

    /// <summary>
    /// Appends without clearing, so repeated calls accumulate entries; a mesh with no vertices adds
    /// nothing.
    /// </summary>
    public void getVertices(Mesh mesh, ref List<Vector3> vertices)
    {
        int len = mesh.vertices.Length;
        if(len > 0)
        {
            for(int i = 0;i < len;++i)
            {
                vertices.Add(mesh.vertices[i]);
            }
        }
    }
    public void getCoords(Mesh mesh, ref List<Vector2> coords)
    {
        int len = mesh.uv.Length;
        if (len > 0)
        {
            for (int i = 0; i < len; ++i)
            {
                coords.Add(mesh.uv[i]);
            }
        }
    }

    public void getTriangles(Mesh mesh, ref List<int> triangles)
    {
        int len = mesh.triangles.Length;
        if (len > 0)
        {
            for (int i = 0; i < len; ++i)
            {
                triangles.Add(mesh.triangles[i]);
            }
        }
    }
    /// <summary>
    /// Linear search by m_name: the first match wins, and null is returned when none matches.
    /// getDefaultFont calls it with m_defaulFontName.
    /// </summary>
    public Font getFont(string name)
    {
        foreach(Font font in m_fonts)
        {
            if (font.m_name == name)
                return font;
        }
        return null;
    }
    public Font getDefaultFont()
    {
        Font font = null;
        font = getFont(m_defaulFontName);
        return font;
    }
    /// <summary>
    /// Detached objects no longer go with the parent if it is destroyed. They stay in
    /// m_fontObjects, so the next init can attach them again.
    /// </summary>
    public void free()
    {
        foreach (KeyValuePair<string, GameObject> keyValue in m_fontObjects)
        {
            keyValue.Value.transform.parent = null;
        }
    }
}
