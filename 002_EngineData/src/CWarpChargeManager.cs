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
}
