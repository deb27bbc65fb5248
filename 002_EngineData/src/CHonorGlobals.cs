using UnityEngine;

/// <summary>
/// The game's root object, held by the first scene: it creates the game's managers and keeps
/// them for the rest of the run.
/// </summary>
public class CHonorGlobals : MonoBehaviour
{
	public static CHonorGlobals Singleton { get; private set; }

	void Awake()
	{
		Singleton = this;
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<TickManager>();
		CIdolInputManager.Create();
		CCameraManager.Create();
		gameObject.AddComponent<CAssetManager>();
		CUIManager.Create();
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
		CUIManager.Singleton.Shutdown();
	}
}
