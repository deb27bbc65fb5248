/// <summary>
/// A tile of one of the ship's rooms in play: its kind from the room layout and its state now.
/// </summary>
public class CShipRoomTile
{
	public HonorData.TileDef.TileType TileType { get; set; }
	public CShipTileState m_currState = new CShipTileState();
}

/// <summary>
/// What a ship tile holds now.
/// </summary>
public class CShipTileState
{
	public bool ContainsConduit { get; set; }
}
