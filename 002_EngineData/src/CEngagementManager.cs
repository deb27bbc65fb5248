using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one engagement: the player's ship against the AI's (or another player's) ship.
/// </summary>
public class CEngagementManager : MonoBehaviour
{
	public static CEngagementManager Singleton { get; private set; }

	public CCombatShipBase m_playerShip;
	public CAIShip m_aiShip;
	/// <summary>Parent of the salvos in flight.</summary>
	public GameObject m_missileParent;

	public CParticleManagerCombat ParticleManagerCombat { get; private set; }

	void Awake()
	{
		Singleton = this;
		m_missileParent = new GameObject("Missiles");
		m_missileParent.transform.parent = transform;
		ParticleManagerCombat = gameObject.AddComponent<CParticleManagerCombat>();
	}

	public CCombatShipBase GetPlayerShip()
	{
		return m_playerShip;
	}

	public CAIShip GetAIShip()
	{
		return m_aiShip;
	}

	/// <summary>The ship in this engagement whose game object has the instance ID, or null.</summary>
	public CCombatShipBase GetShip(int instanceID)
	{
		if (m_playerShip != null && m_playerShip.gameObject.GetInstanceID() == instanceID)
			return m_playerShip;
		if (m_aiShip != null && m_aiShip.gameObject.GetInstanceID() == instanceID)
			return m_aiShip;
		return null;
	}

	/// <summary>Tells the ship that the salvo is on its way to it.</summary>
	public void FireAtShip(CCombatShipBase ship, CFiredMissileBase missile)
	{
		ship.m_incomingMissiles.Add(missile);
	}

	/// <summary>Whether the player won the engagement just fought.</summary>
	public bool PlayerVictorious { get; set; }

	/// <summary>
	/// Ends the encounter once the after-combat screens are done: PvP is left, the encounter
	/// unloaded and the windows closed.
	/// </summary>
	public void EndEncounter()
	{
		if (CPvPManager.Singleton.m_playingPvP)
			CPvPManager.Singleton.ExitPvP();
		EncounterManager.Singleton.UnloadEncounter();
		CWindowManager.Singleton.ClearWindowStack();
	}

	/// <summary>
	/// After a loss the player fights on: the continue cost is paid in premium currency (free in
	/// the tutorial) and saved, and combat starts again.
	/// </summary>
	public void ContinueAfterLoss()
	{
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		if (!player.m_data.m_tutorialMode)
		{
			player.SpendCurrency(CStaticDataCache.Singleton.m_globalStaticValues.m_continueCombatCost, 2);
			player.SaveCurrency();
		}
		CHonorUIRoot.Singleton.StartCombat();
	}

	//--------------------------------------------------------------------------
	// PvP against another player.

	/// <summary>Gameplay messages from the realtime server, applied on the game's frame.</summary>
	public Queue<CGameplayMessage> m_gameplayMessageQueue = new Queue<CGameplayMessage>();
	/// <summary>The salvos in flight by salvo ID, the ID both players' games know them by.</summary>
	public Dictionary<int, CFiredMissileBase> m_activeSalvos = new Dictionary<int, CFiredMissileBase>();

	void Update()
	{
		while (m_gameplayMessageQueue.Count > 0)
			m_gameplayMessageQueue.Dequeue().Process();
	}

	/// <summary>Ends the fight: the after-combat screens follow.</summary>
	public void EndEngagement()
	{
		CHonorUIRoot.Singleton.EndCombat();
	}

	/// <summary>Ends the fight as a win (the debug button): the opponent's hull is emptied.</summary>
	public void DebugEndCombat(GameObject sender)
	{
		if (m_aiShip != null)
			m_aiShip.PlayerData.Ship.HullHealth = 0;
		PlayerVictorious = true;
	}

	/// <summary>The fight's backdrop (BackdropDef's scene), while one is loaded.</summary>
	public GameObject m_backdrop;

	public void UnloadBackdrop()
	{
		if (m_backdrop != null)
			Destroy(m_backdrop);
		m_backdrop = null;
	}

	/// <summary>True when the player fled the fight; read by the live events.</summary>
	public bool m_fledFromBattle;

	/// <summary>The combat window while it is loaded, else null.</summary>
	public CCombatUI CombatUI
	{
		get { return CWindowManager.Singleton.GetWindow("CombatUI") as CCombatUI; }
	}
}
