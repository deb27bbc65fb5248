using UnityEngine;

/// <summary>
/// The star map's mission menu: the place chosen, and the warp button (the one the tutorial points
/// at) that travels to its encounter. The colours of the missions' base requirements are set up
/// once; CHonorUIRoot.Shutdown clears the flag so a new UI root sets them up again.
/// </summary>
public class CMissionMenu : MonoBehaviour
{
	public static bool s_baseReqColorInitd = false;

	public UIButton m_tutorialWarpButton;
	public UILabel m_name;
	/// <summary>The place chosen, or null.</summary>
	public HonorData.SectorEntry m_entry;

	/// <summary>Shows the place chosen; null hides the menu.</summary>
	public void Show(HonorData.SectorEntry entry)
	{
		m_entry = entry;
		gameObject.SetActive(entry != null);
		if (entry != null)
			m_name.text = entry.m_nodeName;
	}

	/// <summary>
	/// The warp button: the entry becomes the current one and the player travels to its own
	/// encounter, else to one of its encounters.
	/// </summary>
	public void Warp()
	{
		CHonorGlobals.Singleton.m_currentSectorEntry = m_entry;
		CHonorGlobals.Singleton.PlayerData.m_currentStoryNum = m_entry.m_storyMissionNumber;
		HonorData.Encounter encounter = m_entry.m_encounterPointer ?? EncounterManager.Singleton.GetRandomEncounter(m_entry);
		CHonorGlobals.Singleton.GameFlow.Travel(encounter);
	}
}
