using System;
using UnityEngine;

/// <summary>
/// The fight's particle effects: a pool of each effect (Resources Combat/Particles/<name>), placed
/// where it is played; each goes back to its pool when it has played out.
/// </summary>
public class CParticleManagerCombat : MonoBehaviour
{
	public enum eParticleValue
	{
		kSmallExplode,
		kECM_Activate,
		kMissileShieldHit,
		kMissileTrail,
	}

	public int m_poolSize = 8;

	private static CParticleManagerCombat s_instance;
	private GameObjectPoolManager m_pools = new GameObjectPoolManager();
	private GameObject[] m_sources;

	public static CParticleManagerCombat GetInstance()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		string[] names = Enum.GetNames(typeof(eParticleValue));
		m_sources = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			m_sources[i] = Resources.Load("Combat/Particles/" + names[i]) as GameObject;
			m_pools.PreloadObject(m_sources[i], m_poolSize, transform);
		}
	}

	/// <summary>Plays the effect at the position; null when all of that effect are playing.</summary>
	public GameObject PlayEffect(eParticleValue effect, Vector3 position)
	{
		GameObject go = m_pools.GetNextObject(m_sources[(int)effect], true);
		if (go != null)
		{
			go.transform.parent = transform;
			go.transform.position = position;
			go.GetComponent<ParticleSystem>().Play();
			// A trail that its last holder shrank and hid starts again as the effect's prefab has it.
			TrailRenderer trail = go.GetComponent<TrailRenderer>();
			if (trail != null)
			{
				trail.time = m_sources[(int)effect].GetComponent<TrailRenderer>().time;
				trail.enabled = true;
			}
		}
		return go;
	}

	/// <summary>The effect goes back to its pool, under this object again (a missile may have carried it).</summary>
	public void ReleaseEffect(GameObject effect)
	{
		effect.transform.parent = transform;
		m_pools.ReleaseObject(effect);
	}
}
