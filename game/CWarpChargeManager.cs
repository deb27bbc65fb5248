/// <summary>
/// The player's warp charges: each jump to an encounter uses one, up to a maximum.
/// </summary>
public class CWarpChargeManager
{
	public static CWarpChargeManager Singleton { get; private set; }

	public int WarpCharges { get; set; }
	public int MaxWarpCharges { get; set; }

	public static void Create()
	{
		Singleton = new CWarpChargeManager();
	}

	/// <summary>
	/// Uses a charge for the jump to the encounter; false when none is left. A live event that travels
	/// on to its encounter was paid at its instructions (CNewsUI), so that trip uses none.
	/// </summary>
	public bool UseWarpCharge(HonorData.Encounter encounter)
	{
		if (CLiveEventManager.Singleton.ShouldPerformEventSpecificPostSectorLoad())
			return true;
		if (WarpCharges <= 0)
			return false;
		WarpCharges--;
		return true;
	}
}
