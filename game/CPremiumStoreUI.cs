/// <summary>
/// The premium store window: its items and the button that leaves it.
/// </summary>
public class CPremiumStoreUI : CWindow
{
	public CInventoryUI m_inventory;
	public UIButton m_leaveButton;

	/// <summary>Opens on the store's items, each with its count and price as they stand now.</summary>
	public override void Open()
	{
		base.Open();
		m_inventory.Reset();
		m_inventory.AddItems(CStaticDataCache.Singleton.m_storeItemData.Count, SetupItem);
	}

	void SetupItem(CUIEventReceiver item, int index)
	{
		HonorStatic.CStoreItemData data = CStaticDataCache.Singleton.m_storeItemData[index];
		((CStoreItemUI)item).Setup(data, data.m_uiName, data.ItemCount, data.PriceString);
		item.m_clickedCallback = ItemClicked;
	}

	/// <summary>
	/// A click buys an item sold for gems. An item without a gem price (an app-store product, or the
	/// refill at full charges) is listed, and nothing here sells it, whatever its dollar price.
	/// </summary>
	void ItemClicked(CUIEventReceiver item)
	{
		HonorStatic.CStoreItemData data = (HonorStatic.CStoreItemData)item.m_storedData;
		if (data.GemPrice <= 0)
		{
			return;
		}
		COutpostUI.Buy(data.m_uiName, data.GemPrice, () =>
		{
			// The store's item types: 1 missiles of the item's key, 2 the warp charge refill.
			if (data.m_itemType == 2)
			{
				CWarpChargeManager.Singleton.WarpCharges += data.ItemCount;
			}
			else if (data.m_itemType == 1)
			{
				CHonorGlobals.Singleton.PlayerData.AddMissiles(data.m_itemID, data.ItemCount);
			}
			Open();
		});
	}

	/// <summary>The Leave button: the store closes.</summary>
	public void Leave()
	{
		CWindowManager.Singleton.CloseWindow("PremiumStore");
	}
}
