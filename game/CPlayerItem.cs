using System;

/// <summary>
/// An item the player owns: its definition by item type and ID, its inventory record (which holds
/// where it is fitted), and its timers; DateTime.MinValue marks a timer that is not running.
/// </summary>
public class CPlayerItem
{
	public int m_id;
	/// <summary>The key of the item's definition, and its eInventoryItemType.</summary>
	public int m_itemID;
	public int m_itemType;
	public CHonorInvItem m_invItem;
	public int m_slottedShipIndex = -1;
	public CStaticDataCache.eShipSystemTypes m_system = CStaticDataCache.eShipSystemTypes.kNone;
	public DateTime m_timeStartedSlotting = DateTime.MinValue;
	public DateTime m_timeStartedUpgrading = DateTime.MinValue;
	public DateTime m_timeLastCollected = DateTime.MinValue;

	/// <summary>The row of the tile the item is fitted on, -1 when it is not; kept in the inventory record.</summary>
	public int m_row
	{
		get { return m_invItem.m_row; }
		set { m_invItem.m_row = value; }
	}

	public int m_col
	{
		get { return m_invItem.m_col; }
		set { m_invItem.m_col = value; }
	}

	/// <summary>The item's definition; setting it makes the item that definition's item.</summary>
	public HonorStatic.CInventoryItemDef ItemDef
	{
		get { return CStaticDataCache.GetInventoryItemDef((eInventoryItemType)m_itemType, m_itemID); }
		set { m_itemID = value.m_baseData.key; }
	}
}
