using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BundleTests : GameTest
{
	readonly string m_savedDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

	/// <summary>Each test boots with an empty persistent data folder.</summary>
	public BundleTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", NewFolder());
	}

	public override void Dispose()
	{
		base.Dispose();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_savedDataPath);
	}

	static string NewFolder()
	{
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(path);
		return path;
	}

	[Fact]
	public void DownloaderStartUpdatesMakesItsFolders()
	{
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
