/*
 * Loads and holds the game's static definitions (missiles, ship systems, components, ships, AI,
 * engagements, officer bonuses, portraits, hints and many table-backed lists) in one shared
 * instance, and offers static lookups over them. Create builds that instance. CreateLists then
 * asks CAssetManager for about sixteen projects and, in the same pass, fills the table-backed
 * lists straight from StaticDatatableManager. The engagement project's callback,
 * DataLoadedCallback, reads the other projects' pointers to fill the remaining lists, prepares
 * system level data, sets m_dataCached and only then calls the caller's LoadedCallback. The static
 * getters read s_instance directly, so Create or LoadFile must run first. Most getters scan their
 * list in order, return the first match, and return null when nothing matches. WriteOutStaticData
 * and LoadFile save the instance to, and restore it from, a text file under the persistent data
 * path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DataEditor;
using CommonStatic;
using HonorStatic;
using HonorData;
using EngineData;

//Container for all static data in project
public class CStaticDataCache : EditableDataObject 
{

	/// <summary>
	/// The one instance every static getter reads; Create or LoadFile sets it, and Shutdown sets it
	/// back to null.
	/// </summary>
	private static CStaticDataCache s_instance;
	/// <summary>
	/// Set by Create and called with no arguments at the very end of DataLoadedCallback, after
	/// m_dataCached is true.
	/// </summary>
	private LoadedCallback m_loadedCB;

	/// <summary>
	/// Flagged kIgnore for the editable-data serializer, so a written dump does not carry the
	/// loaded state. The field only becomes true at the end of DataLoadedCallback.
	/// </summary>
	[EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kIgnore)]
	public bool m_dataCached = false;
	public List<MissileDef> m_missileDefs;
	/// <summary>
	/// One list per ship system, indexed by the int value of eShipSystemTypes from kWeapons (0) to
	/// kEngineering (6). The array has kMaxSystems (7) slots, so kAny, kNone and kHull have no slot
	/// here.
	/// </summary>
	public List<CSystemDef>[] m_systemDefs;
	public List<BackdropDef> m_backgroundDefs;
	public List<BackdropDef> m_bridgeBackgroundDefs;
	/// <summary>
	/// The first QuestFlagsData in the quest flags project, set only after LoadQuestFlags has been
	/// called and its load has completed.
	/// </summary>
	public QuestFlagsData m_globalQuestFlag;
	public List<ShipDef> m_shipDefs;
	/// <summary>The looks of the ship's room tiles; a room shows the first.</summary>
	public List<TileSetDef> m_tileSetDefs;
	/// <summary>
	/// Flagged kIgnore as well. The list is filled from the engagement project and can grow through
	/// AddRoomLayout.
	/// </summary>
	[EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kIgnore)]
	public List<RoomData> m_roomLayouts;
	public List<ShipComponentDef> m_componentDefs;
	public List<AIDef> m_aiDefs;
	public List<EngagementDef> m_engagementDefs;

	public List<COfficerData> m_officerDefs;
	public List<OfficerBonusDef> m_officerBonusDefs;
	public List<OfficerBonusSetDef> m_officerBonusSetDefs;
	public List<OfficerBonusSetDef> m_goldOfficerBonusSetDefs;
	public List<OfficerBonusSetDef> m_pvpOfficerBonusSetDefs;
	public List<OfficerBonusSetDef> m_pvpGoldOfficerBonusSetDefs;

	public List<CCombatMessageData> m_combatMessages;
	public List<COutpostData> m_outpostData;
	public List<CSystemLevelData> m_systemLevelData;
	public List<CCurrencyGeneratorData> m_currencyGeneratorData;
	public List<CStoreItemData> m_storeItemData;
	public List<CargoPodDef> m_cargoPodDefs;
	public List<CHelpfulHintsData> m_helpfulHintsData;


	public List<CFAQData> m_faqData;
	public List<CSkinsData> m_skinsData;

	public List<CPvpShipData> m_pvpShipData;
	public List<CSkinsPricingData> m_skinsPricingData;
	public List<CPvPRankData> m_pvpRankData;
	public List<CAchievementData> m_achievementData;

	public List<ImageData> m_playerPortraits;
	public List<ImageData> m_characterPortraits;

	public List<HintEventData> m_hintEventData;
	public List<CSystemEffectData> m_systemEffects;

	/// <summary>
	/// Every localization file asset except the one taken as the settings, handed to Language as
	/// its file list.
	/// </summary>
	public List<EditableDataObjectAsset> m_localizationFiles;
	public List<CNewsData> m_newsData;

	/// <summary>
	/// The prefab data whose prefab carries the UIAtlas given to the UI root for component icons.
	/// </summary>
	public PrefabData m_componentInvAtlas;

	public List<CTutorialLootDropData> m_tutorialLootDropData;
	/// <summary>
	/// These three hold single rows fetched by table name and row name in CreateLists, not whole
	/// lists.
	/// </summary>
	public CTutorialInitializationData m_tutorialInitializationData;
	public CDmgMiniGameGlobalValues m_dmgMiniGameValues;
	public CGlobalStaticValues m_globalStaticValues;
	public CLiveEventDef m_currentLiveEvent;
	public CPvPEventDef m_currentPvPEvent;


	/// <summary>
	/// Handles passed by ref to CAssetManager.LoadProject. The callbacks read the loaded project
	/// through their m_ptr, so each handle must stay the same object that was handed to
	/// LoadProject.
	/// </summary>
	private Ptr<ProjectObject> m_crewDefsProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_missileDefsProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_officerBonusProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_goldOfficerBonusProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_pvpOfficerBonusProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_pvpGoldOfficerBonusProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_engagementDefsProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_BackdropDefsProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_bridgeBackdropDefsProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_questFlagsProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_cargoPodProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_playerPortraitProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_portraitProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_componentProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_componentInvAtlasProject = new Ptr<ProjectObject>();
	private Ptr<ProjectObject> m_hintEventProject = new Ptr<ProjectObject>();
	public Ptr<ProjectObject> m_globalsProject = new Ptr<ProjectObject>();
    private Ptr<ProjectObject> m_localizationProject = new Ptr<ProjectObject>();

    /// <summary>
    /// It starts with a slash because it is appended directly to Application.persistentDataPath.
    /// </summary>
    private static string SERIALIZE_FILE = "/staticDataCache.txt";

    //==============================================================================
    public static void Create(LoadedCallback cb)
    {
        // A fresh instance replaces any earlier one; the callback is stored before loading starts,
        // so DataLoadedCallback can always reach it.
        s_instance = new CStaticDataCache();
        s_instance.m_loadedCB = cb;
        s_instance.LoadStaticData();
    }

    public static void Shutdown()
    {
		// m_systemDefs' slots are cleared before the reference is dropped. After this, every
		// static getter would dereference a null instance until Create or LoadFile runs again.
		if(s_instance != null)
		{
       		s_instance.NullSystemDefs();
		}

        s_instance = null;
    }

    //==============================================================================
    public static CStaticDataCache Singleton
    {
        get { return s_instance; }
    }

    //==============================================================================
	private void LoadStaticData()
	{

		// The slot array is allocated before any project load is requested, because
		// DataLoadedCallback writes straight into its slots by index.
		m_systemDefs = new List<CSystemDef>[(int)eShipSystemTypes.kMaxSystems];
		NullSystemDefs();


		// Starts every project load and fills the table lists; m_systemDefs must already exist by
		// then.
		CreateLists();
	}

    //==============================================================================
	private void NullSystemDefs()
	{
		// The null check lets Shutdown call this safely on an instance whose loading never reached
		// the allocation.
		if(m_systemDefs != null)
		{
			for(int i = 0; i < (int)eShipSystemTypes.kMaxSystems; ++i)
			{
				m_systemDefs[i] = null;
			}
		}
	}

    //==============================================================================
	public void LoadQuestFlags()
	{
        // Kept separate from CreateLists, so quest flags only load when a caller asks for them.
        // QuestFlagsLoadedCallback runs when the project has loaded.
        CAssetManager.Singleton.LoadProject("Encounters/QuestFlags",
            QuestFlagsLoadedCallback, ref m_questFlagsProject, CHonorGlobals.Singleton.transform);
	}

    //==============================================================================
	private void CreateLists()
	{


        // The globals project has no callback of its own. The localization project's callback is
        // the one that sets up Language.
        CAssetManager.Singleton.LoadProject("StaticData/Globals", null, ref m_globalsProject, CHonorGlobals.Singleton.transform);
        CAssetManager.Singleton.LoadProject("StaticData/Localization", GlobalsLoadedCallback, ref m_localizationProject, CHonorGlobals.Singleton.transform);
        CAssetManager.Singleton.LoadProject("Crew/CrewProject", null, ref m_crewDefsProject, CHonorGlobals.Singleton.transform);
		CAssetManager.Singleton.LoadProject("StaticData/Missiles/MissileDefs", null, ref m_missileDefsProject, CHonorGlobals.Singleton.transform);

		CAssetManager.Singleton.LoadProject("StaticData/OfficerBonus/OfficerBonus", null, ref m_officerBonusProject, CHonorGlobals.Singleton.transform);
		CAssetManager.Singleton.LoadProject("StaticData/OfficerBonus/GoldOfficerBonuses", null, ref m_goldOfficerBonusProject, CHonorGlobals.Singleton.transform);
		CAssetManager.Singleton.LoadProject("StaticData/OfficerBonus/PvPOfficerBonuses", null, ref m_pvpOfficerBonusProject, CHonorGlobals.Singleton.transform);
		CAssetManager.Singleton.LoadProject("StaticData/OfficerBonus/PvPGoldBonuses", null, ref m_pvpGoldOfficerBonusProject, CHonorGlobals.Singleton.transform);

		CAssetManager.Singleton.LoadProject("StaticData/Backdrops/BackdropDefs", null, ref m_BackdropDefsProject, CHonorGlobals.Singleton.transform);
		CAssetManager.Singleton.LoadProject("StaticData/Backdrops/BridgeBackdropDefs", null, ref m_bridgeBackdropDefsProject, CHonorGlobals.Singleton.transform);
		CAssetManager.Singleton.LoadProject("StaticData/Loot/CargoPodDefs", null, ref m_cargoPodProject, CHonorGlobals.Singleton.transform);

		CAssetManager.Singleton.LoadProject("StaticData/PlayerPortraits", null, ref m_playerPortraitProject, CHonorGlobals.Singleton.transform);
		CAssetManager.Singleton.LoadProject("Encounters/Portraits", null, ref m_portraitProject, CHonorGlobals.Singleton.transform);

		CAssetManager.Singleton.LoadProject("StaticData/HintEvents/HintEvents", null, ref m_hintEventProject, CHonorGlobals.Singleton.transform);

		CAssetManager.Singleton.LoadProject("StaticData/Ships/Systems/Components/ComponentDefs", null, ref m_componentProject, CHonorGlobals.Singleton.transform);
		CAssetManager.Singleton.LoadProject("StaticData/Ships/Systems/Components/ComponentInventoryAtlas", null, ref m_componentInvAtlasProject, CHonorGlobals.Singleton.transform);

        // Only this request has DataLoadedCallback attached, and that callback reads the pointers
        // of all projects requested above it. It therefore relies on those loads having finished
        // by the time the engagement project reports in.
        CAssetManager.Singleton.LoadProject("StaticData/Engagements/EngagementDefs",
            DataLoadedCallback, ref m_engagementDefsProject, CHonorGlobals.Singleton.transform);


		// Table-backed lists are filled right here rather than in a load callback. CreateDataList
		// returns null when no table exists for the type, so any of these fields can be null.
		m_officerDefs = CreateDataList<COfficerData>();
		m_combatMessages = CreateDataList<CCombatMessageData>();
		m_systemLevelData = CreateDataList<CSystemLevelData>();
		m_currencyGeneratorData = CreateDataList<CCurrencyGeneratorData>();

		m_helpfulHintsData = CreateDataList<CHelpfulHintsData>();
		m_faqData = CreateDataList<CFAQData>();

		m_skinsData = CreateDataList<CSkinsData>();
		m_pvpShipData= CreateDataList<CPvpShipData>();
		m_skinsPricingData= CreateDataList<CSkinsPricingData>();
		m_pvpRankData = CreateDataList<CPvPRankData>();
        m_storeItemData = CreateDataList<CStoreItemData>();

		m_achievementData = CreateDataList<CAchievementData>();
		m_newsData = CreateDataList<CNewsData>();
		m_systemEffects = CreateDataList<CSystemEffectData>();

		m_tutorialLootDropData = CreateDataList<CTutorialLootDropData>();
		// Each row is looked up by table name and row name, then cast to its concrete class.
		m_tutorialInitializationData = (CTutorialInitializationData)StaticDatatableManager.Singleton.GeTableObjPtr("TutorialInitializationData", "TutorialInitializationValues");
		m_dmgMiniGameValues = (CDmgMiniGameGlobalValues)StaticDatatableManager.Singleton.GeTableObjPtr("DmgMiniGameGlobalValues", "DmgGlobals_00");
		m_globalStaticValues = (CGlobalStaticValues)StaticDatatableManager.Singleton.GeTableObjPtr("GlobalStaticValues", "Globals_00");
	}

    //==============================================================================
	private void QuestFlagsLoadedCallback(ProjectObject po, object o)
	{
		// Takes the first QuestFlagsData child of the loaded project as the global quest flag set.
		m_globalQuestFlag = m_questFlagsProject.m_ptr.GetChildrenOfType<QuestFlagsData>()[0];

		// The current ship is recorded only for a normal game: player data and a ship must exist,
		// tutorial mode must be off, and PvP mode must be off.
		if( CHonorGlobals.Singleton.PlayerData != null && 
			!CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode &&
		    CHonorGlobals.Singleton.PlayerData.Ship != null &&
		    !CPvPManager.Singleton.m_inPvpMode)
		{
			// The ship definition id is stored as a byte quest value. The cast keeps only the low
			// 8 bits, so an id of 300 would be stored as 44.
			CStaticDataCache.Singleton.m_globalQuestFlag.SetQuestByte("CurrPlayerShip", (byte)CHonorGlobals.Singleton.PlayerData.Ship.m_data.m_defID);
		}
	}

    //==============================================================================
    private void GlobalsLoadedCallback(ProjectObject po, object o)
    {
        // Create Localization table, load settings

        m_localizationFiles = new List<EditableDataObjectAsset>();

        // Each GenericFilesData group is sorted into one of two outcomes: the settings asset, or
        // language files.
        List<GenericFilesData> settings = m_localizationProject.m_ptr.GetChildrenOfType<GenericFilesData>();
        foreach (GenericFilesData sData in settings)
        {
            // Only a group with exactly one asset whose resource name contains
            // "LocalizationSettings" counts as the settings. Because of the `as`,
            // Language.settings becomes null if that asset is some other type. A group with two or
            // more assets always goes to the file list, even if it holds the settings.
            if (sData.m_fileAssets.Length == 1 &&    // Check if has one element, if name contains "LocalizationSettings" value
                sData.m_fileAssets[0].m_resourcename.Contains("LocalizationSettings"))
                Language.settings = sData.m_fileAssets[0].m_asset as LocalizationSettings;
            else
                m_localizationFiles.AddRange(sData.m_fileAssets);
        }
        // The file list is assigned before Language.Init, so Init sees every language file
        // gathered above.
        Language.s_languageFiles = m_localizationFiles;
        Language.Init();
    }

    //==============================================================================
	private void DataLoadedCallback(ProjectObject po, object o)
	{

		// Crew definitions go straight into a static field on CCrewController rather than into
		// this cache.
		CCrewController.s_crewDefs = m_crewDefsProject.m_ptr.GetChildrenOfType<CrewDef>();

		m_roomLayouts = m_engagementDefsProject.m_ptr.GetChildrenOfType<RoomData>();

		

		// Component definitions sit one level down, under atlas groups, so each group's children
		// are flattened into one list in group order.
		m_componentDefs = new List<ShipComponentDef>();
		List<ShipComponentAtlasGroup> componentAtlasGroups = m_componentProject.m_ptr.GetChildrenOfType<ShipComponentAtlasGroup>();
		foreach(ShipComponentAtlasGroup g in componentAtlasGroups)
		{
			m_componentDefs.AddRange(g.GetChildrenOfType<ShipComponentDef>());
		}

		// If the atlas project has no PrefabData child, the `as` cast leaves this field null.
		m_componentInvAtlas = (m_componentInvAtlasProject.m_ptr.GetChild(typeof(PrefabData)) as PrefabData);
		// The atlas is pushed to the UI only when a UI root already exists. Otherwise nothing here
		// hands it over later.
		if(CHonorUIRoot.Singleton != null)
		{
			GameObject componentAtlasPrefab = m_componentInvAtlas.m_prefabAsset.m_asset as GameObject;
			CHonorUIRoot.Singleton.m_componentAtlas = (componentAtlasPrefab.GetComponent<UIAtlas>());
		}

		m_missileDefs = m_missileDefsProject.m_ptr.GetChildrenOfType<MissileDef>();
		m_backgroundDefs = m_BackdropDefsProject.m_ptr.GetChildrenOfType<BackdropDef>();
		m_bridgeBackgroundDefs = m_bridgeBackdropDefsProject.m_ptr.GetChildrenOfType<BackdropDef>();
		m_cargoPodDefs = m_cargoPodProject.m_ptr.GetChildrenOfType<CargoPodDef>();

		

		// Each system type's definitions come from the engagement project and are stored at their
		// enum index. The assignment order here does not matter because each slot is named
		// explicitly.
		m_systemDefs[(int)eShipSystemTypes.kWeapons] = GetSystemDefListOfType<WeaponsSystemDef>();
		m_systemDefs[(int)eShipSystemTypes.kBridge] = GetSystemDefListOfType<BridgeSystemDef>();
		m_systemDefs[(int)eShipSystemTypes.kLaserDefense] = GetSystemDefListOfType<LaserSystemDef>();
		m_systemDefs[(int)eShipSystemTypes.kAMMDefense] = GetSystemDefListOfType<AMMSystemDef>();
		m_systemDefs[(int)eShipSystemTypes.kECMDefense] = GetSystemDefListOfType<ECMSystemDef>();
		m_systemDefs[(int)eShipSystemTypes.kShields] = GetSystemDefListOfType<ShieldSystemDef>();
		m_systemDefs[(int)eShipSystemTypes.kEngineering] = GetSystemDefListOfType<EngineeringSystemDef>();

		// This must run after all seven slots above are filled, because it walks every slot and
		// every definition in it.
		SetupSystemLevelDataLists();

		m_shipDefs = m_engagementDefsProject.m_ptr.GetChildrenOfType<ShipDef>();
		m_tileSetDefs = m_engagementDefsProject.m_ptr.GetChildrenOfType<TileSetDef>();
		m_aiDefs = m_engagementDefsProject.m_ptr.GetChildrenOfType<AIDef>();
		m_engagementDefs = m_engagementDefsProject.m_ptr.GetChildrenOfType<EngagementDef>();

		// The base project's bonuses come first, followed by the gold, PvP and PvP gold bonuses,
		// so a search by unique id finds a base bonus ahead of the others.
		m_officerBonusDefs = m_officerBonusProject.m_ptr.GetChildrenOfType<OfficerBonusDef>();
		// The gold and PvP projects' bonuses are in the list too, so a dump holds what their sets point to.
		m_officerBonusDefs.AddRange(m_goldOfficerBonusProject.m_ptr.GetChildrenOfType<OfficerBonusDef>());
		m_officerBonusDefs.AddRange(m_pvpOfficerBonusProject.m_ptr.GetChildrenOfType<OfficerBonusDef>());
		m_officerBonusDefs.AddRange(m_pvpGoldOfficerBonusProject.m_ptr.GetChildrenOfType<OfficerBonusDef>());
		// Unlike the bonus list, each set list holds only its own project's sets.
		m_officerBonusSetDefs = m_officerBonusProject.m_ptr.GetChildrenOfType<OfficerBonusSetDef>();

		m_goldOfficerBonusSetDefs = m_goldOfficerBonusProject.m_ptr.GetChildrenOfType<OfficerBonusSetDef>();

		m_pvpOfficerBonusSetDefs = m_pvpOfficerBonusProject.m_ptr.GetChildrenOfType<OfficerBonusSetDef>();

		m_pvpGoldOfficerBonusSetDefs = m_pvpGoldOfficerBonusProject.m_ptr.GetChildrenOfType<OfficerBonusSetDef>();

		m_playerPortraits = m_playerPortraitProject.m_ptr.GetChildrenOfType<ImageData>();
		m_characterPortraits = m_portraitProject.m_ptr.GetChildrenOfType<ImageData>();
		m_hintEventData = m_hintEventProject.m_ptr.GetChildrenOfType<HintEventData>();

		// Outpost rows and outpost item rows are read from their tables here and linked by
		// CreateOutpostItemLists.
		CreateOutpostItemLists(CreateDataList<COutpostData>(), CreateDataList<COutpostItem>());
       
		// The flag is set and the caller notified only after every list above is filled, so a
		// LoadedCallback can use any getter.
		m_dataCached = true;

		if(m_loadedCB != null)
		{
			m_loadedCB();
		}
	}

    //==============================================================================
	private List<CSystemDef> GetSystemDefListOfType<T>() 
    {
		// Every child of type T must also be a CSystemDef; otherwise the Cast throws while the new
		// list is being built.
		List<T> list = m_engagementDefsProject.m_ptr.GetChildrenOfType<T>();
        return new List<CSystemDef>(list.Cast<CSystemDef>());
    }


    //==============================================================================
	private List<T> CreateDataList<T>()
    {
        // The table is looked up by T's runtime type. A missing table gives null rather than an
        // empty list, and each entry must be a T or the Cast throws.
        List<DatabaseObject> tableList = StaticDatatableManager.Singleton.GetTableList(typeof(T));
        if (tableList != null)
        {
            return new List<T>(tableList.Cast<T>());
        }
        return null;
    }

    //==============================================================================
    public static MissileDef GetMissileDef(int id)
    {
        // Matches on m_missileData.key and returns the first definition with that key.
        for (int i = 0; i < s_instance.m_missileDefs.Count; i++)
        {
            if (s_instance.m_missileDefs[i].m_missileData.key == id)
            {
                return s_instance.m_missileDefs[i];
            }
        }
        return null;
    }

	//==============================================================================
	public static List<MissileDef> GetPurchaseableMissileDefs(string id)
	{
		// A new list is returned on every call. It stays empty when the missile list has not been
		// loaded yet.
		List<MissileDef> purchaseable = new List<MissileDef>();
		if(s_instance.m_missileDefs != null)
		{
			for (int i = 0; i < s_instance.m_missileDefs.Count; i++)
			{
				//for going through purchaseable missiles, only include those with positive price
				//since -1 indicates quest/mission reward missile (can never be purchased)
				if (s_instance.m_missileDefs[i].m_missileData.m_price >= 0)
				{
					purchaseable.Add(s_instance.m_missileDefs[i]);
				}
			}
		}
		return purchaseable;
	}
	//==============================================================================
	public void SetupSystemLevelDataLists()
	{
		// For each system type, every definition builds its level data list in turn.
		for (int i = 0; i < m_systemDefs.Length; i++) 
        {
			for(int j = 0; j < m_systemDefs[i].Count; j++)
			{
				m_systemDefs[i][j].SetupLevelDataList();
			}
        }
	}

    //==============================================================================
    public static WeaponsSystemDef GetGunneryDef(int id) 
    {
        // These per-type getters all delegate to GetSystemDefOfType. The `as` cast gives null if
        // the definition found is a different subclass.
        return GetSystemDefOfType(eShipSystemTypes.kWeapons, id) as WeaponsSystemDef;
    }

    //==============================================================================
    public static BridgeSystemDef GetManeuveringDef(int id)
    {
        return GetSystemDefOfType(eShipSystemTypes.kBridge, id) as BridgeSystemDef;
    }

    //==============================================================================
    public static LaserSystemDef GetLaserDefenseDef(int id)
    {
        return GetSystemDefOfType(eShipSystemTypes.kLaserDefense, id) as LaserSystemDef;
    }

    //==============================================================================
    public static AMMSystemDef GetAMMDefenseDef(int id)
    {
        return GetSystemDefOfType(eShipSystemTypes.kAMMDefense, id) as AMMSystemDef;
    }

    //==============================================================================
    public static ECMSystemDef GetECMDefenseDef(int id)
    {
		return GetSystemDefOfType(eShipSystemTypes.kECMDefense, id) as ECMSystemDef;
    }

    //==============================================================================
    public static ShieldSystemDef GetShieldDefenseDef(int id)
    {
        return GetSystemDefOfType(eShipSystemTypes.kShields, id) as ShieldSystemDef;
    }

    //==============================================================================
    public static EngineeringSystemDef GetEngineeringDef(int id)
    {
        return GetSystemDefOfType(eShipSystemTypes.kEngineering, id) as EngineeringSystemDef;
    }

    //==============================================================================
    public static CSystemDef GetSystemDefOfType(eShipSystemTypes type, int id)
    {
        // A slot that is still null, before DataLoadedCallback or after Shutdown, gives null for
        // any id.
        if(s_instance.m_systemDefs[(int)type] != null)
        {
            for (int i = 0; i < s_instance.m_systemDefs[(int)type].Count; i++)
            {
				// A null entry or an entry missing its base data is logged and skipped, and the
				// search goes on through the rest of the list.
				if(s_instance.m_systemDefs[(int)type][i] == null)
				{
					CIdolDebug.PrintErrorConsole("null system def " + type + " " + i);
					continue;
				}
				if(s_instance.m_systemDefs[(int)type][i].m_baseSystemData == null)
				{
					CIdolDebug.PrintErrorConsole(s_instance.m_systemDefs[(int)type][i].m_nodeName + " is missing systemData");
					continue;
				}

				// The id is compared with the base system data key, and the first match in list
				// order wins.
				if (s_instance.m_systemDefs[(int)type][i].m_baseSystemData.key == id)
				{
					return s_instance.m_systemDefs[(int)type][i];
				}
            }
        }
        return null;
    }


	//==============================================================================
	public static List<CSystemLevelData> GetSystemLevelData(eShipSystemTypes systemType)
	{
		// Filters the whole table-backed level list by system type into a new list, which may be
		// empty.
		List<CSystemLevelData> foundList = new List<CSystemLevelData>();
		for (int i = 0; i < s_instance.m_systemLevelData.Count; i++)
		{
			if (s_instance.m_systemLevelData[i].m_systemType == systemType)
			{
				foundList.Add(s_instance.m_systemLevelData[i]);
			}
		}
		return foundList;
	}

	//==============================================================================
	public static CSystemEffectData GetEffectData(eSystemEffect systemEffect)
	{
		// Returns the first effect row whose type matches; later rows of the same type are never
		// reached.
		for (int i = 0; i < s_instance.m_systemEffects.Count; i++)
		{
			if (s_instance.m_systemEffects[i].m_effectType == systemEffect)
			{
				return s_instance.m_systemEffects[i];
			}
		}
		return null;
	}

	//==============================================================================
	public static CInventoryItemDef GetInventoryItemDef(eInventoryItemType itemType, int itemID)
	{
		// Only missiles and components are resolved; every other item type returns null.
		if(itemType == eInventoryItemType.kMissile)
		{
			return GetMissileDef(itemID);
		}
		else if(itemType == eInventoryItemType.kComponent)
		{
			return GetComponentDef(itemID);
		}
		return null;
	}

    //==============================================================================
    public static ShipComponentDef GetComponentDef(int id)
    {
        // Definitions without component data are skipped, so they can never match an id.
        for (int i = 0; i < s_instance.m_componentDefs.Count; i++)
        {
			if(s_instance.m_componentDefs[i].m_componentData != null && 
			    s_instance.m_componentDefs[i].m_componentData.key == id)
            {
				return s_instance.m_componentDefs[i];
            }
        }
        return null;
    }

    //==============================================================================
    public static ShipComponentDef GetComponentDef(string uniqueId, eShipSystemTypes systemType) {
        // Matches on unique id first. A component whose system type is kNone is accepted for any
        // requested type, so the first definition with that id that fits either way is returned.
        for (int i = 0; i < s_instance.m_componentDefs.Count; i++)
        {
            if (s_instance.m_componentDefs[i].m_componentData != null &&
                s_instance.m_componentDefs[i].uniqueId == uniqueId) {
                if (s_instance.m_componentDefs[i].m_componentData.m_systemType == systemType ||
                   s_instance.m_componentDefs[i].m_componentData.m_systemType == eShipSystemTypes.kNone
                   ) {
                    return s_instance.m_componentDefs[i];
                }
            }
        }
        return null;
    }

    //==============================================================================
	public static List<ShipComponentDef> GetComponentDefsBySystem(eShipSystemTypes systemType)
	{
		// Needs an exact system type match. Unlike GetComponentDef(string, ...) and
		// GetComponentDefsByEffect, kNone components are left out here.
		List<ShipComponentDef> ret = new List<ShipComponentDef>();
		for (int i = 0; i < s_instance.m_componentDefs.Count; i++)
		{
			if (s_instance.m_componentDefs[i].m_componentData != null &&
				s_instance.m_componentDefs[i].m_componentData.m_systemType == systemType)
			{
				ret.Add(s_instance.m_componentDefs[i]);
			}
		}

		return ret;
	}

	//==============================================================================
	public static List<ShipComponentDef> GetPurchasableCompDefs()
	{
		// Components without component data are skipped; the price rule below is the same one used
		// for missiles.
		List<ShipComponentDef> purchaseable = new List<ShipComponentDef>();
		if(s_instance.m_componentDefs != null)
		{
			for (int i = 0; i < s_instance.m_componentDefs.Count; i++)
			{
				if(s_instance.m_componentDefs[i].m_componentData != null)
				{
					//for going through purchaseable comps, only include those with positive price
					//since -1 indicates quest/mission reward comp (can never be purchased)
					if(s_instance.m_componentDefs[i].m_componentData.m_price >= 0)
					{
						purchaseable.Add(s_instance.m_componentDefs[i]);
					}
				}
			}
		}
		return purchaseable;
	}

    //==============================================================================
	public static List<ShipComponentDef> GetComponentDefsByEffect(eSystemEffect effect, eShipSystemTypes systemType)
	{
		// A component qualifies when it has component data, its system type is the requested one
		// or kNone, and its EffectParameter for the effect is above zero.
		List<ShipComponentDef> ret = new List<ShipComponentDef>();
		if(s_instance.m_componentDefs != null)
		{
			for (int i = 0; i < s_instance.m_componentDefs.Count; i++)
			{
				if(s_instance.m_componentDefs[i].m_componentData != null &&
				    (s_instance.m_componentDefs[i].m_componentData.m_systemType == systemType ||
					 s_instance.m_componentDefs[i].m_componentData.m_systemType == eShipSystemTypes.kNone
				    ) &&
					s_instance.m_componentDefs[i].EffectParameter(effect) > 0)
				{
					ret.Add(s_instance.m_componentDefs[i]);
				}
			}
		}
		return ret;
	}


	//==============================================================================
	// follow the linked list of the comp to get the first def
	public static ShipComponentDef GetFirstCompDefInUpgrade(ShipComponentDef def)
	{
		// Starts from the given definition, so a definition found in no other chain comes back
		// unchanged.
		ShipComponentDef firstDef = def;

		//To make the first def actually the first def find the small lvl of upgrades
		//keep following the "linked list of upgrades" until the node matches param def
		for(int i = 0; i < s_instance.m_componentDefs.Count; ++i)
		{
			// Each listed definition is treated as the head of an upgrade chain followed through
			// m_nextLevel. When a chain reaches def, that chain's head is kept if its level is
			// lower than the best found so far. Example: A(1) → B(2) → C(3) with def C returns A,
			// because the chain from A reaches C and level 1 beats 3, while the chains from B and
			// C do not beat 1.
			for(ShipComponentDef curDef = s_instance.m_componentDefs[i];
			    curDef != null;
			    curDef = curDef.m_nextLevel)
			{
				if(curDef == def)
				{
					// The break stops walking this chain as soon as def is found; the outer loop
					// then moves on to the next head.
					if(s_instance.m_componentDefs[i].m_componentData.m_level < firstDef.m_componentData.m_level)
					{
						firstDef = s_instance.m_componentDefs[i];
					}
					break;
				}
			}

		}

		//Otherwise return param
		return firstDef;
	}

    //==============================================================================
    public static int GetCurrencyGeneratorMax(int currencyType, ShipComponentDef compDef) {
        // A row must match both the currency type and the component's base data key.
        for (int i = 0; i < s_instance.m_currencyGeneratorData.Count; i++) {
            if (s_instance.m_currencyGeneratorData[i].m_currencyType == currencyType &&
                s_instance.m_currencyGeneratorData[i].m_componentID == compDef.m_baseData.key) {
                return s_instance.m_currencyGeneratorData[i].m_max;
            }
        }
        // -1 means no generator row exists for this currency and component pair.
        return -1;
    }

    //==============================================================================
    public static ShipDef GetShipDef(int id)
    {
        // Ship, AI and engagement lookups all scan for a data key equal to id and return the first
        // hit.
        for (int i = 0; i < s_instance.m_shipDefs.Count; i++)
        {
            if (s_instance.m_shipDefs[i].m_shipData.key == id)
            {
                return s_instance.m_shipDefs[i];
            }
        }
        return null;
    }

    //==============================================================================
    public static AIDef GetAIDef(int id)
    {
        for (int i = 0; i < s_instance.m_aiDefs.Count; i++)
        {
            if (s_instance.m_aiDefs[i].m_aiData.key == id)
            {
                return s_instance.m_aiDefs[i];
            }
        }
        return null;
    }

    //==============================================================================
    public static EngagementDef GetEngagementDef(int id)
    {
        for (int i = 0; i < s_instance.m_engagementDefs.Count; i++)
        {
            if (s_instance.m_engagementDefs[i].m_engagementData.key == id)
            {
                return s_instance.m_engagementDefs[i];
            }
        }
        return null;
    }

    //==============================================================================
    public static COfficerData GetOfficerData(eOfficerType officerType, int level)
    {
        // Both officer type and level must match; the first such row is returned.
        for (int i = 0; i < s_instance.m_officerDefs.Count; i++)
        {
            if (s_instance.m_officerDefs[i].m_type == officerType &&
                s_instance.m_officerDefs[i].m_level == level)
            {
                return s_instance.m_officerDefs[i];
            }
        }
        return null;
    }

	//==============================================================================
	public static OfficerBonusDef GetPvPOfficerBonusDef(string id)
	{
		// Searches the officer bonus list (every bonus project's) by unique id, not the PvP sets.
		for(int i = 0; i < s_instance.m_officerBonusDefs.Count; i++)
		{
			if(s_instance.m_officerBonusDefs[i].uniqueId == id)
			{
				return s_instance.m_officerBonusDefs[i];
			}
		}
		return null;
	}

    //==============================================================================
    public static OfficerBonusDef GetPvPOfficerBonusDef(int dbKey) {
		// Searches the bonuses inside the PvP sets by bonus data key, then falls back to the PvP
		// gold sets. The first match in that order is returned.
		for(int i = 0; i< s_instance.m_pvpOfficerBonusSetDefs.Count;i++)
		{
			OfficerBonusSetDef set = s_instance.m_pvpOfficerBonusSetDefs[i];
			foreach (OfficerBonusDef bonus in set.m_bonusDefs)
			{
				if (bonus.m_bonusData.key == dbKey)
				{
					return bonus;
				}
			}
		}

		// PvP Gold bonuses should load of their own sets, but do it here just incase
		for(int i = 0; i< s_instance.m_pvpGoldOfficerBonusSetDefs.Count;i++)
		{
			OfficerBonusSetDef set = s_instance.m_pvpGoldOfficerBonusSetDefs[i];
			foreach (OfficerBonusDef bonus in set.m_bonusDefs)
			{
				if (bonus.m_bonusData.key == dbKey)
				{
					return bonus;
				}
			}
		}
		return null;
	}

	//==============================================================================
	public static OfficerBonusSetDef GetGoldOfficerBonusDefSet(int chapterNum)
	{
		// The first gold set with the given chapter number is returned. GetOfficerBonusDefSet
		// below does the same for the base sets.
		for(int i = 0; i < s_instance.m_goldOfficerBonusSetDefs.Count; i++)
		{
			if(s_instance.m_goldOfficerBonusSetDefs[i].m_chapterNum == chapterNum)
			{
				return s_instance.m_goldOfficerBonusSetDefs[i];
			}
		}
		return null;
	}

	//==============================================================================
	public static OfficerBonusSetDef GetOfficerBonusDefSet(int chapterNum)
	{
		for(int i = 0; i < s_instance.m_officerBonusSetDefs.Count; i++)
		{
			if(s_instance.m_officerBonusSetDefs[i].m_chapterNum == chapterNum)
			{
				return s_instance.m_officerBonusSetDefs[i];
			}
		}
		return null;
	}

	//==============================================================================
	public static OfficerBonusSetDef GetPvPGoldOfficerBonusDefSet()
	{
		// Right now, since we don't have a solid concept of picking multiple bonus sets it's just easiest to have one set for gold and one for purple and pick the only current one available if it's PvP.
		if(s_instance.m_pvpGoldOfficerBonusSetDefs.Count > 0)
			return s_instance.m_pvpGoldOfficerBonusSetDefs[0];
		else
			return null;
	}

	//==============================================================================
	public static OfficerBonusSetDef GetPvPOfficerBonusDefSet()
	{
		// Right now, since we don't have a solid concept of picking multiple bonus sets it's just easiest to have one set for gold and one for purple and pick the only current one available if it's PvP.
		if(s_instance.m_pvpOfficerBonusSetDefs.Count > 0)
			return s_instance.m_pvpOfficerBonusSetDefs[0];
		else
			return null;
	}

    //==============================================================================
    public static CCombatMessageData GetCombatMessage(eCombatMessageType messageType,
        eOfficerPersonality personality)
    {
        // Requires both message type and officer personality to match. If several rows share the
        // pair, only the first is ever returned.
        for (int i = 0; i < s_instance.m_combatMessages.Count; i++)
        {
            if (s_instance.m_combatMessages[i].m_type == messageType &&
                s_instance.m_combatMessages[i].m_officerPersonality == personality)
            {
                return s_instance.m_combatMessages[i];
            }
        }
        return null;
    }

    //============================================================================== 
    public static CargoPodDef GetCargoPodDef(eItemRarity rarity)
    {
        // Returns the first cargo pod definition with the requested rarity.
        for (int i = 0; i < s_instance.m_cargoPodDefs.Count; i++)
        {
            if (s_instance.m_cargoPodDefs[i].m_rarity == rarity)
            {
                return s_instance.m_cargoPodDefs[i];
            }
        }
        return null;
    }

    //============================================================================== 
    public void CreateOutpostItemLists(List<COutpostData> dataList, List<COutpostItem> itemList)
    {
        // The outpost list is stored first, then each outpost is given the full item list to build
        // its own item lists from.
        m_outpostData = dataList;
        for (int i = 0; i < dataList.Count; ++i)
        {
            dataList[i].CreateItemLists(itemList);
        }
    }

	//==============================================================================
	public static int GetRepairCostType(CShipRoomTile tile)
	{
		// Ordinary floor cost type is the default. A component base tile takes the pad cost type,
		// and it is tested before the conduit check, so a component base that also holds a conduit
		// still gets the pad type.
		int repairCost = s_instance.m_globalStaticValues.m_floorCurrencyCostType;//Normal floor cost for base floor

		if(tile.TileType == TileDef.TileType.kComponentBase)
		{
			repairCost = s_instance.m_globalStaticValues.m_padCurrencyCostType;
		}
		else if(tile.m_currState.ContainsConduit)
		{
			repairCost = s_instance.m_globalStaticValues.m_conduitCurrencyCostType;
		}

		return repairCost;
	}

    //============================================================================== 
    public static RoomData GetRoomLayout(string name)
    {
        // Compares layout names exactly. A null list, before loading or in a restored dump, simply
        // returns null.
        if (s_instance.m_roomLayouts != null)
        {
            for (int i = 0; i < s_instance.m_roomLayouts.Count; ++i)
            {
                if (s_instance.m_roomLayouts[i].m_name == name)
                {
                    return s_instance.m_roomLayouts[i];
                }
            }
        }
        return null;
    }

    //============================================================================== 
    public static void AddRoomLayout(RoomData room)
    {
        // The list is created on first use, so layouts can be added before DataLoadedCallback
        // fills it. That callback then replaces the whole list.
        if (s_instance.m_roomLayouts == null)
        {
            s_instance.m_roomLayouts = new List<RoomData>();
        }
        // Null rooms are ignored, and so are rooms the list already contains.
        if (room != null && !s_instance.m_roomLayouts.Contains(room))
        {
            s_instance.m_roomLayouts.Add(room);
        }
    }

	//============================================================================== 
	public static CAchievementData GetAchievementData(string name)
	{
		// Matches on the achievement ID string; a table that was never loaded gives null.
		if (s_instance.m_achievementData != null)
		{
			for (int i = 0; i < s_instance.m_achievementData.Count; ++i)
			{
				if (s_instance.m_achievementData[i].ID == name)
				{
					return s_instance.m_achievementData[i];
				}
			}
		}
		return null;
	}

	//============================================================================== 
	public static HintEventData GetHintEventData(CHintManager.eHintFlags hintFlag)
	{
		// Returns the first hint event row for the flag; a null list gives null.
		if (s_instance.m_hintEventData != null)
		{
			for (int i = 0; i < s_instance.m_hintEventData.Count; ++i)
			{
				if (s_instance.m_hintEventData[i].m_hintEvent == hintFlag)
				{
					return s_instance.m_hintEventData[i];
				}
			}
		}
		return null;
	}

	//==============================================================================
	public static Texture GetFirstHintCharacterTexture()
	{
		// The character icon always comes from the first hint event row, whichever hint it belongs
		// to.
		if (s_instance.m_hintEventData != null
			&& s_instance.m_hintEventData.Count > 0)
		{
			return s_instance.m_hintEventData[0].m_charIcon.GetAsTexture();
		}
		
		return null;
	}

	//============================================================================== 
	public static ImageData GetPlayerPortrait() 
	{
		// Uses the portrait name stored in the current player's data.
		string playerPortrait = CHonorGlobals.Singleton.PlayerData.m_data.PlayerPortrait;
		for( int i = 0; i < s_instance.m_playerPortraits.Count; ++i ) 
		{
			// Only the part of the node name before its first '.' is compared, so a node named
			// "Portrait01.asset" matches the stored name "Portrait01".
			if( s_instance.m_playerPortraits[i].m_nodeName.Substring(0, s_instance.m_playerPortraits[i].m_nodeName.IndexOf(".") ) == playerPortrait ) 
			{
				return s_instance.m_playerPortraits[i];
			}
		}
		return null;
	}

	//==============================================================================
	public static CLiveEventDef GetCurrentLiveEvent()
	{
	    return s_instance.m_currentLiveEvent;
	}

	//==============================================================================
	public static CPvPRankData GetRankData(int numStars)
	{
		// Relies on the rank rows being ordered by ascending m_stars. The result starts at the
		// first row, so a star count below every threshold still gets that row.
		CPvPRankData retRankData = s_instance.m_pvpRankData[0];
		for(int i = 0; i < s_instance.m_pvpRankData.Count; i++)
		{
			CPvPRankData pvPRankData = s_instance.m_pvpRankData[i];
			// Moves up while the star count reaches each row's threshold and stops at the first
			// row it does not reach. With thresholds 0, 10 and 25, a count of 12 gives the row for
			// 10.
			if(numStars >= pvPRankData.m_stars)
			{
				retRankData = pvPRankData;
			}
			else
			{
				break;
			}
		}
		return retRankData;
	}

	//==============================================================================
	public static void WriteOutStaticData() 
	{
		// Serializes the whole instance, minus fields flagged kIgnore, into one string.
		string ser = EditableDataObjectFactory.SaveProject(s_instance);
		CIdolDebug.Print("Writing out json " + Application.persistentDataPath + SERIALIZE_FILE );
		// The StreamWriter replaces any existing file at this path.
		System.IO.TextWriter tw = new System.IO.StreamWriter(Application.persistentDataPath + SERIALIZE_FILE);
		tw.Write(ser);
		tw.Close();
	}

	//============================================================================== 
	public static void LoadFile() 
	{
		CIdolDebug.Print("Reading in json " + Application.persistentDataPath + SERIALIZE_FILE );
		// Reads the whole file written by WriteOutStaticData into one string.
		System.IO.TextReader tr = new System.IO.StreamReader(Application.persistentDataPath + SERIALIZE_FILE);
		string json = tr.ReadToEnd();
		tr.Close();

		// The deserialized object replaces the shared instance without Create or Shutdown, so no
		// project loads or callbacks run.
		s_instance = (CStaticDataCache)EditableDataObjectFactory.LoadData(json);
		// Pointers between the loaded objects are resolved only after the whole object graph has
		// been built.
		EditableDataObjectFactory.FixupPointers();
	}


	/// <summary>
	/// Signature of the completion callback given to Create.
	/// </summary>
	public delegate void LoadedCallback();

    /// <summary>
    /// Values kWeapons through kEngineering, 0 to 6, index m_systemDefs, and kMaxSystems (7) is its
    /// length.
    /// </summary>
    public enum eShipSystemTypes
    {
        kWeapons = 0,
        kBridge,
        kShields,
        kLaserDefense,
        kAMMDefense,
        kECMDefense,
        kEngineering,
        kMaxSystems,
        /// <summary>
        /// kAny shares kMaxSystems' value, so it equals 7 and has no system list slot. kNone is 8
        /// and kHull is 9. Component getters treat kNone as matching any requested system.
        /// </summary>
        kAny = kMaxSystems,
        kNone,
        kHull,
    }


}
