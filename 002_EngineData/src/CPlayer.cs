using System.Collections.Generic;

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

	/// <summary>The player's PvP record, once there is one, at index 0.</summary>
	public List<CPvPData> m_pvpData = new List<CPvPData>();

	/// <summary>The stars held before the last PvP match; 0 without a record.</summary>
	public int PvPPreviousPoints
	{
		get { return m_pvpData.Count > 0 ? m_pvpData[0].m_previousPoints : 0; }
	}

	/// <summary>The amount of a currency: 0 metal, 1 crystal, 2 premium (gems).</summary>
	public int GetCurrency(int currencyType)
	{
		return currencyType == 0 ? m_data.m_metal : currencyType == 1 ? m_data.m_crystal : m_data.m_premiumCurrency;
	}

	public void AddCurrency(int amount, int currencyType)
	{
		if (currencyType == 0)
			m_data.m_metal += amount;
		else if (currencyType == 1)
			m_data.m_crystal += amount;
		else
			m_data.m_premiumCurrency += amount;
	}

	public void SpendCurrency(int amount, int currencyType)
	{
		AddCurrency(-amount, currencyType);
	}

	/// <summary>
	/// Puts the three currencies in the player data's pending save.
	/// </summary>
	public void SaveCurrency()
	{
		m_data.AddPendingSave(PersistentDataObject.MemberName(() => m_data.m_metal), m_data.m_metal);
		m_data.AddPendingSave(PersistentDataObject.MemberName(() => m_data.m_crystal), m_data.m_crystal);
		m_data.AddPendingSave(PersistentDataObject.MemberName(() => m_data.m_premiumCurrency), m_data.m_premiumCurrency);
	}
}

/// <summary>
/// The player's saved data.
/// </summary>
public class CPlayerData : PersistentDataObject
{
	public bool m_tutorialMode;
	public string PlayerPortrait { get; set; }
	public string PvpName { get; set; }
	public int m_metal;
	public int m_crystal;
	public int m_premiumCurrency;
}
