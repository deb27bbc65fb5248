using System.Collections.Generic;
using UnityEngine;
using HonorStatic;

/// <summary>
/// The ship's weapons in a fight: it makes its missile batteries from the system's data and runs
/// their reloads.
/// </summary>
public class CCombatGunnerySystem : CPausableMonoBehaviour
{
	public WeaponsSystemDef m_def;
	public List<CMissileBattery> m_missileBatteries = new List<CMissileBattery>();

	private int m_numMissilesPerBattery;

	public CCombatShipBase OwnerShip { get; private set; }

	/// <summary>The system's live strength; at zero or below it is knocked out.</summary>
	public int CurrentStrength { get; set; }

	/// <summary>Scales the missiles' reload times; 1 leaves them as they are.</summary>
	public float ReloadTime { get; set; }

	public float MissileSpeedMod { get; set; }

	public int NumMissilesPerBatteries
	{
		get { return m_numMissilesPerBattery; }
	}

	public void Init(CCombatShipBase ship, WeaponsSystemDef def, MissileDef initialMissile)
	{
		OwnerShip = ship;
		m_def = def;
		CurrentStrength = def.m_systemData.m_maxLevel;
		ReloadTime = 1f;
		MissileSpeedMod = 1f;

		for (int i = 0; i < def.m_systemData.m_numMissileBatteries; i++)
		{
			CMissileBattery battery = new CMissileBattery();
			m_missileBatteries.Add(battery);
			battery.Init(this, initialMissile, def.m_systemData.m_numMissilesPerBattery, null, !ship.PlayerData.m_player);
		}
	}

	/// <summary>
	/// Takes the number of missiles a battery loads from the system's data.
	/// </summary>
	public void UpdateMissileCounts(CMissileBattery battery)
	{
		m_numMissilesPerBattery = m_def.m_systemData.m_numMissilesPerBattery;
	}

	/// <summary>Fires the battery's loaded salvo at the other ship of the engagement.</summary>
	public bool FireBattery(int batteryIndex, int missileLayer, int salvoID)
	{
		CEngagementManager engagement = CEngagementManager.Singleton;
		CCombatShipBase target = OwnerShip == engagement.GetPlayerShip() ? engagement.GetAIShip() : engagement.GetPlayerShip();
		return m_missileBatteries[batteryIndex].FireSalvo(target.gameObject.GetInstanceID(), missileLayer, "MissileLaunch", salvoID);
	}

	/// <summary>
	/// Fires one counter missile (the first defensive missile type) from the ship at a missile taken
	/// out of a salvo; it destroys it with the effect when it reaches it.
	/// </summary>
	public void FireDefensiveBattery(GameObject target, Vector3 targetPosition, CParticleManagerCombat.eParticleValue effect, int missileLayer, int targetIndex)
	{
		GameObject missileGO = EncounterManager.s_missileGameObjects.GetNextObject(EncounterManager.s_sourceMissileGameObject, true);
		bool fromPool = missileGO != null;
		if (!fromPool)
			missileGO = (GameObject)Instantiate(EncounterManager.s_sourceMissileGameObject);
		missileGO.layer = missileLayer;
		missileGO.transform.parent = CEngagementManager.Singleton.m_missileParent.transform;

		CFiredMissileBase missile = missileGO.GetComponent<CFiredMissileBase>();
		missile.m_isBPL = false;
		missile.SetMissileDef(CStaticDataCache.Singleton.m_missileDefs.Find(def => def.m_defenseMissile));
		missile.m_numMissilesInSalvo = 1;
		missile.m_initialNumMissilesInSalvo = 1;
		missile.m_managedTargetsExplodeEffect = effect;
		missile.m_fromMissilePool = fromPool;
		missile.m_targetIndex = targetIndex;
		missile.Fire(OwnerShip, target, Color.white, transform.position, MissileSpeedMod, -1);
	}

	protected override void PausableUpdate(float deltaTime)
	{
		for (int i = 0; i < m_missileBatteries.Count; i++)
			m_missileBatteries[i].Update(deltaTime);
	}
}
