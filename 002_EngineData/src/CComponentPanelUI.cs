/// <summary>
/// The RoomPanel window: a system room with its grid.
/// </summary>
public class CComponentPanelUI : CWindow
{
	public CSystemGridUI m_grid;
}
