/// <summary>
/// One system of the player's ship, with its definition.
/// </summary>
public class CPlayerShipSystem
{
	public HonorStatic.CSystemDef m_def;

	private float m_effectiveness = 1f;

	/// <summary>How well the system works after its damage, 1 when undamaged.</summary>
	public float Effectiveness
	{
		get { return m_effectiveness; }
		set { m_effectiveness = value; }
	}
	/// <summary>The damage the system took in the fight.</summary>
	public float m_accumulatedDamage;
}
