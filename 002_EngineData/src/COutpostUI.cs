/// <summary>
/// The Outpost window, where currency is spent.
/// </summary>
public class COutpostUI : CWindow
{
	/// <summary>
	/// Whether the player holds at least amount of the currency (0 metal, 1 crystal, 2 premium).
	/// </summary>
	public static bool PlayerHasSufficientCurrency(int amount, int currencyType)
	{
		return CHonorGlobals.Singleton.PlayerData.GetCurrency(currencyType) >= amount;
	}
}
