/// <summary>
/// The screen before an encounter: the officers' combat bonuses for it.
/// </summary>
public class CStartEncounterScreen : CWindow
{
	public UITable m_officerBuffTable;
}
