/*
 * Animates the end-of-level window. After playCompleted it reveals up to three stars one at a
 * time, then plays the new-high-score animation if enable asked for it. After either playCompleted
 * or playFailed it plays the matching final sound and brings the music back once that sound passes
 * a set time. The component starts disabled and is switched on by enable, which stamps the start
 * time the star delays count from. init must run before enable(true), because it looks up the
 * high-score element. The star arrays are indexed 0 to 2 and each entry must hold an element.
 */
using UnityEngine;

public class UpdateWindowComplete : MonoBehaviour
{
  public class ParticleStar
  {
    public ParticleSystem m_particle;
    public int m_time;
  }

  public GameObject m_prefabParticleStars;
  public float m_delayShowFirstStar = 1.0f;
  public float m_delayShowStar      = 0.5f;
  [HideInInspector]
  public GuiElement[] m_elementStarActive = new GuiElement[3];
  [HideInInspector]
  public GuiElement[] m_elementStarInactive = new GuiElement[3];

  public float m_delayShowHeightScore = 0.4f;

  public string m_guiAnimElmNewHeightScoreName;
  public float m_timeFinalSoundCompleted;
  public float m_timeFinalSoundFailed;

  GuiElement m_guiElement;

  float m_startTime;
  
  DestructionSystem m_destructionSystem;

  int m_starCount;
  ParticleStar[] m_particleStars;
  int m_showNewHeightScore;

  GuiElement m_guiAnimElmNewHeightScore;
  float m_nhsAnimTime;
  float m_nhsSpeedAnim;
  AnimationState m_animStateNHS;

  SoundSource m_soundStar;
  SoundSource m_soundCompleted;
  SoundSource m_soundFailed;
  SoundSource m_soundFinal;
  float       m_timeFinalSound;

  bool        m_levelComplete;

  bool        m_reportIncreaseScoreToGC;

  void Awake()
  {
    base.enabled = false;
    m_showNewHeightScore = 0;
    m_levelComplete = false;
    m_reportIncreaseScoreToGC = false;
 
    // Sources are matched by their m_name; any other names are ignored, and a missing name leaves
    // its field null.
    SoundSource[] soundSources = GetComponents<SoundSource>();
    foreach (SoundSource soundSource in soundSources)
    {
      switch (soundSource.m_name)
      {
        case "star":
          m_soundStar = soundSource;
          break;
        case "completed":
          m_soundCompleted = soundSource;
          break;
        case "failed":
          m_soundFailed = soundSource;
          break;
      }
    }
  }
  void Start()
  {
    m_guiElement = GetComponent<GuiElement>();
    m_destructionSystem = DestructionSystem.getInstance();

    m_starCount = 0;

    m_nhsAnimTime  = 0;
    m_nhsSpeedAnim = 1.0f;
  }

  void OnDestroy()
  {
    // The overall score is reported whenever this component is destroyed, whether the level was
    // completed or failed.
    UnityGameCenter.getInstance().ReportScore(ScoreSystem.getInstance().getOverallScore());
  }

  public void init()
  {
    m_guiAnimElmNewHeightScore = GuiManager.getInstance().getElement(m_guiAnimElmNewHeightScoreName);
    if (m_guiAnimElmNewHeightScore)
    {
      // The new-high-score animation is played through the clip named "Take 001".
      m_animStateNHS = m_guiAnimElmNewHeightScore.GetComponent<Animation>()["Take 001"];
      m_guiAnimElmNewHeightScore.activate(false, true, true);
    }
  }

  void Update()
  {
    float newTimeScale = 0.0f;
    if (Time.timeScale > 0.000001f)
        newTimeScale = Time.deltaTime / Time.timeScale;
    if (m_levelComplete)
    {
      if (m_starCount < 3)
      {
        float delayTime = m_delayShowStar;
        // The first star waits m_delayShowFirstStar and later stars m_delayShowStar, both measured
        // in real time from the previous step.
        if (m_starCount == 0)
          delayTime = m_delayShowFirstStar;

        if (delayTime < Time.realtimeSinceStartup - m_startTime)
        {
          m_startTime = Time.realtimeSinceStartup;

          // An unreached star sets the count to 3, and the increment below makes it 4, which ends
          // the reveal. If only two stars are reached, stars 0 and 1 show, and at index 2 the
          // count jumps to 4.
          if (m_destructionSystem.isReachedLimitStar(m_starCount))
          {
            m_elementStarActive[m_starCount].activate(true, true, true);
            m_elementStarInactive[m_starCount].activate(false, true, true);
            
            // Pitch rises across the three stars: 0.95, 1.0, then 1.05.
            float pitch = 0.95f;
            if (m_starCount == 1)
              pitch = 1.0f;
            else if (m_starCount == 2)
              pitch = 1.05f;
            
            m_soundStar.setPitch(pitch);
            m_soundStar.play();
          }
          else
            m_starCount = 3;

          m_starCount++;
        }
      }

      switch (m_showNewHeightScore)
      {
        case 1:
          // m_startTime is reset at each star step, so this waits m_delayShowHeightScore after the
          // last one.
          if (m_starCount >= 3 && m_delayShowHeightScore < Time.realtimeSinceStartup - m_startTime)
          {
            m_showNewHeightScore = 2;
            m_guiAnimElmNewHeightScore.activate(true, true, true);
            m_guiAnimElmNewHeightScore.GetComponent<Animation>().Play();

            SoundSource source = m_guiAnimElmNewHeightScore.GetComponent<SoundSource>();
            source.play();
          }
          break;

        case 2:
          if (!m_guiAnimElmNewHeightScore.GetComponent<Animation>().isPlaying)
          {
            // Returns to the idle state once the animation stops, so it plays only once.
            m_showNewHeightScore = 0;
          }
          break;
      }
    }

    // This check sits outside the completed branch, so it also restores the music after the failed
    // sound.
    if (m_soundFinal)
    {
      if (m_soundFinal.m_audioSource.time > m_timeFinalSound)
      {
        SoundManager.getInstance().quietMusic(false, 0.0f);
      }
    }
  }

  /// <summary>
  /// Only the start time is reset; the star count is not, so a second enable does not replay stars
  /// already counted.
  /// </summary>
  public void enable(bool isShowNewHeightScore)
  {
    m_startTime = Time.realtimeSinceStartup;
    base.enabled = true;
    if (isShowNewHeightScore)
    {
      m_showNewHeightScore = 1;
      m_reportIncreaseScoreToGC = true;
    }
  }

  public void playFailed()
  {
    m_timeFinalSound = m_timeFinalSoundFailed;
    m_soundFinal = m_soundFailed;
    m_soundFailed.play();
    SoundManager.getInstance().quietMusic(true, 0.0f);
    // Clearing the completed flag means a failed level shows no stars and no high-score animation.
    m_levelComplete = false;
  }

  public void playCompleted()
  {
    m_timeFinalSound = m_timeFinalSoundCompleted;
    m_soundFinal = m_soundCompleted;
    m_soundCompleted.play();
    SoundManager.getInstance().quietMusic(true, 0.0f);
    m_levelComplete = true;
  }

  public SoundSource getFinalSource()
  {
    return m_soundFinal;
  }

  public void hideHighScoreTable()
  {
    m_guiAnimElmNewHeightScore.activate(false, true, true);
  }
}
