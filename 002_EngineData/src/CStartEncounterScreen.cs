/// <summary>
/// The screen before an encounter: the officers' combat bonuses for it, and the engage button that
/// starts its fight.
/// </summary>
public class CStartEncounterScreen : CWindow
{
	public UITable m_officerBuffTable;

	public void Engage()
	{
		CEngagementManager.Singleton.StartEngagement(EncounterManager.Singleton.m_encounterData);
	}
}
