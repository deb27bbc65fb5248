using UnityEngine;
using HonorStatic;

/// <summary>
/// One salvo in flight: a single game object stands for all its missiles. It flies at its target
/// and hits it on arrival; a salvo aimed at a ship damages the ship, a defensive shot aimed at a
/// salvo takes one missile out of it, and one aimed at a missile taken out of a salvo destroys it.
/// Pooled salvos go back to their pool when they are done. A salvo fired with a salvo ID is known by
/// it in CEngagementManager.m_activeSalvos while it flies.
/// </summary>
public class CFiredMissileBase : CPausableMonoBehaviour
{
	/// <summary>
	/// One missile of the salvo: its place beside the salvo's centre, whether it still flies, and the
	/// trail it carries (a pooled effect of the particle manager), if one was free.
	/// </summary>
	public class CSalvoMissile
	{
		public Vector3 m_offset;
		public bool m_isAlive;
		public ParticleAutoRelease m_trail;
	}

	public float m_speed = 20f;
	public float m_hitDistance = 1f;
	public float m_missileSpacing = 0.5f;

	public MissileDef m_def;
	public bool m_isBPL;
	public int m_numMissilesInSalvo;
	public int m_initialNumMissilesInSalvo;
	public Vector3? m_managedTargetsVelocity;
	public CParticleManagerCombat.eParticleValue m_managedTargetsExplodeEffect;
	public bool m_fromMissilePool;
	public int m_targetIndex = -1;
	public GameObject m_target;
	public Vector3 m_targetPoint;
	public CSalvoMissile[] m_missiles;
	public CCombatShipBase m_owner;
	public Color m_color;
	public int m_salvoID;

	protected Rigidbody m_rb;
	private float m_flightSpeed;

	void Awake()
	{
		m_rb = rigidbody;
	}

	public void SetMissileDef(MissileDef def)
	{
		m_def = def;
	}

	public void Fire(CCombatShipBase owner, GameObject target, Color color, Vector3 position, float speedMod, int salvoID)
	{
		m_owner = owner;
		m_target = target;
		m_color = color;
		m_salvoID = salvoID;
		m_flightSpeed = m_speed * speedMod;
		transform.position = position;

		CParticleManagerCombat particles = CParticleManagerCombat.GetInstance();
		m_missiles = new CSalvoMissile[m_initialNumMissilesInSalvo];
		for (int i = 0; i < m_missiles.Length; i++)
		{
			m_missiles[i] = new CSalvoMissile();
			m_missiles[i].m_offset = new Vector3((i - (m_missiles.Length - 1) * 0.5f) * m_missileSpacing, 0, 0);
			m_missiles[i].m_isAlive = true;
			GameObject trail = particles != null ? particles.PlayEffect(CParticleManagerCombat.eParticleValue.kMissileTrail, GetMissilePosition(i)) : null;
			if (trail != null)
			{
				trail.transform.parent = transform;
				m_missiles[i].m_trail = trail.GetComponent<ParticleAutoRelease>();
			}
		}

		m_targetPoint = TargetPosition();
		m_rb.velocity = (m_targetPoint - position).normalized * m_flightSpeed;
		if (salvoID != -1)
			CEngagementManager.Singleton.m_activeSalvos[salvoID] = this;
	}

	public Vector3 GetMissilePosition(int index)
	{
		return transform.position + m_missiles[index].m_offset;
	}

	/// <summary>
	/// Keeps the salvo flying at its target.
	/// </summary>
	protected override void PausableUpdate(float deltaTime)
	{
		m_rb.velocity = (m_targetPoint - transform.position).normalized * m_flightSpeed;
	}

	/// <summary>
	/// Follows the target and hits it on arrival; a bomb-pumped laser does its damage by its lasers
	/// instead.
	/// </summary>
	protected override void PausableFixedUpdate(float deltaTime)
	{
		// A target salvo that is gone leaves nothing to chase.
		if (!m_target || !m_target.activeInHierarchy)
		{
			MissileHit(m_def.m_shipHitEffect);
			return;
		}

		m_targetPoint = TargetPosition();
		if (!m_isBPL && Vector3.Distance(m_targetPoint, transform.position) <= m_hitDistance)
		{
			CCombatShipBase ship = m_target.GetComponent<CCombatShipBase>();
			CFiredMissileBase salvo = m_target.GetComponent<CFiredMissileBase>();
			CMissileParticleHandler taken = m_target.GetComponent<CMissileParticleHandler>();
			if (ship != null)
				ship.MissileHit(this);
			else if (salvo != null)
				salvo.DestroyMissile(m_targetIndex, m_managedTargetsExplodeEffect);
			else if (taken != null)
			{
				CParticleManagerCombat.GetInstance().PlayEffect(m_managedTargetsExplodeEffect, m_target.transform.position);
				taken.MissileChase();
			}

			MissileHit(m_def.m_shipHitEffect);
		}
	}

	/// <summary>
	/// Ends the salvo: every missile still flying explodes with the effect, the target ship stops
	/// waiting for it, and the object goes back to its pool.
	/// </summary>
	public void MissileHit(CParticleManagerCombat.eParticleValue effect)
	{
		CParticleManagerCombat particles = CParticleManagerCombat.GetInstance();
		for (int i = 0; i < m_missiles.Length; i++)
		{
			if (m_missiles[i].m_isAlive && particles != null)
				particles.PlayEffect(effect, GetMissilePosition(i));
			EndMissile(m_missiles[i]);
		}
		m_numMissilesInSalvo = 0;

		CCombatShipBase ship = m_target.GetComponent<CCombatShipBase>();
		if (ship != null)
			ship.m_incomingMissiles.Remove(this);
		CFiredMissileBase active;
		if (CEngagementManager.Singleton.m_activeSalvos.TryGetValue(m_salvoID, out active) && active == this)
			CEngagementManager.Singleton.m_activeSalvos.Remove(m_salvoID);

		Reset();
		m_rb.velocity = Vector3.zero;
		if (m_fromMissilePool)
			(m_isBPL ? EncounterManager.s_BPLGameObjects : EncounterManager.s_missileGameObjects).ReleaseObject(gameObject);
		else
			Destroy(gameObject);
	}

	/// <summary>
	/// Takes one missile out of the salvo, the one at index if it still flies, else the first that
	/// does; the salvo ends with its last missile.
	/// </summary>
	public void DestroyMissile(int index, CParticleManagerCombat.eParticleValue effect)
	{
		if (index < 0 || index >= m_missiles.Length || !m_missiles[index].m_isAlive)
			index = System.Array.FindIndex(m_missiles, missile => missile.m_isAlive);
		if (index < 0)
			return;

		EndMissile(m_missiles[index]);
		m_numMissilesInSalvo--;
		if (CParticleManagerCombat.GetInstance() != null)
			CParticleManagerCombat.GetInstance().PlayEffect(effect, GetMissilePosition(index));
		if (m_numMissilesInSalvo <= 0)
			MissileHit(effect);
	}

	/// <summary>Takes that many missiles out of the salvo, each exploding with the effect.</summary>
	public void DestroyMissiles(int count, CParticleManagerCombat.eParticleValue effect)
	{
		for (int i = 0; i < count && m_numMissilesInSalvo > 0; i++)
			DestroyMissile(-1, effect);
	}

	/// <summary>Ends the salvo at once; its missiles still flying explode if playEffects.</summary>
	public void DestroyAllMissiles(bool playEffects)
	{
		if (!playEffects)
			foreach (CSalvoMissile missile in m_missiles)
				missile.m_isAlive = false;
		MissileHit(m_def.m_shipHitEffect);
	}

	/// <summary>ECM sends that many of the salvo's missiles astray: they leave it and hit nothing.</summary>
	public void AffectParticlesWithECM(int numAffected)
	{
		for (int i = 0; i < m_missiles.Length && numAffected > 0; i++)
		{
			if (m_missiles[i].m_isAlive)
			{
				EndMissile(m_missiles[i]);
				m_numMissilesInSalvo--;
				numAffected--;
			}
		}
		if (m_numMissilesInSalvo <= 0)
			MissileHit(m_def.m_shipHitEffect);
	}

	/// <summary>The missile stops flying; its trail, if it still has it, goes back to the particle manager.</summary>
	private void EndMissile(CSalvoMissile missile)
	{
		missile.m_isAlive = false;
		if (missile.m_trail != null)
			missile.m_trail.ReturnObject();
		missile.m_trail = null;
	}

	/// <summary>
	/// Takes one flying missile out of the salvo for a counter missile to chase: a missile particle
	/// handler stands for it where it was and takes its trail, no longer emitting, to shrink once the
	/// counter missile reaches it. Null when none flies or no handler is free.
	/// </summary>
	public GameObject RemoveMissileForCMDestruction(out Vector3 position)
	{
		int index = System.Array.FindIndex(m_missiles, missile => missile.m_isAlive);
		position = index < 0 ? transform.position : GetMissilePosition(index);
		if (index < 0)
			return null;

		GameObject handler = EncounterManager.s_missileParticleHandlers.GetNextObject(EncounterManager.s_sourceMissileParticleHandler, true);
		ParticleAutoRelease trail = m_missiles[index].m_trail;
		if (handler != null)
		{
			handler.transform.position = position;
			if (trail != null)
			{
				trail.transform.parent = handler.transform;
				trail.GetComponent<ParticleSystem>().enableEmission = false;
				m_missiles[index].m_trail = null;
			}
		}
		EndMissile(m_missiles[index]);
		m_numMissilesInSalvo--;
		return handler;
	}

	private Vector3 TargetPosition()
	{
		CFiredMissileBase salvo = m_target.GetComponent<CFiredMissileBase>();
		if (salvo != null && m_targetIndex >= 0 && m_targetIndex < salvo.m_missiles.Length)
			return salvo.GetMissilePosition(m_targetIndex);
		return m_target.transform.position;
	}
}
