/// <summary>
/// One system of the player's ship, with its definition.
/// </summary>
public class CPlayerShipSystem
{
	public HonorStatic.CSystemDef m_def;
	/// <summary>The damage the system took in the fight.</summary>
	public float m_accumulatedDamage;
}
