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
		m_eval = new CExpressionEvaluator(CLiveEventManager.Singleton);
	}

	/// <summary>
	/// Plays a sound of the main sound bank by name.
	/// </summary>
	public CAudioVoice PlaySound(string soundName)
	{
		return CHonorAudioManager.Singleton.PlaySound(soundName);
	}

	void Update()
	{
		CIdolInputManager.Singleton.Frame();
	}

	void FixedUpdate()
	{
		CIdolInputManager.Singleton.FixedFrame();
		CCameraManager.Singleton.FixedFrame(Time.deltaTime);
		CUIManager.Singleton.FixedUpdate();
	}

	void OnDestroy()
	{
		CCameraManager.Shutdown();
		CHonorAudioManager.Shutdown();
		GetComponent<CAudioManager>().Shutdown();
		CUIManager.Singleton.Shutdown();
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
	/// A new player without an account plays the tutorial: a tutorial player is made here and its
	/// ship created.
	/// </summary>
	public void LoadTutorialPlayer()
	{
		PlayerData = new CPlayer();
		PlayerData.m_data.m_tutorialMode = true;
		CreatePlayerShip(GameFlow.PlayerShipLoaded);
	}

	/// <summary>Takes the player that PlayerDatatableManager loaded as the player signed in.</summary>
	public void LoadPlayerData()
	{
		PlayerData = PlayerDatatableManager.Singleton.m_player;
	}

	//--------------------------------------------------------------------------
	// The ship and sector after login: members that CGameFlow names; their work is the next part's.
	public Camera Camera3DView { get; set; }
	public bool ChangingSectors { get; set; }
	public string m_currentSectorFilename;
	public string m_lastSectorToUnloadFileName;
	public Ptr<ProjectObject> m_sectorPO;
	public ProjectObject m_initialSectorProjectObject;

	public void CreatePlayerShip(CallbackFunc shipLoaded)
	{
	}

	public void Create3DViewCamera()
	{
	}

	public void SectorLoaded(ProjectObject po)
	{
	}

	//--------------------------------------------------------------------------
	// Read by the live events: the loaded sector's data (its entries) and whether the game is in;
	// plain declarations, filled by the sector loading.
	public EditableDataObject m_sectorData;
	public bool GameLoaded { get; set; }

	/// <summary>Works out the static data's formulas; its variables are the live event manager's scoring stats.</summary>
	public CExpressionEvaluator m_eval;
}
