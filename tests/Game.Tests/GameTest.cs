using System;
using System.Collections.Generic;
using System.Threading;
using DataEditor;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene and object registry, and clocks at zero.</summary>
public abstract class GameTest : IDisposable
{
	/// <summary>The game's server for tests without one of their own: a file:// address fails at once, so no answer lands in a later frame.</summary>
	const string k_noServerURL = "file:///no-server/";

	protected GameTest()
	{
		IMGameFace.m_gameServerURL = k_noServerURL;
		NewScene();
	}

	/// <summary>An empty scene and object registry, and clocks at zero, as at a fresh start of the program.</summary>
	protected static void NewScene()
	{
		Engine.Reset();
		EditableDataObjectFactory.s_objectRegistry.Clear();
		EditableDataObjectFactory.s_pendingFixups.Clear();
		// The ship details load their thumbnail projects once a session, into the root object of that session.
		CShipDetailsUI.s_skinThumbnailsLoaded = CShipDetailsUI.s_skinThumbnailsLoading = false;
		CShipDetailsUI.s_shipThumbnailsLoaded = CShipDetailsUI.s_shipThumbnailsLoading = false;
	}

	public virtual void Dispose() { Engine.Reset(); }

	/// <summary>The first scene's root object, as the start makes it.</summary>
	protected static CHonorGlobals MakeGlobals()
	{
		return new GameObject("HonorGlobals").AddComponent<CHonorGlobals>();
	}

	/// <summary>The tables loaded and the cache created as CGameFlow.StaticDataLoaded does; a frame loads the projects.</summary>
	protected static CHonorGlobals LoadStaticData(CHonorGlobals globals, CStaticDataCache.LoadedCallback loaded = null)
	{
		StaticDatatableManager.Create(globals.gameObject);
		StaticDatatableManager.Singleton.LoadVersions();
		CStaticDataCache.Create(loaded);
		Engine.Frame(0.02f);
		return globals;
	}

	/// <summary>The cache gone and the languages back to none, for the next test.</summary>
	protected static void ShutdownStaticData()
	{
		CStaticDataCache.Shutdown();
		Language.settings = null;
		Language.s_languageFiles = new List<EditableDataObjectAsset>();
		Language.Init();
	}

	/// <summary>Runs frames of dt, sleeping between them for answers from other threads, until done holds.</summary>
	protected static void RunUntil(Func<bool> done, float dt = 0.02f, int frames = 1000, int sleep = 5)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			Engine.Frame(dt);
			Thread.Sleep(sleep);
		}
		Assert.True(done());
	}

	/// <summary>What action writes to the log.</summary>
	protected static string Log(Action action)
	{
		System.IO.TextWriter stdout = Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		Console.SetOut(log);
		action();
		Console.SetOut(stdout);
		return log.ToString();
	}

	/// <summary>The server's copy of the component, asked through the server so that it is read between its other requests.</summary>
	protected static System.Text.Json.Nodes.JsonNode Saved(CShipComponent c)
	{
		WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + "LoadPlayer.php", new WWWForm());
		while (www.progress < 1f) Thread.Sleep(1);
		return System.Text.Json.Nodes.JsonNode.Parse(www.text)["player"]["components"]?[c.m_id.ToString()];
	}

	protected static bool IsOpen(string window) { return CWindowManager.Singleton.IsWindowOpen(window); }

	protected static CWindow Window(string name) { return CWindowManager.Singleton.GetWindow(name); }

	/// <summary>Clicks the battery button while the combat window is open; false until the after-combat screens show.</summary>
	protected static bool FireUntilOver()
	{
		if (IsOpen("CombatUI"))
			Click(((CCombatUI)Window("CombatUI")).m_batteryButton, null);
		return IsOpen("AfterCombat");
	}

	/// <summary>Clicks the child at path under root, or root itself for no path.</summary>
	protected static void Click(Component root, string path)
	{
		UICamera.Notify(path == null ? root.gameObject : root.transform.Find(path).gameObject, "OnClick", null);
	}
}
