using UnityEngine;

/// <summary>
/// Base of the level's physical objects (blocks, fragments, bombs, bonus boxes): gives the object's
/// own components as properties. Each is looked up when read, so components added after Awake (as
/// Block does for fragments) are found too.
/// </summary>
public class GameObjectBase : MonoBehaviour
{
	public Rigidbody Rigidbody
	{
		get { return GetComponent<Rigidbody>(); }
	}

	public Collider Collider
	{
		get { return GetComponent<Collider>(); }
	}

	public Renderer Renderer
	{
		get { return GetComponent<Renderer>(); }
	}

	/// <summary>
	/// The object's AudioSource, the one its SoundSource components play on.
	/// </summary>
	public AudioSource Audio
	{
		get { return GetComponent<AudioSource>(); }
	}
}
