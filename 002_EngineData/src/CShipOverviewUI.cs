/// <summary>
/// The ship overview window (the bridge): the ship's rooms, inventory and ship details.
/// </summary>
public class CShipOverviewUI : CWindow
{
	public CInventoryUI m_inventory;
}
