using UnityEngine;

/// <summary>
/// The story shown after a victory: the first response of the encounter's victory story, until
/// the player goes on.
/// </summary>
public class CPostEncounterStoryScreen : MonoBehaviour
{
	public UILabel m_response;

	public void Display(CAfterCombatUI afterCombat)
	{
		gameObject.SetActive(true);
		m_response.textKey = EncounterManager.Singleton.m_encounterData.m_victory.m_startResponse;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
