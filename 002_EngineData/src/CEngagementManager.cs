using UnityEngine;

/// <summary>
/// Runs one engagement: the player's ship against the AI's (or another player's) ship.
/// </summary>
public class CEngagementManager : MonoBehaviour
{
	public static CEngagementManager Singleton { get; private set; }

	void Awake()
	{
		Singleton = this;
	}

	// The fight's ships and outcome as the live events read them; plain declarations, kept by the combat.
	public CCombatShipBase m_playerShip;
	public CAIShip m_aiShip;
	public bool m_fledFromBattle;
	public bool PlayerVictorious { get; set; }

	public CCombatShipBase GetPlayerShip()
	{
		return m_playerShip;
	}

	public CAIShip GetAIShip()
	{
		return m_aiShip;
	}
}
