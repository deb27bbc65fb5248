/// <summary>
/// Holds a CShipCrewDef in m_def; the constructor sets nothing else.
/// </summary>
public class CShipCrew
{
	public CShipCrew()
	{
	}

	public CShipCrewDef m_def;
}
