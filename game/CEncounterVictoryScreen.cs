using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The after-combat victory screen: the loot the fight won, one loot item each.
/// </summary>
public class CEncounterVictoryScreen : MonoBehaviour
{
	public UIGrid m_lootGrid;
	public GameObject m_lootItemPrefab;
	/// <summary>The loot won, handed in by whoever ends the fight.</summary>
	public List<CLootItem> m_loot = new List<CLootItem>();

	public void DisplayLoot()
	{
		gameObject.SetActive(true);
		foreach (Transform child in m_lootGrid.transform)
			Destroy(child.gameObject);
		foreach (CLootItem loot in m_loot)
		{
			GameObject item = (GameObject)Instantiate(m_lootItemPrefab);
			item.transform.parent = m_lootGrid.transform;
			item.GetComponent<CLootItemUI>().Setup(loot);
		}
		m_lootGrid.Reposition();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
