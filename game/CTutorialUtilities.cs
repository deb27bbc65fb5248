/*
 * Answers tutorial questions about the live game UI and drives the highlight glow placed on
 * tutorial targets. CheckEventStatus and IsWindowOpen turn tutorial enum values into true or false
 * checks. These checks read windows fetched by name from the window manager, the player and enemy
 * ships, and fields on the tutorial manager. GetUIButtonsOrEventReceivers resolves a target enum
 * into the interactive objects behind it, and HandleCallbacks hooks end-condition handlers onto
 * those objects or unhooks them. StartButtonFlash and StopButtonFlash use the same resolution to
 * attach, and later remove, the one glow object held in the tutorial manager's m_activeGlow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// \class CTutorialUtilities
/// \brief Helper object to provide common functions needed by tutorial strings
///
/// Use of these functions reduces the amount of data needed within HonorTutorialData
/// </summary>

public static class CTutorialUtilities
{

    #region Variables
    /// <summary>
    /// Static caches behind the four properties below. They are filled on the first access that
    /// finds the window and kept for as long as the class lives, so every tutorial step shares
    /// them.
    /// </summary>
    private static CShipOverviewUI s_bridgeUI = null;
    private static CStarMap s_sectorMapUI = null;
    private static CCombatUI s_combatUI = null;
    private static CComponentPanelUI s_roomUI = null;

    /// <summary>
    /// Looks up the "RoomPanel" window only while the cache is null. If the window is missing or is
    /// not a CComponentPanelUI, the as-cast yields null, and the lookup is repeated on the next
    /// access. The panel is a Unity component, so a destroyed panel compares equal to null and a
    /// recreated one is fetched again.
    /// </summary>
    public static CComponentPanelUI RoomUI
    {
        get
        {
            if( s_roomUI == null )
            {
                s_roomUI = CWindowManager.Singleton.GetWindow( "RoomPanel" ) as CComponentPanelUI;
            }

            return s_roomUI;
        }
    }

    /// <summary>
    /// Same lazy lookup as RoomUI, here for the "ShipOverview" window. GetUIButtonsOrEventReceivers
    /// reads the sector map button through it.
    /// </summary>
    public static CShipOverviewUI BridgeUI
    {
        get
        {
            if( s_bridgeUI == null )
            {
                s_bridgeUI = CWindowManager.Singleton.GetWindow( "ShipOverview" ) as CShipOverviewUI;
            }

            return s_bridgeUI;
        }
    }

    /// <summary>
    /// Same lazy lookup as RoomUI, for the "StarMap" window cast to CStarMap.
    /// </summary>
    public static CStarMap SectorMapUI
    {
        get
        {
            if( s_sectorMapUI == null )
            {
                s_sectorMapUI = CWindowManager.Singleton.GetWindow( "StarMap" ) as CStarMap;
            }

            return s_sectorMapUI;
        }
    }

    /// <summary>
    /// Lazy lookup of the "CombatUI" window. CheckEventStatus uses it only as a gate, so
    /// kCombatDamage reports false whenever this window cannot be found.
    /// </summary>
    public static CCombatUI CombatUI
    {
        get
        {
            if( s_combatUI == null )
            {
                s_combatUI = CWindowManager.Singleton.GetWindow( "CombatUI" ) as CCombatUI;
            }

            return s_combatUI;
        }
    }

    #endregion


    #region Tutorial Events

    /// <summary>
    /// There are a few programmatic events we need for end conditions often (e.g. take damage in combat)
    /// Have these as functions that can be queried in order to cut down on the tutorial dictionary made in 
    /// Initialize.
    /// </summary>
    /// <param name="queryEvent"></param>
    public static bool CheckEventStatus( HonorData.TutorialData.eEvent queryEvent )
    {
        // Always true; kFlashComponentEnd compares activeInHierarchy against it.
        bool eventState = true;
        // Result for every case. Cases whose objects cannot be found, and the default branch,
        // leave it false.
        bool status = false;

        switch( queryEvent )
        {
            case HonorData.TutorialData.eEvent.kCombatDamage:
                // True as soon as any player ship system is below its MaxStrength, for example a
                // system at 3 of 5. Null slots in Systems are skipped, and the loop stops at the
                // first damaged system.
                if( CombatUI != null )
                {
                    CPlayerShip playerShip = CHonorGlobals.Singleton.PlayerData.m_ship;
                    if( playerShip != null )
                    {
                        for( int i = 0; i < playerShip.Systems.GetLength(0); i++ )
                        {
                            CPlayerShipSystem system = playerShip.Systems[i];
                            if( system != null && system.CurrentStrength < system.MaxStrength )
                            {
                                status = true;
                                break;
                            }
                        }
                    }
                }
                break;

            case HonorData.TutorialData.eEvent.kComponentPlaced:
                // m_slottedComponent on the tutorial manager is the shared record of the component
                // the player slotted. This case and the next two read it.
                status = ( CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponent != null );
                break;

            case HonorData.TutorialData.eEvent.kComponentPowered:
                // The null test comes first because && then stops before m_slot is read when
                // nothing is slotted.
                status = ( CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponent != null && CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponent.m_slot.m_currState.Powered );
                break;

            case HonorData.TutorialData.eEvent.kComponentUpgraded:
                // Compares the current Level with the level kept in
                // m_slottedComponentOriginalLevel. For example, level 2 against a stored 1 gives
                // true, and an unchanged level gives false.
                status = ( CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponent != null && CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponent.Level > CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponentOriginalLevel );
                break;

            case HonorData.TutorialData.eEvent.kDefensesUsed:
                // Reads a flag kept on the tutorial manager; this class only reads it.
                status = CHonorGlobals.Singleton.m_tutorialManager.m_playerDefensesUsed;
                break;

            case HonorData.TutorialData.eEvent.kEnemyLaserDefensesDamaged:
                // True while the enemy laser defense is below the MaxStrength of its underlying
                // System. False when GetAIShip returns null.
                CAIShip aiShipDefenses = CEngagementManager.Singleton.GetAIShip();
                if( aiShipDefenses != null )
                {
                    status = aiShipDefenses.LaserDefenseSystem.CurrentStrength < aiShipDefenses.LaserDefenseSystem.System.MaxStrength;
                }
                break;

            case HonorData.TutorialData.eEvent.kEnemyLaserDefensesRepaired:
                // Checked only during combat. True when the enemy hull is still above zero and its
                // laser defense is back at full strength, so a destroyed enemy never counts as
                // repaired.
                if( CHonorGlobals.Singleton.InCombat )
                {
                    CAIShip aiShipDefensesRepair = CEngagementManager.Singleton.GetAIShip();
                    if( aiShipDefensesRepair != null )
                    {
                        status = ( ( aiShipDefensesRepair.PlayerData.m_ship.HullHealth > 0.0f ) && ( aiShipDefensesRepair.LaserDefenseSystem.CurrentStrength >= aiShipDefensesRepair.LaserDefenseSystem.System.MaxStrength ) );
                    }
                }
                break;

            case HonorData.TutorialData.eEvent.kFireExtinguished:
                // Mirrors the tutorial manager's minigame-finished flag.
                status = CHonorGlobals.Singleton.m_tutorialManager.m_minigameFinished;
                break;

            case HonorData.TutorialData.eEvent.kFlashComponentEnd:
                {
                    // Reaches the CRoomPanelTutorial that sits on the same object as the room
                    // panel. True once the upgrade button object is active in the hierarchy, which
                    // needs it and all of its parents to be active.
                    if( RoomUI != null )
                    {
                        CRoomPanelTutorial room = RoomUI.GetComponent<CRoomPanelTutorial>();
                        if( room != null )
                        {
                            status = ( room.m_upgrade.activeInHierarchy == eventState );
                        }
                    }
                } break;

            case HonorData.TutorialData.eEvent.kFlashGemComponentEnd:
                {
                    // Same test as kFlashComponentEnd, but for the finish-upgrade button.
                    if( RoomUI != null )
                    {
                        CRoomPanelTutorial room = RoomUI.GetComponent<CRoomPanelTutorial>();
                        if( room != null )
                        {
                            status = ( room.m_finishUpgrade.activeInHierarchy );
                        }
                    }
                }
                break;

            case HonorData.TutorialData.eEvent.kSystemDamage:
                // True while the tutorial manager holds a damaged system.
                status = ( CHonorGlobals.Singleton.m_tutorialManager.m_damagedSystem != null );
                break;

            case HonorData.TutorialData.eEvent.kSystemRepaired:
                break;

            case HonorData.TutorialData.eEvent.kTriggerMinigame:
                break;

            case HonorData.TutorialData.eEvent.kFlyInComplete:
                {
                    // True once combat has started and the fly-in intro is no longer running; both
                    // flags come from CHonorGlobals.
                    status = ( CHonorGlobals.Singleton.InCombat && !CHonorGlobals.Singleton.InFlyInIntro );
                }
                break;

                case HonorData.TutorialData.eEvent.kCargoPodOpened:
                    // The after-combat window is looked up on every call rather than cached, so a
                    // closed or absent window gives false.
                    CAfterCombatUI afterCombatWindow = CWindowManager.Singleton.GetWindow( "AfterCombat" ) as CAfterCombatUI;
                    if( afterCombatWindow != null )
                    {
                        status = afterCombatWindow.m_cargoPodOpened;
                    }
                    break;

                case HonorData.TutorialData.eEvent.kCombatBonusScreenVisible:
                    {
                        // True while the officer buff table on the start-encounter screen is
                        // active in the hierarchy.
                        CStartEncounterScreen startEncounterScreen = CWindowManager.Singleton.GetWindow( "StartEncounterScreen" ) as CStartEncounterScreen;
                        if( startEncounterScreen != null )
                        {
                            status = startEncounterScreen.m_officerBuffTable.gameObject.activeInHierarchy;
                        }
                    }
                    break;

                case HonorData.TutorialData.eEvent.kInventoryOpened:
                    // True only once the inventory's sliding UI has reached kEndPosition. While
                    // the panel is still moving, the result stays false.
                    if( RoomUI != null )
                    {
                        CSlidingUI inventory = RoomUI.m_inventory.gameObject.GetComponent<CSlidingUI>();
                        if( inventory != null )
                        {
                            status = ( inventory.CurrentSlidePosition() == CSlidingUI.eSlidePosition.kEndPosition );
                        }
                    }
                    break;

                case HonorData.TutorialData.eEvent.kInventoryClosed:
                    // True while any object is being dragged through CDragDropUI.
                    status = CDragDropUI.ObjectDragging != null;
                    break;

                case HonorData.TutorialData.eEvent.kInventoryReady:
                    // True when the UIAnchor on the inventory button's hint locator has been
                    // disabled. An enabled anchor, or one that cannot be found, gives false.
                    if( RoomUI != null )
                    {
                        CRoomPanelTutorial room = RoomUI.GetComponent<CRoomPanelTutorial>();
                        if( room != null )
                        {
                            UIAnchor anchor = room.m_hintLocatorInventoryButton.GetComponent<UIAnchor>();
                            if( anchor != null )
                            {
                                status = !anchor.enabled;
                            }
                        }
                    }
                    break;

                case HonorData.TutorialData.eEvent.kSystemInfoOpened:
                    if( RoomUI != null )
                    {
                        CSlidingUI systemInfo = RoomUI.m_systemInfo.gameObject.GetComponent<CSlidingUI>();
                        if( systemInfo != null )
                        {
                            status = ( systemInfo.CurrentSlidePosition() == CSlidingUI.eSlidePosition.kEndPosition );
                        }
                    }
                    break;

                case HonorData.TutorialData.eEvent.kUpgradeComponentOpened:
                    // Reads the TweenPosition on the parent of the component-upgrade hint locator.
                    // Reports true when the tween's value has reached its to position, compared
                    // with Unity's approximate Vector3 equality.
                    if( RoomUI != null )
                    {
                        CRoomPanelTutorial room = RoomUI.gameObject.GetComponent<CRoomPanelTutorial>();
                        if( room != null )
                        {
                            TweenPosition selectionTween = room.m_hintLocatorComponentUpgrade.parent.gameObject.GetComponent<TweenPosition>();
                            if( selectionTween != null )
                            {
                                status = ( selectionTween.value == selectionTween.to );
                            }
                        }
                    }
                    break;

                case HonorData.TutorialData.eEvent.kFirstConduitPlaced:
                    if( RoomUI != null )
                    {
                        // get first outlettedtile
                        CPlayerShipSystem system = CHonorGlobals.Singleton.PlayerData.Ship.GetSystem( (CStaticDataCache.eShipSystemTypes)RoomUI.m_systemType );
                        if( system != null && system.OutletTiles.Count > 0 )
                        {
                            // Only the first outlet tile is used. For example, an outlet at row 2,
                            // column 3 means the tile at row 3, column 3 must be a conduit.
                            // kPowerCenterpiece highlights that same cell.
                            CShipRoomTile outletTile = system.OutletTiles[0];

                            // check to the north for a conduit
                            CShipRoomTile searchTile = system.m_grid[outletTile.m_slotRow + 1, outletTile.m_slotCol ];
                            status = ( searchTile.TileType == HonorData.TileDef.TileType.kConduit );
                        }
                    }
                    break;

                case HonorData.TutorialData.eEvent.kLastConduitPlaced:
                    if( RoomUI != null )
                    {
                        CPlayerShipSystem system = CHonorGlobals.Singleton.PlayerData.Ship.GetSystem( (CStaticDataCache.eShipSystemTypes)RoomUI.m_systemType );
                        if( system != null )
                        {
                            CShipComponent componentPlaced = CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponent;
                            if( componentPlaced != null )
                            {
                                CShipRoomTile tile = componentPlaced.m_slot;

                                // find conduit to the NW or E
                                CShipRoomTile searchTile = null;
                                // The neighbour depends on the slotted tile's row: below row 4 it
                                // is the next column, otherwise the previous row. For example, a
                                // slot at row 3, column 2 checks cell [3, 2+1]; a slot at row 5,
                                // column 2 checks cell [4, 2]. kComponentNeighboringTile uses the
                                // same rule to pick the tile it highlights.
                                if( tile.m_slotRow < 4 )
                                {
                                    searchTile = system.m_grid[tile.m_slotRow, tile.m_slotCol + 1];
                                }
                                else
                                {
                                    searchTile = system.m_grid[tile.m_slotRow - 1, tile.m_slotCol];
                                }
                                status = ( searchTile.TileType == HonorData.TileDef.TileType.kConduit );
                            }
                        }
                    }
                    break;

                case HonorData.TutorialData.eEvent.kUserHasPrestige:
                    // True when any premium currency is above zero.
                    status = CHonorGlobals.Singleton.PlayerData.m_data.PremiumCurrency > 0;
                    break;

                case HonorData.TutorialData.eEvent.kMissilesEnteredUserDefense:
                    {
                        // Reads the flashing flag of the ammunition UI in the player ship's radar
                        // range group.
                        status = CEngagementManager.Singleton.GetPlayerShip().RadarRangeGroup.m_ammUI.m_flashing;
                    }
                    break;

                default:
                    // Unsupported events are logged and report false.
                    CIdolDebug.PrintError( "Queried the status of an unsupported event: " + queryEvent.ToString() );
                    break;
        }

        return status;
    }
    #endregion


    #region Button Callbacks
    /// <summary>
    /// Call with register true to attach end-condition handlers to each resolved target, and again
    /// with false and the same tutorialData to detach them. Targets that are neither a UIButton nor
    /// a CUIEventReceiver are ignored. A UIButton gets the handler appended to onClick, so its
    /// existing handlers stay in place. A CUIEventReceiver instead has its single callback
    /// replaced.
    /// </summary>
    public static void HandleCallbacks( List<object> targets, bool register, HonorData.TutorialData tutorialData )
    {
        for( int i = 0; i < targets.Count; i++ )
        {
            object target = targets[i];

            if( target is UIButton )
            {
                UIButton button = target as UIButton;

                if( register )
                {
                    // A button that already has click handlers gets the tutorial manager's
                    // UIButtonEndConditionSatisfied, bound by name at runtime.
                    // Delegate.CreateDelegate throws if no matching method is found. A button with
                    // no handlers gets the tutorialData's own method.
                    if( button.onClick.Count > 0 )
                    {
                        EventDelegate.Callback callback = (EventDelegate.Callback)Delegate.CreateDelegate( typeof( EventDelegate.Callback ), CHonorGlobals.Singleton.m_tutorialManager, "UIButtonEndConditionSatisfied" );
                        EventDelegate.Add( button.onClick, callback );
                    }
                    else
                    {
                        EventDelegate.Add( button.onClick, new EventDelegate.Callback( tutorialData.UIButtonEndConditionSatisfied ) );
                    }
                }
                else
                {
                    // Removal also chooses the delegate by handler count. More than one handler
                    // selects the tutorial manager's method, the case where it was added beside an
                    // existing handler. Otherwise the tutorialData's method is removed.
                    if( button.onClick.Count > 1 )
                    {
                        EventDelegate.Callback callback = (EventDelegate.Callback)Delegate.CreateDelegate( typeof( EventDelegate.Callback ), CHonorGlobals.Singleton.m_tutorialManager, "UIButtonEndConditionSatisfied" );
                        EventDelegate.Remove( button.onClick, callback );
                    }
                    else
                    {
                        EventDelegate.Remove( button.onClick, new EventDelegate.Callback( tutorialData.UIButtonEndConditionSatisfied ) );
                    }
                }
            }
            else if( target is CUIEventReceiver )
            {
                CUIEventReceiver receiver = target as CUIEventReceiver;
                if( register )
                {
                    // cache the old click handler so it can be restored when unregistering
                    tutorialData.m_cachedOnClickDelegate = receiver.m_clickedCallback;
                    // set up the new function to run
                    receiver.m_clickedCallback = new UIEventDelegate( tutorialData.CUIEventReceiverEndConditionSatisfied );
                }
                else
                {
                    // Restores whatever the last register call cached. tutorialData holds one
                    // cached delegate, so both calls must use the same tutorialData.
                    receiver.m_clickedCallback = tutorialData.m_cachedOnClickDelegate;
                }
            }
        }
    }
    #endregion


    #region Window Querying

    /// <summary>
    /// Maps each window enum to the name the window manager knows it by; the names match those used
    /// by the cached properties above. Values not listed fall through and report false.
    /// </summary>
    public static bool IsWindowOpen( HonorData.TutorialData.eWindow window )
    {
        bool bIsOpen = false;
        switch( window )
        {
            case HonorData.TutorialData.eWindow.kBridge:
                bIsOpen = CWindowManager.Singleton.IsWindowOpen( "ShipOverview" );
                break;

            case HonorData.TutorialData.eWindow.kCombat:
                bIsOpen = CWindowManager.Singleton.IsWindowOpen( "CombatUI" );
                break;

            case HonorData.TutorialData.eWindow.kRoom:
                bIsOpen = CWindowManager.Singleton.IsWindowOpen( "RoomPanel" );
                break;

            case HonorData.TutorialData.eWindow.kSectorMap:
                bIsOpen = CWindowManager.Singleton.IsWindowOpen( "StarMap" );
                break;

            case HonorData.TutorialData.eWindow.kAfterCombat:
                bIsOpen = CWindowManager.Singleton.IsWindowOpen( "AfterCombat" );
                break;

            case HonorData.TutorialData.eWindow.kStore:
                bIsOpen = CWindowManager.Singleton.IsWindowOpen( "PremiumStore" );
                break;

            case HonorData.TutorialData.eWindow.kConfirmPurchaseDialog:
                bIsOpen = CWindowManager.Singleton.IsWindowOpen( "ModalDialog" );
                break;

            case HonorData.TutorialData.eWindow.kLogin:
                bIsOpen = CWindowManager.Singleton.IsWindowOpen( "LoginUI" );
                break;
        }

        return bIsOpen;
    }



    #endregion

    /// <summary>
    /// Resolve which object(s) we're waiting on from the desired tutorial target.
    /// </summary>
    /// <param name="target"> The UI object the tutorial calls for this end condition</param>
    /// <returns> One or more interactive UI targets</returns>
    #region Button Target Querying
    public static List<object> GetUIButtonsOrEventReceivers( HonorData.TutorialData.eTarget target )
    {
        // Filled by the switch below. Most targets add one object, or none when their window is
        // missing. kTutorialPrestigeItem can add several. The default case logs and returns the
        // list empty.
        List<object> addedButtons = new List<object>();

        // Since these objects can get destroyed/recreated, let's store them when we get them the first time
        // then check the value again later
        CCombatTutorial combatWindow = null;
        // The combat tutorial component comes from the engagement manager's combat window, while
        // the room and bridge components come from the window manager. Each stays null when its
        // window is absent, and the cases below test it before use.
        CWindow combatWindowBase = CEngagementManager.Singleton.CombatUI;
        if( combatWindowBase != null )
        {
            combatWindow = combatWindowBase.GetComponent<CCombatTutorial>();
        }

        CRoomPanelTutorial roomPanel = null;
        CComponentPanelUI roomPanelBase = CWindowManager.Singleton.GetWindow( "RoomPanel" ) as CComponentPanelUI;
        if( roomPanelBase != null )
        {
            roomPanel = roomPanelBase.GetComponent<CRoomPanelTutorial>();
        }

        CShipOverviewTutorial bridgeWindow = null;
        CWindow bridgeWindowBase = CWindowManager.Singleton.GetWindow( "ShipOverview" );
        if( bridgeWindowBase != null )
        {
            bridgeWindow = bridgeWindowBase.GetComponent<CShipOverviewTutorial>();
        }

        switch( target )
        {
            case HonorData.TutorialData.eTarget.kBatteryButtons:
                {
                    // The "CombatUI" window only gates this case; the battery button itself is
                    // read from the engagement manager's combat window.
                    CCombatUI combatUI = CWindowManager.Singleton.GetWindow( "CombatUI" ) as CCombatUI;
                    if( combatUI != null )
                    {
                        addedButtons.Add( CEngagementManager.Singleton.CombatUI.m_batteryButton );
                    }
                }
                break;

            case HonorData.TutorialData.eTarget.kLoadMissileButton:
                if( combatWindow != null )
                {
                    addedButtons.Add( combatWindow.m_missileMenu.GetComponent<UIButton>() );
                }
                break;

            case HonorData.TutorialData.eTarget.kSystemButton:
                if( bridgeWindow != null )
                {
                    // Resolves the child named "Weapons" under the bridge's system selection
                    // button.
                    addedButtons.Add( bridgeWindow.m_playerSystemSelectionButton.transform.FindChild( "Weapons" ).GetComponent<UIButton>() );
                }
                break;

            case HonorData.TutorialData.eTarget.kInventoryButton:
                {
                    CWindow comp = CWindowManager.Singleton.GetWindow( "RoomPanel" );
                    if( comp != null )
                    {
                        // Walks a fixed child path under the room panel: Right, then
                        // ComponentInventory, then ComponentMenuButton.
                        addedButtons.Add( comp.transform.FindChild( "Right" ).FindChild( "ComponentInventory" ).FindChild( "ComponentMenuButton" ).gameObject.GetComponent<UIButton>() );
                    }
                }
                break;

            case HonorData.TutorialData.eTarget.kInventoryComponentButton:
                if( roomPanel != null )
                {
                    // Uses the first child of the component table button.
                    addedButtons.Add( roomPanel.m_componentTableButton.transform.GetChild( 0 ).gameObject.GetComponent<UIButton>() );
                }
                break;

            case HonorData.TutorialData.eTarget.kComponentInfoButton:
                if( roomPanel != null )
                {
                    addedButtons.Add( roomPanel.m_info.transform.gameObject.GetComponent<UIButton>() );
                }
                break;

            case HonorData.TutorialData.eTarget.kUpgradeComponentButton:
                if( roomPanel != null )
                {
                    addedButtons.Add( roomPanel.m_upgrade.GetComponent<UIButton>() );
                }
                break;

            case HonorData.TutorialData.eTarget.kUpgradeGemComponentButton:
                if( roomPanel != null )
                {
                    addedButtons.Add( roomPanel.m_finishUpgrade.GetComponent<UIButton>() );
                }
                break;

            case HonorData.TutorialData.eTarget.kBridgeButton:
                if( roomPanel != null )
                {
                    addedButtons.Add( roomPanel.m_bridgeButton );
                }
                break;

            case HonorData.TutorialData.eTarget.kSectorMapButton:
                if( BridgeUI != null )
                {
                    // The sector map button is found as the parent of its label.
                    addedButtons.Add( BridgeUI.m_sectorMapButtonLabel.transform.parent.GetComponent<UIButton>() );
                }
                break;

            case HonorData.TutorialData.eTarget.kWarpButton:
                {
                    CStarMap starMapWindow = CWindowManager.Singleton.GetWindow( "StarMap" ) as CStarMap;
                    if( starMapWindow != null )
                    {
                        addedButtons.Add( starMapWindow.m_menu.m_tutorialWarpButton );
                    }
                }
                break;

            case HonorData.TutorialData.eTarget.kDamagedSystemButton:
                if( bridgeWindow != null )
                {
                    // Gated on the bridge tutorial component, but the button comes from the
                    // tutorial manager's GetDamagedSystem.
                    addedButtons.Add( CHonorGlobals.Singleton.m_tutorialManager.GetDamagedSystem().GetComponent<UIButton>() );
                }
                break;

            case HonorData.TutorialData.eTarget.kExitSectorButton:
                {
                    CStarMap starMap = CWindowManager.Singleton.GetWindow( "StarMap" ) as CStarMap;
                    if( starMap != null )
                    {
                        CStarMapTutorial starMapTut = starMap.GetComponent<CStarMapTutorial>();
                        if( starMapTut != null )
                        {
                            addedButtons.Add( starMapTut.m_changeSector.GetComponent<UIButton>() );
                        }
                    }
                }
                break;

            case HonorData.TutorialData.eTarget.kNextEncounterButton:
                {
                    CStarMap starMap = CWindowManager.Singleton.GetWindow( "StarMap" ) as CStarMap;

                    if( starMap != null )
                    {
                        // On the first story mission the exit location is the next step. Otherwise
                        // the next story mission is wanted, e.g. the current mission 3 points at
                        // mission 4. The loop stops at the first match, so at most one button is
                        // added.
                        // Before the first travel there is no current entry: the next story
                        // mission is the first.
                        int currentStoryMission = CHonorGlobals.Singleton.m_currentSectorEntry != null ? CHonorGlobals.Singleton.m_currentSectorEntry.m_storyMissionNumber : 0;
                        bool firstEntryInStoryline = currentStoryMission == 1;

                        for( int i = 0; i < starMap.MissionList.Count; i++ )
                        {
                            CMissionUI mission = starMap.MissionList[i];

                            // first entry exception
                            if( firstEntryInStoryline && mission.m_entry.m_entryType == HonorData.SectorEntry.SectorEntryType.kExitLocation )
                            {
                                addedButtons.Add( mission.gameObject.GetComponent<UIButton>() );
                                break;
                            }

                            if( mission.m_entry.m_entryType == HonorData.SectorEntry.SectorEntryType.kStoryLocation && mission.m_entry.m_storyMissionNumber == ( currentStoryMission + 1 ) )
                            {
                                addedButtons.Add( mission.gameObject.GetComponent<UIButton>() );
                                break;
                            }
                        }
                    }
                }
                break;

            case HonorData.TutorialData.eTarget.kEmptyComponentPad:
                if( roomPanelBase != null )
                {
                    // get third component tile
                    CPlayerShipSystem system = CHonorGlobals.Singleton.PlayerData.Ship.GetSystem( (CStaticDataCache.eShipSystemTypes)roomPanelBase.m_systemType );
                    // Needs at least three component tiles and returns the UI of the third one, at
                    // index 2.
                    if( system != null && system.ComponentTiles.Count > 2 )
                    {
                        addedButtons.Add( system.ComponentTiles[2].m_ui );
                    }
                }
                break;

            case HonorData.TutorialData.eTarget.kPlacedComponentButton:
                if( CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponent != null )
                {
                    // The UI of the tile the slotted component sits in, so the target follows
                    // wherever the player placed the component.
                    addedButtons.Add( CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponent.m_slot.m_ui );
                }
                break;

            case HonorData.TutorialData.eTarget.kSystemInfoButton:
                break;

            case HonorData.TutorialData.eTarget.kNextRoomButton:
                if( roomPanel != null )
                {
                    addedButtons.Add( roomPanel.m_nextRoomButton );
                }
                break;

            case HonorData.TutorialData.eTarget.kPowerCenterpiece:
                if( roomPanelBase != null )
                {
                    // get first outlettedtile
                    CPlayerShipSystem system = CHonorGlobals.Singleton.PlayerData.Ship.GetSystem( (CStaticDataCache.eShipSystemTypes)roomPanelBase.m_systemType );
                    if( system != null && system.OutletTiles.Count > 0 )
                    {
                        CShipRoomTile outletTile = system.OutletTiles[0];

                        // need to get top conduit (or would be top conduit)
                        CShipRoomTile centerpieceTile = system.m_grid[outletTile.m_slotRow + 1, outletTile.m_slotCol];

                        addedButtons.Add( centerpieceTile.m_ui );
                    }
                }
                break;

            case HonorData.TutorialData.eTarget.kComponentNeighboringTile:
                if( RoomUI != null )
                {
                    CPlayerShipSystem system = CHonorGlobals.Singleton.PlayerData.Ship.GetSystem( (CStaticDataCache.eShipSystemTypes)RoomUI.m_systemType );
                    if( system != null )
                    {
                        CShipComponent componentPlaced = CHonorGlobals.Singleton.m_tutorialManager.m_slottedComponent;
                        if( componentPlaced != null )
                        {
                            CShipRoomTile tile = componentPlaced.m_slot;

                            // find conduit to the NW or E
                            CShipRoomTile searchTile = null;
                            // Same row rule as kLastConduitPlaced: below row 4 the tile one column
                            // to the right, otherwise the tile one row back.
                            if( tile.m_slotRow < 4 )
                            {
                                searchTile = system.m_grid[tile.m_slotRow, tile.m_slotCol + 1];
                            }
                            else
                            {
                                searchTile = system.m_grid[tile.m_slotRow - 1, tile.m_slotCol];
                            }

                            addedButtons.Add( searchTile.m_ui );
                        }
                    }
                }
                break;

            case HonorData.TutorialData.eTarget.kCurrencyBar:
                if( roomPanelBase != null )
                {
                    // The store button on the room panel's currency bar.
                    addedButtons.Add( roomPanelBase.m_currencyBar.m_storeButton.GetComponent<UIButton>() );
                }
                break;

            case HonorData.TutorialData.eTarget.kExitStoreButton:
                CPremiumStoreUI premiumStoreUI = CWindowManager.Singleton.GetWindow( "PremiumStore" ) as CPremiumStoreUI;
                if( premiumStoreUI != null )
                {
                    addedButtons.Add( premiumStoreUI.m_leaveButton );
                }
                break;

            case HonorData.TutorialData.eTarget.kConfirmPurchaseButton:
                ModalDialogScript dialogScript = CWindowManager.Singleton.GetWindow( "ModalDialog" ) as ModalDialogScript;
                if( dialogScript != null )
                {
                    // Takes the third entry of the dialog's button array.
                    addedButtons.Add( dialogScript.m_buttons[2].GetComponent<UIButton>() );
                }
                break;

            case HonorData.TutorialData.eTarget.kTutorialPrestigeItem:
                CPremiumStoreUI storeUI = CWindowManager.Singleton.GetWindow( "PremiumStore" ) as CPremiumStoreUI;
                if( storeUI != null )
                {
                    // Adds every store item whose dollar and gem prices are both zero, so several
                    // free items give several targets. StartButtonFlash refuses such a result
                    // because it needs exactly one object.
                    for( int i = 0; i < storeUI.m_inventory.m_itemTable.children.Count; i++ )
                    {
                        CStoreItemUI storeItem = storeUI.m_inventory.m_itemTable.children[i].GetComponent<CStoreItemUI>();
                        if( storeItem != null )
                        {
                            HonorStatic.CStoreItemData data = storeItem.m_storedData as HonorStatic.CStoreItemData;
                            if( data != null && data.m_usdPrice == 0 && data.m_gemPrice == 0 )
                            {
                                addedButtons.Add( storeItem.gameObject.GetComponent<UIButton>() );
                            }
                        }
                    }
                }
                break;

            default:
                CIdolDebug.PrintError( "Attempted to get UIButtons/CUIEventReceivers on an unsupported target: " + target.ToString() );
                break;
        }

        return addedButtons;
    }
    #endregion

    #region Button Flashing
    /// <summary>
    /// Starts a glow
    /// </summary>
    /// <param name="locationTarget">The button we are trying to put a flash on</param>
    public static void StartButtonFlash( HonorData.TutorialData.eTarget locationTarget )
    {
        // Only one glow may exist at a time. It lives in the tutorial manager's m_activeGlow until
        // StopButtonFlash destroys it.
        CTutorialManager tutorialManager = CHonorGlobals.Singleton.m_tutorialManager;

        if( tutorialManager.m_activeGlow != null )
        {
            CIdolDebug.PrintError( "Attempted to start a button flash while a previous one was still active" );
            return;
        }

        // Spawn the stop sign marker object
        GameObject actualGlow = CUtilFunctions.InstantiateSharedParent( tutorialManager.m_glowPrefab );

        // The glow is recorded before the target is resolved. If resolution fails below, the
        // object stays registered and StopButtonFlash still destroys it.
        tutorialManager.m_activeGlow = actualGlow;

        // Before the first travel there is no current entry, and so no first story entry.
        bool firstEntryInStoryline = CHonorGlobals.Singleton.m_currentSectorEntry != null && CHonorGlobals.Singleton.m_currentSectorEntry.m_storyMissionNumber == 1;
        // The sprite chosen below is applied to this component on the glow object.
        UISprite glowSprite = tutorialManager.m_activeGlow.GetComponent<UISprite>();
        string spriteName = null;

        // Picks the glow sprite by target; targets not listed use "selectedButton".
        // kNextEncounterButton chooses between two sprites by whether the current entry is story
        // mission 1.
        switch( locationTarget )
        {
            case HonorData.TutorialData.eTarget.kBatteryButtons:
                spriteName = "missilebayup";
                break;

            case HonorData.TutorialData.eTarget.kSystemButton:
                spriteName = "systemBoxHighlight";
                break;

            case HonorData.TutorialData.eTarget.kInventoryComponentButton:
                spriteName = "selector";
                break;

            case HonorData.TutorialData.eTarget.kComponentInfoButton:
                spriteName = "panel_tutorial";
                break;

            case HonorData.TutorialData.eTarget.kEmptyComponentPad:
            case HonorData.TutorialData.eTarget.kPowerCenterpiece:
            case HonorData.TutorialData.eTarget.kComponentNeighboringTile:
                spriteName = "TileGlow";
                break;

            case HonorData.TutorialData.eTarget.kLoadMissileButton:
                spriteName = "selector";
                break;

            case HonorData.TutorialData.eTarget.kSystemInfoButton:
                spriteName = "topNavBarHighlight";
                break;

            case HonorData.TutorialData.eTarget.kNextEncounterButton:
                spriteName = firstEntryInStoryline ? "selectedPlanet2" : "selectedPlanet";
                break;

            case HonorData.TutorialData.eTarget.kCashBar:
                spriteName = "CashBarGlow";
                break;

            case HonorData.TutorialData.eTarget.kTutorialPrestigeItem:
                spriteName = "BuyPanelGlow";
                break;

            case HonorData.TutorialData.eTarget.kExitStoreButton:
            case HonorData.TutorialData.eTarget.kCurrencyBar:
            case HonorData.TutorialData.eTarget.kConfirmPurchaseButton:
                spriteName = "OrangeButtonHighlight";
                break;

            default:
                spriteName = "selectedButton";
                break;
        }


        if(!( String.IsNullOrEmpty(spriteName) ))
        {
            CUtilFunctions.SetSprite( glowSprite, spriteName, true );
        }

        // Make sure a sprite was assigned
        if( glowSprite.GetAtlasSprite() == null )
        {
            CIdolDebug.PrintError( "Starting a glow object which has no valid sprite set." );
        }


        // An empty result, for example because the window is not open, stops here, as does a
        // result of several objects. In both cases the glow has been created but is not attached.
        List<object> addedButtons = GetUIButtonsOrEventReceivers( locationTarget );

        // for any button flash, we need one object.  Filter this out if we need to.
        if( addedButtons.Count != 1 )
        {
            CIdolDebug.PrintError( "Attempting to start a glow on a target that does not resolve to a single object: " + locationTarget.ToString() );
            return;
        }

        // A result that is not a MonoBehaviour gives null, and the glow is then left where it was
        // spawned.
        MonoBehaviour foundButton = addedButtons[0] as MonoBehaviour;

        // Make sure we can get the UISprite or we won't be able to set its anchor
        if( foundButton != null )
        {
            // Find the parent UIButton to make sure we make the stop sign a child of it
            UISprite[] objs = foundButton.gameObject.GetComponentsInChildren<UISprite>( true );
            int numObjs = objs.GetLength( 0 );
            UISprite parentSprite = null;

            if( numObjs == 1 ) // only one sprite found 
            {
                parentSprite = objs[0];
            }
            else
            {
                // search for lowest depth, with a search for "Background" as the name as an immediate fix
                for( int i = 0; i < numObjs; i++ )
                {
                    // Keeps the lowest-depth sprite, but a sprite named "Background" takes over
                    // when it is reached, and a later sprite with lower depth can still replace
                    // it. For example, depths 5 (Icon), 3 (Background) and 1 (Label), in that
                    // order, pick Icon, then Background, then Label. With no sprites, parentSprite
                    // stays null.
                    if( parentSprite == null || objs[i].depth < parentSprite.depth || objs[i].name == "Background" )
                    {
                        parentSprite = objs[i];
                    }
                }
            }

            if( locationTarget == HonorData.TutorialData.eTarget.kNextEncounterButton )
            {
                // Uses the mission's marker on story mission 1 and its background otherwise,
                // matching the sprite choice above. This needs CMissionUI on the parent of the
                // chosen sprite.
                CMissionUI mission = parentSprite.transform.parent.GetComponent<CMissionUI>();
                if( mission != null )
                {
                    parentSprite = firstEntryInStoryline ? mission.m_marker : mission.m_background;
                }
            }
            // find the sibling system icon to work our glow off properly here
            else if( locationTarget == HonorData.TutorialData.eTarget.kDamagedSystemButton )
            {
                // Uses the sibling SystemIcon sprite as the parent and copies its sprite name onto
                // the glow, replacing the sprite chosen above.
                Transform system = parentSprite.transform.parent.FindChild( "SystemIcon" );
                if( system != null )
                {
                    parentSprite = system.GetComponent <UISprite>();
                    CUtilFunctions.SetSprite( glowSprite, parentSprite.spriteName, true );
                }
            }
            // custom case where other tutorial locations are not as they would resolve otherwise
            else if( locationTarget == HonorData.TutorialData.eTarget.kCurrencyBar )
            {
                // Takes the Background child of the button's parent instead of a sprite under the
                // button.
                parentSprite = foundButton.transform.parent.FindChild( "Background" ).GetComponent<UISprite>();
            }

            if( parentSprite != null )
            {
                // Parenting first, then resetting scale and position, centres the glow on the
                // parent sprite at the parent's scale. A depth one above the parent draws the glow
                // on top of it.
                actualGlow.transform.parent = parentSprite.transform;
                actualGlow.transform.localScale = Vector3.one;

                glowSprite.pivot = parentSprite.pivot;
                glowSprite.depth = parentSprite.depth + 1;

                actualGlow.transform.localPosition = Vector3.zero;

                // have Idol API methods to do this but this is more explicit
                if( parentSprite.type == UISprite.Type.Sliced )
                {
                    // A sliced parent makes the glow slice and stretch to the parent's size; other
                    // parents leave the glow at its own size.
                    glowSprite.type = UISprite.Type.Sliced;
                    glowSprite.width = parentSprite.width;
                    glowSprite.height = parentSprite.height;
                }
            }
            else
            {
                CIdolDebug.PrintError( "No background sprite found for button: " + locationTarget.ToString() );
            }

            // Some buttons the user may not notice the glow first (do not automatically move back into position when first revealed)
            // For those special cases, lets just not show the glow until after the glow really has happened
            switch( locationTarget )
            {
                case HonorData.TutorialData.eTarget.kSystemButton:
                    // Hides the glow and enables the colour tween on the button's SystemIcon
                    // instead; StopButtonFlash turns that tween off again.
                    foundButton.transform.FindChild( "SystemIcon" ).GetComponent<TweenColor>().enabled = true;
                    actualGlow.SetActive( false );
                    break;

                case HonorData.TutorialData.eTarget.kComponentInfoButton:
                    // A fixed size and local offset replace the parent-derived size and the zero
                    // position.
                    glowSprite.width = 57;
                    glowSprite.height = 130;

                    Vector3 glowLocation = Vector3.zero;
                    glowLocation.x = -309.0f;
                    glowLocation.y = -4.96f; // position relative to parent
                    actualGlow.transform.localPosition = glowLocation;
                    break;

                case HonorData.TutorialData.eTarget.kInventoryComponentButton:
                    // The glow is hidden and the TweenAlpha inside the button is enabled instead;
                    // StopButtonFlash resets it.
                    actualGlow.SetActive( false );
                    // Start flicker animation
                    TweenAlpha alphaTween = foundButton.gameObject.GetComponentInChildren<TweenAlpha>();
                    if( alphaTween != null )
                    {
                        alphaTween.enabled = true;
                    }
                    break;

                case HonorData.TutorialData.eTarget.kLoadMissileButton:
                    // A fixed depth of 2 replaces the parent depth plus one.
                    glowSprite.depth = 2;
                    break;

                case HonorData.TutorialData.eTarget.kSystemInfoButton:
                    glowSprite.width = 57;
                    glowSprite.height = 130;

                    Vector3 systemInfoLocation = Vector3.zero;
                    systemInfoLocation.x = -311.2f;
                    systemInfoLocation.y = 265.33f; // position relative to parent
                    actualGlow.transform.localPosition = systemInfoLocation;
                    break;

                case HonorData.TutorialData.eTarget.kEmptyComponentPad:
                case HonorData.TutorialData.eTarget.kPowerCenterpiece:
                case HonorData.TutorialData.eTarget.kComponentNeighboringTile:
                    // Tile glows use depth 42 and a small fixed offset from the tile's centre.
                    glowSprite.depth = 42;

                    Vector3 glowOffset = Vector3.zero;
                    glowOffset.x = 4.0f;
                    glowOffset.y = -4.0f;
                    // glowSprite sits on the glow object, so this moves the glow itself.
                    glowSprite.transform.localPosition = glowOffset;
                    break;

                case HonorData.TutorialData.eTarget.kCurrencyBar:
                    CComponentPanelUI roomPanelWindow = CWindowManager.Singleton.GetWindow( "RoomPanel" ) as CComponentPanelUI;
                    if( roomPanelWindow != null )
                    {
                        CRoomPanelTutorial roomPanel = roomPanelWindow.GetComponent<CRoomPanelTutorial>();
                        if( roomPanel != null )
                        {
                            UIPanel panel = roomPanel.m_prestigeCurrencyRect.gameObject.GetComponent<UIPanel>();
                            if( panel != null )
                            {
                                // Raises the prestige currency panel to depth 35. StopButtonFlash
                                // does not change this depth.
                                panel.depth = 35;
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Disables flashing on a button used in a tutorial string
    /// </summary>
    /// <param name="locationTarget">The button to remove flashing from</param>
    public static void StopButtonFlash( HonorData.TutorialData.eTarget locationTarget )
    {
        // Destroys the single glow first, then resolves the target again to undo the tween changes
        // made by StartButtonFlash. The target must again resolve to exactly one object, or those
        // tweens stay as they are.
        CTutorialManager tutorialManager = CHonorGlobals.Singleton.m_tutorialManager;

        // Sanity check to make sure it's not null before trying to remove it
        if( tutorialManager.m_activeGlow == null )
        {
            CIdolDebug.PrintError( "Attempted to stop a button flash on a null glow object: " + locationTarget.ToString() );
            return;
        }

        // Unity's Destroy removes the object at the end of the frame. Clearing the field at once
        // lets StartButtonFlash run again straight away.
        GameObject.Destroy( tutorialManager.m_activeGlow );
        tutorialManager.m_activeGlow = null;

        List<object> addedButtons = GetUIButtonsOrEventReceivers( locationTarget );

        // for any button flash, we need one object.  Filter this out if we need to.
        if( addedButtons.Count != 1 )
        {
            CIdolDebug.PrintError( "Attempting to stop a glow on a target that does not resolve to a single object:" + locationTarget.ToString() );
            return;
        }

        MonoBehaviour foundButton = addedButtons[0] as MonoBehaviour;

        // Reset any further pieces which were changed to better flash the glow - we already do this in some places
        switch( locationTarget )
        {
            case HonorData.TutorialData.eTarget.kSystemButton:
                // Stops the SystemIcon colour tween and sets its end colour to white.
                TweenColor tweenColor = foundButton.transform.FindChild( "SystemIcon" ).GetComponent<TweenColor>();
                tweenColor.enabled = false;
                tweenColor.to = Color.white;
                break;

            case HonorData.TutorialData.eTarget.kInventoryComponentButton:
                TweenAlpha tweenAlpha = foundButton.gameObject.GetComponentInChildren<TweenAlpha>();
                if( tweenAlpha != null )
                {
                    // Restores full opacity before disabling the tween, so the button does not
                    // keep a partial alpha left by the tween.
                    tweenAlpha.value = 1.0f;
                    tweenAlpha.enabled = false;
                }
                break;
        }
    }
    #endregion
}
