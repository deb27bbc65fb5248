/// <summary>
/// The RoomPanel window: a system room with its grid.
/// </summary>
public class CComponentPanelUI : CWindow
{
	public CSystemGridUI m_grid;
	/// <summary>The system shown, a CStaticDataCache.eShipSystemTypes.</summary>
	public int m_systemType;
	/// <summary>The component inventory and the system information, each a sliding panel.</summary>
	public CInventoryUI m_inventory;
	public CSlidingUI m_systemInfo;
	public CCurrencyBarUI m_currencyBar;
}
