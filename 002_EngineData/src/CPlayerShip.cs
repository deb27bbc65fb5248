using System.Collections.Generic;

/// <summary>
/// A ship the player owns.
/// </summary>
public class CPlayerShip
{
	public CPlayerShipData m_data = new CPlayerShipData();
	/// <summary>The skin shown on the ship now (see CPlayer.ApplyShipSkin).</summary>
	public int m_skinID;

	/// <summary>The ship's tiles on fire.</summary>
	public List<CShipRoomTile> m_fireTiles = new List<CShipRoomTile>();

	/// <summary>Every fire still burning explodes, and the tiles are no longer on fire.</summary>
	public void ExplodeAllFireTiles()
	{
		if (m_fireTiles.Count > 0)
		{
			CHonorGlobals.Singleton.PlaySound(HonorAudio.MINIGAME_TILE_EXPLODE);
			m_fireTiles.Clear();
		}
	}

	/// <summary>The hull's health; missile hits take it down.</summary>
	public float HullHealth { get; set; }

	/// <summary>The ship model's locators in a fight, by locator type (CShipLocator.m_type).</summary>
	public List<CShipLocator>[] Locators { get; set; }

	/// <summary>The ship's systems by system type; a system the ship lacks is null.</summary>
	public CPlayerShipSystem[] Systems { get; set; }
	/// <summary>The system being healed now, or null.</summary>
	public CPlayerShipSystem m_systemHealing;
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
