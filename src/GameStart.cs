using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Scripts.Tutorial;

/// <summary>
/// Sits on the persistent object beside LevelSystem. Once a scene's objects exist (sceneLoaded, so
/// after their Awake and before their Start), it runs the init of every system that scene holds, in
/// the order their comments ask for.
/// </summary>
public class GameStart : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		SceneManager.sceneLoaded += onSceneLoaded;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= onSceneLoaded;
	}

	void onSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// The bomb menu reads the stock while the GUI is set up, so blocks and bombs come first.
		if (BlockManager.getInstance())
		{
			BlockManager.getInstance().init();
			BombManager.getInstance().init();
		}

		GuiManager.getInstance().init();
		LevelSystem.getInstance().init();
		if (ScoreSystem.getInstance())
		{
			ScoreSystem.getInstance().init();
		}
		SaveSystem.getInstance().restoreConfig();
		GuiListener.getInstance().init();

		if (StateListener.getInstance())
		{
			StateListener.getInstance().init();
			BlockManager.getInstance().initBonusBox();
			// Before the first Update, so the round checks see the camera's limits.
			CameraController.getInstance().init();
			Briefing.getInstance().init(false);
		}

		if (MainMenuInputListener.getInstance())
		{
			MainMenuInputListener.getInstance().init();
		}
		// After the main menu, which may hold the music back while its logo shows.
		SoundManager.getInstance().init();

		if (LocationInputListener.getInstance())
		{
			LocationInputListener.getInstance().init();
		}
	}
}
