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
		CLiveEventManager.Create();
		gameObject.AddComponent<CHintManager>();
		gameObject.AddComponent<CRisingFadingTextManager>();
		m_toggleLights = new GameObject("Lights").AddComponent<CToggleLights>();
		m_toggleLights.transform.parent = transform;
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
	}

	/// <summary>The 3D scene's lights, off while a 2D menu covers the scene.</summary>
	public CToggleLights m_toggleLights;
	/// <summary>The camera of the 3D ship view, once made.</summary>
	public Camera Camera3DView { get; set; }
	/// <summary>The tile set of the room shown now.</summary>
	public HonorStatic.TileSetDef CurrentTileSet { get; set; }
}
