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
}
