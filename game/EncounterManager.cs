using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current encounter: its data, its dialogue and the missile pools shared by its engagements.
/// </summary>
public class EncounterManager : MonoBehaviour
{
	public static EncounterManager s_encounterManager;
	public static EncounterManager Singleton { get { return s_encounterManager; } }

	public static GameObjectPoolManager s_missileGameObjects;
	public static GameObjectPoolManager s_BPLGameObjects;
	public static GameObjectPoolManager s_missileParticleHandlers;
	public static GameObject s_sourceMissileGameObject;
	public static GameObject s_sourceBPLGameObject;
	public static GameObject s_sourceMissileParticleHandler;

	public int m_missilePoolSize = 10;
	public int m_BPLPoolSize = 4;

	void Awake()
	{
		s_encounterManager = this;

		s_sourceMissileGameObject = Resources.Load("Combat/MissileTemplate") as GameObject;
		s_sourceBPLGameObject = Resources.Load("Combat/BombPumpedLaser") as GameObject;
		s_sourceMissileParticleHandler = Resources.Load("Combat/MissileParticleHandler") as GameObject;
		s_missileGameObjects = new GameObjectPoolManager();
		s_BPLGameObjects = new GameObjectPoolManager();
		s_missileParticleHandlers = new GameObjectPoolManager();
		s_missileGameObjects.PreloadObject(s_sourceMissileGameObject, m_missilePoolSize, transform);
		s_BPLGameObjects.PreloadObject(s_sourceBPLGameObject, m_BPLPoolSize, transform);
		s_missileParticleHandlers.PreloadObject(s_sourceMissileParticleHandler, m_missilePoolSize, transform);
	}

	/// <summary>Starts the encounter's dialogue: it becomes the current encounter and its dialogue shows.</summary>
	public void StartDialogue(HonorData.Encounter encounter)
	{
		m_encounterData = encounter;
		CWindowManager.Singleton.OpenWindow("HonorDialog");
	}

	/// <summary>The encounter being fought, or null.</summary>
	public HonorData.Encounter m_encounterData;
	/// <summary>Set while the next wave of a multi-wave encounter starts; StartCombat clears it.</summary>
	public bool m_startingNextMultiWave;

	/// <summary>The officers' combat bonuses taken for this encounter.</summary>
	public List<HonorStatic.OfficerBonusDef> m_bonuses = new List<HonorStatic.OfficerBonusDef>();

	/// <summary>The encounter's bonuses end with it.</summary>
	public void ClearBonuses()
	{
		m_bonuses.Clear();
	}

	/// <summary>
	/// Forgets the encounter once it is over.
	/// </summary>
	public void UnloadEncounter()
	{
		m_encounterData = null;
	}

	/// <summary>
	/// One of the entry's encounters (its Encounter children) at random; null for the current sector
	/// entry. Null when it has none.
	/// </summary>
	public HonorData.Encounter GetRandomEncounter(HonorData.SectorEntry entry)
	{
		List<DataEditor.EditableDataObject> encounters = (entry ?? CHonorGlobals.Singleton.m_currentSectorEntry).GetChildren(typeof(HonorData.Encounter));
		return encounters.Count == 0 ? null : (HonorData.Encounter)encounters[Random.Range(0, encounters.Count)];
	}
}
