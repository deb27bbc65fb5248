using System.Collections;
using DataEditor;
using UnityEngine;

/// <summary>
/// The game's root object, held by the first scene: it creates the game's managers and keeps
/// them for the rest of the run.
/// </summary>
public class CHonorGlobals : MonoBehaviour
{
	public static CHonorGlobals Singleton { get; private set; }

	/// <summary>The player signed in, once loaded.</summary>
	public CPlayer PlayerData { get; set; }

	/// <summary>The ship details' thumbnail projects, loaded on first use.</summary>
	public Ptr<ProjectObject> m_shipSkinThumbnailProject = new Ptr<ProjectObject>();
	public Ptr<ProjectObject> m_pvpShipIconsProject = new Ptr<ProjectObject>();
	/// <summary>True while a fight is on.</summary>
	public bool InCombat { get; set; }

	CSoundBankManager m_soundBankManager = new CSoundBankManager();

	void Awake()
	{
		Singleton = this;
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<TickManager>();
		CIdolInputManager.Create();
		CCameraManager.Create();
		gameObject.AddComponent<CAssetManager>();
		gameObject.AddComponent<CAudioManager>();
		CHonorAudioManager.Create();
		m_soundBankManager.Init();
		CHonorAudioManager.Singleton.m_mainSoundBank = m_soundBankManager.AddBank("MainSoundBank");
		gameObject.AddComponent<IMSpriteSorter>();
		CUIManager.Create();
		CBundleManifester.Create();
		gameObject.AddComponent<CPvPManager>();
		CWarpChargeManager.Create();
		gameObject.AddComponent<CHintManager>();
		m_tutorialManager = gameObject.AddComponent<CTutorialManager>();
		CLiveEventManager.Create();
		CAchievementManager.Create();
		gameObject.AddComponent<CRisingFadingTextManager>();
		m_toggleLights = new GameObject("Lights").AddComponent<CToggleLights>();
		m_toggleLights.transform.parent = transform;
		gameObject.AddComponent<EncounterManager>();
		gameObject.AddComponent<CEngagementManager>();
		m_eval = new CExpressionEvaluator(CLiveEventManager.Singleton);
	}

	IEnumerator Start()
	{
		// The bundle manifest: the packaged bundles on first boot, then the server's newer ones. It
		// waits a frame, until the UI root's first Update has cached the dialog that the check
		// shows when there is no network.
		yield return null;
		CBundleManifester.Singleton.LoadVersions();
	}

	/// <summary>
	/// Plays a sound of the main sound bank by name.
	/// </summary>
	public CAudioVoice PlaySound(string soundName)
	{
		return CHonorAudioManager.Singleton.PlaySound(soundName);
	}

	// The player's requests to the game server go out one at a time, in the order the game made
	// them, so that the server takes them in that order.
	int m_requestsMade;
	int m_requestsAnswered;

	/// <summary>
	/// A request's turn, taken when it is made: waits until the requests made before it are
	/// answered. The request calls RequestAnswered once its own answer is in.
	/// </summary>
	public IEnumerator WaitForRequestTurn()
	{
		int turn = m_requestsMade++;
		while (m_requestsAnswered < turn)
			yield return null;
	}

	public void RequestAnswered()
	{
		m_requestsAnswered++;
	}

	void Update()
	{
		CIdolInputManager.Singleton.Frame();
		if (PlayerData != null && PlayerData.Ship != null)
			PlayerData.Ship.Frame();
	}

	void FixedUpdate()
	{
		CIdolInputManager.Singleton.FixedFrame();
		CCameraManager.Singleton.FixedFrame(Time.deltaTime);
		CUIManager.Singleton.FixedUpdate();
	}

	void OnDestroy()
	{
		CIdolInputManager.Shutdown();
		CCameraManager.Shutdown();
		CHonorAudioManager.Shutdown();
		GetComponent<CAudioManager>().Shutdown();
		CUIManager.Singleton.Shutdown();
		CHonorUIRoot.Shutdown();
		CLiveEventManager.Shutdown();
	}

	/// <summary>The start-up and login flow, held by the same object.</summary>
	public CGameFlow GameFlow
	{
		get { return GetComponent<CGameFlow>(); }
	}

	public CTutorialManager m_tutorialManager;
	public HonorData.SectorEntry m_currentSectorEntry;

	/// <summary>
	/// A new player without an account plays the tutorial: a tutorial player is made here with the
	/// tutorial table's start, and its ship created.
	/// </summary>
	public void LoadTutorialPlayer()
	{
		PlayerData = new CPlayer { m_player = true };
		PlayerData.m_data.m_tutorialMode = true;
		PlayerData.InitFromTutorialData(CStaticDataCache.Singleton.m_tutorialInitializationData);
		TakeWarpCharges();
		CreatePlayerShip(GameFlow.PlayerShipLoaded);
	}

	/// <summary>Takes the player that PlayerDatatableManager loaded as the player signed in.</summary>
	public void LoadPlayerData()
	{
		PlayerData = PlayerDatatableManager.Singleton.m_player;
		TakeWarpCharges();
	}

	/// <summary>
	/// The warp charge manager gets the player's charges; a full set is the tutorial table's, what
	/// a new player starts with.
	/// </summary>
	void TakeWarpCharges()
	{
		CWarpChargeManager.Singleton.MaxWarpCharges = CStaticDataCache.Singleton.m_tutorialInitializationData.m_numWarpCharges;
		CWarpChargeManager.Singleton.WarpCharges = PlayerData.m_data.m_numWarpCharges;
	}

	//--------------------------------------------------------------------------
	// The ship and sector after login.
	/// <summary>The camera of the 3D ship view, made once with the first ship.</summary>
	public Camera Camera3DView { get; set; }
	/// <summary>True from CGameFlow.ChangeSector until the new sector has loaded.</summary>
	public bool ChangingSectors { get; set; }
	public string m_currentSectorFilename;
	public string m_lastSectorToUnloadFileName;
	/// <summary>The sector project loaded now, and the one that loaded while the splash screens were up.</summary>
	public Ptr<ProjectObject> m_sectorPO;
	public ProjectObject m_initialSectorProjectObject;

	/// <summary>The loaded sector's data: its entries on the star map are its children.</summary>
	public HonorData.SectorData m_sectorData
	{
		get { return m_sectorPO == null || m_sectorPO.m_ptr == null ? null : (HonorData.SectorData)m_sectorPO.m_ptr.GetChild(typeof(HonorData.SectorData)); }
	}

	/// <summary>
	/// Gives the player a ship if it has none, builds its systems (rooms, tiles and the player's
	/// officers) from its ShipDef as a fight does, then calls back.
	/// </summary>
	public void CreatePlayerShip(CallbackFunc shipLoaded)
	{
		if (PlayerData.m_ship == null)
		{
			PlayerData.m_ship = new CPlayerShip();
		}
		if (PlayerData.m_ship.Systems == null)
		{
			PlayerData.m_ship.CreateSystems(PlayerData);
		}
		shipLoaded();
	}

	/// <summary>Makes the 3D view's camera, kept under this object.</summary>
	public void Create3DViewCamera()
	{
		GameObject go = new GameObject("Camera3DView");
		go.transform.parent = transform;
		Camera3DView = go.AddComponent<Camera>();
	}

	/// <summary>
	/// Enters the loaded sector (m_sectorPO holds it): its star map opens, and the game has loaded; the
	/// tutorial player's tutorial starts, a signed-in player's prize pod is looked for once, a live
	/// event's sector goes on to the event's encounter where the event says so, and a player back from
	/// a leaderboard event that still runs is back at its instructions (the news page).
	/// </summary>
	public void SectorLoaded(ProjectObject po)
	{
		bool firstLoad = !GameLoaded;
		GameLoaded = true;
		CWindowManager.Singleton.OpenWindow("StarMap");
		if (PlayerData.m_data.m_tutorialMode)
		{
			m_tutorialManager.StartTutorial();
		}
		else if (firstLoad)
		{
			CLiveEventManager.Singleton.StartCoroutine(CLiveEventManager.Singleton.CR_ClaimPrizePod());
		}
		if (CLiveEventManager.Singleton.ShouldPerformEventSpecificPostSectorLoad())
		{
			CLiveEventManager.Singleton.PerformEventSpecificPostSectorLoad();
		}
		if (CLiveEventManager.Singleton.m_goBackToLiveEventInstructions)
		{
			CLiveEventManager.Singleton.m_goBackToLiveEventInstructions = false;
			CWindowManager.Singleton.OpenWindow("NewsPage");
		}
	}

	/// <summary>The 3D scene's lights, off while a 2D menu covers the scene.</summary>
	public CToggleLights m_toggleLights;
	/// <summary>The tile set of the room shown now.</summary>
	public HonorStatic.TileSetDef CurrentTileSet { get; set; }

	/// <summary>True while the game runs as a combat demo: fights follow one another with no cleanup.</summary>
	public bool IsCombatDemo { get; set; }

	/// <summary>The demo's next fight: combat starts again.</summary>
	public void StartNextDemoCombat()
	{
		CHonorUIRoot.Singleton.StartCombat();
	}

	/// <summary>True once the game has loaded; read by the live events.</summary>
	public bool GameLoaded { get; set; }

	/// <summary>Works out the static data's formulas; its variables are the live event manager's scoring stats.</summary>
	public CExpressionEvaluator m_eval;
	/// <summary>True while the ships fly in at the start of a fight.</summary>
	public bool InFlyInIntro { get; set; }
}
