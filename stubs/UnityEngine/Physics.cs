// Stand-in for the Unity engine: plain physics (raycasts against collider AABBs, simple rigidbody integration, no contacts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeAll = 126
	}

	public struct RaycastHit
	{
		internal Collider m_collider;
		public Vector3 point;
		public float distance;
		public Collider collider { get { return m_collider; } }
		public Rigidbody rigidbody { get { return m_collider != null ? m_collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static float defaultContactOffset = 0.01f;
		public static int defaultSolverIterations = 6;
		public static int defaultSolverVelocityIterations = 1;
		public static float sleepThreshold = 0.005f;

		internal static void Reset()
		{
			defaultContactOffset = 0.01f; defaultSolverIterations = 6;
			defaultSolverVelocityIterations = 1; sleepThreshold = 0.005f;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, maxDistance, layerMask, out hitInfo);
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, maxDistance, layerMask, out RaycastHit h);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);
		}
		static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			bool any = false;
			foreach (Collider c in Engine.s_colliders)
			{
				if (!c.m_enabled || c.m_destroyed || !Engine.IsLive(c.m_gameObject) || (layerMask & (1 << c.m_gameObject.layer)) == 0) continue;
				if (!RayBox(origin, dir, c.bounds, out float d) || d > maxDistance) continue;
				var h = new RaycastHit { m_collider = c, distance = d, point = origin + dir * d };
				if (!any || d < hit.distance) hit = h;
				any = true;
			}
			return any;
		}

		// Slab test; a ray starting inside the box misses (Unity raycasts ignore colliders they start in).
		static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float dist)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 mn = b.min, mx = b.max;
			dist = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < mn[i] || o[i] > mx[i]) return false;
					continue;
				}
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) tmin = t1;
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmin < 0f) return false;
			dist = tmin;
			return true;
		}

		// One fixed step: non-kinematic bodies move by velocity and turn by angular velocity, then are damped.
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in Engine.s_bodies.ToArray())
				if (!rb.m_destroyed && Engine.IsLive(rb.m_gameObject)) rb.Step(dt);
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		/// <summary>
		/// Gravity is never applied in this stub, since Step reads neither useGravity nor any
		/// gravity value, unlike Unity, which accelerates such bodies by Physics.gravity every
		/// physics step.
		/// </summary>
		public bool useGravity = true;
		public float sleepThreshold = Physics.sleepThreshold;
		public RigidbodyConstraints constraints;
		bool m_kinematic;
		[NonSerialized] Vector3 m_velocity, m_angular, m_dv, m_dw;
		[NonSerialized] bool m_sleeping;

		internal override void OnAdded() { Engine.s_bodies.Add(this); }
		internal override void OnRemoved() { Engine.s_bodies.Remove(this); }

		public bool isKinematic { get { return m_kinematic; } set { m_kinematic = value; if (!value) WakeUp(); } }
		/// <summary>
		/// Read-only in this stub, with angularVelocity likewise, unlike Unity, whose Rigidbody
		/// lets both be set; here they change only through AddForce, AddTorque, AddForceAtPosition,
		/// damping and Sleep.
		/// </summary>
		public Vector3 velocity { get { return m_velocity; } }
		public Vector3 angularVelocity { get { return m_angular; } }

		public bool IsSleeping() { return m_sleeping; }
		public void Sleep() { m_sleeping = true; m_velocity = m_angular = m_dv = m_dw = Vector3.zero; }
		public void WakeUp() { m_sleeping = false; }

		static Vector3 Change(Vector3 v, ForceMode mode, float m)
		{
			switch (mode)
			{
				case ForceMode.Force: return v / m * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
				case ForceMode.Impulse: return v / m;
				default: return v;
			}
		}
		public void AddForce(Vector3 force, ForceMode mode) { m_dv += Change(force, mode, mass); WakeUp(); }
		/// <summary>Torque uses the mass as the (scalar) inertia.</summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { m_dw += Change(torque, mode, mass); WakeUp(); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return m_velocity + Vector3.Cross(m_angular, worldPoint - transform.position); }

		static Vector3 Freeze(Vector3 v, RigidbodyConstraints c, RigidbodyConstraints fx, RigidbodyConstraints fy, RigidbodyConstraints fz)
		{
			if ((c & fx) != 0) v.x = 0f;
			if ((c & fy) != 0) v.y = 0f;
			if ((c & fz) != 0) v.z = 0f;
			return v;
		}

		internal void Step(float dt)
		{
			if (m_kinematic) { m_dv = m_dw = Vector3.zero; m_velocity = m_angular = Vector3.zero; m_sleeping = true; return; }
			if (m_sleeping) return;
			m_velocity = Freeze(m_velocity + m_dv, constraints, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
			m_angular = Freeze(m_angular + m_dw, constraints, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
			// Unity's default top angular speed.
			m_angular = Vector3.ClampMagnitude(m_angular, 7f);
			m_dv = m_dw = Vector3.zero;
			Transform t = transform;
			if (m_velocity != Vector3.zero) t.position += m_velocity * dt;
			float w = m_angular.magnitude;
			if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_angular / w) * t.rotation;
			// Damping of 8 a second in place of contacts (plus Unity's default angular drag, 0.05).
			m_velocity *= 1f - Mathf.Clamp01(8f * dt);
			m_angular *= 1f - Mathf.Clamp01(8.05f * dt);
			// Speeds are compared with sleepThreshold here, unlike Unity, which compares it with
			// the mass-normalized kinetic energy of the body.
			if (m_velocity.magnitude < sleepThreshold && m_angular.magnitude < sleepThreshold) Sleep();
		}
	}

	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		internal bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public PhysicMaterial material;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_parent) { Rigidbody r = t.m_gameObject.GetComponent<Rigidbody>(); if (r != null) return r; }
				return null;
			}
		}
		internal override void OnAdded() { Engine.s_colliders.Add(this); }
		internal override void OnRemoved() { Engine.s_colliders.Remove(this); }
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
		/// <summary>World AABB of the collider shape (its corners through the transform).</summary>
		public Bounds bounds { get { return Renderer.WorldBounds(transform, LocalBounds); } }
		internal Mesh FilterMesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		// Fits the object's mesh when added, like Unity.
		internal override void OnAdded() { base.OnAdded(); Mesh m = FilterMesh; if (m != null) { center = m.bounds.center; size = m.bounds.size; } }
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
		internal override Bounds LocalBounds
		{
			get
			{
				Mesh m = sharedMesh != null ? sharedMesh : FilterMesh;
				return m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.zero);
			}
		}
	}

	/// <summary>
	/// The joint is data only in this stub: nothing links the two bodies and breakForce and
	/// breakTorque are never checked, unlike Unity, which constrains the bodies and breaks joints
	/// past those limits.
	/// </summary>
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = Mathf.Infinity;
		public float breakTorque = Mathf.Infinity;
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	/// <summary>Type for OnCollision* signatures; no contacts are simulated, so the engine never sends them.</summary>
	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collider collider;
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}
}
