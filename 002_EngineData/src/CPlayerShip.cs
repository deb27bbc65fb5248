using System.Collections.Generic;

/// <summary>
/// A ship the player owns.
/// </summary>
public class CPlayerShip
{
	public CPlayerShipData m_data = new CPlayerShipData();

	/// <summary>The hull's health; missile hits take it down.</summary>
	public float HullHealth { get; set; }

	/// <summary>The ship model's locators in a fight, by locator type (CShipLocator.m_type).</summary>
	public List<CShipLocator>[] Locators { get; set; }
}

/// <summary>
/// A player ship's saved data: m_defID is the key of its ShipDef.
/// </summary>
public class CPlayerShipData
{
	public int m_defID;
}
