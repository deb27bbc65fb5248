/*
 * Live events are run end to end against a local game server. Each test writes the server's event
 * schedule file, signs accounts in through the server's debug login, and drives the live-event
 * manager and the news page. It then runs frames until the server's answers land. LiveEventTests
 * calls manager methods directly on a booted, signed-in game, and Ask reads the server's state for
 * the signed-in account between frames. LiveEventPlayTests boots to the star map and plays only by
 * clicks, as a returning player would.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using DataEditor;
using GameServer;
using HonorData;
using UnityEngine;
using Xunit;
using eDifficulty = HonorStatic.CLiveEventDef.eDifficulty;
using eType = HonorStatic.CLiveEventDef.eType;

public class LiveEventTests : ServerTest
{
	static CWarpChargeManager Warp { get { return CWarpChargeManager.Singleton; } }
	static CLiveEventManager Live { get { return CLiveEventManager.Singleton; } }
	/// <summary>
	/// Path, under the news page, of the leaderboard labels that Text reads.
	/// </summary>
	const string Boards = "Insatiable/Page/Leaderboards/";
	static CNewsUI News { get { return (CNewsUI)CWindowManager.Singleton.GetWindow("NewsPage"); } }

	/// <summary>Booted as the start does, against a server running a leaderboard event.</summary>
	public LiveEventTests() : base(true)
	{
		// The end time is years away, so the event stays active through each test. The boot then
		// waits until both the live and the PvP event are in the cache.
		Schedule("2035-01-01 00:00:00");
		Boot();
		Until(() => Globals.PlayerData != null && CStaticDataCache.Singleton.m_currentLiveEvent != null
			&& CStaticDataCache.Singleton.m_currentPvPEvent != null);
		// The page is cached up front, so News can fetch it without opening it.
		CWindowManager.Singleton.CacheWindow("NewsPage");
		SignIn("Ann");
		// Tutorial off, a new ship, an empty sector pointer and a home sector name give the
		// manager the player state it works from. The first test later finds that home name in the
		// server's save.
		Globals.PlayerData.m_data.m_tutorialMode = false;
		Globals.PlayerData.m_ship = new CPlayerShip();
		Globals.m_sectorPO = new Ptr<ProjectObject>();
		Globals.m_currentSectorFilename = "Encounters/Home";
	}

	void Schedule(string end)
	{
		// Both events share this window. Single quotes keep the JSON readable here and become
		// double quotes before writing. The live event is key 7, type 2 (a leaderboard event),
		// with medium in sector M, prize 2, a warp cost of 2 and a prestige cost of 5.
		string times = "'start': '2025-01-01 00:00:00', 'end': '" + end + "'";
		File.WriteAllText(Path.Combine(m_data, "LiveEvents.json"), ("{'live': [{" + times + ", 'victoryGates': [1, 1, 1], 'bossSeconds': 60, " +
			"'row': {'key': 7, 'EventType': 2, 'SectorNameMedium': 'M', 'mediumPrizeID': 2, 'warpChargeCost': 2, " +
			"'prestigeCost': 5, 'mediumWaveBaseScores': '300,400', 'freePlayCooldown': 3600}}], 'pvp': [{" + times + ", 'row': {}}]}").Replace('\'', '"'));
	}

	void SignIn(string name)
	{
		// Logs in through the server's debug method directly, not through the game. The game's
		// account then takes the reply's player id and token, so later requests run as that
		// player.
		Hashtable reply = (Hashtable)MiniJSON.jsonDecode(Accounts.Auth(m_server,
			new NameValueCollection { { "method", "kDebug" }, { "uniqueID", name }, { "captainName", name } }));
		IMGameFace.m_account = new IMGameFace.CAccount { PlayerID = Convert.ToInt32(reply["playerID"]), AccessToken = (string)reply["accessToken"] };
	}

	/// <summary>
	/// Sleeps only 2 ms between frames, which keeps the many server round trips short.
	/// </summary>
	static void Until(Func<bool> done, float dt = 0.02f) { RunUntil(done, dt, 1000, 2); }

	/// <summary>The server's answer to the signed-in account.</summary>
	internal static string Ask(string path)
	{
		// A form, even an empty one, makes this a POST. The loop blocks the test thread instead of
		// running frames, so the game does not move while it waits.
		WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + path + ".php", new WWWForm());
		while (www.progress < 1) Thread.Sleep(2);
		return www.text;
	}

	static string Text(string path)
	{
		return News.transform.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>The leaderboard and a battle token fetched.</summary>
	static void Standings()
	{
		// Cleared first, so the wait below sees this fetch rather than an earlier one.
		News.m_leaderboardReady = false;
		Live.DisplayLiveEventInstructionsUI(true);
		Until(() => News.m_leaderboardReady);
	}

	static void Battle(int score)
	{
		// Posts one finished battle at the given score for the signed-in account, after fetching
		// the standings. It waits until the server's rank-and-score answer is no longer -1,0.
		Standings();
		Live.m_playingLiveEvent = true;
		Live.m_aggregateScoreForThisEncounter = score;
		Live.EventSpecificProcessPostEngagementPlayerInfo();
		Until(() => Ask("GetPostBattleLeaderboardRankAndScore") != "-1,0");
	}

	[Fact]
	public void EnterAndLeaveFollowTheEventAndTheClock()
	{
		// One charge against a cost of 2. The event is active and a leaderboard event, but warping
		// is refused with the argument and without it.
		Warp.WarpCharges = 1;
		Assert.True(Live.LiveEventActive() && Live.IsLeaderboardEvent() && Live.ShouldChargeWarpAtInstructions());
		Assert.False(Live.LiveEventEndsAfterBattle() || Live.CanWarpToLiveEvent() || Live.CanWarpToLiveEvent(false));

		// Starting at medium moves to the event's sector M with prize 2. The wait below checks
		// that the save still names the home sector.
		Live.StartLiveEvent(eDifficulty.kMedium);
		Assert.True(Live.m_playingLiveEvent && Globals.ChangingSectors && Live.LiveEventEndsAfterBattle());
		Assert.Equal("M", Globals.m_currentSectorFilename);
		Assert.Equal(2, Live.GetLiveEventPrizeID());
		Warp.WarpCharges = 2;
		// Two charges meet the cost of 2.
		Assert.True(Live.CanWarpToLiveEvent());
		Until(() => Ask("LoadPlayer").Contains("Encounters/Home"));

		// Leaving marks M for unloading and sends the player back to the instructions.
		Live.ExitLiveEvent();
		Assert.False(Live.m_playingLiveEvent);
		Assert.Equal("M", Globals.m_lastSectorToUnloadFileName);
		Assert.True(Live.m_goBackToLiveEventInstructions);
		// An end time only one second away already counts as inactive.
		Live.CurrentLiveEvent.m_EndTime = DateTime.UtcNow.AddSeconds(1);
		Assert.False(Live.LiveEventActive());

		// The news page open at the end time: its standings are in, and a difficulty starts nothing.
		CWindowManager.Singleton.OpenWindow("NewsPage");
		Until(() => News.m_leaderboardReady);
		// At the end time the Medium button starts nothing and takes no charges.
		Click(News, "Medium");
		Assert.True(!Live.m_playingLiveEvent && Warp.WarpCharges == 2);
	}

	[Fact]
	public void AfterASectorLoadsTheEventTravelsToARandomEncounterOrItsBoss()
	{
		Live.CurrentLiveEvent.m_EventType = (int)eType.kMilitiaRallyRelentless;
		// With a single ordinary encounter, the random pick must land on the commons entry. The
		// boss entry carries story mission 2.
		SectorEntry commons = new SectorEntry { children = { new Encounter() } };
		SectorEntry bossEntry = new SectorEntry { m_storyMissionNumber = 2, m_encounterPointer = new Encounter() };
		ProjectObject sector = new ProjectObject { children = { new SectorData { children = { commons, bossEntry } } } };
		Globals.m_sectorPO.m_ptr = sector;
		Warp.WarpCharges = 5;
		Live.StartLiveEvent(eDifficulty.kEasy);
		Assert.True(Live.ShouldPerformEventSpecificPostSectorLoad());
		Live.PerformEventSpecificPostSectorLoad();
		Assert.Same(commons, Globals.m_currentSectorEntry);
		Assert.Equal(5, Warp.WarpCharges); // the event's trip was paid at its instructions

		// A victory at each difficulty unlocks the boss; the instructions show it.
		CEngagementManager.Singleton.PlayerVictorious = true;
		// A win is posted at each difficulty against gates of one win each, after which the server
		// answers true to the mode 2 start.
		foreach (eDifficulty difficulty in Enum.GetValues<eDifficulty>())
		{
			Live.m_liveEventDifficulty = difficulty;
			Live.EventSpecificProcessPostEngagementPlayerInfo();
		}
		Until(() => Ask("ProcessLiveEventMode2Start").StartsWith("true"));
		Live.DisplayLiveEventInstructionsUI(true);
		Until(() => News.transform.Find("Relentless/Boss").gameObject.activeSelf);
		Globals.m_sectorPO.m_ptr = sector; // the event's sector loaded again
		Live.PerformEventSpecificPostSectorLoad();
		Assert.Same(bossEntry, Globals.m_currentSectorEntry);
		Assert.Equal(5, Warp.WarpCharges);
	}

	[Fact]
	public void LeaderboardScoresAreSignedRankedAndShownWithThePlayerHighlighted()
	{
		// Ten accounts score 1000 to 1009, all above the later score of 360. That puts the final
		// account eleventh.
		for (int i = 0; i < 10; i++)
		{
			SignIn("P" + i);
			Battle(1000 + i);
		}
		// A fresh account with no score yet.
		SignIn("Ann2");
		Standings();
		Assert.Equal("You are not yet ranked.", Text(Boards + "Local/Error"));

		// A wave won: base score and damage through the win formula.
		Live.m_playingLiveEvent = true;
		Live.m_liveEventDifficulty = eDifficulty.kMedium;
		CEngagementManager fight = CEngagementManager.Singleton;
		fight.PlayerVictorious = true;
		(fight.m_playerShip = fight.gameObject.AddComponent<CCombatShipBase>()).m_playerData = Globals.PlayerData;
		// Each ship gets seven empty systems; only the AI's system 1 carries damage, 3.
		Globals.PlayerData.Ship.Systems = new CPlayerShipSystem[7];
		(fight.m_aiShip = fight.gameObject.AddComponent<CAIShip>()).m_playerData = new CPlayer { m_ship = new CPlayerShip { Systems = new CPlayerShipSystem[7] } };
		fight.m_aiShip.PlayerData.Ship.Systems[1] = new CPlayerShipSystem { m_accumulatedDamage = 3 };
		Live.ResetLeaderboardScoringStats(true);
		// With one wave won, hull damage 4 dealt and 2 taken, the medium base scores 300,400 and
		// the AI's system damage, the wave calculation yields 360.
		Live.m_wavesDefeated = 1;
		Live.m_enemyHullDamageTaken = 4;
		Live.m_playerHullDamageTaken = 2;
		Live.CalculateLeaderboardWaveScoreAndResetForNextWave();
		Assert.Equal(360, Live.m_aggregateScoreForThisEncounter);

		Live.EventSpecificProcessPostEngagementPlayerInfo();
		// The server's rank counts from zero: ten scores above give 10, which the label shows as
		// 11.
		Until(() => Ask("GetPostBattleLeaderboardRankAndScore") == "10,360");
		UILabel rank = new GameObject().AddComponent<UILabel>(), score = new GameObject().AddComponent<UILabel>();
		Live.IncrementLeaderboardRankAndScoreUI(rank, score, true);
		// Longer frames, because the labels count up toward the server's values over time.
		Until(() => rank.text == "11", 0.1f);
		Assert.Equal("360", score.text);

		Standings();
		// The player's own row is wrapped in orange and then white color tags.
		Assert.Equal("[FFA500]11[FFFFFF]", Text(Boards + "Local/Ranks"));
		Assert.Equal("[FFA500]Ann2[FFFFFF]", Text(Boards + "Local/Names"));
		// The top list is sorted by score, highest first, so 1009 and 1008 lead.
		Assert.StartsWith("P9\nP8\n", Text(Boards + "Top/Names"));
		Assert.True(Live.m_playerIsOnLeaderboard && News.m_leaderboardUI.activeSelf && News.m_paidEventObjects.activeSelf);
	}

	[Fact]
	public void PrizePodOfAnEndedLeaderboardEventIsFoundOrCleared()
	{
		// A score of 50 at medium. The schedule then moves into the past, so the event has ended
		// when the pod check runs.
		Live.m_liveEventDifficulty = eDifficulty.kMedium;
		Battle(50);
		Schedule("2025-06-01 00:00:00");
		Live.StartCoroutine(Live.CheckForPrizePod());
		Until(() => Live.m_unclaimedPrizePod);
		// Prize 2 from event 7, at position 1 of one player.
		Assert.Equal(new[] { 2, 7, 1, 1, 1 }, new[] { Live.m_unclaimedPrizePodID, Live.m_prizePodEventID,
			Live.m_prizePodFinalLeaderboardPosition, Live.m_prizePodLeaderboardNumPlayers, Live.m_prizePodRowID });

		// A second account with no score has no pod, and both ids come back as -1.
		SignIn("Bob");
		Live.m_unclaimedPrizePod = false;
		Live.StartCoroutine(Live.CheckForPrizePod());
		Until(() => Live.m_prizePodEventID == -1 && Live.m_unclaimedPrizePodID == -1);
	}

	[Fact]
	public void InstructionsShowTheModesProgressBars()
	{
		// A first mode 2 victory from story 0, with gates of one win per difficulty.
		Live.CurrentLiveEvent.m_EventType = (int)eType.kMilitiaRallyRelentless;
		Live.m_playingLiveEvent = true;
		CEngagementManager.Singleton.PlayerVictorious = true;
		Globals.PlayerData.m_currentStoryNum = 0;
		Live.EventSpecificProcessPostEngagementPlayerInfo();
		// The exact answer string pins the server's progress after that single win.
		Until(() => Ask("ProcessLiveEventMode2Start") == "false,1,1,0,1,0,1");
		Live.DisplayLiveEventInstructionsUI(true);
		Transform progress = News.transform.Find("Relentless/Progress");
		Until(() => progress.gameObject.activeSelf);
		// The easy bar is full and marked done, while medium is not.
		Assert.Equal(1f, progress.Find("EasyBar").GetComponent<UISlider>().value);
		Assert.True(progress.Find("EasyDone").gameObject.activeSelf && !progress.Find("MediumDone").gameObject.activeSelf);
	}
}

/// <summary>Live events as a returning player meets them at the start: by clicks, from the star map.</summary>
public class LiveEventPlayTests : ServerTest
{
	static CLiveEventManager Live { get { return CLiveEventManager.Singleton; } }

	/// <summary>A player with an account on this device, saved as the start's login.</summary>
	public LiveEventPlayTests() : base(true)
	{
		// Uses the account saved on this device, as a returning player's start would.
		SignInThisDevice();
	}

	/// <summary>The server's one live event: of the type, until end, at easy in sector 01 and at medium in sector 02; one easy win unlocks mode 2's boss.</summary>
	void Schedule(int type, string end, int warpChargeCost = 0)
	{
		// Gates of 1,0,0 mean one easy win unlocks the boss. The warp cost defaults to 0, so by
		// default only the prestige cost of 5 is spent.
		File.WriteAllText(Path.Combine(m_data, "LiveEvents.json"), ("{'live': [{'start': '2025-01-01 00:00:00', 'end': '" + end + "', 'victoryGates': [1, 0, 0], " +
			"'bossSeconds': 60, 'row': {'key': 3, 'EventType': " + type + ", 'SectorNameEasy': 'Encounters/Honor_Sector_01', 'SectorNameMedium': 'Encounters/Honor_Sector_02', " +
			"'easyPrizeID': 2, 'warpChargeCost': " + warpChargeCost + ", 'prestigeCost': 5, 'easyWaveBaseScores': '400', 'freePlayCooldown': 3600}}]}").Replace('\'', '"'));
	}

	/// <summary>The start, run to its star map, whose live-event button opens the news page.</summary>
	static CNewsUI StartAndOpenTheNews()
	{
		BootToStarMap();
		// Click takes the button's transform and clicks its game object.
		Click(((CStarMap)Window("StarMap")).m_liveEventButton.transform, null);
		return (CNewsUI)Window("NewsPage");
	}

	static void Restart()
	{
		// A new scene and an emptied cache, then a full boot, stand for starting the program again
		// against the same server data.
		NewScene();
		ShutdownStaticData();
		BootToStarMap();
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void TheStarMapsButtonOpensTheEventsNewsADifficultyPlaysItAndItsBossOrPrizePodFollows(int type)
	{
		Schedule(type, "2035-01-01 00:00:00");
		CNewsUI news = StartAndOpenTheNews();
		Assert.True(IsOpen("NewsPage") && news.m_uiForLiveEventModes[type].gameObject.activeSelf);
		RunUntil(() => news.m_uiForLiveEventModes[type].m_instructionPages[0].gameObject.activeSelf);
		// The prize name with its color tag, and the medium cost of 5, are read together.
		Assert.Equal("[00BFFD]Rare Pod 5", news.m_prize.m_name.text + " " + news.m_mediumEventCost.text);

		// Easy: the event's prestige (but for the leaderboard's free battle), its sector, and for modes 2 and 3 the travel to its encounter.
		Click(news, "Easy");
		RunUntil(() => Globals.m_currentSectorFilename == "Encounters/Honor_Sector_01" && !Globals.ChangingSectors);
		Assert.True(Live.m_playingLiveEvent && IsOpen("StarMap") && !IsOpen("NewsPage"));
		Assert.Equal(type != 0, IsOpen("HonorDialog"));
		// Currency 2 drops by the prestige cost of 5, except for type 2, the leaderboard, whose
		// first battle is free. With a warp cost of 0, the charges stay at 5.
		Assert.Equal(new[] { type == 2 ? 10 : 5, 5 }, new[] { Globals.PlayerData.GetCurrency(2), CWarpChargeManager.Singleton.WarpCharges });
		// Type 0 shows no dialog and has no encounter to fight, so the test ends here.
		if (type == 0)
			return;

		Click(Window("HonorDialog"), "Continue");
		Click(Window("StartEncounterScreen"), "Engage");
		// No sleep and a long frame budget, since the fight runs locally and may take many frames.
		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		if (type == 1)
		{
			// The win counts at easy on the server, which unlocks the boss; back home, the news shows it and medium travels to it.
			RunUntil(() => LiveEventTests.Ask("ProcessLiveEventMode2Start").StartsWith("true,"));
			Click(after, "Victory/Continue");
			Click(after, "Story/Continue");
			RunUntil(() => Globals.m_currentSectorFilename == "Encounters/Honor_Sector_02" && !Globals.ChangingSectors && !Live.m_playingLiveEvent);
			Click(((CStarMap)Window("StarMap")).m_liveEventButton.transform, null);
			RunUntil(() => news.m_uiForLiveEventModes[1].m_instructionPages[1].gameObject.activeSelf);
			// Medium now travels to the boss encounter of story 2.
			Click(news, "Medium");
			RunUntil(() => IsOpen("HonorDialog"));
			Assert.Equal("encounter_02_story2", EncounterManager.Singleton.m_encounterData.uniqueId);
			return;
		}
		// The battle's score reaches the leaderboard, and the after-combat screen counts up to the new rank and score.
		int score = (int)Live.m_aggregateScoreForThisEncounter;
		// More than the easy base score of 400, so the battle added to it.
		Assert.True(score > 400);
		// Rank 0 from the server shows as 1, and the score shows with thousands separators.
		RunUntil(() => LiveEventTests.Ask("GetPostBattleLeaderboardRankAndScore") == "0," + score);
		RunUntil(() => after.m_leaderboardRank.text == "1" && after.m_leaderboardScore.text == string.Format("{0:n0}", score), 0.1f, 100);
		// Back from the battle, the event still running, the player is at its instructions again.
		Click(after, "Victory/Continue");
		Click(after, "Story/Continue");
		RunUntil(() => IsOpen("NewsPage") && !Live.m_playingLiveEvent && !Globals.ChangingSectors);

		// Once the event has ended, the next start opens the pod of its easy prize; the server hands it out once.
		Schedule(type, "2025-06-01 00:00:00");
		Restart();
		RunUntil(() => IsOpen("CargoPodPopup"));
		CCargoPodPopupUI popup = (CCargoPodPopupUI)Window("CargoPodPopup");
		// The easy prize's pod, at rank 1 of 1.
		Assert.Equal("[00BFFD]Rare Pod 1 / 1", popup.m_podUI.m_name.text + " " + popup.m_leaderboardRank.text);
		Click(popup, "Close");
		Assert.False(IsOpen("CargoPodPopup") || Live.m_claimingPrizePod);
		// The second start finds the pod already claimed: no popup, and the position is reset to
		// -1.
		Restart();
		RunUntil(() => Live.m_prizePodFinalLeaderboardPosition == -1);
		Assert.False(IsOpen("CargoPodPopup"));
	}

	[Fact]
	public void APlayerWithExactlyTheEventsWarpChargesFightsItsEncounterThenIsShortOfThem()
	{
		// The warp cost of 5 equals the 5 charges this player starts with.
		Schedule((int)eType.kMilitiaRallyRelentless, "2035-01-01 00:00:00", 5);
		CNewsUI news = StartAndOpenTheNews();
		// The charges taken at the instructions pay for the event's trip to its encounter.
		Click(news, "Medium");
		RunUntil(() => IsOpen("HonorDialog"));
		// All five charges went at the instructions, before the trip.
		Assert.Equal(0, CWarpChargeManager.Singleton.WarpCharges);
		Click(Window("HonorDialog"), "Continue");
		Click(Window("StartEncounterScreen"), "Engage");
		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		Click(after, "Victory/Continue");
		Click(after, "Story/Continue");
		// Back from a victory-count battle, the player is at the star map.
		RunUntil(() => IsOpen("StarMap") && !Live.m_playingLiveEvent && !Globals.ChangingSectors);
		// Unlike the leaderboard event, this one does not return to the news page.
		Assert.False(IsOpen("NewsPage"));

		Click(((CStarMap)Window("StarMap")).m_liveEventButton.transform, null);
		Click(news, "Easy");
		// Easy now needs 5 more charges, so it is refused with a dialog and starts nothing.
		Assert.True(IsOpen("ModalDialog") && CUIManager.Singleton.m_popup.m_title.text == "Not enough warp charges");
		Assert.True(!Live.m_playingLiveEvent && !Globals.ChangingSectors);
		CUIManager.Singleton.DisableDialog();
		// Leave closes the news page and shows the star map again.
		Click(news, "Leave");
		Assert.True(!IsOpen("NewsPage") && IsOpen("StarMap"));
	}

	[Fact]
	public void ALeaderboardEventsButtonsWaitForItsStandingsAndItsEndMakesTheServerRefuseTheScore()
	{
		Schedule((int)eType.kMilitiaRallyInsatiable, "2035-01-01 00:00:00");
		CNewsUI news = StartAndOpenTheNews();
		Click(news, "Easy");
		// Before the standings arrive, Easy does nothing.
		Assert.True(IsOpen("NewsPage") && !Live.m_playingLiveEvent);
		RunUntil(() => news.m_leaderboardReady);
		Click(news, "Easy");
		RunUntil(() => IsOpen("HonorDialog"));
		Assert.Equal(10, Globals.PlayerData.GetCurrency(2)); // the free battle

		// The event's end time passes during the battle: the server refuses its score and the rank after it.
		Schedule((int)eType.kMilitiaRallyInsatiable, "2025-06-01 00:00:00");
		// Both the server's schedule and the client's own end time change. The server refuses what
		// follows, and the client stops offering the event.
		Live.CurrentLiveEvent.m_EndTime = DateTime.UtcNow;
		DebugConsole.Instance.ClearLog();
		Click(Window("HonorDialog"), "Continue");
		Click(Window("StartEncounterScreen"), "Engage");
		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		// Two 403 answers appear in the debug log: the score post and the rank request after it.
		RunUntil(() => DebugConsole.Instance.m_log.FindAll(line => line.StartsWith("403")).Count == 2);
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		Click(after, "Victory/Continue");
		Click(after, "Story/Continue");
		RunUntil(() => IsOpen("StarMap") && !Live.m_playingLiveEvent && !Globals.ChangingSectors);
		// With the event over, the star map hides its live-event button.
		Assert.False(IsOpen("NewsPage") || ((CStarMap)Window("StarMap")).m_liveEventButton.activeSelf);
	}
}
