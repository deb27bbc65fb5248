/// <summary>
/// A defence system of a ship in a fight: its live strength, against the ship's system it
/// stands for.
/// </summary>
public class CCombatDefenseSystem : CPausableMonoBehaviour
{
	public CPlayerShipSystem System { get; private set; }
	/// <summary>The system's live strength; damage takes it below System.MaxStrength.</summary>
	public int CurrentStrength { get; set; }

	public void Init(CPlayerShipSystem system)
	{
		System = system;
		CurrentStrength = system.CurrentStrength;
	}
}
