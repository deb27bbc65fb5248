using UnityEngine;

/// <summary>
/// An item of the ship details' lists: a skin of the player's ship, which can be previewed, or a
/// ship the player may fly in PvP. It shows the name and, once its thumbnail project has loaded,
/// the thumbnail whose file has that name.
/// </summary>
public class CSkinItemUI : CUIEventReceiver
{
	public UILabel m_name;
	public UITexture m_thumbnail;
	public GameObject m_previewButton;

	private HonorStatic.CSkinsData m_skin;
	private HonorStatic.CPvpShipData m_ship;
	private UIPanel m_clickBlockingOverlay;
	private string m_thumbnailName;

	/// <summary>
	/// A skin. itemsChanged is the owner's rebuild for changes to its lists, which a preview does
	/// not make; selected shows the item's highlight.
	/// </summary>
	public void Setup(HonorStatic.CSkinsData skin, CallbackFunc itemsChanged, UIPanel clickBlockingOverlay, bool selected)
	{
		m_skin = skin;
		m_clickBlockingOverlay = clickBlockingOverlay;
		m_previewButton.SetActive(true);
		Setup(skin.m_name, selected, CShipDetailsUI.s_skinThumbnailsLoaded, CHonorGlobals.Singleton.m_shipSkinThumbnailProject);
	}

	/// <summary>
	/// A PvP ship, shown with its icon.
	/// </summary>
	public void Setup(HonorStatic.CPvpShipData ship, CallbackFunc itemsChanged, UIPanel clickBlockingOverlay, bool selected)
	{
		m_ship = ship;
		m_previewButton.SetActive(false);
		Setup(ship.m_name, selected, CShipDetailsUI.s_shipThumbnailsLoaded, CHonorGlobals.Singleton.m_pvpShipIconsProject);
	}

	/// <summary>
	/// Items made after their project loaded take their thumbnails here; the load callback covers
	/// the items that existed before.
	/// </summary>
	private void Setup(string itemName, bool selected, bool thumbnailsLoaded, Ptr<DataEditor.ProjectObject> thumbnails)
	{
		m_thumbnailName = itemName;
		m_name.text = Language.Get(itemName, "ShipNames");
		CUIManager.ShowHighlight(gameObject, selected);
		if (thumbnailsLoaded)
		{
			SetupThumbnail(thumbnails.m_ptr.GetChild(typeof(GenericFilesData)) as GenericFilesData);
		}
	}

	/// <summary>A click on a PvP ship chooses it as the ship to fly in PvP.</summary>
	public override void OnClick()
	{
		base.OnClick();
		if (m_ship != null)
			CPvPManager.Singleton.ChoosePvPShip(m_ship);
	}

	public void SetupThumbnail(GenericFilesData filesData)
	{
		foreach (DataEditor.EditableDataObjectAsset file in filesData.m_fileAssets)
		{
			if (file.m_asset != null && file.m_asset.name == m_thumbnailName)
			{
				m_thumbnail.mainTexture = file.m_asset as Texture;
			}
		}
	}

	/// <summary>
	/// Shows the skin on the ship until the overlay is clicked: the overlay comes above the
	/// window to take that click, the common UI hides, and the ship camera draws over the UI.
	/// </summary>
	public void PreviewClicked()
	{
		CShipDetailsUI.s_previewingSkin = true;
		CShipDetailsUI.s_skinPriorToPreviewing = CHonorGlobals.Singleton.PlayerData.Ship.m_skinID;
		CPlayer.ApplyShipSkin(m_skin.key, false);

		m_clickBlockingOverlay.depth = 100;
		CCommonUI.s_commonUI.HideAllMainWindowItems();

		GameObject shipCamera = CCameraManager.Singleton.GetCameraObject("ShipOverview");
		if (shipCamera != null)
		{
			Camera shipCameraComp = shipCamera.GetComponent<Camera>();
			CShipDetailsUI.s_cachedShipCameraDepth = shipCameraComp.depth;
			shipCameraComp.depth = CUIManager.CameraComponent.depth + 1;
		}
	}
}
