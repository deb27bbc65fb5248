using UnityEngine;

/// <summary>
/// The ship overview window (the bridge): the ship's rooms, inventory and ship details.
/// </summary>
public class CShipOverviewUI : CWindow
{
	public CInventoryUI m_inventory;
	/// <summary>True in PvP until the player has chosen a first ship; till then the ship details stay open.</summary>
	public bool m_initialPvPShipSelection;
	public CShipDetailsUI m_shipDetails;
	/// <summary>The label of the button that opens the sector map.</summary>
	public UILabel m_sectorMapButtonLabel;

	/// <summary>
	/// Finds the camera that shows the ship, making it the first time the overview opens; outside PvP
	/// the ship details, when shown, are filled (PvP fills them itself).
	/// </summary>
	public override void Open()
	{
		base.Open();
		if (CCameraManager.Singleton.GetCameraObject("ShipOverview") == null)
		{
			CCameraManager.Singleton.NewActiveCamera(new CFixedCamera(new Vector3(0, 0, -10), Vector3.forward, Vector3.up), "ShipOverview", 60);
		}
		if (!CPvPManager.Singleton.m_inPvpMode && m_shipDetails.gameObject.activeSelf)
		{
			m_shipDetails.SetupItems();
		}
	}

	public void CloseShipDetails()
	{
		m_shipDetails.gameObject.SetActive(false);
	}

	/// <summary>A system button of the bridge, named after its system: that system's room opens.</summary>
	public void SystemClicked(GameObject button)
	{
		for (int type = 0; type < (int)CStaticDataCache.eShipSystemTypes.kMaxSystems; type++)
		{
			if (HonorStatic.CSystemDef.GetSystemName((CStaticDataCache.eShipSystemTypes)type) == button.name)
			{
				CHonorUIRoot.Singleton.OpenSystem(type);
			}
		}
	}

	/// <summary>The sector map button: the star map opens.</summary>
	public void OpenSectorMap()
	{
		CWindowManager.Singleton.OpenWindow("StarMap");
	}
}
