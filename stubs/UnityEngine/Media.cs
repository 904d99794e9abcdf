// Stand-in for the Unity engine: audio, legacy animation and particle systems as timers advanced by the loop (nothing is heard or drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Once is defined here, unlike Unity's WrapMode, which also has Default, Loop, PingPong
	/// and ClampForever.
	/// </summary>
	public enum WrapMode { Once = 1 }

	public class AudioClip : Object
	{
		internal int m_samples, m_frequency = 44100;
		public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }
		/// <summary>A blank clip of lengthSamples / frequency seconds.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// The channels and stream arguments are ignored in this stub, unlike Unity, which
			// keeps the channel count on the clip and can stream its data.
			return new AudioClip { m_name = name, m_samples = lengthSamples, m_frequency = frequency };
		}
	}

	/// <summary>Plays for clip.length seconds of unscaled simulated time (times pitch), then stops unless loop.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		[NonSerialized] bool m_playing, m_paused;
		[NonSerialized] float m_time;

		internal override void OnAdded() { Engine.s_audio.Add(this); }
		internal override void OnRemoved() { Engine.s_audio.Remove(this); }
		internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
		internal override void EngineDisable() { Stop(); }

		public bool isPlaying { get { return m_playing && !m_paused; } }
		public float time { get { return m_time; } }
		public void Play() { if (clip == null) return; m_playing = true; m_paused = false; m_time = 0f; }
		public void Stop() { m_playing = false; m_paused = false; m_time = 0f; }
		public void Pause() { if (m_playing) m_paused = true; }

		internal static void Advance()
		{
			float dt = Time.unscaledDeltaTime;
			foreach (AudioSource s in Engine.s_audio.ToArray())
			{
				if (!s.m_playing || s.m_paused || !s.m_enabled || !Engine.IsLive(s.m_gameObject)) continue;
				float len = s.clip != null ? s.clip.length : 0f;
				s.m_time += dt * Math.Abs(s.pitch);
				if (s.m_time < len) continue;
				if (s.loop && len > 0f) s.m_time %= len;
				else s.Stop();
			}
		}
	}

	/// <summary>Stand-in: make one with new AnimationClip { name = "x" } and SetLength(seconds) (Unity's length is read-only).</summary>
	public class AnimationClip : Object
	{
		float m_length;
		public float length { get { return m_length; } }
		/// <summary>Stand-in only: sets the clip's length in seconds.</summary>
		public AnimationClip SetLength(float seconds) { m_length = seconds; return this; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which applies the clip's animated values at
		/// that time to the given GameObject.
		/// </summary>
		public void SampleAnimation(GameObject go, float time) { }
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public bool enabled;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	/// <summary>Legacy Animation: enabled states advance by scaled time * speed and stop at their length (time back
	/// to 0), as WrapMode.Once, the only mode the game sets.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		List<AnimationClip> m_clips = new List<AnimationClip>();
		List<string> m_clipNames = new List<string>();
		[NonSerialized] List<AnimationState> m_states;

		internal override void OnAdded() { Engine.s_animations.Add(this); }
		internal override void OnRemoved() { Engine.s_animations.Remove(this); }
		internal override void EngineEnable() { if (clip != null) Play(); }
		internal override void EngineDisable() { Stop(); }

		List<AnimationState> States
		{
			get
			{
				if (m_states == null)
				{
					m_states = new List<AnimationState>();
					for (int i = 0; i < m_clips.Count; i++) AddState(m_clips[i], m_clipNames[i]);
				}
				if (clip != null && !m_states.Exists(s => s.name == clip.name)) AddState(clip, clip.name);
				return m_states;
			}
		}
		AnimationState Find(string n) { foreach (AnimationState s in States) if (s.name == n) return s; return null; }
		void AddState(AnimationClip c, string n)
		{
			AnimationState s = m_states.Find(x => x.name == n);
			if (s == null) { s = new AnimationState { name = n }; m_states.Add(s); }
			s.clip = c;
		}

		public AnimationState this[string name] { get { return Find(name); } }
		/// <summary>
		/// The value is dropped in this stub, so every state still ends as WrapMode.Once, unlike
		/// Unity, where setting it changes how states treat time past the clip's end.
		/// </summary>
		public WrapMode wrapMode { set { } }
		public bool isPlaying { get { foreach (AnimationState s in States) if (s.enabled) return true; return false; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			m_clips.Add(clip); m_clipNames.Add(newName);
			if (m_states != null) AddState(clip, newName);
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in m_states) if (o != s) { o.enabled = false; o.time = 0f; }
			if (!s.enabled) s.time = s.speed < 0f ? s.length : 0f;
			s.enabled = true;
			return true;
		}
		public void Stop() { foreach (AnimationState s in States) { s.enabled = false; s.time = 0f; } }

		internal static void Advance()
		{
			float dt = Time.deltaTime;
			foreach (Animation a in Engine.s_animations.ToArray())
			{
				if (!a.m_enabled || !Engine.IsLive(a.m_gameObject) || a.m_states == null) continue;
				foreach (AnimationState s in a.m_states)
				{
					if (!s.enabled) continue;
					s.time += dt * s.speed;
					if (s.time >= s.length || s.time < 0f) { s.enabled = false; s.time = 0f; }
				}
			}
		}
	}

	/// <summary>Plays from when it is enabled for its duration of scaled time, then stops.
	/// Stand-in default: duration 5 (set it with SetDuration).</summary>
	public class ParticleSystem : Component
	{
		float m_duration = 5f;
		[NonSerialized] bool m_playing;
		[NonSerialized] float m_time;

		internal override void OnAdded() { Engine.s_particles.Add(this); }
		internal override void OnRemoved() { Engine.s_particles.Remove(this); }
		internal override void EngineEnable() { Play(false); }
		internal override void EngineDisable() { m_playing = false; m_time = 0f; }

		/// <summary>Stand-in only: sets the duration in seconds.</summary>
		public void SetDuration(float seconds) { m_duration = seconds; }
		public bool isPlaying { get { return m_playing; } }

		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (!p.m_playing) p.m_time = 0f;
				p.m_playing = true;
			}
		}

		internal static void Advance()
		{
			float dt = Time.deltaTime;
			foreach (ParticleSystem p in Engine.s_particles.ToArray())
			{
				if (!p.m_playing || !Engine.IsLive(p.m_gameObject)) continue;
				p.m_time += dt;
				if (p.m_time < p.m_duration) continue;
				p.m_playing = false; p.m_time = 0f;
			}
		}
	}
}
