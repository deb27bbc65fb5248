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

	/// <summary>The encounter traveled to.</summary>
	public HonorData.Encounter m_encounterData;

	/// <summary>Starts the encounter's dialogue: it becomes the current encounter.</summary>
	public void StartDialogue(HonorData.Encounter encounter)
	{
		m_encounterData = encounter;
	}
}
