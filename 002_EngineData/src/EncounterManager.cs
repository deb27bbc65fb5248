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

	/// <summary>The encounter being fought, or null.</summary>
	public HonorData.Encounter m_encounterData;
	/// <summary>Set while the next wave of a multi-wave encounter starts; StartCombat clears it.</summary>
	public bool m_startingNextMultiWave;

	/// <summary>
	/// Forgets the encounter once it is over.
	/// </summary>
	public void UnloadEncounter()
	{
		m_encounterData = null;
	}
}
