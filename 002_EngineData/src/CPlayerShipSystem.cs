/// <summary>
/// One system of a ship the player owns.
/// </summary>
public class CPlayerShipSystem
{
	public HonorStatic.CSystemDef m_def;
}
