using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current encounter: its data, its dialogue and the missile pools shared by its engagements.
/// </summary>
public class EncounterManager : MonoBehaviour
{
	public static EncounterManager s_encounterManager;
	public static EncounterManager Singleton { get { return s_encounterManager; } }

	void Awake()
	{
		s_encounterManager = this;
	}

	// Named by CGameFlow.Travel; its work is the next part's.
	public void StartDialogue(HonorData.Encounter encounter)
	{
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
