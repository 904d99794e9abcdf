// Stand-in for the Unity engine: player loop, simulated time, scenes, object lifecycle and Instantiate (host API: EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Host side of the stand-in (not Unity): drives frames, registers scenes, resets state for tests.</summary>
	public static class EngineLoop
	{
		internal const float FrameTime = 1f / 60f;
		public static Action<string> Output = Console.WriteLine;

		public static void RegisterScene(string name, Action build)
		{
			Engine.s_scenes[name] = build;
		}

		/// <summary>Runs build with Awake/OnEnable deferred until it returns (as for a scene). Objects are not
		/// kept across loads unless DontDestroyOnLoad is called on them.</summary>
		public static void Build(Action build) { Engine.Build(build); }

		/// <summary>Marks go and its hierarchy as an asset: not in the scene, no messages, not found, survives loads.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (GameObject g in Engine.Subtree(go))
			{
				g.m_prefab = true;
				foreach (Component c in g.m_components) { Engine.DisableIfNeeded(c); c.m_pending = false; }
			}
			return go;
		}

		public static void Frame() { Engine.Frame(); }

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < n; i++) Engine.Frame();
		}

		public static void Quit()
		{
			if (Engine.s_quit) return;
			Engine.s_quit = true;
			foreach (MonoBehaviour b in Engine.s_behaviours.ToArray())
				if (!b.m_destroyed && Engine.IsLive(b.m_gameObject)) Engine.Send(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every object at once (no messages), clears scenes, loads, coroutines, input, time,
		/// records and settings to their defaults. Output is left as set.</summary>
		public static void Reset() { Engine.Reset(); }
	}

	public static class Time
	{
		internal static double s_time, s_fixedTime, s_realtime, s_levelTime;
		internal static float s_deltaTime, s_unscaledDeltaTime;
		internal static bool s_inFixed;
		static float s_timeScale = 1f;

		public static float time { get { return (float)(s_inFixed ? s_fixedTime : s_time); } }
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		/// <summary>
		/// This advances by the simulated frame time added in Frame, not by the wall clock, so it
		/// is the sum of unscaled frame times rather than Unity's real time since startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)s_realtime; } }
		public static float timeSinceLevelLoad { get { return (float)s_levelTime; } }
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// This is a writable field here, while in Unity frameCount is a read-only property.
		/// </summary>
		public static int frameCount;
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = Math.Max(0f, value); } }

		internal static void Reset()
		{
			s_time = s_fixedTime = s_realtime = s_levelTime = 0;
			s_deltaTime = s_unscaledDeltaTime = 0;
			s_inFixed = false; s_timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
		}
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_startPending = new List<MonoBehaviour>();
		static readonly List<List<Component>> s_defer = new List<List<Component>>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		internal static string s_pendingScene;
		internal static bool s_quit;

		// component registries
		internal static readonly List<Rigidbody> s_bodies = new List<Rigidbody>();
		internal static readonly List<Collider> s_colliders = new List<Collider>();
		internal static readonly List<Camera> s_cameras = new List<Camera>();
		internal static readonly List<AudioSource> s_audio = new List<AudioSource>();
		internal static readonly List<Animation> s_animations = new List<Animation>();
		internal static readonly List<ParticleSystem> s_particles = new List<ParticleSystem>();

		internal static void Register(GameObject go) { s_gameObjects.Add(go); }
		internal static bool IsLive(GameObject go) { return !Object.IsNull(go) && !go.m_prefab && go.activeInHierarchy; }

		internal static List<GameObject> Subtree(GameObject go)
		{
			var l = new List<GameObject>();
			AddSubtree(go, l);
			return l;
		}
		static void AddSubtree(GameObject go, List<GameObject> l)
		{
			l.Add(go);
			foreach (Transform c in go.m_transform.m_children) AddSubtree(c.m_gameObject, l);
		}

		// ---------------- messages ----------------
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static MethodInfo FindMessage(Type type, string name, int argc)
		{
			if (!s_messages.TryGetValue(type, out var d)) s_messages[type] = d = new Dictionary<string, MethodInfo>();
			string key = name + "/" + argc;
			if (d.TryGetValue(key, out var found)) return found;
			MethodInfo zero = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == argc) { found = m; break; }
					if (n == 0 && zero == null) zero = m;
				}
				if (found != null) break;
			}
			if (found == null) found = zero;
			d[key] = found;
			return found;
		}

		internal static void Send(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMessage(c.GetType(), name, args.Length);
			if (m == null) return;
			object r = Call(c, m, m.GetParameters().Length == 0 ? null : args);
			if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
		}

		static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return null;
		}

		// ---------------- lifecycle ----------------
		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is MonoBehaviour) SerializedDefaults(c);
			Attach(go, c);
			return c;
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.m_gameObject = go;
			go.m_components.Add(c);
			c.OnAdded();
			if (s_defer.Count > 0) { c.m_pending = true; s_defer[s_defer.Count - 1].Add(c); }
			else if (IsLive(go)) DoAwake(c);
		}

		internal static void DoAwake(Component c)
		{
			if (c.m_awoken) return;
			c.m_awoken = true;
			c.EngineAwake();
			EnableIfNeeded(c);
		}

		internal static void EnableIfNeeded(Component c)
		{
			if (c.m_awoken && !c.m_destroyed && !c.m_enabledState && c.IsEnabledFlag && IsLive(c.m_gameObject))
			{
				c.m_enabledState = true;
				c.EngineEnable();
			}
		}

		internal static void DisableIfNeeded(Component c)
		{
			if (!c.m_enabledState) return;
			c.m_enabledState = false;
			c.EngineDisable();
		}

		internal static void AddBehaviour(MonoBehaviour b) { s_behaviours.Add(b); s_startPending.Add(b); }

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.m_enabled == value) return;
			b.m_enabled = value;
			if (value) EnableIfNeeded(b); else DisableIfNeeded(b);
		}

		internal static void BeginDefer() { s_defer.Add(new List<Component>()); }
		internal static void EndDefer()
		{
			List<Component> l = s_defer[s_defer.Count - 1];
			s_defer.RemoveAt(s_defer.Count - 1);
			foreach (Component c in l) c.m_pending = false;
			for (int i = 0; i < l.Count; i++)
			{
				Component c = l[i];
				if (!c.m_destroyed && !c.m_awoken && IsLive(c.m_gameObject)) DoAwake(c);
			}
		}

		internal static void Build(Action build)
		{
			BeginDefer();
			try { build(); }
			finally { EndDefer(); }
		}

		// Sends Awake/OnEnable/OnDisable to objects whose live state changed while change() ran.
		static void ChangeActivation(GameObject root, Action change)
		{
			List<GameObject> list = Subtree(root);
			var before = new bool[list.Count];
			for (int i = 0; i < list.Count; i++) before[i] = IsLive(list[i]);
			change();
			for (int i = 0; i < list.Count; i++)
			{
				GameObject go = list[i];
				bool now = IsLive(go);
				if (now == before[i]) continue;
				foreach (Component c in go.m_components.ToArray())
				{
					if (c.m_destroyed) continue;
					if (now)
					{
						if (!IsLive(go)) break;
						if (!c.m_awoken) { if (!c.m_pending) DoAwake(c); }
						else EnableIfNeeded(c);
					}
					else
					{
						if (IsLive(go)) break;
						DisableIfNeeded(c);
						if (c is MonoBehaviour mb) StopCoroutines(mb);
					}
				}
			}
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.m_activeSelf == value) return;
			ChangeActivation(go, () => go.m_activeSelf = value);
		}

		internal static void SetParent(Transform t, Transform p)
		{
			if (p == t.m_parent) return;
			if (p != null && p.IsChildOf(t)) { Debug.LogError("Cannot parent a transform to its own child"); return; }
			Vector3 wp = t.position, ws = t.lossyScale;
			Quaternion wr = t.rotation;
			ChangeActivation(t.m_gameObject, () =>
			{
				bool kept = t.root.m_gameObject.m_kept;
				if (t.m_parent != null) t.m_parent.m_children.Remove(t);
				t.m_parent = p;
				if (p != null)
				{
					p.m_children.Add(t);
					foreach (GameObject g in Subtree(t.m_gameObject)) g.m_prefab = p.m_gameObject.m_prefab;
				}
				else t.m_gameObject.m_kept |= kept;
			});
			t.position = wp;
			t.rotation = wr;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			t.m_localScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.m_gameObject;
			if (Object.IsNull(go)) return;
			foreach (GameObject g in Subtree(go)) g.m_kept = true;
		}

		// ---------------- destroy ----------------
		// Done at the end of the frame.
		internal static void Destroy(Object o)
		{
			if (!Object.IsNull(o)) s_destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			if (o is GameObject go) DestroyGameObject(go);
			else if (o is Transform) Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c) DestroyComponent(c);
			else o.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> list = Subtree(go);
			foreach (GameObject g in list)
				foreach (Component c in g.m_components.ToArray())
				{
					DisableIfNeeded(c);
					if (c is MonoBehaviour mb) StopCoroutines(mb);
				}
			foreach (GameObject g in list)
				foreach (Component c in g.m_components.ToArray())
					if (c.m_awoken && !c.m_destroyed) c.EngineDestroy();
			if (go.m_destroyed) return;
			Transform p = go.m_transform.m_parent;
			if (p != null) p.m_children.Remove(go.m_transform);
			foreach (GameObject g in list)
			{
				foreach (Component c in g.m_components) { if (!c.m_destroyed) { c.m_destroyed = true; c.OnRemoved(); } }
				g.m_destroyed = true;
			}
			s_dirty = true;
		}
		static bool s_dirty;

		static void DestroyComponent(Component c)
		{
			DisableIfNeeded(c);
			if (c is MonoBehaviour mb) StopCoroutines(mb);
			if (c.m_awoken) c.EngineDestroy();
			if (c.m_destroyed) return;
			c.m_gameObject.m_components.Remove(c);
			c.m_destroyed = true;
			c.OnRemoved();
		}

		static void ProcessDestroys()
		{
			Object[] due = s_destroyQueue.ToArray();
			s_destroyQueue.Clear();
			foreach (Object o in due) DestroyNow(o);
		}

		// ---------------- find ----------------
		internal static Object[] FindObjects(Type type, bool first)
		{
			var l = new List<Object>();
			foreach (GameObject go in s_gameObjects.ToArray())
			{
				if (!IsLive(go)) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				else foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) l.Add(c);
				if (first && l.Count > 0) break;
			}
			Array a = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return (Object[])a;
		}

		internal static GameObject FindGameObject(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in s_gameObjects)
			{
				if (!IsLive(go) || go.m_name != parts[parts.Length - 1]) continue;
				Transform t = go.m_transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.m_parent; ok = t != null && t.m_gameObject.m_name == parts[i]; }
				if (ok && (!name.StartsWith("/") || t.m_parent == null)) return go;
			}
			return null;
		}

		// ---------------- Instantiate ----------------
		internal static Object Instantiate(Object original)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
			if (src == null)
			{
				Object o = original.CloneObject();
				o.m_name = original.m_name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			// Inside a scene build the copy joins the build's deferred Awake list.
			bool own = s_defer.Count == 0;
			if (own) BeginDefer();
			try
			{
				GameObject copy = CloneTree(src, map, pairs);
				copy.m_name = src.m_name + "(Clone)";
				Transform ct = copy.m_transform, st = src.m_transform;
				ct.m_localPosition = st.position;
				ct.m_localRotation = st.rotation;
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			}
			finally { if (own) EndDefer(); }
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.m_name);
			go.layer = src.layer;
			go.tag = src.tag;
			go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			Transform st = src.m_transform, t = go.m_transform;
			map[st] = t;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
				Attach(go, nc);
			}
			foreach (Transform ch in st.m_children)
			{
				GameObject cc = CloneTree(ch.m_gameObject, map, pairs);
				cc.m_transform.m_parent = t;
				t.m_children.Add(cc.m_transform);
			}
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();
		static readonly Assembly s_engine = typeof(Object).Assembly;

		static List<FieldInfo> CopyFieldsOf(Type type)
		{
			if (s_fields.TryGetValue(type, out var l)) return l;
			l = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					#pragma warning disable SYSLIB0050
					if (f.IsNotSerialized || f.IsLiteral) continue;
#pragma warning restore SYSLIB0050
					if (t.Assembly == s_engine) { if (!f.IsInitOnly) l.Add(f); continue; }
					// Only public fields of user types are copied and defaulted here. Unity also
					// serializes non-public fields marked SerializeField. This stub leaves those
					// at whatever the clone's constructor set.
					if (f.IsInitOnly || !f.IsPublic) continue;
					if (IsSerializable(f.FieldType)) l.Add(f);
				}
			s_fields[type] = l;
			return l;
		}

		/// <summary>As Unity's serializer leaves them: a script's serialised strings, arrays and lists are never null.</summary>
		static void SerializedDefaults(Component c)
		{
			foreach (FieldInfo f in CopyFieldsOf(c.GetType()))
			{
				if (f.GetValue(c) != null || f.DeclaringType.Assembly == s_engine) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (IsList(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		static bool IsSystem(Type t) { return t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System")); }

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) { Type e = t.GetElementType(); return t.GetArrayRank() == 1 && !e.IsArray && !IsList(e) && IsSerializable(e); }
			if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && IsSerializable(e); }
			if (t.Assembly == s_engine) return t.IsValueType;
			if (IsSystem(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in CopyFieldsOf(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsArray)
			{
				var a = (Array)v;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (IsList(t))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (t.Assembly == s_engine && t.IsValueType) return v;
			if (IsSystem(t) || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
			object n = t.IsValueType ? v : Activator.CreateInstance(t, true);
			CopyFields(v, n, map);
			return n;
		}

		// ---------------- coroutines ----------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!IsLive(owner.m_gameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_routine = routine, m_owner = owner };
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines)
				if (co.m_owner == (object)owner) co.m_done = true;
		}
		static bool IsDeadOwner(MonoBehaviour b) { return b.m_destroyed || !IsLive(b.m_gameObject); }

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.m_routine.MoveNext()) { co.m_done = true; return; }
			}
			catch (Exception e) { Debug.LogException(e); co.m_done = true; return; }
			object y = co.m_routine.Current;
			co.m_frame = Time.frameCount;
			co.m_kind = 0;
			// Any yielded value other than these three kinds resumes one frame later, in the pass
			// after Update. Unity waits longer for yield instructions such as WaitForSeconds,
			// which waits its scaled time.
			if (y is WaitForEndOfFrame) co.m_kind = 3;
			else if (y is Coroutine c) { co.m_kind = 5; co.m_nested = c; }
			else if (y is IEnumerator e) { co.m_kind = 5; co.m_nested = StartCoroutine(co.m_owner, e); }
		}

		static void Resume(int phase)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (IsDeadOwner(co.m_owner)) { co.m_done = true; continue; }
				bool go;
				switch (co.m_kind)
				{
					case 0: go = phase == 0 && co.m_frame < Time.frameCount; break;
					case 3: go = phase == 3; break;
					default: go = phase == 0 && (co.m_nested == null || co.m_nested.m_done); break;
				}
				if (go) Step(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		// ---------------- frame ----------------
		static void RunStarts()
		{
			if (s_startPending.Count == 0) return;
			foreach (MonoBehaviour b in s_startPending.ToArray())
			{
				if (b.m_destroyed || b.m_started || !b.m_enabled || !IsLive(b.m_gameObject)) continue;
				b.m_started = true;
				Send(b, "Start");
			}
			s_startPending.RemoveAll(b => b.m_destroyed || b.m_started);
		}

		static readonly string[] s_loopNames = { "FixedUpdate", "Update", "LateUpdate" };
		static readonly Dictionary<Type, MethodInfo[]> s_loopMethods = new Dictionary<Type, MethodInfo[]>();

		static void Dispatch(int which)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
			{
				if (b.m_destroyed || !b.m_started || !b.m_enabled || !IsLive(b.m_gameObject)) continue;
				Type t = b.GetType();
				if (!s_loopMethods.TryGetValue(t, out MethodInfo[] ms))
					s_loopMethods[t] = ms = Array.ConvertAll(s_loopNames, n => FindMessage(t, n, 0));
				if (ms[which] != null) Call(b, ms[which], null);
			}
		}

		static void LoadPending()
		{
			string name = s_pendingScene;
			s_pendingScene = null;
			foreach (GameObject go in s_gameObjects.ToArray())
				if (!go.m_destroyed && go.m_transform.m_parent == null && !go.m_kept && !go.m_prefab) DestroyGameObject(go);
			Application.loadedLevelName = name;
			Time.s_levelTime = 0;
			Build(s_scenes[name]);
			SceneManager.RaiseLoaded();
		}

		internal static void Frame()
		{
			if (s_pendingScene != null) LoadPending();
			// Each frame is exactly 1/60 s of unscaled time, however long the host takes. Unity
			// measures the real time between frames, so deltaTime varies there.
			float dt = EngineLoop.FrameTime;
			Time.frameCount++;
			Time.s_unscaledDeltaTime = dt;
			Time.s_deltaTime = dt * Time.timeScale;
			Time.s_time += Time.s_deltaTime;
			Time.s_realtime += dt;
			Time.s_levelTime += Time.s_deltaTime;
			RunStarts();
			while (Time.fixedDeltaTime > 0 && Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-7)
			{
				Time.s_fixedTime += Time.fixedDeltaTime;
				Time.s_inFixed = true;
				try
				{
					Dispatch(0);
					Physics.Step(Time.fixedDeltaTime);
				}
				finally { Time.s_inFixed = false; }
			}
			RunStarts();
			Dispatch(1);
			Resume(0);
			Dispatch(2);
			AudioSource.Advance();
			Animation.Advance();
			ParticleSystem.Advance();
			Resume(3);
			// Queued destroys run only after WaitForEndOfFrame routines have resumed, so those
			// routines still see objects destroyed during this frame. Unity carries out Destroy
			// after the Update loop and before rendering, which is ahead of that phase.
			ProcessDestroys();
			s_behaviours.RemoveAll(b => b.m_destroyed);
			if (s_dirty) { s_gameObjects.RemoveAll(g => g.m_destroyed); s_dirty = false; }
			Input.EndFrame();
		}

		internal static void Reset()
		{
			foreach (GameObject go in s_gameObjects)
			{
				foreach (Component c in go.m_components) c.m_destroyed = true;
				go.m_destroyed = true;
			}
			s_gameObjects.Clear(); s_behaviours.Clear(); s_startPending.Clear(); s_defer.Clear(); s_coroutines.Clear(); s_destroyQueue.Clear();
			s_scenes.Clear(); s_pendingScene = null; s_dirty = false; s_quit = false;
			s_bodies.Clear(); s_colliders.Clear(); s_cameras.Clear(); s_audio.Clear(); s_animations.Clear(); s_particles.Clear();
			SceneManager.ClearHandlers();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			Physics.Reset();
			Random.InitState(Random.DefaultSeed);
			PlayerPrefs.ResetAll();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>Done at the start of the next frame; unknown names log an error and change nothing.</summary>
		public static void LoadScene(string sceneName)
		{
			if (!Engine.s_scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			Engine.s_pendingScene = sceneName;
		}


		internal static void RaiseLoaded()
		{
			if (sceneLoaded == null) return;
			foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
			{
				try { h(new Scene { name = Application.loadedLevelName }, LoadSceneMode.Single); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		internal static void ClearHandlers() { sceneLoaded = null; }
	}
}
