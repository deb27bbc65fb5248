/// <summary>
/// One system of the player's ship, with its definition.
/// </summary>
public class CPlayerShipSystem
{
	public HonorStatic.CSystemDef m_def;
}
