/*
 * Drives the end-of-fight flow through the game's singletons and checks what the after-combat,
 * cargo pod and loot item windows show. The constructor builds the globals around one player with
 * a ship and loads the static data that the localized texts and defs come from. Dispose stops the
 * local game server if a test started one, restores the saved server URL and shuts the static data
 * down. Each test sets an encounter and a fight result through EndCombat, clicks buttons by path
 * and runs engine frames so that animations and server replies can arrive.
 */
using System.Threading;
using DataEditor;
using EngineData;
using HonorData;
using HonorEnum;
using UnityEngine;
using Xunit;

public class AfterCombatTests : GameTest
{
	/// <summary>
	/// One player shared by every step of a test, whose PvP data, currency and ship are changed in
	/// place, so later assertions depend on the earlier steps.
	/// </summary>
	readonly CPlayer m_player = new CPlayer { m_ship = new CPlayerShip() };
	/// <summary>
	/// Saved when the test is constructed, so Dispose can put back the global URL that the PvP test
	/// points at its local server.
	/// </summary>
	readonly string m_savedServerURL = IMGameFace.m_gameServerURL;
	GameServer.Server m_server;

	public AfterCombatTests()
	{
		CHonorGlobals globals = MakeGlobals();
		globals.PlayerData = m_player;
		LoadStaticData(globals);
	}

	public override void Dispose()
	{
		// Only the PvP test creates m_server, so it is null in the other tests.
		if (m_server != null) m_server.Dispose();
		IMGameFace.m_gameServerURL = m_savedServerURL;
		ShutdownStaticData();
		base.Dispose();
	}

	/// <summary>The fight ends: CHonorUIRoot.EndCombat opens AfterCombat, or ends the encounter.</summary>
	static CAfterCombatUI EndCombat(eEncounterType type, string startResponse, bool won)
	{
		Encounter e = new Encounter { m_encounterType = type };
		// A null startResponse leaves m_victory unset; the second test shows that a story
		// encounter then ends without opening AfterCombat.
		if (startResponse != null) e.m_victory = new EncounterOutcome { m_startResponse = startResponse };
		EncounterManager.Singleton.m_encounterData = e;
		CEngagementManager.Singleton.PlayerVictorious = won;
		CHonorUIRoot.Singleton.EndCombat();
		return (CAfterCombatUI)CWindowManager.Singleton.GetWindow("AfterCombat");
	}

	[Fact]
	public void PvPRankShowsOldRankThenChangeAtItsStarThenLootOrDefeat()
	{
		// Port 0 lets the server take a free port, read back through m_server.Port, and the game
		// reaches the server through IMGameFace.m_gameServerURL.
		m_server = new GameServer.Server(System.IO.Path.GetTempPath());
		m_server.Start(0);
		IMGameFace.m_gameServerURL = "http://127.0.0.1:" + m_server.Port + "/";
		CPvPManager.Singleton.m_playingPvP = true;
		m_player.m_data.PvpName = "Ace";
		// With one previous point the screen opens on rank 1, the first star lit and the second
		// dark, as the asserts below check.
		m_player.m_pvpData.Add(new CPvPData(1) { m_previousPoints = 1 });
		CAfterCombatUI ui = EndCombat(eEncounterType.kPVP, null, true);
		Assert.True(ui.m_pvpRankScreen.activeSelf && ui.m_pvpRankWinGroup.activeSelf && !ui.m_pvpRankLossGroup.activeSelf);
		Assert.Equal("Rank 1 Ensign Ace", ui.m_rankLabel.text + " " + ui.m_rankNameLabel.text + " " + ui.m_playerNameLabel.text);
		Assert.Equal(new[] { ui.m_activeStarColor, ui.m_inactiveStarColor }, new[] { ui.m_stars[0].color, ui.m_stars[1].color });
		// Against the AI the win goes to the server, which answers a star more.
		for (int i = 0; i < 300 && m_player.m_pvpData[0].m_points == 1; i++) { Engine.Frame(0.001f); Thread.Sleep(10); }
		// Two 0.6 s frames run the rank animation on far enough that the star delta label is set
		// and placed.
		Engine.Frame(0.6f); Engine.Frame(0.6f);
		Assert.True(ui.m_starDelta.text == "+1" && ui.m_starDelta.color == Color.green);
		// The +1 sits on the second star, index 1, the one just earned.
		Assert.Equal(ui.m_stars[1].transform.localPosition, ui.m_starDelta.transform.localPosition);

		// Loot is added before Continue, so the victory screen's grid builds one entry and shows
		// its count as +100.
		ui.m_victoryScreen.m_loot.Add(new CLootItem(eLootType.kMetal, 0, 100));
		Click(ui, "Rank/Continue");
		Assert.True(ui.m_victoryScreen.gameObject.activeSelf && !ui.m_pvpRankScreen.activeSelf);
		Assert.Equal("+100", ui.m_victoryScreen.m_lootGrid.transform.GetChild(0).GetComponent<CLootItemUI>().m_count.text);

		// A loss to a player: the rank's last star lost.
		CPvPManager.Singleton.m_playingPvPAgainstPlayer = true;
		// Built with 0 and one previous point, so the loss takes away the rank's only star, marked
		// -1 on star 0.
		m_player.m_pvpData[0] = new CPvPData(0) { m_previousPoints = 1 };
		ui = EndCombat(eEncounterType.kPVP, null, false);
		Assert.True(ui.m_pvpRankLossGroup.activeSelf);
		Engine.Frame(0.6f); Engine.Frame(0.6f);
		Assert.True(ui.m_starDelta.text == "-1" && ui.m_starDelta.color == Color.red);
		Assert.Equal(ui.m_stars[0].transform.localPosition, ui.m_starDelta.transform.localPosition);

		// A loss to a leaver ends the encounter.
		CPvPManager.Singleton.m_matchEndedDueToOpponentDisconnect = true;
		// The loss screen is still open from the last EndCombat; with the opponent-disconnect flag
		// set, Continue closes AfterCombat and clears m_playingPvP.
		Click(ui, "Rank/Continue");
		Assert.False(IsOpen("AfterCombat") || CPvPManager.Singleton.m_playingPvP);

		// So does a loss with no leaver: the loser is shown no loot.
		CPvPManager.Singleton.m_playingPvP = true;
		ui = EndCombat(eEncounterType.kPVP, null, false);
		Click(ui, "Rank/Continue");
		Assert.False(IsOpen("AfterCombat") || ui.m_victoryScreen.gameObject.activeSelf);
	}

	[Fact]
	public void EncounterGoesToStoryOrEndsAndContinuePaysOrOffersStore()
	{
		CWindowManager.Singleton.CacheWindow("ModalDialog");
		// The start response is a text key, and the story screen shows its localized text from the
		// static data.
		CAfterCombatUI ui = EndCombat(eEncounterType.kStory, "Crew_Description", true);
		Assert.True(ui.m_storyScreen.gameObject.activeSelf && ui.m_storyScreen.m_response.text == "Crew run the ship's systems.");
		Click(ui, "Story/Continue");
		// Continue on the story screen closes the window and also clears the encounter data.
		Assert.False(IsOpen("AfterCombat") || EncounterManager.Singleton.m_encounterData != null);
		EndCombat(eEncounterType.kStory, null, true);
		Assert.False(IsOpen("AfterCombat"));

		// Out of a match a PvP loss shows defeat; continuing costs 20 gems, saved, and mends the hull.
		m_player.AddCurrency(25, 2);
		// Ship def 1 and a combat ship tied to the player give the defeat screen a hull to mend,
		// which is checked as 1000.
		m_player.m_ship.m_data.m_defID = 1;
		CEngagementManager.Singleton.m_playerShip = new GameObject("Ship").AddComponent<CCombatShipBase>();
		CEngagementManager.Singleton.m_playerShip.m_playerData = m_player;
		ui = EndCombat(eEncounterType.kPVP, null, false);
		Assert.True(ui.m_defeatScreen.gameObject.activeSelf);
		Click(ui, "Defeat/Continue");
		// The values are compared as boxed objects, so the types must match as well: int gems, the
		// saved premiumCurrency, and a float hull.
		Assert.Equal(new object[] { 5, 5, 1000f }, new object[] { m_player.GetCurrency(2), m_player.m_data.SaveObject()["premiumCurrency"], m_player.m_ship.HullHealth });
		Assert.False(IsOpen("AfterCombat"));

		// With 5 gems left, Continue charges nothing and opens the shortage popup, whose button B2
		// leads to the premium store.
		ui = EndCombat(eEncounterType.kPVP, null, false);
		Click(ui, "Defeat/Continue");
		Assert.True(m_player.GetCurrency(2) == 5 && CUIManager.Singleton.m_popup.m_title.text == "Not enough Prestige");
		Click(CUIManager.Singleton.m_popup, "B2");
		Assert.True(IsOpen("PremiumStore"));
	}

	/// <summary>
	/// Nothing in the test calls CargoPodPopupClosed; closing the popup does, and m_heard counts
	/// those calls.
	/// </summary>
	class PodClosedReceiver : MonoBehaviour { public int m_heard; void CargoPodPopupClosed() { m_heard++; } }

	[Fact]
	public void CargoPodPopupShowsPodAndStandingsAndCloseRefreshesInventory()
	{
		CWindowManager wm = CWindowManager.Singleton;
		CLiveEventManager live = CLiveEventManager.Singleton;
		GameObject lights = CHonorGlobals.Singleton.m_toggleLights.gameObject;
		// The live-event state the popup reads: pod 3 and a final position of 1204 among 5000
		// players, shown grouped as 1,204 / 5,000.
		live.m_claimingPrizePod = true;
		live.m_unclaimedPrizePodID = 3;
		live.m_prizePodFinalLeaderboardPosition = 1204;
		live.m_prizePodLeaderboardNumPlayers = 5000;
		wm.OpenWindow("ShipOverview");
		CShipOverviewUI overview = (CShipOverviewUI)wm.GetWindow("ShipOverview");
		PodClosedReceiver receiver = overview.gameObject.AddComponent<PodClosedReceiver>();
		// An item left at the local origin under the inventory; closing the popup refreshes the
		// inventory and moves it, which the last assert checks.
		UISprite item = new GameObject("Item").AddComponent<UISprite>();
		item.transform.parent = overview.m_inventory.transform;

		wm.OpenWindow("CargoPodPopup");
		CCargoPodPopupUI popup = (CCargoPodPopupUI)wm.GetWindow("CargoPodPopup");
		Assert.Equal("[D703FD]Very Rare Pod User 1,204 / 5,000", popup.m_podUI.m_name.text + " " + popup.m_leaderboardPlayerName.text + " " + popup.m_leaderboardRank.text);
		// The lights toggle is hidden while the popup is open and shown again when it closes.
		Assert.True(popup.m_leaderboardStandings.activeSelf && !lights.activeSelf);

		wm.CloseWindow("CargoPodPopup");
		Assert.True(!live.m_claimingPrizePod && receiver.m_heard == 1 && lights.activeSelf);
		Assert.NotEqual(Vector3.zero, item.transform.localPosition);
	}

	[Fact]
	public void CargoPodsLeftInTheSceneGoWithTheGame()
	{
		GameObject pod = new GameObject("Pod");
		// A pod registered by hand in slot 1 of the static s_pods table.
		CCargoPod.s_pods[1] = pod;
		// Destroying the globals' object must take registered pods with it; destruction is
		// deferred, so frames run before the check, and pod == null uses Unity's null for
		// destroyed objects.
		Object.Destroy(CHonorGlobals.Singleton.gameObject);
		Engine.Frame(0.02f);
		Engine.Frame(0.02f);
		Assert.True(pod == null && CCargoPod.s_pods[1] == null);
	}

	[Fact]
	public void LootItemsShowEachTypeAndHideOneWithoutDef()
	{
		GameObject prefab = (GameObject)Resources.Load("UI/LootItem");
		System.Func<eLootType, int, int, CLootItemUI> show = (type, id, count) =>
		{
			// Each call makes a fresh copy of the LootItem prefab, so no state carries over from
			// one case to the next.
			CLootItemUI item = Object.Instantiate(prefab).GetComponent<CLootItemUI>();
			item.Setup(new CLootItem(type, id, count));
			return item;
		};
		CLootItemUI ui = show(eLootType.kComponent, 200, 1);
		// Component 200 fills every field except the count label, which stays empty, as the empty
		// field between the sprite and the name shows.
		Assert.Equal("Extractor||Metal Extractor|Mines metal while powered.|Level 1|System: Engineering|EngineIcon|True", string.Join("|", ui.m_sprite.spriteName,
			ui.m_count.text, ui.m_name.text, ui.m_description.text, ui.m_level.text, ui.m_systemName.text, ui.m_systemIcon.spriteName, ui.m_systemIcon.enabled));
		// Component 400 belongs to no system, so its system text is generic and the icon is
		// disabled.
		ui = show(eLootType.kComponent, 400, 1);
		Assert.True(ui.m_systemName.text == "Any system" && !ui.m_systemIcon.enabled);

		ui = show(eLootType.kMissile, 1, 12500);
		Assert.Equal("CounterMissile +12,500 Counter Missile", ui.m_sprite.spriteName + " " + ui.m_count.text + " " + ui.m_name.text);
		// Missile keys 0 to 2 must resolve to real descriptions rather than show a raw
		// _Description key.
		for (int key = 0; key < 3; key++)
			Assert.DoesNotContain("_Description", show(eLootType.kMissile, key, 1).m_description.text);
		string[] expected = "crewBox Crew|ConduitIcon Conduit|Metal Metal|Crystal Crystal|Prestige Gems".Split('|');
		for (int i = 0; i < expected.Length; i++)
		{
			// kCrew + i walks the five consecutive enum values from kCrew; each shows its own
			// sprite, a description key built from its name, and the count as +3.
			ui = show(eLootType.kCrew + i, 0, 3);
			Assert.Equal(expected[i] + "_Description +3", ui.m_sprite.spriteName + " " + ui.m_description.textKey + " " + ui.m_count.text);
		}
		CPvPManager.Singleton.m_playingPvP = true;
		// In PvP the gem item switches to the defeat loot description key.
		Assert.Equal("DEFEAT_LOOT_PRESTIGE_DESC", show(eLootType.kGem, 0, 3).m_description.textKey);

		foreach (eLootType type in new[] { eLootType.kComponent, eLootType.kMissile, eLootType.kQuestItem })
			Assert.False(show(type, 999, 1).gameObject.activeSelf);
	}
}
