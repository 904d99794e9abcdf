/*
 * Unity component kept as one globally reachable instance that assigns render queue numbers to
 * objects' materials. Each "over" group sits 50 above its base group. Higher queues draw later, so
 * that content renders on top within the same band.
 */
using UnityEngine;

public class RenderQueueGroups : MonoBehaviour {

	public enum QueueGroup {
		RQ_GEOMETRY = 2000,
		RQ_GUI_OVER_GEOMETRY = 2050,
		RQ_GUI_ELEMENT = 4000,
		RQ_GUI_OVER_ELEMENT = 4050,
		RQ_GUI_TEXTAREA = 4500,
		RQ_GUI_OVER_TEXTAREA = 4550,
		RQ_GUI_QUAD = 5000,
		RQ_GUI_OVER_QUAD = 5050
	}

	static RenderQueueGroups m_Instance;

	public static RenderQueueGroups getInstance()
	{
		// Returns null until an instance has run Awake.
		return m_Instance;
	}
	
	private void initSingleton()
	{
		if(m_Instance == null)
		{
			m_Instance = this;
		}
		else
		{
			// A second instance only logs; it stays alive and does not replace the first.
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	
	void Awake () {	
		initSingleton();
	}
	
	public void setRenderQueue(GameObject obj, QueueGroup queue, bool setChildren)
	{
		// obj itself must have a Renderer, while children are checked first. Reading .material
		// gives each object its own material instance, so shared materials are not changed.
		obj.GetComponent<Renderer>().material.renderQueue = (int)queue;
		if(setChildren)
		{
			int i, length;
			// Only direct children are visited, not deeper descendants.
			for(i = 0, length = obj.transform.childCount; i < length; i++)
			{
				GameObject child = obj.transform.GetChild(i).gameObject;
				if(child.GetComponent<Renderer>())
				{
					child.GetComponent<Renderer>().material.renderQueue = (int)queue;
				}
			}
		}
	}
}
