using UnityEngine;

/// <summary>
/// A window's list of items, laid out in a table.
/// </summary>
public class CInventoryUI : MonoBehaviour
{
	public UITable m_itemTable;

	/// <summary>
	/// Lays the items out afresh, after items were added or taken away.
	/// </summary>
	public void Setup()
	{
		m_itemTable.Reposition();
	}
}
