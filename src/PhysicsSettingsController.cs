/*
 * Keeps one object across level loads that, when LevelSystem announces a level about to load,
 * looks up that level's name in a scene table and applies the matching PhysicsSettings to Unity's
 * global physics values. The first matching entry wins, and no match falls back to
 * m_defaultSettings.
 */
using UnityEngine;

public class PhysicsSettingsController : MonoBehaviour
{
    [System.Serializable]
    public struct SceneSettingContainer
    {
        public string m_sceneName;
        public PhysicsSettings m_settings;
    }

    public PhysicsSettings m_defaultSettings;
    public SceneSettingContainer[] m_settings;

	private void Start()
	{
		// Kept across loads so the subscription stays alive for later levels.
		DontDestroyOnLoad(gameObject);
        LevelSystem.WillLoadedLevel += WillLoadedLevel;
	}

    private void WillLoadedLevel(string levelName)
    {
        PhysicsSettings settings = GetSettings(levelName);

        if(settings == null)
        {
            settings = m_defaultSettings;
        }

        SetupSettings(settings);
    }

    private void SetupSettings(PhysicsSettings settings)
    {
        Physics.sleepThreshold = settings.m_sleepThreshold;
        Physics.defaultContactOffset = settings.m_contactOffset;
        Physics.defaultSolverIterations = settings.m_solverIterations;
        Physics.defaultSolverVelocityIterations = settings.m_solverVelocityIterations;
    }

    private PhysicsSettings GetSettings(string sceneName)
    {
        foreach (var sceneSetting in m_settings)
        {
            // Names must match exactly; a matched entry with no settings assigned also yields null
            // and so gets the default.
            if (sceneSetting.m_sceneName == sceneName)
                return sceneSetting.m_settings;
        }

        return null;
    }
}
