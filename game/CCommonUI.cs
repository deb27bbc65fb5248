using UnityEngine;

/// <summary>
/// The CommonUI window: the items shown over the main screens (options and store buttons, the
/// currency bar) and the notifications and help button.
/// </summary>
public class CCommonUI : CWindow
{
	public static CCommonUI s_commonUI = null;

	public GameObject m_optionsButton;
	public GameObject m_storeButton;
	public GameObject m_currency;

	public override void Awake()
	{
		base.Awake();
		s_commonUI = this;
	}

	public void HideAllMainWindowItems()
	{
		ShowOptionsButton(false);
		EnableStoreButton(false);
		ShowCurrency(false);
	}

	public void ShowOptionsButton(bool show)
	{
		m_optionsButton.SetActive(show);
	}

	public void EnableStoreButton(bool enable)
	{
		m_storeButton.SetActive(enable);
	}

	public void ShowCurrency(bool show)
	{
		m_currency.SetActive(show);
	}
}
