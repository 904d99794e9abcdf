/*
 * Keeps a single persistent audio controller that picks a looping music prefab for the current
 * scene or bundle, fades it in, crossfades to a new prefab when the scene changes, and ducks or
 * restores it on request. It also tracks short sound sources so their volume, pause and resume can
 * be applied together. init() chooses the prefab and either loads it or flags a clip change, and
 * LateUpdate then moves the music volume forward every frame. The played volume is the user music
 * volume times the channel multiplier m_muteChannelVolumeMusic, and the ducking state machine
 * takes priority over the fade state machine.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	[HideInInspector]
	public float m_speedOnVolume = 0.01f;
	[HideInInspector]
	public float m_speedOffVolume = 0.01f;
	[HideInInspector]
	public float m_speedReductionVolume = 0.1f;
	[HideInInspector]
	public float m_speedIncreaseVolume = 0.1f;
	/// <summary>
	/// Awake resets this to 0.2, so a value set in the Inspector is replaced at start; it is the
	/// floor the channel multiplier stops at while ducking.
	/// </summary>
	public float m_reductionVolume = 0.2f;
	public enum StateMusic
	{
		PLAY,
		INCREASE_VOLUME,
		REDUCTION_VOLUME,
		CHANGE_CLIP
	};
	public enum StateMuteMusic
	{
		ENABLED,
		DISABLED,
		INCREASE,
		REDUCTION
	};
	private StateMusic m_stateMusic = StateMusic.INCREASE_VOLUME;
	
	private StateMuteMusic m_stateMuteMusic = StateMuteMusic.DISABLED;
	/// <summary>
	/// The channel multiplier stays between m_reductionVolume and 1; LateUpdate divides the source
	/// volume by it to recover the unducked volume, so it must stay nonzero.
	/// </summary>
	private float m_muteChannelVolumeMusic = 1f;
	
	public string[]		m_bundleLevelNames;
	public GameObject[]	m_musicPrefabsForBundles;
	public bool			m_isDelayInit = false;
	public string[]		m_levelNames;
	public GameObject[]	m_musicPrefabsForLevel;
	private GameObject	m_currPrefabMusicGO;
	private GameObject	m_loadedMusicGO;
	
	private float		m_currMusicVolume;
	private float		m_currSoundVolume;
	
	/// <summary>
	/// loadMusic sets this to 2, so the first two frames after a load are skipped before any fading
	/// starts.
	/// </summary>
	private int			m_timerFirstUpdate = 0;
	
	private List<AudioSource> m_soundSources;
	
	// The sound will gradually diminish when called from update
	private List<AudioSource> m_soundSourceReduction;
	 
	/// <summary>
	/// This extra speed only affects the INCREASE branch and is replaced on every quietMusic call.
	/// </summary>
	private float m_speedIncreaseVolumeAdditive = 0f;
	
	// Singleton
	private static SoundManager m_Instance;
	// ********************
	public static SoundManager getInstance()
	{
		return m_Instance;
	}
	
	/// <summary>
	/// The first instance wins; a later one only logs, keeps running and is still kept across loads
	/// by Awake, while getInstance keeps returning the first.
	/// </summary>
	private void initSingleton()
	{
		if(!m_Instance)
		{
			m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}
    
    // Use this for initialization
    void Awake()
	{
		initSingleton();
		DontDestroyOnLoad(this);
		
		// Specify the additive speed volume growth
		m_speedIncreaseVolumeAdditive = 0F;
		
		// Level the music drops to when quieted
		m_reductionVolume = 0.2f;

		m_soundSources			= new System.Collections.Generic.List<AudioSource>();
		m_soundSourceReduction	= new System.Collections.Generic.List<AudioSource>();
		
        m_isDelayInit = false;

    }
	void LateUpdate()
	{	
		// Unscaled frame time, so fades run during slow motion; for example, a timeScale of 0.5
		// and a deltaTime of 0.01 give 0.02, and a timeScale near zero leaves 0 so fades freeze.
		float deltaTime = 0f;
		if(Time.timeScale>0.000001f)
		{
			deltaTime = Time.deltaTime/Time.timeScale;
		}
		// Frames longer than half a second are ignored so a hitch does not jump the fade.
		if(m_loadedMusicGO!=null && deltaTime < 0.5f)
		{
			if(m_timerFirstUpdate <= 0)
			{
				switch(m_stateMuteMusic)
				{
					case StateMuteMusic.INCREASE:
					{
						// With a speed of 0.1, the multiplier rises by 0.1 per second, so going
						// from 0.2 back to 1 takes 8 seconds.
						m_muteChannelVolumeMusic += (m_speedIncreaseVolume+m_speedIncreaseVolumeAdditive) * deltaTime;
						if(m_muteChannelVolumeMusic > 1f)
						{
							m_muteChannelVolumeMusic = 1f;
							m_stateMuteMusic = StateMuteMusic.DISABLED;
						}
						setMuteVolumeMusic(m_muteChannelVolumeMusic);
						break;
					}
					case StateMuteMusic.REDUCTION:
					{
						m_muteChannelVolumeMusic -= m_speedReductionVolume * deltaTime;
						if(m_muteChannelVolumeMusic < m_reductionVolume)
						{
							m_muteChannelVolumeMusic = m_reductionVolume;
							m_stateMuteMusic = StateMuteMusic.DISABLED;
						}
						setMuteVolumeMusic(m_muteChannelVolumeMusic);
						break;
					}
					case StateMuteMusic.DISABLED: 
					{
						switch(m_stateMusic)
						{
							case StateMusic.INCREASE_VOLUME:
							{
								// The lerp aims one unit past the target so the approach does not
								// slow to a stall near it; once it reaches the target it snaps
								// there and enters PLAY.
								float newVolume = Mathf.Lerp(m_loadedMusicGO.GetComponent<AudioSource>().volume/m_muteChannelVolumeMusic, m_currMusicVolume+1f, m_speedOnVolume*deltaTime);
								if(newVolume >= m_currMusicVolume)
								{
									m_stateMusic = StateMusic.PLAY;
									newVolume = m_currMusicVolume;
								}
								m_loadedMusicGO.GetComponent<AudioSource>().volume = newVolume*m_muteChannelVolumeMusic;
								break;
							}
							case StateMusic.CHANGE_CLIP:
							{
								// The target of -1.2 makes the volume cross below zero in finite
								// time; at that point loadMusic swaps in m_currPrefabMusicGO and
								// the new clip fades in from zero.
								float newVolume = Mathf.Lerp(m_loadedMusicGO.GetComponent<AudioSource>().volume/m_muteChannelVolumeMusic, -1.2f, m_speedOnVolume*deltaTime);
								if(newVolume < 0f)
								{
									loadMusic(m_currPrefabMusicGO);
								}
								else
									m_loadedMusicGO.GetComponent<AudioSource>().volume = newVolume*m_muteChannelVolumeMusic;
								break;
							}
							case StateMusic.REDUCTION_VOLUME:
							{
								float newVolume = Mathf.Lerp(m_loadedMusicGO.GetComponent<AudioSource>().volume/m_muteChannelVolumeMusic, m_currMusicVolume-0.5f, m_speedOnVolume*deltaTime);
								if(newVolume <= m_currMusicVolume)
								{
									m_stateMusic = StateMusic.PLAY;
									newVolume = m_currMusicVolume;
								}
								m_loadedMusicGO.GetComponent<AudioSource>().volume = newVolume*m_muteChannelVolumeMusic;
								break;
							}
						}
						break;
					}
				}
			}
			else
			{
				m_timerFirstUpdate--;
			}
		}

		//###################################################################################################################################

		// Reduce the volume if it is indicated
		for (int n=0; n < m_soundSourceReduction.Count; n++)
		{	
			var audioSource = m_soundSourceReduction[n];
			if ( audioSource && audioSource.volume > 0 && audioSource.isPlaying)
			{	
				// This fades linearly by 10 per second, so a source at volume 1 is silent after
				// 0.1 seconds.
				float tempVolume = audioSource.volume-10f*deltaTime;
				if (tempVolume < 0f)
				{
					tempVolume = 0f;
				}
				audioSource.volume = tempVolume;
			}
			else
			{
				// Destroyed, silent or stopped sources are stopped and dropped, and n-- undoes the
				// index shift caused by the removal.
				if (audioSource) audioSource.Stop();
				n--;
				m_soundSourceReduction.Remove(audioSource);
			}
		}

		//###################################################################################################################################

		// clear array
		for (int i=0; i < m_soundSources.Count; i++)
		{
			AudioSource source = m_soundSources[i];
			if (source)
			{
				// Muted sources are kept because soundPause mutes the ones it pauses, and they
				// must survive here until soundResume.
				if (!source.isPlaying && !source.mute)
				{	
					i--;
					m_soundSources.Remove(source);
				}
			}
			else
			{	
				i--;
				m_soundSources.Remove(source);
			}
		
		}
			
	}
	
	/// <summary>
	/// Call this after a scene loads. The same prefab name keeps the current music playing, a
	/// different one starts a crossfade, and both tracked lists are emptied.
	/// </summary>
	public void init()
	{
		if (!m_isDelayInit)
		{
			m_currPrefabMusicGO = findCorrespondMusic();
			if(m_loadedMusicGO == null)
			{
				if(m_currPrefabMusicGO != null)
				{
					// First loading music
					loadMusic(m_currPrefabMusicGO);
				}
			}
			else
			{
				if(m_currPrefabMusicGO != null && m_currPrefabMusicGO.name != m_loadedMusicGO.name)
				{
					m_stateMusic = StateMusic.CHANGE_CLIP;
				}
			}
	
			m_soundSourceReduction.Clear();
			m_soundSources.Clear();
		}
	}
	
	/// <summary>
	/// Scene names are checked before bundle names, and each name array is paired by index with its
	/// prefab array; null means neither matched.
	/// </summary>
	public GameObject findCorrespondMusic()
	{
		int i = 0;
		foreach(string it in m_levelNames)
		{
			if(it == Application.loadedLevelName)
			{
				return m_musicPrefabsForLevel[i];
			}
			++i;
		}
		
		i = 0;
		foreach(string it in m_bundleLevelNames)
		{
			if(it == LevelSystem.getInstance().getCurrentBundleName())
			{
				return m_musicPrefabsForBundles[i];
			}
			++i;
		}
		return null;
	}
	
	/// <summary>
	/// The instance takes the prefab's name so that init can compare names later. It starts looping
	/// at volume 0, and LateUpdate raises it.
	/// </summary>
	public void loadMusic(GameObject musicObject)
	{
		if(m_loadedMusicGO!=null)
			Destroy(m_loadedMusicGO);
		
		m_loadedMusicGO = Instantiate(musicObject) as GameObject;
		DontDestroyOnLoad(m_loadedMusicGO);
		
		m_loadedMusicGO.GetComponent<AudioSource>().loop = true;
		m_loadedMusicGO.name = musicObject.name;
		m_loadedMusicGO.GetComponent<AudioSource>().Play();
		
		m_loadedMusicGO.GetComponent<AudioSource>().volume = 0;
		
		m_stateMusic = StateMusic.INCREASE_VOLUME;
		m_timerFirstUpdate = 2;
	}
	
	/// <summary>
	/// Both branches use the same ducking states as quietMusic, so muting only lowers the music to
	/// m_reductionVolume. Passing false also calls Play, which needs loaded music.
	/// </summary>
	public void muteMusic(bool _enabled)
	{
		if(_enabled)
		{
			m_stateMuteMusic = StateMuteMusic.REDUCTION;
		}
		else
		{
			m_loadedMusicGO.GetComponent<AudioSource>().Play();
			m_stateMuteMusic = StateMuteMusic.INCREASE;
		}
	}
	
	private void setMuteVolumeMusic(float volume)
	{
		m_muteChannelVolumeMusic = volume;
		m_loadedMusicGO.GetComponent<AudioSource>().volume = m_currMusicVolume*m_muteChannelVolumeMusic;
	}
	
	public void setMusicVolume(float volume)
	{
		m_currMusicVolume = volume;
		if(m_loadedMusicGO)
		{
			m_loadedMusicGO.GetComponent<AudioSource>().volume = m_currMusicVolume*m_muteChannelVolumeMusic;
		}
	}
	
	public void setSoundVolume(float volume)
	{
		m_currSoundVolume = volume;
		// Only sources that are tracked at this moment change; sources added later keep their own
		// volume.
		foreach(AudioSource it in m_soundSources)
		{
			it.volume = volume;
		}
	}
	
	public float getSoundVolume()
	{
		return m_currSoundVolume;
	}
	
	public float getMusicVolume()
	{
		return m_currMusicVolume;
	}
	
	public void addActiveSound(AudioSource source)
	{
		if (!m_soundSources.Contains(source))
			m_soundSources.Add(source);
	}
	
	public void removeActiveSound(AudioSource source)
	{
		m_soundSources.Remove(source);
	}
	
	/// <summary>
	/// Playing sources are paused and also muted, so that LateUpdate's pruning keeps them until
	/// they are resumed.
	/// </summary>
	public void soundPause()
	{
		for (int i=0; i < m_soundSources.Count; i++)
		{
			AudioSource source = m_soundSources[i];
			if (source.isPlaying && source.enabled)
			{
				source.Pause();
				source.mute = true;
			}
			else
			{
				// Drop sources that are not playing or disabled
				m_soundSources.Remove(source);
				i--;
			}
			
		}
	}
	
	/// <summary>
	/// Play is called on every enabled tracked source, whether or not soundPause paused it.
	/// </summary>
	public void soundResume()
	{
		for (int i=0; i < m_soundSources.Count; i++)
		{
			AudioSource source = m_soundSources[i];
			if (source.enabled)
			{
				source.Play();
				source.mute = false;
			}
			else 
			{
				// Drop disabled sources
				m_soundSources.Remove(source);
				i--;
			}
				
		}
	}
	
	/// <summary>
	/// Unlike muteMusic(false), restoring the volume here does not call Play on the music.
	/// </summary>
	public void quietMusic(bool enable, float speedIncreaseVolumeAdditive = 0f)
	{
		if (enable)
		{
			m_stateMuteMusic = StateMuteMusic.REDUCTION;
		}
		else
		{
			m_stateMuteMusic = StateMuteMusic.INCREASE;
		}
		
		// Specify the additive speed of volume growth
		m_speedIncreaseVolumeAdditive = speedIncreaseVolumeAdditive;
	}

	/// <summary>
	/// There is no duplicate check; LateUpdate removes the entry once the source is silent or
	/// stopped.
	/// </summary>
	public void addReductionSound(AudioSource source)
	{
		m_soundSourceReduction.Add(source);
	}
	

	public StateMuteMusic getStateMuteMusic()
	{
		return m_stateMuteMusic;
	}
}
