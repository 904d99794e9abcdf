/*
 * Collects debug line segments and draws them as gizmos whenever Unity calls OnDrawGizmos. Three
 * parallel lists hold start, end and colour at the same index, so every add appends to all three
 * and clear empties all three together. addLine without a colour uses blue, and lines stay until
 * clear is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugDrawer : MonoBehaviour 
{
	private static DebugDrawer m_Instance;

	private List<Vector3> m_fromList = new List<Vector3>();
	private List<Vector3> m_toList = new List<Vector3>();
	private List<Color> m_colorList = new List<Color>();

	public static DebugDrawer getInstance()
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

	void Awake ()
	{
		initSingleton();
	}

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void OnDrawGizmos() 
	{
		for (int i = 0; i < m_fromList.Count; ++i)
		{
			Gizmos.color = m_colorList[i];
			Gizmos.DrawLine(m_fromList[i], m_toList[i]);
		}
	}

	public void addLine(Vector3 fromPoint, Vector3 toPoint)
	{
		m_fromList.Add(fromPoint);
		m_toList.Add(toPoint);
		m_colorList.Add(Color.blue);
	}

	public void addLine(Vector3 fromPoint, Vector3 toPoint, Color color)
	{
		m_fromList.Add(fromPoint);
		m_toList.Add(toPoint);
		m_colorList.Add(color);
	}

	public void clear()
	{
		m_fromList.Clear();
		m_toList.Clear();
		m_colorList.Clear();
	}
}
