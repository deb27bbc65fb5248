using System.Collections.Specialized;
using System.IO;
using GameServer;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class StartupTests : ServerTest
{
	public override void Dispose()
	{
		base.Dispose();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PlayGamesPlatform.s_deviceAccountId = PlayGamesPlatform.s_deviceAccountName = null;
	}

	static CHonorNetworkManager Net { get { return CHonorNetworkManager.Singleton; } }
	static string LoginFile { get { return Application.persistentDataPath + "/HonorLogin"; } }

	/// <summary>Boots and runs until someone plays: with no saved login, the tutorial player.</summary>
	static void StartUp()
	{
		Boot();
		RunUntil(() => Globals.PlayerData != null);
	}

	static void Click(string window, string button) { Click(CWindowManager.Singleton.GetWindow(window), button); }

	static string Text(string window, string label)
	{
		return CWindowManager.Singleton.GetWindow(window).transform.Find(label).GetComponent<UILabel>().text;
	}

	void CreateAccount(string method, string id, string captain, string portrait)
	{
		Accounts.Auth(m_server, new NameValueCollection { { "method", method }, { "uniqueID", id }, { "captainName", captain }, { "portrait", portrait } });
	}

	/// <summary>Logs in again from the saved login file, as start-up does once the cache is built.</summary>
	static void Login(string key, string id)
	{
		CFileWriter fw = new CFileWriter(LoginFile);
		fw.Add(key, id);
		fw.Save();
		Globals.PlayerData = null;
		Net.Login(null);
		RunUntil(() => Globals.PlayerData != null);
	}

	[Fact]
	public void WithoutNetworkNoConnectionOpensAndRetryGoesOnOnceItIsBack()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		Boot();
		Engine.Frame(0.02f);
		Assert.True(IsOpen("NoConnection") && !IsOpen("SplashScreens"));
		Click("NoConnection", "Retry");
		Assert.True(IsOpen("NoConnection"));
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Click("NoConnection", "Retry");
		Assert.True(IsOpen("SplashScreens") && !IsOpen("NoConnection"));
		RunUntil(() => Globals.PlayerData != null);
	}

	[Fact]
	public void StartUpChecksTheTablesBuildsTheCacheAndLogsInAFailedCheckOffersRetry()
	{
		Server down = new Server(m_server.DataPath);
		down.Start(0);
		down.Dispose();
		IMGameFace.m_gameServerURL = "http://127.0.0.1:" + down.Port + "/";
		Boot();
		// Short frames: the refused check lands long before the splash's display time has run.
		RunUntil(() => IsOpen("NoConnection"), 0.001f);
		Assert.True(IsOpen("SplashScreens"));

		IMGameFace.m_gameServerURL = "http://127.0.0.1:" + m_server.Port + "/";
		Click("NoConnection", "Retry");
		RunUntil(() => Globals.PlayerData != null);
		Assert.True(CStaticDataCache.Singleton.m_dataCached);
		// No saved login: the new player gets the tutorial player.
		Assert.True(Globals.PlayerData.m_data.m_tutorialMode);
	}

	[Fact]
	public void BootLoginFollowsTheSavedLoginFile()
	{
		StartUp();
		// An anonymous login whose account the server does not have falls back to the tutorial player.
		Login("ANON:", "x");
		Assert.True(Globals.PlayerData.m_data.m_tutorialMode);
		CreateAccount("kAnonymous", SystemInfo.deviceUniqueIdentifier, "Ann", "Portrait2");
		CreateAccount("kGoogle", "g-1", "Gus", "Portrait1");

		Login("ANON:", "old id");
		Assert.False(Globals.PlayerData.m_data.m_tutorialMode);
		Assert.Equal("Portrait2", Globals.PlayerData.m_data.PlayerPortrait);
		Assert.Equal(1, CNotificationManager.Singleton.m_playerID);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier + "\n", File.ReadAllText(LoginFile).Split('\t')[1]);

		PlayGamesPlatform.s_deviceAccountId = "g-1";
		Login("GOOGLE_PLAY:", "g-1");
		Assert.Equal("Portrait1", Globals.PlayerData.m_data.PlayerPortrait);
		Assert.Equal("GOOGLE_PLAY:\tg-1\n", File.ReadAllText(LoginFile));
		Assert.Equal(2, IMGameFace.m_account.PlayerID);

		// A device signed out of Google falls back to the tutorial player, with the dialogs back on.
		PlayGamesPlatform.Instance.SignOut();
		PlayGamesPlatform.s_deviceAccountId = null;
		Login("GOOGLE_PLAY:", "g-1");
		Assert.True(Globals.PlayerData.m_data.m_tutorialMode && Net.m_loginWithModalDialogs);
	}

	[Fact]
	public void ASignedInPlayerGetsBackWhatTheGameSavedAtTheNextLogin()
	{
		CreateAccount("kAnonymous", SystemInfo.deviceUniqueIdentifier, "Ann", "Portrait2");
		StartUp();
		Login("ANON:", "x");
		CPlayer p = Globals.PlayerData;
		p.Ship.m_data.m_defID = 2;
		p.m_officers[1].m_data = p.m_officers[1].m_data.NextLevelData;
		p.StartLoadingMissile(0, 4);
		p.StartLoadingMissile(1, 4);
		p.m_pvpData.Add(new CPvPData(5));
		// A gem reward is sent at once, with the rest of the player.
		p.AddCurrency(25, 2);
		p.SaveCurrency();
		RunUntil(() => p.m_data.SaveObject() == null);

		Login("ANON:", "x");
		p = Globals.PlayerData;
		Assert.Equal("Ann 500 100 35 2 -1 6 5", p.m_data.PvpName + " " + p.m_data.m_metal + " " + p.m_data.m_crystal + " " + p.m_data.m_premiumCurrency + " "
			+ p.Ship.m_data.m_defID + " " + p.GetNumMissiles(0) + " " + p.GetNumMissiles(1) + " " + p.m_pvpData[0].m_points);
		Assert.Equal(2, p.Ship.GetSystem(CStaticDataCache.eShipSystemTypes.kBridge).Officer.m_data.m_level);
	}

	[Fact]
	public void LoginScreenKeepsTheNameAndPortraitAndCreatesTheAccount()
	{
		StartUp();
		CWindowManager.Singleton.OpenWindow("LoginUI");
		CLoginUI ui = (CLoginUI)CWindowManager.Singleton.GetWindow("LoginUI");
		Assert.True(Globals.GameFlow.m_isInAccountCreationFlow);
		ui.m_nameInput.value = "*!";
		Click("LoginUI", "Anon");
		Assert.Equal("Please type in a name", ui.m_errorMessage.text);

		ui.m_nameInput.value = "Cap'n Jo-42";
		CPlayerPortrait second = ui.GetComponentsInChildren<CPlayerPortrait>(true)[1];
		UICamera.Notify(second.gameObject, "OnClick", null);
		Assert.True(second.transform.Find("Highlight").gameObject.activeSelf);
		Assert.False(ui.m_portrait.transform.Find("Highlight").gameObject.activeSelf);
		Click("LoginUI", "Anon");
		Assert.Equal("Capn Jo42", Net.m_playerName);
		Assert.Equal("Portrait2", Net.m_playerPortrait);
		Assert.Equal("Creating Account", Text("ModalDialog", "Title"));
		Assert.False(IsOpen("LoginUI"));

		RunUntil(() => !Globals.PlayerData.m_data.m_tutorialMode);
		Assert.Equal("Portrait2", Globals.PlayerData.m_data.PlayerPortrait);
		Assert.Equal("Capn Jo42", IMGameFaceAuthenticate.m_captainName);
		Assert.StartsWith("ANON:", File.ReadAllText(LoginFile));
	}

	[Fact]
	public void ExistingAccountDialogsRunTheirChoices()
	{
		StartUp();
		CreateAccount("kGoogle", "g-1", "Gus", "Portrait1");
		PlayGamesPlatform.s_deviceAccountId = "g-1";
		PlayGamesPlatform.s_deviceAccountName = "gus@mail";
		Net.m_playerName = "New";
		Net.m_playerPortrait = "Portrait2";
		Globals.GameFlow.FirstTimeLogin();
		RunUntil(() => IsOpen("LoginDialog"));
		Assert.Contains("gus@mail", Text("LoginDialog", "Text"));
		Assert.Contains("Gus", Text("LoginDialog", "Text"));

		// Overwrite asks first; aborting comes back to the choice.
		Click("LoginDialog", "Three/B2");
		Assert.Equal("Abort Confirm", Text("ModalDialog", "B1") + " " + Text("ModalDialog", "B2"));
		Click("ModalDialog", "B1");
		Assert.True(IsOpen("LoginDialog"));

		// The first switch signs out and in again; from the second, the settings warning comes first.
		Click("LoginDialog", "Three/B3");
		RunUntil(() => IsOpen("LoginDialog"));
		Click("LoginDialog", "Three/B3");
		Assert.Equal("Check your device settings", Text("ModalDialog", "Title"));
		Click("ModalDialog", "B0");
		RunUntil(() => IsOpen("LoginDialog"));

		// Logging in to the existing account loads its player, with every hint already seen.
		Click("LoginDialog", "Three/B1");
		RunUntil(() => !Globals.PlayerData.m_data.m_tutorialMode);
		Assert.Equal("Portrait1", Globals.PlayerData.m_data.PlayerPortrait);
		Assert.True(CHintManager.Singleton.m_flags[0] && CHintManager.Singleton.m_flags[1]);

		// Overwrite confirmed: the same account gets the new player.
		Globals.GameFlow.FirstTimeLogin();
		RunUntil(() => IsOpen("LoginDialog"));
		Click("LoginDialog", "Three/B2");
		Click("ModalDialog", "B2");
		RunUntil(() => Globals.PlayerData.m_data.PlayerPortrait == "Portrait2");
		Assert.Equal(1, IMGameFace.m_account.PlayerID);
		Assert.Equal("New", IMGameFaceAuthenticate.m_captainName);
	}

	[Fact]
	public void LoginScreenAsksForAnExistingAccountAndTellsWhenThereIsNone()
	{
		StartUp();
		RunUntil(() => IsOpen("StarMap"));
		Net.GoBackToLoginUI();
		GameObject button = CWindowManager.Singleton.GetWindow("LoginUI").transform.Find("ExistingAccount").gameObject;
		// No account for this device: the saved login is forgotten and OK comes back to the login screen.
		File.WriteAllText(LoginFile, "ANON:\tx\n");
		Click("LoginUI", "ExistingAccount/Anon");
		Assert.False(button.activeSelf);
		RunUntil(() => !File.Exists(LoginFile));
		Assert.Equal("No account", Text("ModalDialog", "Title"));
		Click("ModalDialog", "B0");
		Assert.True(button.activeSelf && IsOpen("LoginUI") && !IsOpen("ModalDialog"));
		Assert.False(Globals.m_tutorialManager.m_loggingInToExistingAccount);

		// A Google account with no captain: ABORT comes back to the login screen too.
		PlayGamesPlatform.s_deviceAccountId = "g-2";
		Click("LoginUI", "ExistingAccount/Google");
		RunUntil(() => IsOpen("LoginDialog"));
		Click("LoginDialog", "Two/B2");
		Assert.True(button.activeSelf && IsOpen("LoginUI") && !IsOpen("LoginDialog") && !IsOpen("ModalDialog"));
		Assert.False(Globals.m_tutorialManager.m_loggingInToExistingAccount);

		// Once the device has an account, the same button loads its player: the login screen and its dialog close over the star map.
		CreateAccount("kAnonymous", SystemInfo.deviceUniqueIdentifier, "Ann", "Portrait2");
		Click("LoginUI", "ExistingAccount/Anon");
		RunUntil(() => !Globals.PlayerData.m_data.m_tutorialMode);
		Assert.Equal("Portrait2", Globals.PlayerData.m_data.PlayerPortrait);
		RunUntil(() => !IsOpen("ModalDialog"));
		Assert.True(IsOpen("StarMap") && !IsOpen("LoginUI"));
	}

	[Fact]
	public void AtBootTheDialogForAnotherGoogleAccountExitsToTheTutorialPlayer()
	{
		CreateAccount("kGoogle", "g-2", "Gil", "Portrait1");
		PlayGamesPlatform.s_deviceAccountId = "g-2";
		File.WriteAllText(LoginFile, "GOOGLE_PLAY:\tg-1\n");
		Boot();
		RunUntil(() => IsOpen("LoginDialog"));
		Assert.Contains("Gil", Text("LoginDialog", "Text"));
		Click("LoginDialog", "Exit");
		RunUntil(() => IsOpen("StarMap"));
		Assert.True(Globals.PlayerData.m_data.m_tutorialMode && Net.m_loginWithModalDialogs);
	}
}
