/*
 * In free builds, shows a fullscreen ad on Start unless the loaded scene matches LevelSystem's
 * previous level name.
 */
using UnityEngine;


public class ShowAdFullScreen : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		if (LevelSystem.getInstance().m_isFreeVersion
		&& LevelSystem.getInstance().m_prevLevelName != Application.loadedLevelName)
		{
			AdController.Instance.ShowAdFullscreen();
		}
	}
}
