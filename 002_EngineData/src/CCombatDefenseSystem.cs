using UnityEngine;

/// <summary>
/// A ship's defence in a fight (AMM, ECM, lasers, shields): once used, it refreshes for a time.
/// </summary>
public class CCombatDefenseSystem : CPausableMonoBehaviour
{
	/// <summary>Seconds left until the defence can be used again.</summary>
	public float m_refreshTimer;

	public void StartRefreshTimer(float refreshTime)
	{
		m_refreshTimer = refreshTime;
	}

	protected override void PausableUpdate(float deltaTime)
	{
		m_refreshTimer = Mathf.Max(0f, m_refreshTimer - deltaTime);
	}
}

/// <summary>
/// The ship's shields: they stop as many missile hits as their health.
/// </summary>
public class CCombatShieldSystem : CCombatDefenseSystem
{
	public float m_shieldHealth;
}
