using UnityEngine;

/// <summary>
/// A list of items made from one item prefab under a table; the owner fills each item through a
/// callback.
/// </summary>
public class CInventoryUI : MonoBehaviour
{
	public delegate void SetupItemCallback(CUIEventReceiver item, int index);

	/// <summary>The item prefab; its root holds a CUIEventReceiver.</summary>
	public GameObject m_itemPrefab;
	public UITable m_itemTable;

	/// <summary>
	/// Makes count items under the table, hands each to setupItem with its index, and lays them out.
	/// </summary>
	public void AddItems(int count, SetupItemCallback setupItem)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject item = (GameObject)Instantiate(m_itemPrefab);
			item.transform.parent = m_itemTable.transform;
			item.transform.localScale = Vector3.one;
			setupItem(item.GetComponent<CUIEventReceiver>(), i);
		}
		m_itemTable.repositionNow = true;
	}

	/// <summary>
	/// Takes every item off the table and destroys it.
	/// </summary>
	public void Reset()
	{
		for (int i = m_itemTable.transform.childCount - 1; i >= 0; i--)
		{
			GameObject item = m_itemTable.transform.GetChild(i).gameObject;
			item.transform.parent = null;
			Destroy(item);
		}
	}

	/// <summary>
	/// Lays the items out afresh, after items were added or taken away.
	/// </summary>
	public void Setup()
	{
		m_itemTable.Reposition();
	}
}
