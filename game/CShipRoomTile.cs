/// <summary>
/// A tile of one of the ship's rooms in play: its kind from the room layout and its state now.
/// </summary>
public class CShipRoomTile
{
	public HonorData.TileDef.TileType TileType { get; set; }
	public CShipTileState m_currState = new CShipTileState();
	/// <summary>The system whose room holds the tile, and the tile's place in the room's grid.</summary>
	public CPlayerShipSystem m_system;
	public int m_slotRow;
	public int m_slotCol;
	/// <summary>The tile's view while the room panel shows it, else null.</summary>
	public CShipRoomTileUI m_ui;

	/// <summary>The system's CStaticDataCache.eShipSystemTypes.</summary>
	public int SystemType
	{
		get { return (int)m_system.m_def.SystemType; }
	}
}

/// <summary>
/// What a ship tile holds now.
/// </summary>
public class CShipTileState
{
	public bool ContainsConduit { get; set; }
	/// <summary>True while power reaches the tile from an outlet of its room.</summary>
	public bool Powered { get; set; }
	/// <summary>The component fitted on the tile (a pad), or null.</summary>
	public CShipComponent SlottedComponent { get; set; }
}
