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
	/// A lost tutorial fight out of PvP begins its encounter again (CHonorUIRoot.ShutdownEncounter)
	/// instead of leaving it; read before PvP is left.
	/// </summary>
	public bool LossBeginsEncounterAgain
	{
		get { return CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode && !PlayerVictorious && !CPvPManager.Singleton.m_playingPvP; }
	}

	/// <summary>
	/// Ends the encounter once the after-combat screens are done: the unfired missiles go back to
	/// stock and the player is saved with the loot, the windows close, the UI root
	/// cleans the encounter up (CHonorUIRoot.ShutdownEncounter, which leaves PvP or opens the screen
	/// that follows), combat ends, the combat ships go and the encounter is unloaded, unless a lost
	/// tutorial fight has just begun it again.
	/// </summary>
	public void EndEncounter()
	{
		if (m_playerShip != null)
			m_playerShip.PlayerData.ReturnLoadedMissiles();
		CHonorGlobals.Singleton.PlayerData.SaveCurrency();
		bool beginsAgain = LossBeginsEncounterAgain;
		CWindowManager.Singleton.ClearWindowStack();
		CHonorUIRoot.Singleton.ShutdownEncounter(false);
		CHonorGlobals.Singleton.InCombat = false;
		if (m_playerShip != null)
			Destroy(m_playerShip.gameObject);
		if (m_aiShip != null)
			Destroy(m_aiShip.gameObject);
		m_playerShip = null;
		m_aiShip = null;
		if (!beginsAgain)
			EncounterManager.Singleton.UnloadEncounter();
	}

	/// <summary>
	/// After a loss the player fights on: the continue cost is paid in premium currency (free in
	/// the tutorial) and saved, the player's hull is whole again and combat starts again.
	/// </summary>
	public void ContinueAfterLoss()
	{
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		if (!player.m_data.m_tutorialMode)
		{
			player.SpendCurrency(CStaticDataCache.Singleton.m_globalStaticValues.m_continueCombatCost, 2);
			player.SaveCurrency();
		}
		m_playerShip.ClearDamage(true);
		m_fightOver = false;
		CHonorUIRoot.Singleton.StartCombat();
	}

	//--------------------------------------------------------------------------
	// The fight of an encounter.

	/// <summary>True once a hull has reached 0, until the fight goes on after a loss.</summary>
	public bool m_fightOver;

	/// <summary>
	/// Starts the encounter's fight: the player's combat ship from the player's ship and officers
	/// (in PvP, the chosen PvP ship), the AI's from the ShipDef of the AIDef of the encounter's
	/// EngagementDef, both whole; combat begins in the combat window.
	/// </summary>
	public void StartEngagement(HonorData.Encounter encounter)
	{
		HonorStatic.AIDef ai = CStaticDataCache.GetAIDef(CStaticDataCache.GetEngagementDef(encounter.m_engagementDefKey).m_engagementData.m_aiDefKey);
		CPlayer aiPlayer = new CPlayer { m_ship = new CPlayerShip() };
		aiPlayer.m_ship.m_data.m_defID = ai.m_aiData.m_shipDefKey;
		// The AI's basic missiles never run out.
		aiPlayer.m_missileStock[0] = -1;
		m_playerShip = MakeShip<CCombatShipBase>(CPvPManager.Singleton.m_playingPvP ? CPvPManager.Singleton.PvPPilot() : CHonorGlobals.Singleton.PlayerData, Vector3.zero);
		m_aiShip = MakeShip<CAIShip>(aiPlayer, new Vector3(0f, 0f, 100f));
		if (CPvPManager.Singleton.m_playingPvP)
			CPvPManager.Singleton.KeepPreviousPoints();
		m_fightOver = false;
		PlayerVictorious = false;
		CHonorGlobals.Singleton.InCombat = true;
		CLiveEventManager.Singleton.EngagementStarted();
		CHonorUIRoot.Singleton.StartCombat();
	}

	T MakeShip<T>(CPlayer playerData, Vector3 position) where T : CCombatShipBase
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Combat/CombatShip"));
		go.transform.parent = transform;
		go.transform.position = position;
		T ship = go.AddComponent<T>();
		ship.Init(playerData);
		ship.ClearDamage(true);
		return ship;
	}

	/// <summary>
	/// The victory screen gets the fight's loot: the encounter's, and in the tutorial the tutorial's
	/// drops for the story mission; a loss wins none. The loot is the player's.
	/// </summary>
	void HandInLoot()
	{
		CWindowManager.Singleton.CacheWindow("AfterCombat");
		List<CLootItem> loot = ((CAfterCombatUI)CWindowManager.Singleton.GetWindow("AfterCombat")).m_victoryScreen.m_loot;
		loot.Clear();
		if (!PlayerVictorious)
			return;
		foreach (HonorData.EncounterLoot item in EncounterManager.Singleton.m_encounterData.GetChildren(typeof(HonorData.EncounterLoot)))
			loot.Add(new CLootItem(item.m_itemType, item.m_itemKey, item.m_number));
		if (CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode)
			foreach (HonorStatic.CTutorialLootDropData drop in CStaticDataCache.Singleton.m_tutorialLootDropData)
				if (drop.m_encounterStoryNumber == CHonorGlobals.Singleton.PlayerData.m_currentStoryNum)
					loot.Add(new CLootItem((eLootType)drop.m_itemType, drop.m_itemKey, drop.m_number));
		CHonorGlobals.Singleton.PlayerData.TakeLoot(loot);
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

		// A hull at 0 ends a fight against the AI (the realtime server ends a match against a player).
		if (CHonorGlobals.Singleton.InCombat && !m_fightOver && m_aiShip != null && !CPvPManager.Singleton.m_playingPvPAgainstPlayer
			&& (m_playerShip.PlayerData.Ship.HullHealth <= 0 || m_aiShip.PlayerData.Ship.HullHealth <= 0))
		{
			m_fightOver = true;
			PlayerVictorious = m_aiShip.PlayerData.Ship.HullHealth <= 0;
			EndEngagement();
		}
	}

	/// <summary>Ends the fight: a live event scores it, the victory screen gets its loot and the after-combat screens follow.</summary>
	public void EndEngagement()
	{
		CLiveEventManager.Singleton.EngagementEnded();
		HandInLoot();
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
