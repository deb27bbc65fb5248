using System.Collections.Generic;
using HonorData;

/// <summary>
/// One system of the player's ship, with its definition: its room's tiles, its officer and its
/// strength. Power runs from the room's outlets along conduits to the pads beside them.
/// </summary>
public class CPlayerShipSystem
{
	public HonorStatic.CSystemDef m_def;

	private float m_effectiveness = 1f;

	/// <summary>How well the system works after its damage, 1 when undamaged.</summary>
	public float Effectiveness
	{
		get { return m_effectiveness; }
		set { m_effectiveness = value; }
	}
	/// <summary>The damage the system took in the fight.</summary>
	public float m_accumulatedDamage;
	/// <summary>The ship that has the system.</summary>
	public CPlayerShip m_owner;
	/// <summary>The room's tiles by row and column; null where the room has none.</summary>
	public CShipRoomTile[,] m_grid;
	/// <summary>The pads components are fitted on, and the outlets power comes from.</summary>
	public List<CShipRoomTile> ComponentTiles { get; } = new List<CShipRoomTile>();
	public List<CShipRoomTile> OutletTiles { get; } = new List<CShipRoomTile>();
	public CPlayerOfficer Officer { get; set; }
	/// <summary>The system's strength now; damage takes it below MaxStrength.</summary>
	public int CurrentStrength { get; set; }

	public int MaxStrength
	{
		get { return m_def.m_baseSystemData.m_maxLevel; }
	}

	/// <summary>Makes the room's tiles from the system's room layout, at full strength.</summary>
	public void CreateRoom()
	{
		RoomTile[,] layout = m_def.m_roomLayout.m_roomTiles;
		m_grid = new CShipRoomTile[layout.GetLength(0), layout.GetLength(1)];
		for (int row = 0; row < layout.GetLength(0); row++)
		{
			for (int col = 0; col < layout.GetLength(1); col++)
			{
				if (layout[row, col] == null)
					continue;
				CShipRoomTile tile = new CShipRoomTile { TileType = layout[row, col].tile.m_tileType, m_system = this, m_slotRow = row, m_slotCol = col };
				m_grid[row, col] = tile;
				if (tile.TileType == TileDef.TileType.kComponentBase)
					ComponentTiles.Add(tile);
				else if (tile.TileType == TileDef.TileType.kOutlet)
					OutletTiles.Add(tile);
			}
		}
		CurrentStrength = MaxStrength;
	}

	/// <summary>
	/// Powers the outlets, the conduits joined to them, and the pads beside those; then each fitted
	/// component starts or stops collecting by its pad's power.
	/// </summary>
	public void UpdatePower()
	{
		foreach (CShipRoomTile tile in m_grid)
			if (tile != null)
				tile.m_currState.Powered = tile.TileType == TileDef.TileType.kOutlet;

		Queue<CShipRoomTile> reached = new Queue<CShipRoomTile>(OutletTiles);
		while (reached.Count > 0)
		{
			CShipRoomTile tile = reached.Dequeue();
			foreach (CShipRoomTile next in new[] { GetTile(tile.m_slotRow + 1, tile.m_slotCol), GetTile(tile.m_slotRow - 1, tile.m_slotCol),
				GetTile(tile.m_slotRow, tile.m_slotCol + 1), GetTile(tile.m_slotRow, tile.m_slotCol - 1) })
			{
				if (next == null || next.m_currState.Powered)
					continue;
				if (next.TileType == TileDef.TileType.kConduit)
				{
					next.m_currState.Powered = true;
					reached.Enqueue(next);
				}
				else if (next.TileType == TileDef.TileType.kComponentBase)
				{
					next.m_currState.Powered = true;
				}
			}
		}

		foreach (CShipRoomTile pad in ComponentTiles)
		{
			CShipComponent component = pad.m_currState.SlottedComponent;
			if (component != null && component.Slotted)
			{
				component.UpdateCollecting();
				component.m_poweredBefore = pad.m_currState.Powered;
			}
		}
	}

	// The crew are not drawn outside the engine, so they have no positions to update.
	public void UpdateCrewPositions()
	{
	}

	private CShipRoomTile GetTile(int row, int col)
	{
		if (row < 0 || col < 0 || row >= m_grid.GetLength(0) || col >= m_grid.GetLength(1))
			return null;
		return m_grid[row, col];
	}
}
