using UnityEngine;

/// <summary>
/// A room tile in the room panel: the fitted component's sprite over the tile, a progress bar for
/// fitting and upgrading, and the currency waiting to be collected. It can be dragged to the room's
/// inventory, which takes its fitted component out.
/// </summary>
public class CShipRoomTileUI : CDragDropUI
{
	public IMAnimatedSprite m_overlaySprite;
	public UISlider m_progressBar;
	public GameObject m_collection;
	public UISprite m_collectionIcon;
	public UILabel m_collectionAmount;

	/// <summary>Shows the fitting's progress, 0 to 1; below 0 hides the bar.</summary>
	public void SetSlotting(float progress)
	{
		SetProgress(progress);
	}

	/// <summary>Shows the upgrade's progress, 0 to 1; below 0 hides the bar.</summary>
	public void SetUpgrading(float progress)
	{
		SetProgress(progress);
	}

	private void SetProgress(float progress)
	{
		m_progressBar.gameObject.SetActive(progress >= 0);
		if (progress >= 0)
		{
			m_progressBar.value = progress;
		}
	}

	/// <summary>Shows or hides the amount of the currency (0 metal, 1 crystal) ready to collect.</summary>
	public void ShowCollection(bool show, int currencyType, int amount)
	{
		m_collection.SetActive(show);
		if (show)
		{
			m_collectionIcon.spriteName = CHonorUIRoot.s_currencySpriteNames[currencyType];
			m_collectionAmount.text = amount.ToString();
		}
	}
}
