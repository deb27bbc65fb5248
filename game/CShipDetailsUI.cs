/*
 * Unity component for a ship details window. It shows the current ship's name, hull health and
 * battery count, a text panel of attributes for one chosen ship system, and scrollable lists of
 * skins and PvP ships. SetupItems sets which panels and buttons are visible from PvP mode and the
 * ship overview's initial-selection flag. It also starts one-time thumbnail project loads, guarded
 * by static flags, and refills both inventories through the SetupSkinItem and SetupShipItem
 * callbacks. The load callbacks then push thumbnails into items already in the tables.
 * OverlayClicked either ends a skin preview or closes the window.
 */
using DataEditor;
using EngineData;
using HonorData;
using System.Collections.Generic;
using UnityEngine;

public class CShipDetailsUI : MonoBehaviour 
{
	/// <summary>
	/// OverlayClicked writes this back to the ShipOverview camera's depth when a skin preview ends.
	/// </summary>
	public static float s_cachedShipCameraDepth = 0.0f;
	/// <summary>
	/// When true, OverlayClicked ends the preview instead of closing the window.
	/// </summary>
	public static bool s_previewingSkin = false;
	/// <summary>
	/// Skin index passed to CPlayer.ApplyShipSkin when a preview is cancelled.
	/// </summary>
	public static int s_skinPriorToPreviewing = 0;
	/// <summary>
	/// These four flags are static, so they outlive any one window instance. A loading flag is set
	/// before the load is requested and cleared in the load callback, together with setting the
	/// loaded flag. The pair keeps a second SetupItems call from requesting the same project again.
	/// </summary>
	public static bool s_skinThumbnailsLoaded = false;
	public static bool s_skinThumbnailsLoading = false;
	public static bool s_shipThumbnailsLoaded = false;
	public static bool s_shipThumbnailsLoading = false;

	public CInventoryUI m_skinInventory = null;
	public UIScrollView m_skinsDraggable = null;
	public CInventoryUI m_shipsInventory = null;
	public UIScrollView m_shipsDraggable = null;
	public UIPanel m_clickBlockingOverlay = null;
	
	/// <summary>
	/// Skins whose ship ID matches the player's current ship, rebuilt by SetupItems. Positions line
	/// up with the index SetupSkinItem receives.
	/// </summary>
	private List<HonorStatic.CSkinsData> m_validSkinItems = new List<HonorStatic.CSkinsData>();
	/// <summary>
	/// Copy of every PvP ship entry in the static data cache, unfiltered. Positions line up with
	/// the index SetupShipItem receives.
	/// </summary>
	private List<HonorStatic.CPvpShipData> m_validShipItems = new List<HonorStatic.CPvpShipData>();
    public GameObject m_customizationTitle = null;
    public GameObject m_shipsButton = null;
	public GameObject m_skinsButton = null;
    public GameObject m_skinsPanel = null;
    public GameObject m_shipsPanel = null;
	public GameObject m_closeButton = null;
	public GameObject m_firstSelectionMessage = null;
	public GameObject m_systemAttributesPanel = null;
	public UILabel m_systemAttributesTitle = null;
	public UILabel m_systemAttributes = null;
	public UILabel m_shipName = null;
	public UILabel m_numBatteries = null;
    public UILabel m_hullHealth = null;
    public UILabel m_shipDescription = null;

    public HonorStatic.ShipDef m_currentShipDef = null;
    /// <summary>
    /// Indexed by the numeric value of eShipSystemTypes; SetCurrentShipDef enables or greys each
    /// entry.
    /// </summary>
    public GameObject[] m_systemIcons = null;

	/// <summary>
	/// Rebuilds the attribute text from empty on each call. If there is no current ship, or the
	/// ship has no def for the requested system, the panel opens with only its title.
	/// </summary>
	public void DisplaySystemAttributes(CStaticDataCache.eShipSystemTypes type)
	{
		m_systemAttributesPanel.SetActive( true );

		m_systemAttributesTitle.text = HonorStatic.CSystemDef.GetSystemName( type ) + " " + Language.Get("System");

		m_systemAttributes.text = string.Empty;

		if( m_currentShipDef != null )
		{
			switch( type )
			{
				case CStaticDataCache.eShipSystemTypes.kWeapons:
				{
					if( m_currentShipDef.m_weaponsSystemDef != null )
					{
						HonorStatic.WeaponsSystemDef systemDef = m_currentShipDef.m_weaponsSystemDef;
						m_systemAttributes.text += "Max Level: " + systemDef.m_systemData.m_maxLevel.ToString() + "\n";
						// Weapons prints health and repair speed with default number formatting,
						// while the other systems format repair speed to one decimal.
						m_systemAttributes.text += "System Health: " + systemDef.m_baseSystemData.m_baseEffectiveness + "\n";
					    m_systemAttributes.text += "System Repair Speed: " + systemDef.m_baseSystemData.m_baseRepair + " / s\n";
						m_systemAttributes.text += "Missile Batteries: " + systemDef.m_systemData.m_numMissileBatteries.ToString() + "\n";
						// The salvo size is the level-1 effect value plus missiles per battery,
						// with a floor of 1. For example, 2 + 3 gives 5, and 0 + 0 gives 1.
						m_systemAttributes.text += "Base Num Missiles Per Salvo: " + Mathf.Max( 1.0f, systemDef.GetLevelData(1).m_effectValue + systemDef.m_systemData.m_numMissilesPerBattery ) + "\n";
						m_systemAttributes.text += "Number of Component Pads: "    + GetNumComponentPads( systemDef ) + "\n";
					}
				}
				break;

				case CStaticDataCache.eShipSystemTypes.kLaserDefense:
				{
					if( m_currentShipDef.m_laserSystemDef != null )
					{
						HonorStatic.LaserSystemDef systemDef = m_currentShipDef.m_laserSystemDef;
						m_systemAttributes.text += "Max Level: " + systemDef.m_systemData.m_maxLevel.ToString() + "\n";
						m_systemAttributes.text += "System Health: " + systemDef.m_baseSystemData.m_baseEffectiveness + "\n";
					    m_systemAttributes.text += "System Repair Speed: " + systemDef.m_baseSystemData.m_baseRepair.ToString("n1") + " / s\n";
						m_systemAttributes.text += "Activation Cooldown: " + systemDef.m_systemData.m_refreshTimer.ToString("n1") + "s\n";
						m_systemAttributes.text += "Number of Component Pads: "    + GetNumComponentPads( systemDef ) + "\n";
					}
				}
				break;

				case CStaticDataCache.eShipSystemTypes.kAMMDefense:
				{
					if( m_currentShipDef.m_ammSystemDef != null )
					{
						HonorStatic.AMMSystemDef systemDef = m_currentShipDef.m_ammSystemDef;
						m_systemAttributes.text += "Max Level: " + systemDef.m_systemData.m_maxLevel.ToString() + "\n";
						m_systemAttributes.text += "System Health: " + systemDef.m_baseSystemData.m_baseEffectiveness + "\n";
						m_systemAttributes.text += "System Repair Speed: " + systemDef.m_baseSystemData.m_baseRepair.ToString("n1") + " / s\n";
						m_systemAttributes.text += "Activation Cooldown: " + systemDef.m_systemData.m_refreshTimer.ToString("n1") + "s\n";
						m_systemAttributes.text += "Number of Component Pads: " + GetNumComponentPads( systemDef ) + "\n";
					}
				}
				break;

				case CStaticDataCache.eShipSystemTypes.kECMDefense:
				{
					if( m_currentShipDef.m_ecmSystemDef != null )
					{
						HonorStatic.ECMSystemDef systemDef = m_currentShipDef.m_ecmSystemDef;
						m_systemAttributes.text += "Max Level: " + systemDef.m_systemData.m_maxLevel.ToString() + "\n";
						m_systemAttributes.text += "System Health: " + systemDef.m_baseSystemData.m_baseEffectiveness + "\n";
						m_systemAttributes.text += "System Repair Speed: " + systemDef.m_baseSystemData.m_baseRepair.ToString("n1") + " / s\n";
						m_systemAttributes.text += "Activation Cooldown: " + systemDef.m_systemData.m_refreshTimer.ToString("n1") + "s\n";
						m_systemAttributes.text += "Number of Component Pads: " + GetNumComponentPads( systemDef ) + "\n";
					}
				}
				break;

				case CStaticDataCache.eShipSystemTypes.kShields:
				{
					if( m_currentShipDef.m_shieldsSystemDef != null )
					{
						HonorStatic.ShieldSystemDef systemDef = m_currentShipDef.m_shieldsSystemDef;
						m_systemAttributes.text += "Max Level: " + systemDef.m_systemData.m_maxLevel.ToString() + "\n";
						m_systemAttributes.text += "System Health: " + systemDef.m_baseSystemData.m_baseEffectiveness + "\n";
						m_systemAttributes.text += "System Repair Speed: " + systemDef.m_baseSystemData.m_baseRepair.ToString("n1") + " / s\n";
						// Shields reuse the refresh timer, labelled as seconds per pip rather than
						// an activation cooldown.
						m_systemAttributes.text += "Refresh Rate: " + systemDef.m_systemData.m_refreshTimer.ToString("n1") + "s / pip\n";
						m_systemAttributes.text += "Number of Component Pads: " + GetNumComponentPads( systemDef ) + "\n";
					}
				}
				break;

                case CStaticDataCache.eShipSystemTypes.kBridge:
			        {
			            if( m_currentShipDef.m_bridgeSystemDef != null )
			            {
			                HonorStatic.BridgeSystemDef systemDef = m_currentShipDef.m_bridgeSystemDef;
			                m_systemAttributes.text += "Max Level: " + systemDef.m_systemData.m_maxLevel.ToString() + "\n";
			                m_systemAttributes.text += "System Health: " + systemDef.m_baseSystemData.m_baseEffectiveness + "\n";
							m_systemAttributes.text += "System Repair Speed: " + systemDef.m_baseSystemData.m_baseRepair.ToString("n1") + " / s\n";
							// The bridge cooldown comes from the roll cooldown field rather than
							// from a refresh timer.
							m_systemAttributes.text += "Activation Cooldown: " + systemDef.m_systemData.m_baseRollCooldown.ToString("n1") + "s\n";
							m_systemAttributes.text += "Roll Maneuvering Time: " + systemDef.m_systemData.m_baseManeuveringSpeed.ToString("n1") + "s\n";
							m_systemAttributes.text += "Roll Hold Duration: " + systemDef.m_systemData.m_rotationHold.ToString("n1")  + "s\n";
							m_systemAttributes.text += "Number of Component Pads: " + GetNumComponentPads( systemDef ) + "\n";
						}
					}
					break;

				case CStaticDataCache.eShipSystemTypes.kEngineering:
					{
						if( m_currentShipDef.m_engineeringSystemDef != null )
						{
							HonorStatic.EngineeringSystemDef systemDef = m_currentShipDef.m_engineeringSystemDef;
							m_systemAttributes.text += "Max Level: " + systemDef.m_systemData.m_maxLevel.ToString() + "\n";
							m_systemAttributes.text += "System Health: " + systemDef.m_baseSystemData.m_baseEffectiveness + "\n";
							m_systemAttributes.text += "System Repair Speed: " + systemDef.m_baseSystemData.m_baseRepair.ToString("n1") + " / s\n";
							m_systemAttributes.text += "Number of Component Pads: " + GetNumComponentPads( systemDef ) + "\n";
						}
					}
					break;
			}
		}
	}

	/// <summary>
	/// Counts the cells of the system's 2D room tile grid whose tile type is a component base,
	/// skipping null cells. For example, a 3x4 grid holding two component base tiles returns 2. The
	/// def and its room layout must be non-null.
	/// </summary>
	public int GetNumComponentPads( HonorStatic.CSystemDef systemDef )
	{
		int numPads = 0;

		for( int i = 0; i < systemDef.m_roomLayout.m_roomTiles.GetLength(0); ++i )
		{
			for( int j = 0; j < systemDef.m_roomLayout.m_roomTiles.GetLength(1); ++j )
			{
				RoomTile roomTile = systemDef.m_roomLayout.m_roomTiles[i,j];
				if( roomTile != null && roomTile.tile.m_tileType == TileDef.TileType.kComponentBase )
				{
					++numPads;
				}
			}
		}

		return numPads;
	}

    /// <summary>
    /// Stores the ship def and refreshes the header labels and system icons. Passing null only
    /// clears the stored def and leaves the labels as they were.
    /// </summary>
    public void SetCurrentShipDef( HonorStatic.ShipDef shipDef )
    {
		m_currentShipDef = shipDef;
        
		if( m_currentShipDef != null )
		{
			// Falls back to the raw def name when the localized lookup returns null or empty.
			string shipName = Language.Get( m_currentShipDef.m_name, "ShipNames" );
			if( string.IsNullOrEmpty( shipName ) )
			{
				shipName = m_currentShipDef.m_name;
			}

			m_shipName.text = shipName;
			// The "n0" format adds group separators and no decimals, so 12500 shows as "12,500" in
			// an English culture.
			m_hullHealth.text = Language.Get("Hull") + ": " + string.Format( "{0:n0}", m_currentShipDef.m_shipData.m_hullHealth );
			// Reads the weapons system with no null check, so a ship def passed here needs one.
			m_numBatteries.text = Language.Get("Batteries") + ": " + m_currentShipDef.m_weaponsSystemDef.m_systemData.m_numMissileBatteries.ToString();
			
			// The localized ship class is shown as the description only in PvP mode; otherwise the
			// label is hidden.
			if( CPvPManager.Singleton.m_inPvpMode )
			{
				m_shipDescription.text = Language.Get( m_currentShipDef.m_shipClass, "ShipNames" );
				m_shipDescription.gameObject.SetActive( true );
			}
			else
			{
				m_shipDescription.gameObject.SetActive( false );
			}

			// Every system type below kMaxSystems. Icons beyond the array length, or null
			// icons, are skipped.
			for( int i = 0; i < (int)CStaticDataCache.eShipSystemTypes.kMaxSystems; ++i )
			{
				if( m_systemIcons.Length > i && m_systemIcons[i] != null )
				{
					HonorStatic.CSystemDef systemDef = m_currentShipDef.GetSystemDefOfType( (CStaticDataCache.eShipSystemTypes)i );

					BoxCollider collider = m_systemIcons[i].GetComponent<BoxCollider>();
					if( collider != null )
					{
						// A system the ship lacks gets its icon's collider disabled so it cannot
						// be clicked, and its sprite tinted gray.
						collider.enabled = systemDef != null;
					}

					UISprite sprite = m_systemIcons[i].GetComponent<UISprite>();
					if( sprite != null )
					{
						sprite.color = systemDef != null ? Color.white : Color.gray;
					}
				}
			}
	    }
	}

	public void CloseSystemAttributes()
	{
		m_systemAttributesPanel.SetActive( false );
	}

	/// <summary>
	/// Resets the window: it sets visibility, starts any pending thumbnail loads, and repopulates
	/// both inventories. Skin and ship items receive this method as a callback, so they can trigger
	/// a full refresh.
	/// </summary>
	public void SetupItems()
	{
		m_systemAttributesPanel.SetActive( false );

		if( CPvPManager.Singleton.m_inPvpMode )
		{
			// If the player hasn't selected a ship and has logged in to pvp, only show the ship selection screen
			CShipOverviewUI shipOverview = CWindowManager.Singleton.GetWindow("ShipOverview") as CShipOverviewUI;
			// If the ShipOverview window is missing, or its initial PvP selection is still
			// pending, the tab buttons and close button are hidden and a first-selection message
			// is shown.
			if( shipOverview != null && shipOverview.m_initialPvPShipSelection == false )
			{
				m_skinsButton.SetActive( true );
				m_shipsButton.SetActive( true );
				m_closeButton.SetActive( true );
				m_firstSelectionMessage.SetActive( false );
			}
			else
			{
				m_skinsButton.SetActive( false );
				m_shipsButton.SetActive( false );
				m_closeButton.SetActive( false );
				m_firstSelectionMessage.SetActive( true );

				UILabel label = m_firstSelectionMessage.GetComponent<UILabel>();
				if( label != null )
				{
					label.textKey = "FIRST_SHIP_SELECTION_MESSAGE";
				}
			}

			m_skinsPanel.SetActive( false );
			// In PvP mode the ships panel always opens first and the customization title is
			// hidden.
			m_shipsPanel.SetActive( true );
            
			m_customizationTitle.SetActive( false );
		}
		else
		{
			// Outside PvP mode only the skins panel is shown, with no tab buttons.
			m_skinsButton.SetActive( false );
			m_shipsButton.SetActive( false );
        
			m_skinsPanel.SetActive( true );
			m_shipsPanel.SetActive( false );

			m_customizationTitle.SetActive( true );
			m_closeButton.SetActive( true );
			m_firstSelectionMessage.SetActive( false );
		}
		
		CCommonUI.s_commonUI.HideAllMainWindowItems();
		CCommonUI.s_commonUI.EnableStoreButton(true);
		CCommonUI.s_commonUI.ShowCurrency( true );

		// Load in the skin thumbnails
		if( !s_skinThumbnailsLoaded && !s_skinThumbnailsLoading )
		{
			// The flag is set before the request so that another SetupItems call arriving before
			// SkinThumbnailsLoaded runs does not start a second load.
			s_skinThumbnailsLoading = true;

            CAssetManager.Singleton.LoadProject( "StaticData/Ships/Skins/SkinThumbnails",
                new DataEditor.ProjectObject.ProjectLoadedCallback(SkinThumbnailsLoaded), 
                ref CHonorGlobals.Singleton.m_shipSkinThumbnailProject,
                CHonorGlobals.Singleton.transform, 
                null);
		}

		// Load in the ship icons
		if( !s_shipThumbnailsLoaded && !s_shipThumbnailsLoading )
		{
			s_shipThumbnailsLoading = true;

			CAssetManager.Singleton.LoadProject( "StaticData/Ships/PvPShipIcons_project",
				new DataEditor.ProjectObject.ProjectLoadedCallback(ShipIconsLoaded), 
				ref CHonorGlobals.Singleton.m_pvpShipIconsProject,
				CHonorGlobals.Singleton.transform, 
				null);
		}

		// Both inventories are reset before the lists are rebuilt, so items from a previous call
		// are not kept alongside the new ones.
		m_skinInventory.Reset();
		m_shipsInventory.Reset();

        m_validSkinItems.Clear();
        for( int i = 0; i < CStaticDataCache.Singleton.m_skinsData.Count; ++i )
        {
            HonorStatic.CSkinsData skinData = CStaticDataCache.Singleton.m_skinsData[i];
			// Only skins for the ship the player currently owns are offered.
			if( skinData.m_shipID == CHonorGlobals.Singleton.PlayerData.Ship.m_data.ShipID )
            {
                m_validSkinItems.Add( skinData );
            }
        }
		// AddItems calls SetupSkinItem once per index from 0 to the count minus one.
		m_skinInventory.AddItems( m_validSkinItems.Count, SetupSkinItem );
		
		// The scroll position is reset only when the scroll view has a panel.
		if( m_skinsDraggable.panel != null )
		{
			m_skinsDraggable.ResetPosition();
		}

		m_validShipItems.Clear();
		for( int i = 0; i < CStaticDataCache.Singleton.m_pvpShipData.Count; ++i )
		{
			HonorStatic.CPvpShipData shipData = CStaticDataCache.Singleton.m_pvpShipData[i];
			m_validShipItems.Add( shipData );
		}
		m_shipsInventory.AddItems( m_validShipItems.Count, SetupShipItem );
		
		if( m_shipsDraggable.panel != null )
		{
			m_shipsDraggable.ResetPosition();
		}
    }
    
	/// <summary>
	/// Runs when the skin thumbnail project finishes loading. It marks the load done, then hands
	/// the project's GenericFilesData to every skin item already under the inventory table.
	/// </summary>
	public void SkinThumbnailsLoaded( ProjectObject po, object o )
	{
		s_skinThumbnailsLoading = false;
		s_skinThumbnailsLoaded = true;

		GenericFilesData filesData = CHonorGlobals.Singleton.m_shipSkinThumbnailProject.m_ptr.GetChild( typeof( GenericFilesData ) ) as GenericFilesData;
		for( int i = 0; i < m_skinInventory.m_itemTable.transform.childCount; ++i )
		{
			CSkinItemUI item = m_skinInventory.m_itemTable.transform.GetChild( i ).GetComponent<CSkinItemUI>();
			if( item != null )
			{
				item.SetupThumbnail( filesData );
			}
		}
	}

    public void ShipIconsLoaded( ProjectObject po, object o )
    {
		s_shipThumbnailsLoading = false;
		s_shipThumbnailsLoaded = true;

		// Ship entries also use CSkinItemUI, so the same thumbnail setup serves both lists.
		GenericFilesData filesData = CHonorGlobals.Singleton.m_pvpShipIconsProject.m_ptr.GetChild( typeof( GenericFilesData ) ) as GenericFilesData;
		for( int i = 0; i < m_shipsInventory.m_itemTable.transform.childCount; ++i )
		{
			CSkinItemUI item = m_shipsInventory.m_itemTable.transform.GetChild( i ).GetComponent<CSkinItemUI>();
			if( item != null )
			{
				item.SetupThumbnail( filesData );
			}
		}
	}

	/// <summary>
	/// Binds the skin at this index of m_validSkinItems to the created item. It passes SetupItems
	/// as the item's refresh callback and the click-blocking overlay.
	/// </summary>
	public void SetupSkinItem( CUIEventReceiver item, int index )
	{
		HonorStatic.CSkinsData skin = m_validSkinItems[index];
		item.m_clickedCallback = ItemClicked;

		CSkinItemUI skinItem = item as CSkinItemUI;
		skinItem.Setup( skin, SetupItems, m_clickBlockingOverlay, false );
		
		// Repositions the scroll view after each item is added, so the list stays aligned as it
		// grows.
		if( m_skinsDraggable.panel != null )
		{
			m_skinsDraggable.ResetPosition();
		}
	}

	public void SetupShipItem( CUIEventReceiver item, int index )
	{
		// The index comes from AddItems and maps straight into m_validShipItems.
		HonorStatic.CPvpShipData ship = m_validShipItems[index];
		item.m_clickedCallback = ItemClicked;

		CSkinItemUI shipItem = item as CSkinItemUI;
		shipItem.Setup( ship, SetupItems, m_clickBlockingOverlay, false );
		
		if( m_shipsDraggable.panel != null )
		{
			m_shipsDraggable.ResetPosition();
		}
	}

	public void ItemClicked( CUIEventReceiver itemClicked )
	{

	}

	/// <summary>
	/// Acts as the handler for clicks on the click-blocking overlay. During a skin preview it
	/// restores the previous skin, overlay depth, common UI buttons and ship camera depth.
	/// Otherwise it closes the details window.
	/// </summary>
	public void OverlayClicked()
	{
		if( s_previewingSkin == true )
		{
			s_previewingSkin = false;
			
			// Reapplies the skin saved before the preview began.
			CPlayer.ApplyShipSkin( s_skinPriorToPreviewing, false );

			// Revert the overlay to be unclickable
			m_clickBlockingOverlay.depth = 2;

			CCommonUI.s_commonUI.EnableStoreButton(true);
			CCommonUI.s_commonUI.ShowOptionsButton( true );
		    CCommonUI.s_commonUI.ShowCurrency( true );

			GameObject shipCamera = CCameraManager.Singleton.GetCameraObject( "ShipOverview" );
			if( shipCamera != null )
			{
				Camera shipCameraComp = shipCamera.GetComponent<Camera>();
				if( shipCameraComp != null )
				{
					// Puts the ShipOverview camera back at the depth cached in
					// s_cachedShipCameraDepth.
					shipCameraComp.depth = s_cachedShipCameraDepth;
				}
			}
		}
		else
		{
			CShipOverviewUI shipOverview = CWindowManager.Singleton.GetWindow("ShipOverview") as CShipOverviewUI;
			// While the initial PvP ship selection is pending, or the window is missing, an
			// overlay click does nothing.
			if( shipOverview != null && shipOverview.m_initialPvPShipSelection == false )
			{
				shipOverview.CloseShipDetails();
			}
		}
	}

	public void SkinsButtonClicked()
	{
		// The two panels act as tabs; each button shows its own panel and hides the other.
		m_shipsPanel.SetActive( false );
		m_skinsPanel.SetActive( true );
	}

	public void ShipsButtonClicked()
	{
		m_skinsPanel.SetActive( false );
		m_shipsPanel.SetActive( true );
	}

	public void OpenWeaponsAttributes()
	{
		DisplaySystemAttributes( CStaticDataCache.eShipSystemTypes.kWeapons );
	}

	public void OpenLasersAttributes()
	{
		DisplaySystemAttributes( CStaticDataCache.eShipSystemTypes.kLaserDefense );
	}

	public void OpenAMMAttributes()
	{
		DisplaySystemAttributes( CStaticDataCache.eShipSystemTypes.kAMMDefense );
	}

	public void OpenECMAttributes()
	{
		DisplaySystemAttributes( CStaticDataCache.eShipSystemTypes.kECMDefense );
	}

	/// <summary>
	/// Sidewalls map to the kShields system type.
	/// </summary>
	public void OpenSidewallsAttributes()
	{
		DisplaySystemAttributes( CStaticDataCache.eShipSystemTypes.kShields );
	}

	public void OpenBridgeAttributes()
	{
		DisplaySystemAttributes( CStaticDataCache.eShipSystemTypes.kBridge );
	}

	public void OpenEngineeringAttributes()
	{
		DisplaySystemAttributes( CStaticDataCache.eShipSystemTypes.kEngineering );
	}
}
