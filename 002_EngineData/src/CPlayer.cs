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

	// The saved location: members that CGameFlow names; their work is the next part's.
	public void ParseLocationIDs()
	{
	}

	public void PackLocationIDs()
	{
	}
}

/// <summary>
/// The player's saved data.
/// </summary>
public class CPlayerData
{
	public bool m_tutorialMode;
	public string PlayerPortrait { get; set; }
}
