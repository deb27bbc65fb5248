using UnityEngine;

/// <summary>
/// A ship's defence in a fight (AMM, ECM, lasers, shields): once used, it refreshes for a time.
/// Its live strength stands against the ship's system it stands for.
/// </summary>
public class CCombatDefenseSystem : CPausableMonoBehaviour
{
	public CPlayerShipSystem System { get; private set; }
	/// <summary>The system's live strength; damage takes it below System.MaxStrength.</summary>
	public int CurrentStrength { get; set; }
	/// <summary>Seconds left until the defence can be used again.</summary>
	public float m_refreshTimer;

	public void Init(CPlayerShipSystem system)
	{
		System = system;
		CurrentStrength = system.CurrentStrength;
	}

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
