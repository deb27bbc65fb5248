using UnityEngine;
using HonorEnum;

// A seam, not the UI root: CHonorUIRoot.cs waits for the start-up and live-event issues, and the
// static data, the login and the after-combat screens read these members of it; Init caches the
// dialogs as the UI root does (the UIRoot prefab holds it). Delete this file when that file enters
// the build.
public class CHonorUIRoot : MonoBehaviour
{
	private static CHonorUIRoot s_uiRoot = null;

	/// <summary>
	/// Sprite names for ship systems, looked up by system index.
	/// </summary>
	public static string[] s_systemIcons = { "missilesIcon", "BridgeIcon", "SideWallIcon2", "LaserIcon", "CounterIcon",
											 "ECMIcon", "EngineIcon" };
	
	/// <summary>
	/// NGUI color tags indexed by rarity 0 to 4, the same colors GetRarityName prefixes.
	/// </summary>
	public static string[] s_rarityColorCodes = { "[FFFFFF]", "[0CFC01]", "[00BFFD]",
							   					  "[D703FD]", "[FE9401]" };
	
	public static string[] s_currencyNames =       { "Metal", "Crystal", "Prestige" };
	public static string[] s_currencySpriteNames =  { "Metal", "Crystal", "Prestige" };

	public UIAtlas m_componentAtlas = null;
	public int m_roomType = 0;

	private bool m_initialized = false;

	public static CHonorUIRoot Singleton
	{
		get { return s_uiRoot; }
	}

    public Camera BackdropCamera { get; set; }

    //--------------------------------------------------------------------------
    public void Init()
    {
        // Init waits for the UI manager. Update keeps calling it until m_initialized is set, so
        // window caching happens once the manager exists.
        if(CUIManager.Singleton != null)
        {
            CWindowManager.s_backgroundWindowName = "Meter";
            CWindowManager.Singleton.CacheWindow("CommonUI");
            CWindowManager.Singleton.CacheWindow("ModalDialog");
            CWindowManager.Singleton.CacheWindow("LoginDialog");
            
            // FindChild returns null when the child is missing, so .gameObject throws before the
            // null check below is reached.
            GameObject obj = transform.FindChild("BackdropCamera").gameObject;
            if(obj != null)
            {
                BackdropCamera = obj.GetComponent<Camera>();
                // The backdrop camera starts hidden; the after-combat screen turns it on when
                // needed.
                obj.SetActive(false);
            }

            m_initialized = true;
        }
    }

    //--------------------------------------------------------------------------
    public void Update()
    {
        if(!m_initialized)
            Init();
    }

	// The first lines of CHonorUIRoot.Awake: the first root to wake is the singleton.
    public void Awake()
    {
        // Only the first root registers; a second Awake keeps the existing singleton.
        if(s_uiRoot != null)
            return;

        s_uiRoot = this;
		
		// The component atlas comes from the cached prefab asset and stays null if the data cache
		// or atlas entry is not loaded yet.
		if(CStaticDataCache.Singleton != null && CStaticDataCache.Singleton.m_componentInvAtlas != null)
		{
			GameObject go = CStaticDataCache.Singleton.m_componentInvAtlas.m_prefabAsset.m_asset as GameObject;
			s_uiRoot.m_componentAtlas = go.GetComponent<UIAtlas>();
		}
    }

	public bool OpenSystem(int systemType)
	{
        // RoomPanel reads m_roomType when it opens, so it must be set before OpenWindow.
        m_roomType = systemType;
		CWindowManager.Singleton.OpenWindow("RoomPanel");
        return true;
	}

    public void StartCombat()
    {
        CWindowManager.Singleton.ClearWindowStack();
        CWindowManager.Singleton.OpenWindow("CombatUI");
		// Clears the multi-wave flag once combat UI is up.
		EncounterManager.Singleton.m_startingNextMultiWave = false;
    }

    //--------------------------------------------------------------------------
    public void EndCombat()
    {
        // PvP fights and encounters with a follow-up story response go through the AfterCombat
        // window. All others end immediately.
        HonorData.Encounter encounter = EncounterManager.Singleton.m_encounterData;

        // && binds tighter than ||, so this reads kPVP || (victory && startResponse).
        if (encounter.m_encounterType == eEncounterType.kPVP || encounter.m_victory != null && encounter.m_victory.m_startResponse != null)
        {
            CWindowManager.Singleton.OpenWindow("AfterCombat");
            CWindowManager.Singleton.ResetWindow("CombatUI");
        }
        else
        {
            CEngagementManager.Singleton.EndEncounter();
        }
    }
}
