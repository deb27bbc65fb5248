/// <summary>
/// An item of the premium store; m_storedData holds its HonorStatic.CStoreItemData.
/// </summary>
public class CStoreItemUI : CUIEventReceiver
{
}
