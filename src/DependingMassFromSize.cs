using UnityEngine;

/// <summary>
/// Gives a block a mass that follows its size: the Rigidbody's mass is taken as the mass at scale
/// one and multiplied by the block's volume in scale units.
/// </summary>
public class DependingMassFromSize : MonoBehaviour
{
	// How much larger than scale one the block is on each axis; Block reads it to decide whether
	// its broken mesh can still fit it.
	[HideInInspector]
	public Vector3 m_differenceSize;

	public void init()
	{
		Vector3 scale = transform.localScale;
		m_differenceSize = scale - Vector3.one;
		GetComponent<Rigidbody>().mass *= scale.x * scale.y * scale.z;
	}
}
