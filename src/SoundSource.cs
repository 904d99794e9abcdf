/*
 * Unity component that plays one sound in one of two modes. Without a prefab, it plays a random
 * clip from m_clips on an AudioSource on its own object. With a prefab, it instantiates
 * m_numAudioSource copies and plays on the first idle one. Those copies are made at Awake, or at
 * the first play when m_isDynamicallyCreate is set. In both modes the played source is stored in
 * m_audioSource and registered with SoundManager, and pause, stop and resume act on that source.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundSource : MonoBehaviour {

	public string m_name;
	public AudioClip[] m_clips;
	public GameObject m_prefabAudioSource;
	public bool m_isDynamicallyCreate;
	public float m_volume;
	[HideInInspector]
	public AudioSource m_audioSource;
	float m_pitch;
	SoundManager m_soundManager;
	bool m_isPause;
	List<GameObject> m_audioSources;
	public Vector2 m_rndRange = new Vector2(0.7f, 1f);
	public int m_numAudioSource = 1;

	void Awake()
	{
		m_isPause = false;
		m_pitch = 1f;
		m_audioSources = new List<GameObject>();
		enabled = false;
		if(m_prefabAudioSource == null)
		{
			if(!GetComponent<AudioSource>())
			{
				// Ensures an AudioSource exists so the GetComponent calls in play find one.
				gameObject.AddComponent<AudioSource>();
				GetComponent<AudioSource>().playOnAwake = false;
			}
			if(m_clips != null && m_clips.Length > 0)
			{
				// The int overload of Random.Range excludes the upper bound, so any index from 0
				// to Length-1 can be picked.
				GetComponent<AudioSource>().clip = m_clips[Random.Range(0, m_clips.Length)];
				GetComponent<AudioSource>().playOnAwake = false;
			}
		}
		else if(!m_isDynamicallyCreate)
		{
			createSource();
		}
	}

	public void play()
	{
		// Without a prefab, m_clips must be non-null because its Length is read directly; an empty
		// array plays nothing.
		if(m_prefabAudioSource != null)
		{
			// Dynamic mode builds the pool once, on the first play.
			if(m_isDynamicallyCreate && m_audioSources.Count == 0)
			{
				createSource();
			}
			// If every pooled source is busy, nothing new plays and m_audioSource keeps the
			// previous source, which is registered again.
			playSource();
			SoundManager.getInstance().addActiveSound(m_audioSource);
		}
		else if(m_clips.Length > 0)
		{
			if(m_clips.Length > 1)
			{
				int index = Random.Range(0, m_clips.Length);
				GetComponent<AudioSource>().clip = m_clips[index];
			}
			else
			{
				GetComponent<AudioSource>().clip = m_clips[0];
			}
			// Equal ends turn off randomizing. The default (0.7, 1) picks a pitch in that range,
			// while (1, 1) uses the setPitch value, which is 1 unless changed.
			if(m_rndRange.x != m_rndRange.y)
			{
				GetComponent<AudioSource>().pitch = Random.Range(m_rndRange.x, m_rndRange.y);
			}
			else
			{
				GetComponent<AudioSource>().pitch = m_pitch;
			}
			// Volume is read from SoundManager at each play.
			GetComponent<AudioSource>().volume = SoundManager.getInstance().getSoundVolume();
			GetComponent<AudioSource>().Play();
			m_audioSource = GetComponent<AudioSource>();
			SoundManager.getInstance().addActiveSound(m_audioSource);
		}
	}

	void createSource()
	{
		for(int i = 0; i < m_numAudioSource; i++)
		{
			GameObject source = Instantiate<GameObject>(m_prefabAudioSource);
			m_audioSources.Add(source);
		}
	}

	void playSource()
	{
		foreach(GameObject source in m_audioSources)
		{
			// Takes the first source that is not playing; break stops after one.
			if(!source.GetComponent<AudioSource>().isPlaying)
			{
				if(m_rndRange.x != m_rndRange.y)
				{
					source.GetComponent<AudioSource>().pitch = Random.Range(m_rndRange.x, m_rndRange.y);
				}
				else
				{
					source.GetComponent<AudioSource>().pitch = m_pitch;
				}
				source.GetComponent<AudioSource>().volume = SoundManager.getInstance().getSoundVolume();
				source.GetComponent<AudioSource>().Play();
				m_audioSource = source.GetComponent<AudioSource>();
				break;
			}
		}
	}

	public void setPitch(float pitch)
	{
		m_pitch = pitch;
	}

	public void pause()
	{
		if(m_audioSource)
		{
			// Only the most recently played source is paused; other pooled sources keep playing.
			m_isPause = true;
			m_audioSource.Pause();
		}
	}

	public void stop()
	{
		if(m_audioSource)
		{
			m_isPause = false;
			m_audioSource.Stop();
		}
	}

	public void resume()
	{
		if(m_audioSource)
		{
			m_isPause = false;
			m_audioSource.Play();
		}
	}

	/// <summary>
	/// The flag is set only by pause and cleared by stop or resume, so it does not change when a
	/// clip ends by itself.
	/// </summary>
	public bool isPause()
	{
		return m_isPause;
	}
}
