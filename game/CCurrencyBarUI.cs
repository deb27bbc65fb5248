using UnityEngine;

/// <summary>
/// A window's currency bar, with its button to the store.
/// </summary>
public class CCurrencyBarUI : MonoBehaviour
{
	public GameObject m_storeButton;
}
