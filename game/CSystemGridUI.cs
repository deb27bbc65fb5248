using UnityEngine;

/// <summary>
/// A system room's grid of tiles, with the pool of gem rewards its minigame hands out.
/// </summary>
public class CSystemGridUI : MonoBehaviour
{
	public GameObject m_minigameRewardPrefab;
	public int m_numMinigameRewards;
	public GameObjectPoolManager m_minigameRewards = new GameObjectPoolManager();
	/// <summary>The view made for each tile of the room, laid out m_tileSize apart by row and column.</summary>
	public GameObject m_tilePrefab;
	public float m_tileSize = 64;

	private CPlayerShipSystem m_system;

	void Awake()
	{
		m_minigameRewards.PreloadObject(m_minigameRewardPrefab, m_numMinigameRewards, transform);
	}

	/// <summary>
	/// Takes a collected gem reward back into the pool.
	/// </summary>
	public void ReleaseMinigameReward(CMinigameRewardItemUI reward)
	{
		m_minigameRewards.ReleaseObject(reward);
	}

	/// <summary>
	/// Shows one view for each tile of the system's room, in place of the room shown before; null
	/// shows none. A click on a tile collects what its component holds, if anything, else selects its fitted
	/// component for upgrading, and a component of the
	/// inventory dropped on an empty pad is fitted there.
	/// </summary>
	public void ShowRoom(CPlayerShipSystem system)
	{
		if (m_system != null)
		{
			foreach (CShipRoomTile tile in m_system.m_grid)
			{
				if (tile != null && tile.m_ui != null)
				{
					tile.m_ui.transform.parent = null;
					Destroy(tile.m_ui.gameObject);
					tile.m_ui = null;
				}
			}
		}
		m_system = system;
		if (system == null)
		{
			return;
		}
		for (int row = 0; row < system.m_grid.GetLength(0); row++)
		{
			for (int col = 0; col < system.m_grid.GetLength(1); col++)
			{
				CShipRoomTile tile = system.m_grid[row, col];
				if (tile == null)
				{
					continue;
				}
				GameObject go = (GameObject)Instantiate(m_tilePrefab);
				go.transform.parent = transform;
				go.transform.localPosition = new Vector3(col * m_tileSize, -row * m_tileSize, 0);
				go.transform.localScale = Vector3.one;
				tile.m_ui = go.GetComponent<CShipRoomTileUI>();
				tile.m_ui.m_storedData = tile;
				tile.m_ui.m_clickedCallback = TileClicked;
				tile.m_ui.m_dropCallback = ComponentDropped;
			}
		}
	}

	private void TileClicked(CUIEventReceiver receiver)
	{
		CShipComponent component = ((CShipRoomTile)receiver.m_storedData).m_currState.SlottedComponent;
		if (component == null || !component.Slotted)
		{
			return;
		}
		if (component.CurrentAmount1 > 0 || component.CurrentAmount2 > 0)
		{
			component.CollectResources();
		}
		else
		{
			((CComponentPanelUI)CWindowManager.Singleton.GetWindow("RoomPanel")).SelectComponent(component);
		}
	}

	private void ComponentDropped(GameObject dropped, CUIEventReceiver receiver)
	{
		CShipRoomTile tile = (CShipRoomTile)receiver.m_storedData;
		CShipComponent component = dropped.GetComponent<CUIEventReceiver>().m_storedData as CShipComponent;
		if (component != null && tile.TileType == HonorData.TileDef.TileType.kComponentBase && tile.m_currState.SlottedComponent == null
			&& component.Slot(tile, false))
		{
			if (CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode)
			{
				CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponent = component;
				CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponentOriginalLevel = component.Level;
			}
			CHonorGlobals.Singleton.PlayerData.SavePlayer();
			((CComponentPanelUI)CWindowManager.Singleton.GetWindow("RoomPanel")).FillInventory();
		}
	}
}
