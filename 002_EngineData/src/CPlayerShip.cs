/// <summary>
/// A ship the player owns.
/// </summary>
public class CPlayerShip
{
	public CPlayerShipData m_data = new CPlayerShipData();
	/// <summary>The skin shown on the ship now (see CPlayer.ApplyShipSkin).</summary>
	public int m_skinID;

	// Named by CGameFlow.Travel; its work is the next part's.
	public void ExplodeAllFireTiles()
	{
	}

	private CPlayerShipSystem[] m_systems = new CPlayerShipSystem[(int)CStaticDataCache.eShipSystemTypes.kMaxSystems];

	/// <summary>The ship's systems by CStaticDataCache.eShipSystemTypes; null where the ship has none.</summary>
	public CPlayerShipSystem[] Systems
	{
		get { return m_systems; }
	}
}

/// <summary>
/// A player ship's saved data: m_defID is the key of its ShipDef.
/// </summary>
public class CPlayerShipData
{
	public int m_defID;
	public int m_skinID;

	public int ShipID
	{
		get { return m_defID; }
	}
}
