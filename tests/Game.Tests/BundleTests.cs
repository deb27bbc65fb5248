/*
 * Boots the bundle manifester against local game and download servers that serve files from
 * temporary folders. The tests check which bundles end up in the persistent Bundles folder and in
 * the saved, encrypted version manifest. Each test gets an empty data folder through
 * GAME_DATA_PATH; Dispose disposes every server started and restores that variable, the server
 * URLs and network reachability. Boot makes the globals, registers BundleStartReceiver for the
 * start callback and runs one frame to start the version check. Update also hooks the download
 * delegates and runs frames until downloads go inactive, returning the delegate calls in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>Takes the bundle manifester's start callback.</summary>
public class BundleStartReceiver : MonoBehaviour
{
	/// <summary>
	/// Only the manifester calls BundlesChecked, through the start callback registered in Boot, so
	/// m_calls shows whether the check finished exactly once.
	/// </summary>
	public int m_calls;
	void BundlesChecked() { m_calls++; }
}

public class BundleTests : GameTest
{
	readonly string m_savedDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
	readonly string m_savedServerURL = IMGameFace.m_gameServerURL;
	readonly string m_savedDownloadURL = CBundleManifester.DOWNLOAD_SERVER_URL;
	readonly List<Server> m_servers = new List<Server>();

	/// <summary>Each test boots with an empty persistent data folder.</summary>
	public BundleTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", NewFolder());
	}

	public override void Dispose()
	{
		base.Dispose();
		foreach (Server server in m_servers) server.Dispose();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_savedDataPath);
		IMGameFace.m_gameServerURL = m_savedServerURL;
		CBundleManifester.DOWNLOAD_SERVER_URL = m_savedDownloadURL;
		// Always reset to reachable, because one test sets NotReachable.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	static string NewFolder()
	{
		// A random name under the temp folder, so each call gets a folder of its own.
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(path);
		return path;
	}

	static string Bundles(string name) { return Path.Combine(Application.persistentDataPath, "Bundles", name); }

	/// <summary>A server holding files (path under its data folder, text), on a free port; its address.</summary>
	string StartServer(params string[] files)
	{
		string data = NewFolder();
		// files holds path and text pairs; each file's parent folders are created before it is
		// written.
		for (int i = 0; i < files.Length; i += 2)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, files[i])));
			File.WriteAllText(Path.Combine(data, files[i]), files[i + 1]);
		}
		Server server = new Server(data);
		// Port 0 takes a free port, read back through server.Port for the returned address; the
		// server is kept for Dispose.
		server.Start(0);
		m_servers.Add(server);
		return "http://127.0.0.1:" + server.Port + "/";
	}

	static string Manifest(params string[] items)
	{
		return "{\"items\":[" + string.Join(",", items) + "]}";
	}

	static string Item(string name, int version, int priority)
	{
		// For example Item("Ships.bytes", 2, 2) gives
		// {"BundleName":"Ships.bytes","Version":2,"Priority":2}; the name is inserted without
		// escaping.
		return "{\"BundleName\":\"" + name + "\",\"Version\":" + version + ",\"Priority\":" + priority + "}";
	}

	static Hashtable SavedVersions()
	{
		Hashtable versions = new Hashtable();
		// The saved manifest is decrypted and decoded as a list of tables, and versions come back
		// as ints keyed by bundle name.
		foreach (Hashtable bd in (ArrayList)MiniJSON.jsonDecode(CFileWriter.LoadTextEncrypted(Singleton1_6.BUNDLE_MANIFEST_FILENAME)))
			versions[bd["BundleName"]] = Convert.ToInt32(bd["Version"]);
		return versions;
	}

	/// <summary>Boots as the start does, with the manifester's start callback to a receiver, and checks the versions with gameServer.</summary>
	static BundleStartReceiver Boot(string gameServer, Action<CBundleManifester> hook = null)
	{
		MakeGlobals();
		IMGameFace.m_gameServerURL = gameServer;
		BundleStartReceiver receiver = new GameObject("Flow").AddComponent<BundleStartReceiver>();
		CBundleManifester.Singleton.SetStartCallback(receiver.gameObject, "BundlesChecked");
		// The hook runs before the first frame, so the delegates are in place before any download
		// can start.
		if (hook != null) hook(CBundleManifester.Singleton);
		Engine.Frame(0.02f); // the root object loads the versions once the UI root has cached its dialog
		return receiver;
	}

	/// <summary>Boots and updates until the downloads end; the delegates' calls in order.</summary>
	static List<string> Update(string gameServer)
	{
		List<string> events = new List<string>();
		bool done = false;
		BundleStartReceiver receiver = Boot(gameServer, manifester =>
		{
			// done turns true when downloads go inactive; each change and each progress report is
			// recorded as text such as "active True".
			manifester.m_downloadsActiveDelegate = active => { events.Add("active " + active); done = !active; };
			manifester.m_downloadProgressDelegate = (name, progress) => events.Add(name + " " + progress);
		});
		// Runs frames with 10 ms sleeps until done, so server replies can arrive; by then the
		// start callback must have run exactly once.
		RunUntil(() => done, sleep: 10);
		Assert.Equal(1, receiver.m_calls);
		return events;
	}

	[Fact]
	public void FirstBootCopiesThePackagedBundlesAndSavesTheManifest()
	{
		// A server without files; the packaged bundles are still copied to the Bundles folder on
		// first boot.
		Boot(StartServer());
		Assert.Equal("Ships bundle (blank placeholder)\n", File.ReadAllText(Bundles("Ships.bytes")));
		Assert.True(File.Exists(Bundles("Sectors.bytes")));
		Assert.Equal(1, SavedVersions()["Ships.bytes"]);
		Assert.Equal(2, CBundleManifester.Singleton.m_currentManifestVersionDictionary["Ships.bytes"].Priority);
		// The manifest on disk is encrypted, so a bundle name does not appear in its raw text.
		Assert.DoesNotContain("Ships", File.ReadAllText(Path.Combine(Application.persistentDataPath, Singleton1_6.BUNDLE_MANIFEST_FILENAME)));
	}

	[Fact]
	public void UpdateDownloadsNewerBundlesByPriorityAndSavesThem()
	{
		// Sectors is offered at version 1, which is already held, so only Ships (2 over 1) and the
		// new Extra download.
		string server = StartServer(
			"Bundles/ManifestVersions.json", Manifest(Item("Sectors.bytes", 1, 1), Item("Ships.bytes", 2, 2), Item("Extra.bytes", 1, 5)),
			"Bundles/Sectors.bytes", "old sectors", "Bundles/Ships.bytes", "new ships", "Bundles/Extra.bytes", "extra");
		CBundleManifester.DOWNLOAD_SERVER_URL = server;
		List<string> events = Update(server);

		// Extra, priority 5, goes before Ships, priority 2, and progress counts finished bundles:
		// 1 of 2 gives 0.5, then 2 of 2 gives 1.
		Assert.Equal(new[] { "active True", "Extra.bytes 0.5", "Ships.bytes 1", "active False" }, events);
		Assert.Equal("new ships", File.ReadAllText(Bundles("Ships.bytes")));
		Assert.Equal("extra", File.ReadAllText(Bundles("Extra.bytes")));
		Assert.Equal("Sectors bundle (blank placeholder)\n", File.ReadAllText(Bundles("Sectors.bytes")));
		// Finished downloads leave nothing behind in BundleDownloads.
		Assert.Empty(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "BundleDownloads")));
		Hashtable versions = SavedVersions();
		Assert.Equal(2, versions["Ships.bytes"]);
		Assert.Equal(1, versions["Extra.bytes"]);
		Assert.False(CBundleManifester.Singleton.WaitingToUpdateBundle("Ships.bytes"));
	}

	[Fact]
	public void BadMD5OrPathOutsideTheFolderFailsTheUpdate()
	{
		// The download host holds other bytes for Ships than the game server announced.
		string server = StartServer(
			"Bundles/ManifestVersions.json", Manifest(Item("Ships.bytes", 2, 2), Item("../Evil.bytes", 1, 1)),
			"Bundles/Ships.bytes", "new ships", "Evil.bytes", "evil");
		// The download host serves other bytes for Ships than the game server holds, so the bundle
		// cannot match what was announced.
		CBundleManifester.DOWNLOAD_SERVER_URL = StartServer("Bundles/Ships.bytes", "tampered", "Evil.bytes", "evil");
		List<string> events = Update(server);

		// The failure still ends with downloads inactive, so Update returns. The held Ships at
		// version 1 stays, nothing is written above the data folder, the bad name is not saved,
		// and an Updating Failed dialog opens.
		Assert.Equal("active False", events[events.Count - 1]);
		Assert.Equal("Ships bundle (blank placeholder)\n", File.ReadAllText(Bundles("Ships.bytes")));
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Evil.bytes")));
		Hashtable versions = SavedVersions();
		Assert.Equal(1, versions["Ships.bytes"]);
		Assert.False(versions.ContainsKey("../Evil.bytes"));
		Assert.True(CUIManager.Singleton.DialogEnabled());
		Assert.Equal("Updating Failed", CUIManager.Singleton.m_popup.m_title.text);
	}

	[Fact]
	public void AFailedVersionCheckStartsWithTheBundlesHeld()
	{
		// The server holds no version manifest, so its answer is no list of versions.
		BundleStartReceiver receiver = Boot(StartServer());
		// Allows up to 200 frames, with 10 ms sleeps, for the start callback; afterwards no bundle
		// is waiting for an update.
		RunUntil(() => receiver.m_calls == 1, frames: 200, sleep: 10);
		Assert.False(CBundleManifester.Singleton.WaitingToUpdateBundle("Ships.bytes"));
	}

	[Fact]
	public void NoNetworkShowsTheDialogAndRetryChecksAgain()
	{
		// Set before boot so the version check finds no network and opens its dialog; reachability
		// is restored before clicking B0, which runs the check again to the end.
		Application.internetReachability = NetworkReachability.NotReachable;
		BundleStartReceiver receiver = Boot(StartServer("Bundles/ManifestVersions.json", Manifest()));
		ModalDialogScript dialog = CUIManager.Singleton.m_popup;
		Assert.Equal("Network Not Found", dialog.m_title.text);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		UICamera.Notify(dialog.transform.Find("B0").gameObject, "OnClick", null);
		RunUntil(() => receiver.m_calls == 1, sleep: 10);
		Assert.True(CBundleManifester.Singleton.m_initialized);
	}

	[Fact]
	public void DownloaderStartUpdatesMakesItsFolders()
	{
		// Built on its own, without booting the globals; nothing is queued, so no bundle waits for
		// an update.
		CBundleDownloader downloader = new GameObject("Downloader").AddComponent<CBundleDownloader>();
		downloader.Init();
		downloader.StartUpdates();
		Assert.Same(downloader, CBundleDownloader.Singleton);
		Assert.True(Directory.Exists(Path.Combine(Application.persistentDataPath, "BundleDownloads")));
		Assert.True(Directory.Exists(Path.Combine(Application.persistentDataPath, "Bundles")));
		// The bundle folder is given without its leading '/'.
		Assert.Equal((Application.persistentDataPath + "/Bundles/").Substring(1), CBundleDownloader.GetBundleDirectory());
		Assert.False(downloader.WaitingToUpdateBundle("Ships.bytes"));
	}
}
