/*
 * Builds a mesh covering the whole screen plus 25 pixels on each side, stored in the parent's
 * local space, so the object acts as a screen-filling background. init creates a fresh Mesh and
 * sets the render queue only once, while build runs on every init call and refills the mesh from
 * the current screen size and camera. The texture spans 0..1 UV unless m_isSetUserUV selects the
 * m_minUV..m_maxUV rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class GuiQuad : MonoBehaviour {
	
	private bool m_initialized = false;
	
	public bool    m_isSetUserUV;
	public Vector2 m_minUV;
	public Vector2 m_maxUV;
	
	public void init()
	{
		if (!m_initialized)
		{
			m_initialized = true;
			
			MeshFilter mf = GetComponent<MeshFilter>();
			mf.mesh = new Mesh();
			
			RenderQueueGroups.getInstance()
							 .setRenderQueue(this.gameObject, RenderQueueGroups.QueueGroup.RQ_GUI_QUAD, false);
		}
		
		build ();
	}


	public void build()
	{
		// грузим MeshFilter
		MeshFilter mf = GetComponent<MeshFilter>();

		mf.mesh.Clear();
		
		// данные
		List<Vector3> verts = new List<Vector3>();	// вершины
		List<int> 	  index = new List<int>();	    // индексы
		List<Vector2> uv    = new List<Vector2>();	// UV-развертка
		List<Vector3> normals = new List<Vector3>(); // нормали?
		
		// фулл квад
		Vector3 f_minScrPos = new Vector3(-25.0f, -25.0f, 0.0f);
        // Screen corners pushed 25 px outside each edge, such as (−25, −25) and (1945, 1105) on
        // 1920×1080, are turned into world points through Camera.main.
        Vector3 f_minWldPos = Camera.main.ScreenToWorldPoint(f_minScrPos);
        
        // верхний правый угол в экранных координатах
        Vector3 f_maxScrPos = new Vector3(Screen.width + 25, Screen.height + 25, 0.0f);
        Vector3 f_maxWldPos = Camera.main.ScreenToWorldPoint(f_maxScrPos);
		
		// конвертирую координаты бекграунда в локальные координаты относительного parent
        f_minWldPos = base.transform.parent.InverseTransformPoint(f_minWldPos);
        f_maxWldPos = base.transform.parent.InverseTransformPoint(f_maxWldPos);		
		
		// 0.0---1.0
		//   \    |
		//    \   |
		//     \  |
		//      \ |
		//       \|
		// 0.1---1.1        
		
		// верхний левый угол
		Vector3 leftTop;
		leftTop 	  = new Vector3();
		leftTop.Set(f_minWldPos.x, f_maxWldPos.y, 0.0f);
		// Six unshared vertices make two triangles: top-left, top-right, bottom-left, then
		// bottom-left, top-right, bottom-right, all at z 0.
		verts.Add(leftTop);
		
		// верхний правый угол
		Vector3 rightTop;
		rightTop 	  = new Vector3();
		rightTop.Set(f_maxWldPos.x, f_maxWldPos.y, 0.0f);
		verts.Add(rightTop);
		
		// нижний левый угол
		Vector3 leftBottom;
		leftBottom	  = new Vector3();
		leftBottom.Set(f_minWldPos.x, f_minWldPos.y, 0.0f);
		verts.Add(leftBottom);

		// нижний левый угол
		Vector3 l_bottom;
		l_bottom 	  = new Vector3();
		l_bottom.Set(f_minWldPos.x, f_minWldPos.y, 0.0f);
		verts.Add(l_bottom);
		
		//верхний правый угол
		Vector3 r_top;
		r_top		  = new Vector3();
		r_top.Set(f_maxWldPos.x, f_maxWldPos.y, 0.0f);
		verts.Add(r_top);

		// нижний правый угол
		Vector3 r_bottom;
		r_bottom	  = new Vector3();
		r_bottom.Set(f_maxWldPos.x, f_minWldPos.y, 0.0f);
		verts.Add(r_bottom);

		int vertIndex = 0;
		
		// Each index equals the count before it is added, giving 0..5, one per vertex in the order
		// above.
		vertIndex = index.Count;
		index.Add(vertIndex);
		vertIndex = index.Count;
		index.Add(vertIndex);
		vertIndex = index.Count;
		index.Add(vertIndex);
		
		vertIndex = index.Count;
		index.Add(vertIndex);
		vertIndex = index.Count;
		index.Add(vertIndex);
		vertIndex = index.Count;
		index.Add(vertIndex);
		
		Vector2 uvLeftTop;
		uvLeftTop = new Vector2();
		
		// User UVs map m_minUV to the bottom-left and m_maxUV to the top-right, in the same vertex
		// order.
		if (m_isSetUserUV)
			uvLeftTop.Set(m_minUV.x, m_maxUV.y);
		else
			uvLeftTop.Set(0.0f, 1.0f);
		
		uv.Add(uvLeftTop);
		
		Vector2 uvRightTop;
		uvRightTop = new Vector2();
		
		if (m_isSetUserUV)
			uvRightTop.Set(m_maxUV.x, m_maxUV.y);
		else
			uvRightTop.Set(1.0f, 1.0f);
		
		uv.Add(uvRightTop);
		
		Vector2 uvLeftBottom;
		uvLeftBottom = new Vector2();
		
		if (m_isSetUserUV)
			uvLeftBottom.Set(m_minUV.x, m_minUV.y);
		else
			uvLeftBottom.Set(0.0f, 0.0f);

		uv.Add(uvLeftBottom);
		
		Vector2 uvLBottom;
		uvLBottom	 = new Vector2();
		
		if (m_isSetUserUV)
			uvLBottom.Set(m_minUV.x, m_minUV.y);
		else
			uvLBottom.Set(0.0f, 0.0f);

		uv.Add(uvLBottom);
		
		Vector2 uvRTop;
		uvRTop		 = new Vector2();
		
		if (m_isSetUserUV)
			uvRTop.Set(m_maxUV.x, m_maxUV.y);
		else
			uvRTop.Set(1.0f, 1.0f);

		uv.Add(uvRTop);
		
		Vector2 uvRBottom;
		uvRBottom 	 = new Vector2();
		
		if (m_isSetUserUV)
			uvRBottom.Set(m_maxUV.x, m_minUV.y);
		else
			uvRBottom.Set(1.0f, 0.0f);
			
		uv.Add(uvRBottom);
		
		// нормали
		for (int i = 0; i < verts.Count; ++i)
		{
			normals.Add (Vector3.up);
		}
		
		// Vertices go in before triangles, since after Clear the mesh rejects indices past its
		// vertex count.
		mf.mesh.vertices = verts.ToArray();
		mf.mesh.triangles= index.ToArray();
		mf.mesh.uv		 = uv.ToArray();
		mf.mesh.normals	 = normals.ToArray();
	}
}
