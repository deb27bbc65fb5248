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

	// The saved location: members that CGameFlow names; their work is the next part's.
	public void ParseLocationIDs()
	{
	}

	public void PackLocationIDs()
	{
	}

	/// <summary>The sector's story mission being played; -1 for none.</summary>
	public int m_currentStoryNum = -1;

	/// <summary>
	/// Sends the player's saved data (what LoadPlayer reads back) to the game server, which keeps it
	/// for the account signed in.
	/// </summary>
	public void SavePlayer()
	{
		System.Collections.Hashtable player = new System.Collections.Hashtable();
		player["portrait"] = m_data.PlayerPortrait;
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("player", MiniJSON.jsonEncode(player));
		IMGameFace.OpenURL(IMGameFace.m_gameServerURL + "SavePlayer.php", form);
	}
}

/// <summary>
/// The player's saved data.
/// </summary>
public class CPlayerData
{
	public bool m_tutorialMode;
	public string PlayerPortrait { get; set; }
	/// <summary>The name shown on the leaderboard and in PvP.</summary>
	public string PvpName { get; set; }
	/// <summary>Amounts of each currency: Metal, Crystal, Prestige.</summary>
	public int[] m_currency = new int[3];
}
