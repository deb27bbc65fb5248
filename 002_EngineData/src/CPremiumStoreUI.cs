/// <summary>
/// The premium store window: its items and the button that leaves it.
/// </summary>
public class CPremiumStoreUI : CWindow
{
	public CInventoryUI m_inventory;
	public UIButton m_leaveButton;

	/// <summary>The Leave button: the store closes.</summary>
	public void Leave()
	{
		CWindowManager.Singleton.CloseWindow("PremiumStore");
	}
}
