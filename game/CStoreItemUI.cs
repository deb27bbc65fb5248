/// <summary>
/// An item of the premium store; m_storedData holds its HonorStatic.CStoreItemData. The outpost
/// lists its missiles and components with it too, m_storedData holding their definitions.
/// </summary>
public class CStoreItemUI : CUIEventReceiver
{
	public UILabel m_name;
	public UILabel m_count;
	public UILabel m_price;

	/// <summary>Shows the item's name, how many it gives and its price.</summary>
	public void Setup(object data, string itemName, int count, string price)
	{
		m_storedData = data;
		m_name.text = itemName;
		m_count.text = count.ToString();
		m_price.text = price;
	}
}
