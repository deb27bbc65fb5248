// Stand-in for Unity's physics: colliders (sphere and box shapes), Rigidbody (mass 1) moved each fixed step by
// its velocity and the forces added to it, and Physics queries against the colliders in the scene. Bodies do
// not collide, and there is no gravity: the game moves its bodies by its own forces and velocities.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>Distance along a unit ray to where it enters this shape; false when it misses it within maxDistance or starts inside.</summary>
		internal virtual bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out float distance) { distance = 0f; return false; }
		internal virtual bool Overlaps(Vector3 center, float radius) { return false; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }

		internal override bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
		{
			Vector3 toCenter = WorldCenter - origin;
			float r = WorldRadius, along = Vector3.Dot(toCenter, direction);
			float d2 = toCenter.sqrMagnitude - along * along;
			distance = 0f;
			if (d2 > r * r) return false;
			float half = (float)Math.Sqrt(r * r - d2);
			distance = along - half;
			return distance >= 0f && distance <= maxDistance;
		}

		internal override bool Overlaps(Vector3 point, float r)
		{
			return (point - WorldCenter).magnitude <= r + WorldRadius;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
		{
			// In the box's own space the ray keeps its parameter, so the slab test gives world distances.
			Vector3 o = transform.InverseTransformPoint(origin) - center;
			Vector3 s = transform.lossyScale, d = Quaternion.Inverse(transform.rotation) * direction;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float di = s[i] == 0f ? 0f : d[i] / s[i], half = Mathf.Abs(size[i]) * 0.5f;
				if (Mathf.Abs(di) < 1e-8f)
				{
					if (Mathf.Abs(o[i]) > half) { distance = 0f; return false; }
					continue;
				}
				float t1 = (-half - o[i]) / di, t2 = (half - o[i]) / di;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			distance = near;
			return near >= 0f && near <= far && near <= maxDistance;
		}

		internal override bool Overlaps(Vector3 point, float r)
		{
			Vector3 local = transform.InverseTransformPoint(point) - center, closest = local;
			for (int i = 0; i < 3; i++) closest[i] = Mathf.Clamp(local[i], -Mathf.Abs(size[i]) * 0.5f, Mathf.Abs(size[i]) * 0.5f);
			return (transform.TransformPoint(closest + center) - point).magnitude <= r;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		Vector3 m_force;

		public void AddForce(Vector3 force) { m_force += force; }

		internal override void EngineFixedStep(float dt)
		{
			velocity += m_force * dt;
			m_force = Vector3.zero;
			transform.position += velocity * dt;
		}
	}

	public class CharacterJoint : Component { }

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>Every layer but "Ignore Raycast".</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>The nearest enabled collider on a layer in layerMask that the ray meets within distance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (Collider c in Colliders(layerMask))
			{
				float d;
				if (!c.Cast(origin, dir, distance, out d) || (found && d >= hitInfo.distance)) continue;
				found = true;
				hitInfo.distance = d;
				hitInfo.point = origin + dir * d;
				hitInfo.collider = c;
			}
			return found;
		}

		public static bool CheckSphere(Vector3 position, float radius)
		{
			foreach (Collider c in Colliders(DefaultRaycastLayers))
				if (c.Overlaps(position, radius)) return true;
			return false;
		}

		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (Component c in go.m_components)
						if (c is Collider && ((Collider)c).enabled && !c.m_destroyed) list.Add((Collider)c);
			return list;
		}
	}

	/// <summary>Layer names: Unity's built-in layers and the game's own, at fixed numbers.</summary>
	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null, "gui", "camera", "Shell" };

		public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(s_names, layerName); }
	}
}
