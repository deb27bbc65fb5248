/// <summary>
/// An item's record in the player's inventory: the room tile it is fitted on, -1 when none.
/// </summary>
public class CHonorInvItem
{
	public int m_row;
	public int m_col;
}
