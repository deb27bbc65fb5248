/*
 * Holds the single UI root instance and shared UI tables for system icons, rarity colour codes and
 * currency names, and moves the game between its main windows and combat. Awake claims the static
 * instance only if none exists and loads the component atlas; Update retries Init each frame until
 * the UI manager exists, and Init then caches the common windows and the backdrop camera.
 * ShutdownEncounter tears down a finished encounter and picks what comes next: a tutorial restart,
 * the new-ship window, a return to a live event's sector after a loss, leaving a live event or
 * PvP, or the ship overview. Shutdown clears the static instance and other static UI state.
 */
using UnityEngine;
using HonorStatic;
using HonorEnum;

public class CHonorUIRoot : MonoBehaviour
{
	private static CHonorUIRoot s_uiRoot = null;
	
	public static string[] s_systemIcons = { "missilesIcon", "BridgeIcon", "SideWallIcon2", "LaserIcon", "CounterIcon",
											 "ECMIcon", "EngineIcon" };
	
	/// <summary>
	/// The same colour codes GetRarityName prefixes, in order Common, Uncommon, Rare, Very Rare,
	/// Legendary.
	/// </summary>
	public static string[] s_rarityColorCodes = { "[FFFFFF]", "[0CFC01]", "[00BFFD]",
							   					  "[D703FD]", "[FE9401]" };
	
	/// <summary>
	/// The three currency arrays run in parallel, so one index names the same currency in each.
	/// </summary>
	public static string[] s_currencyNames =       { "Metal", "Crystal", "Prestige" };
	public static string[] s_currencySpriteNames =  { "Metal", "Crystal", "Prestige" };
	public static string[] s_largeCurrencySpriteNames = { "MetalLarge", "CrystalLarge", "PrestigeLarge" };
	
	public static string s_upgradeColor = "[FE9D00]";
		
	public UIAtlas m_componentAtlas = null;
	/// <summary>
	/// Set by OpenSystem just before the RoomPanel window opens.
	/// </summary>
	public int m_roomType = 0;
	public CUIEventReceiver m_playerSystemHealing;
	
	private bool m_initialized = false;
	
	public static CHonorUIRoot Singleton
    {
        get { return s_uiRoot; }
    }

    public Camera BackdropCamera { get; set; }
    public Camera TransitionCamera { get; set; }
	
	//--------------------------------------------------------------------------
    public void Awake()
    {
        // A later root leaves the first one registered and skips the atlas setup.
        if(s_uiRoot != null)
            return;

        s_uiRoot = this;
		
		if(CStaticDataCache.Singleton != null && CStaticDataCache.Singleton.m_componentInvAtlas != null)
		{
			GameObject go = CStaticDataCache.Singleton.m_componentInvAtlas.m_prefabAsset.m_asset as GameObject;
			s_uiRoot.m_componentAtlas = go.GetComponent<UIAtlas>();
		}
    }

    //--------------------------------------------------------------------------
    public void Init()
    {
        if(CUIManager.Singleton != null)
        {
            CWindowManager.s_backgroundWindowName = "Meter";
            CWindowManager.Singleton.CacheWindow("CommonUI");
            CWindowManager.Singleton.CacheWindow("ModalDialog");
            CWindowManager.Singleton.CacheWindow("LoginDialog");
            
            GameObject backdrop = transform.FindChild("BackdropCamera").gameObject;
            if(backdrop != null)
            {
                BackdropCamera = backdrop.GetComponent<Camera>();
                // The backdrop camera starts off; the after-combat window's SetupCameras turns it
                // on.
                backdrop.SetActive(false);
            }

            // Only set once the UI manager exists, so Update keeps calling Init until then.
            m_initialized = true;
        }
    }

    //--------------------------------------------------------------------------
    public static void Shutdown()
    {
        s_uiRoot = null;
        CTileContextMenu.s_initialized = false;
        CMissionMenu.s_baseReqColorInitd = false;

		CHonorDialogUI.s_encounterDialogBitGOPoolManager.UnloadAllObjects();

        // just in case something slips through the cracks
        for (int i = 0; i < CCargoPod.s_pods.Length; ++i)
        {
            GameObject pod = CCargoPod.s_pods[i];
            if (pod != null)
            {
                Destroy(pod);
                CCargoPod.s_pods[i] = null;
            }
        }
    }

    //--------------------------------------------------------------------------
    public void Update()
    {
        if(!m_initialized)
            Init();
    }

    //--------------------------------------------------------------------------
    public static string GetRarityName(int rarity)
    {
        // Any value outside the five rarities falls back to Common.
        switch (rarity)
        {
            case (int)eItemRarity.kCommon:
                return "[FFFFFF]" + Language.Get("Common");
            case (int)eItemRarity.kUncommon:
                return "[0CFC01]" + Language.Get("Uncommon");
            case (int)eItemRarity.kRare:
                return "[00BFFD]" + Language.Get("Rare");
            case (int)eItemRarity.kVeryRare:
                return "[D703FD]" + Language.Get("Very Rare");
            case (int)eItemRarity.kLegendary:
                return "[FE9401]" + Language.Get("Legendary");
            default:
                return "[FFFFFF]" + Language.Get("Common");
        }
    }

    //--------------------------------------------------------------------------
    public void ShutdownEncounter(bool newShip)
    {
        EncounterManager.Singleton.ClearBonuses();
        CWindowManager.Singleton.EnableMainWindow(true);
        CCommonUI.s_commonUI.HideAllMainWindowItems();
        CCommonUI.s_commonUI.ShowOptionsButton(true);
        CCommonUI.s_commonUI.EnableStoreButton(true);
        CCommonUI.s_commonUI.ShowCurrency(true);

        // A combat demo skips all player teardown and just starts the next demo combat.
        if(!CHonorGlobals.Singleton.IsCombatDemo)
        {
            if (CEngagementManager.Singleton.GetPlayerShip() != null)
                CEngagementManager.Singleton.GetPlayerShip().ClearDamage(false);
            
            CHonorGlobals.Singleton.PlayerData.Ship.EndOfCombat();
            
            CHonorGlobals.Singleton.m_toggleLights.Show();

            // A tutorial loss restarts the same encounter rather than leaving it; a lost PvP match leaves PvP.
            if (CEngagementManager.Singleton.LossBeginsEncounterAgain)
            {
                CWindowManager.Singleton.ClearWindowStack();
                CHonorGlobals.Singleton.m_tutorialManager.RestartCurrentEncounter();
            }
            else if (newShip)
            {
                CWindowManager.Singleton.OpenWindow("NewShipUI");
            }
            else if (CLiveEventManager.Singleton.m_playingLiveEvent && !CEngagementManager.Singleton.PlayerVictorious) //if playing live event and player loses, put back to pre-combat screen to let player re-buy guns
            {
                if(CLiveEventManager.Singleton.IsLeaderboardEvent() && !CPvPManager.Singleton.m_playingPvP && CLiveEventManager.Singleton.LiveEventActive())     //PvP loss handled elsewhere
                    CLiveEventManager.Singleton.m_goBackToLiveEventInstructions = true;                 //needed because went back to live event state before combat
                // The current sector is kept as the one to unload and then set to INVALID, and the
                // location IDs are packed before saving and parsed back after, ahead of the sector
                // change.
                CHonorGlobals.Singleton.PlayerData.m_currentStoryNum = -1;   //force to -1 because still on that live event story
                CHonorGlobals.Singleton.m_lastSectorToUnloadFileName = CHonorGlobals.Singleton.m_currentSectorFilename;
                CHonorGlobals.Singleton.m_currentSectorFilename = "INVALID";
                CHonorGlobals.Singleton.PlayerData.PackLocationIDs();
                CHonorGlobals.Singleton.PlayerData.SavePlayer();
                CLiveEventManager.Singleton.m_playingLiveEvent = !CLiveEventManager.Singleton.m_playingLiveEvent;   //reset it back to live event state
                CHonorGlobals.Singleton.PlayerData.ParseLocationIDs();
                CHonorGlobals.Singleton.GameFlow.ChangeSector(CHonorGlobals.Singleton.m_currentSectorFilename, false, true);

            }
            else if (CLiveEventManager.Singleton.LiveEventEndsAfterBattle())
            {
                CLiveEventManager.Singleton.ExitLiveEvent();
            }
            else if (CPvPManager.Singleton.m_playingPvP)
            {
                CPvPManager.Singleton.ExitPvP();
            }
            else
            {
                CWindowManager.Singleton.ClearWindowStack();
                CWindowManager.Singleton.OpenWindow("ShipOverview");
            }

            // Every non-demo path unloads the backdrop and ends the encounter analytics event.
            CEngagementManager.Singleton.UnloadBackdrop();
            CAnalyticsManager.GetEvent("Encounter").End();
        }
        else
        {
            CHonorGlobals.Singleton.StartNextDemoCombat();
        }

        // Both system lists are reset for demo and non-demo combats alike.
        if (CCombatSystemListUI.s_aiSystemList != null)
        {
            CCombatSystemListUI.s_aiSystemList.m_systemList.Reset();
        }
        if (CCombatSystemListUI.s_playerSystemList)
        {
            CCombatSystemListUI.s_playerSystemList.m_systemList.Reset();
        }
	}

    //--------------------------------------------------------------------------
	// Main window
	public void OpenOutpost()
	{
		CWindowManager.Singleton.OpenWindow("Outpost");
	}
	
	//--------------------------------------------------------------------------
	// Main window
	public bool OpenSystem(int systemType)
	{
        m_roomType = systemType;
		CWindowManager.Singleton.OpenWindow("RoomPanel");
        return true;
	}

    public void StartCombat()
    {
        CWindowManager.Singleton.ClearWindowStack();
        CWindowManager.Singleton.OpenWindow("CombatUI");
		// Opening combat ends any multi-wave start flag.
		EncounterManager.Singleton.m_startingNextMultiWave = false;
    }

    public void AddCombatMessage(eCombatMessageType msgType, CPlayerOfficer officer)
    {
        // The officer alert queue sits in the combat screen under this root while it is open.
        CCombatMessageQueue queue = GetComponentInChildren<CCombatMessageQueue>();
        if (queue != null)
            queue.AddMessage(msgType, officer);
    }

    //--------------------------------------------------------------------------
    public void EndCombat()
    {
        HonorData.Encounter encounter = EncounterManager.Singleton.m_encounterData;

        // && binds tighter than ||, so a PvP encounter, or one whose victory data and start
        // response are both present, goes through the AfterCombat window; any other encounter ends
        // at once.
        if (encounter.m_encounterType == eEncounterType.kPVP || encounter.m_victory != null && encounter.m_victory.m_startResponse != null)
        {
            CWindowManager.Singleton.OpenWindow("AfterCombat");
            // The combat UI is reset after the after-combat window opens.
            CWindowManager.Singleton.ResetWindow("CombatUI");
        }
        else
        {
            CEngagementManager.Singleton.EndEncounter();
        }
    }
}
