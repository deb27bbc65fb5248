using HonorStatic;

/// <summary>
/// Kinds of loot. The first two are numbered as eInventoryItemType, so a loot item of either names
/// an inventory item def.
/// </summary>
public enum eLootType
{
	kMissile,
	kComponent,
	kCrew,
	kConduit,
	kMetal,
	kCrystal,
	kGem,
	kQuestItem
}

/// <summary>
/// One entry of a battle's or a cargo pod's loot: its kind, the item's database key and how many.
/// </summary>
public class CLootItem
{
	public eLootType m_itemType;
	public int m_itemID;
	public int m_count;

	public CLootItem(eLootType itemType, int itemID, int count)
	{
		m_itemType = itemType;
		m_itemID = itemID;
		m_count = count;
	}

	/// <summary>
	/// The missile or component def of the item; null for other kinds or an unknown key.
	/// </summary>
	public CInventoryItemDef ItemDef
	{
		get
		{
			if (m_itemType > eLootType.kComponent)
				return null;
			return CStaticDataCache.GetInventoryItemDef((eInventoryItemType)m_itemType, m_itemID);
		}
	}
}
