using UnityEngine;

// A seam, not the UI root: CHonorUIRoot.cs waits for the start-up and live-event issues, and the
// static data and the after-combat screens read these members of it. Delete this file when that
// file enters the build.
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

	public static CHonorUIRoot Singleton
	{
		get { return s_uiRoot; }
	}

    public Camera BackdropCamera { get; set; }

	//--------------------------------------------------------------------------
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

    public void StartCombat()
    {
        CWindowManager.Singleton.ClearWindowStack();
        CWindowManager.Singleton.OpenWindow("CombatUI");
		// Clears the multi-wave flag once combat UI is up.
		EncounterManager.Singleton.m_startingNextMultiWave = false;
    }
}
