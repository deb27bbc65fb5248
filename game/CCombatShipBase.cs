using System.Collections.Generic;
using UnityEngine;
using HonorStatic;

/// <summary>
/// A ship in a fight: its player data, its systems and the salvos flying at it.
/// </summary>
public class CCombatShipBase : MonoBehaviour
{
	public CPlayer m_playerData;
	public int m_missileLayer;
	public List<CFiredMissileBase> m_incomingMissiles = new List<CFiredMissileBase>();

	public CPlayer PlayerData
	{
		get { return m_playerData; }
	}

	public CCombatGunnerySystem GunnerySystem { get; private set; }
	public CCombatManeuveringSystem ManeuveringSystem { get; private set; }
	public CCombatDefenseSystem AMMDefenseSystem { get; private set; }
	public CCombatDefenseSystem ECMDefenseSystem { get; private set; }
	public CCombatDefenseSystem LaserDefenseSystem { get; private set; }
	public CCombatShieldSystem ShieldDefenseSystem { get; private set; }
	/// <summary>The ship's defence ranges on the radar, where the HUD shows them.</summary>
	public CRadarRangeGroup RadarRangeGroup { get; set; }

	/// <summary>
	/// Readies the ship for a fight: its locators go to the player ship, and its systems are made
	/// from its ShipDef (the player ship's too, if it has none yet), the batteries loaded with the
	/// basic missile.
	/// </summary>
	public void Init(CPlayer playerData)
	{
		m_playerData = playerData;
		ShipDef def = CStaticDataCache.GetShipDef(playerData.Ship.m_data.m_defID);

		playerData.Ship.Locators = new List<CShipLocator>[CShipLocator.kNumTypes];
		for (int i = 0; i < CShipLocator.kNumTypes; i++)
			playerData.Ship.Locators[i] = new List<CShipLocator>();
		foreach (CShipLocator locator in GetComponentsInChildren<CShipLocator>(true))
			playerData.Ship.Locators[locator.m_type].Add(locator);

		if (playerData.Ship.Systems == null)
			playerData.Ship.CreateSystems(playerData);

		ManeuveringSystem = gameObject.AddComponent<CCombatManeuveringSystem>();
		AMMDefenseSystem = gameObject.AddComponent<CCombatDefenseSystem>();
		ECMDefenseSystem = gameObject.AddComponent<CCombatDefenseSystem>();
		LaserDefenseSystem = gameObject.AddComponent<CCombatDefenseSystem>();
		ShieldDefenseSystem = gameObject.AddComponent<CCombatShieldSystem>();
		GunnerySystem = gameObject.AddComponent<CCombatGunnerySystem>();
		GunnerySystem.Init(this, def.m_weaponsSystemDef, CStaticDataCache.GetMissileDef(0));
		CPlayerShipSystem laser = playerData.Ship.GetSystem(CStaticDataCache.eShipSystemTypes.kLaserDefense);
		if (laser != null)
			LaserDefenseSystem.Init(laser);
	}

	public int GetMissileLayer()
	{
		return m_missileLayer;
	}

	/// <summary>
	/// A salvo reached the ship: each of its missiles takes one point off the hull, which a live event's scoring counts.
	/// </summary>
	public void MissileHit(CFiredMissileBase missile)
	{
		PlayerData.Ship.HullHealth -= missile.m_numMissilesInSalvo;
		if (CLiveEventManager.Singleton.m_playingLiveEvent)
		{
			if (this == CEngagementManager.Singleton.GetPlayerShip())
				CLiveEventManager.Singleton.m_playerHullDamageTaken += missile.m_numMissilesInSalvo;
			else
				CLiveEventManager.Singleton.m_enemyHullDamageTaken += missile.m_numMissilesInSalvo;
		}
		// Against another player each game reports its own ship's hull; the relay ends the match at 0.
		if (CPvPManager.Singleton.m_playingPvPAgainstPlayer && this == CEngagementManager.Singleton.GetPlayerShip())
			CPvPManager.Singleton.SendGameplayMessage(new CGameplayMessageDamageShip(0,
				new Dictionary<CStaticDataCache.eShipSystemTypes, float> { { CStaticDataCache.eShipSystemTypes.kHull, PlayerData.Ship.HullHealth } }));
	}

	/// <summary>
	/// Takes away the damage of the fight: the systems work fully again at full strength, and with
	/// repairHull the hull is whole again too.
	/// </summary>
	public void ClearDamage(bool repairHull)
	{
		m_incomingMissiles.Clear();
		if (PlayerData.Ship.Systems != null)
			foreach (CPlayerShipSystem system in PlayerData.Ship.Systems)
				if (system != null)
				{
					system.m_accumulatedDamage = 0;
					system.Effectiveness = 1f;
					system.CurrentStrength = system.MaxStrength;
				}
		if (repairHull)
			PlayerData.Ship.HullHealth = CStaticDataCache.GetShipDef(PlayerData.Ship.m_data.m_defID).m_shipData.m_hullHealth;
	}
}

/// <summary>
/// The computer's ship (or, in PvP, the opponent's).
/// </summary>
public class CAIShip : CCombatShipBase
{
	/// <summary>
	/// The computer's tactics in their plainest form: while the fight is on, each loaded battery
	/// fires at the player's ship. An opponent player's ship fires through the realtime server.
	/// </summary>
	void Update()
	{
		CEngagementManager engagement = CEngagementManager.Singleton;
		if (!CHonorGlobals.Singleton.InCombat || engagement.m_fightOver || CPvPManager.Singleton.m_playingPvPAgainstPlayer)
			return;
		for (int i = 0; i < GunnerySystem.m_missileBatteries.Count; i++)
			if (GunnerySystem.m_missileBatteries[i].m_loadedMissile != null)
				GunnerySystem.FireBattery(i, m_missileLayer, 0);
	}
}
