/// <summary>
/// The player: the account's data and the ship flown now.
/// </summary>
public class CPlayer
{
	public CPlayerData m_data = new CPlayerData();
	public CPlayerShip m_ship;

	public CPlayerShip Ship
	{
		get { return m_ship; }
	}

	/// <summary>
	/// The player's amount of a currency; the type indexes CHonorUIRoot.s_currencyNames.
	/// </summary>
	public int GetCurrency(int currencyType)
	{
		return m_data.m_currency[currencyType];
	}

	public void AddCurrency(int amount, int currencyType)
	{
		m_data.m_currency[currencyType] += amount;
	}

	public void SpendCurrency(int amount, int currencyType)
	{
		m_data.m_currency[currencyType] -= amount;
	}

	/// <summary>
	/// Shows the skin on the player's ship; with save it also becomes the ship's saved skin.
	/// </summary>
	public static void ApplyShipSkin(int skinID, bool save)
	{
		CPlayerShip ship = CHonorGlobals.Singleton.PlayerData.Ship;
		ship.m_skinID = skinID;
		if (save)
		{
			ship.m_data.m_skinID = skinID;
		}
	}

	/// <summary>Makes the saved location the current sector; with none saved, the filename is empty.</summary>
	public void ParseLocationIDs()
	{
		CHonorGlobals.Singleton.m_currentSectorFilename = m_data.m_location;
	}

	/// <summary>Saves the current sector as the player's location.</summary>
	public void PackLocationIDs()
	{
		m_data.m_location = CHonorGlobals.Singleton.m_currentSectorFilename;
	}
}

/// <summary>
/// The player's saved data.
/// </summary>
public class CPlayerData
{
	public bool m_tutorialMode;
	public string PlayerPortrait { get; set; }
	/// <summary>Amounts of each currency: Metal, Crystal, Prestige.</summary>
	public int[] m_currency = new int[3];
	/// <summary>The saved location: the sector project's filename, or null when none is saved.</summary>
	public string m_location;
}
