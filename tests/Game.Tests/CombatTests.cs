/*
 * Builds a player frigate and an AI corvette on loaded static data and exercises the missile and
 * combat UI code between them. MakeFight loads the data and registers both ships with the
 * engagement manager. MakeShip gives each ship four wingtip locators and a CPlayer whose missile
 * stock decides what its batteries can load. Tests then fire through batteries, step the engine,
 * and read back salvos from the target's incoming list, pooled object counts, hull health and UI
 * widgets. Dispose shuts the static data down so that each test starts from its own load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HonorStatic;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
	/// <summary>
	/// Created in the constructor so that MakeShip can register the player's data. m_player and
	/// m_ai are set only once MakeFight runs.
	/// </summary>
	CHonorGlobals m_globals;
	CCombatShipBase m_player;
	CAIShip m_ai;

	public CombatTests()
	{
		m_globals = MakeGlobals();
	}

	/// <summary>
	/// Releases the static data that MakeFight loaded, before the base class cleans up.
	/// </summary>
	public override void Dispose()
	{
		ShutdownStaticData();
		base.Dispose();
	}

	/// <summary>The player's frigate (unlimited Mk1, no counter missiles, 2 BPLs) against an AI corvette 100 ahead.</summary>
	void MakeFight()
	{
		LoadStaticData(m_globals);
		CEngagementManager engagement = CEngagementManager.Singleton;
		m_player = engagement.m_playerShip = MakeShip<CCombatShipBase>(true, 2, Vector3.zero);
		m_ai = engagement.m_aiShip = MakeShip<CAIShip>(false, 1, new Vector3(0, 0, 100));
	}

	/// <summary>
	/// Init runs last, so it sees the finished CPlayer and, for the player, the globals already
	/// pointing at it.
	/// </summary>
	T MakeShip<T>(bool player, int defID, Vector3 position) where T : CCombatShipBase
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = position;
		// Four wingtip locators of type 4, at x = -3, -1, 1 and 3. The BPL test later strips two
		// of them to change how the lasers spread.
		for (int i = 0; i < 4; i++)
		{
			GameObject wingtip = new GameObject("Wingtip");
			wingtip.transform.parent = go.transform;
			wingtip.transform.localPosition = new Vector3(i * 2 - 3, 0, 0);
			wingtip.AddComponent<CShipLocator>().m_type = 4;
		}
		// Hull health starts at 100, and the hit tests count down from it. Stock is indexed by
		// missile def key, as the battery tests show: Mk1 is key 0, counter missiles key 1 and
		// BPLs key 2.
		CPlayer data = new CPlayer { m_player = player, m_ship = new CPlayerShip { HullHealth = 100 } };
		data.m_ship.m_data.m_defID = defID;
		data.m_missileStock[0] = -1;
		data.m_missileStock[2] = 2;
		if (player) m_globals.PlayerData = data;
		T ship = go.AddComponent<T>();
		ship.Init(data);
		return ship;
	}

	/// <summary>
	/// Instantiates a Resources prefab and returns the component of type T from the clone.
	/// </summary>
	static T Load<T>(string path) where T : Component
	{
		return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(path))).GetComponent<T>();
	}

	/// <summary>
	/// Counts unused pooled missile objects. Tests compare it before and after a salvo to show that
	/// one object serves a whole salvo and is returned once the salvo lands.
	/// </summary>
	static int FreeMissiles()
	{
		return EncounterManager.s_missileGameObjects.GetNumFreeObjects(EncounterManager.s_sourceMissileGameObject);
	}

	[Fact]
	public void BatteryLoadsOnInitRunsItsReloadAndSwitchesOnlyToStockedTypes()
	{
		MakeFight();
		// Init has already built three batteries and loaded the first with two Mk1 missiles. Its
		// reload timer advances with engine time, so a 0.5 s run adds 0.5.
		Assert.Equal(3, m_player.GunnerySystem.m_missileBatteries.Count);
		CMissileBattery battery = m_player.GunnerySystem.m_missileBatteries[0];
		Assert.Equal(0, battery.m_loadedMissile.m_missileData.key);
		Assert.True(battery.ReloadTime >= 1);
		Assert.Equal(2, battery.m_numMissilesLoaded);
		float timer = battery.m_reloadTimer;
		Engine.Run(0.5f);
		Assert.Equal(timer + 0.5f, battery.m_reloadTimer, 2);

		// Asking for type 1 with none in stock changes nothing: both the loaded missile and the
		// pending load stay Mk1.
		battery.SetMissileType(CStaticDataCache.GetMissileDef(1));
		Assert.Equal(0, battery.m_loadedMissile.m_missileData.key);
		Assert.Equal(0, battery.m_pendingLoad.m_missileData.key);
		// With type 1 out of stock, the loaded Mk1s still fire, and the battery reloads them.
		Assert.True(battery.FireSalvo(m_ai.gameObject.GetInstanceID(), 0, "", 1));
		Engine.Run(10f);
		Assert.Equal(0, battery.m_loadedMissile.m_missileData.key);

		// Switching to BPLs loads them at once and moves both stocked BPLs into the battery, which
		// leaves the player's stock at 0.
		battery.SetMissileType(CStaticDataCache.GetMissileDef(2));
		Assert.Equal(2, battery.m_loadedMissile.m_missileData.key);
		Assert.Equal(0, m_player.PlayerData.GetNumMissiles(2));
	}

	[Fact]
	public void SalvoFliesFromThePoolHitsTheTargetAndTheBatteryReloads()
	{
		MakeFight();
		CMissileBattery battery = m_player.GunnerySystem.m_missileBatteries[0];
		int free = FreeMissiles();
		// Fires battery 0 with salvo ID 7. The launch sound is searched for among the sibling
		// sources of the music voice's AudioSource.
		Assert.True(m_player.GunnerySystem.FireBattery(0, 0, 7));
		Transform voices = CAudioManager.Singleton.GetMusicVoice().AudioSource.transform.parent;
		Assert.Contains(voices.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "MissileLaunch");

		// The two missiles fly as one salvo object taken from the pool, owned by the player and
		// marked as pooled. Firing also shakes the ship, counts one fired salvo as a live event
		// and adds two to Missiles_Fired, one per missile.
		CFiredMissileBase salvo = Assert.Single(m_ai.m_incomingMissiles);
		Assert.Equal(free - 1, FreeMissiles());
		Assert.Equal(new object[] { 2, m_player, 7, true }, new object[] { salvo.m_numMissilesInSalvo, salvo.m_owner, salvo.m_salvoID, salvo.m_fromMissilePool });
		Assert.True(m_player.ManeuveringSystem.m_shakeTimer > 0);
		Assert.Equal(1, CLiveEventManager.Singleton.m_playerMissilesFired);
		Assert.Equal(2, CAchievementManager.Singleton.m_progress["Missiles_Fired"]);
		// Firing empties the battery and sets its reload timer to zero.
		Assert.Null(battery.m_loadedMissile);
		Assert.Equal(0f, battery.m_reloadTimer);

		// At 3.5 s the salvo is still in flight and the battery is still empty. By 5.5 s the
		// battery has reloaded, the corvette has lost 2 hull, its incoming list is empty and the
		// pool count is back where it started.
		Engine.Run(3.5f);
		Assert.Null(battery.m_loadedMissile);
		Assert.Equal(100f, m_ai.PlayerData.Ship.HullHealth);
		Engine.Run(2f);
		Assert.NotNull(battery.m_loadedMissile);
		Assert.Equal(98f, m_ai.PlayerData.Ship.HullHealth);
		Assert.Empty(m_ai.m_incomingMissiles);
		Assert.Equal(free, FreeMissiles());

		// The static call launches a salvo of 3 with ID 9 from the AI ship at the player, so the
		// salvo lands in the player's incoming list.
		CMissileBattery.FireEnemyPvPMissiles(CStaticDataCache.GetMissileDef(0), 1, 3, 9);
		CFiredMissileBase enemy = Assert.Single(m_player.m_incomingMissiles);
		Assert.Equal(new object[] { 3, m_ai, 9 }, new object[] { enemy.m_numMissilesInSalvo, enemy.m_owner, enemy.m_salvoID });
	}

	[Fact]
	public void DefenceMissileShootsDownAnIncomingMissileAndOtherTypesAreRefused()
	{
		MakeFight();
		// Gives the player three counter missiles. The battery stays loaded with Mk1 until its
		// type is changed.
		m_globals.PlayerData.m_missileStock[1] = 3;
		m_ai.GunnerySystem.m_missileBatteries[0].FireSalvo(m_player.gameObject.GetInstanceID(), 0, "", 1);
		CFiredMissileBase incoming = m_player.m_incomingMissiles[0];
		CMissileBattery battery = m_player.GunnerySystem.m_missileBatteries[0];
		int free = FreeMissiles();

		// Aimed at a missile while loaded with Mk1, the battery refuses to fire and takes nothing
		// from the pool.
		Assert.False(battery.FireSalvo(incoming.gameObject, Vector3.zero, CParticleManagerCombat.eParticleValue.kSmallExplode, 0, ""));
		Assert.Equal(free, FreeMissiles());

		battery.SetMissileType(CStaticDataCache.GetMissileDef(1));
		// Loaded with type 1, the battery fires one counter missile that targets the incoming
		// salvo's object, at target index 0.
		Assert.True(battery.FireSalvo(incoming.gameObject, Vector3.zero, CParticleManagerCombat.eParticleValue.kSmallExplode, 0, "", 0));
		CFiredMissileBase shot = CEngagementManager.Singleton.m_missileParent.GetComponentsInChildren<CFiredMissileBase>().Single(m => m.m_target == incoming.gameObject);
		Assert.Equal(new object[] { 1, 0 }, new object[] { shot.m_numMissilesInSalvo, shot.m_targetIndex });

		// Within 3 s both missiles are inactive, the incoming list is empty and the player's hull
		// is untouched.
		Engine.Run(3f);
		Assert.False(incoming.gameObject.activeSelf || shot.gameObject.activeSelf);
		Assert.Empty(m_player.m_incomingMissiles);
		Assert.Equal(100f, m_player.PlayerData.Ship.HullHealth);
	}

	[Fact]
	public void MissileTakenOutByACounterMissileLeavesItsTrailShrinkingUnderAHandlerThatGoesBackToItsPool()
	{
		MakeFight();
		// Fires salvo ID 5 at the player. The first missile's trail starts as a child of the
		// salvo, with a trail time of 0.5.
		m_ai.GunnerySystem.m_missileBatteries[0].FireSalvo(m_player.gameObject.GetInstanceID(), 0, "", 5);
		CFiredMissileBase salvo = m_player.m_incomingMissiles[0];
		ParticleAutoRelease trail = salvo.m_missiles[0].m_trail;
		Assert.Same(salvo.transform, trail.transform.parent);
		Assert.Equal(0.5f, trail.GetTrailRenderer().time);

		// The AMM defence message, whose dictionary is keyed by the same ID 5, moves the trail
		// under a pooled particle handler, stops its emission and clears the missile's reference
		// to it.
		new CGameplayMessageActivateDefense(0, CStaticDataCache.eShipSystemTypes.kAMMDefense, 6, new Dictionary<int, int> { { 5, 1 } }).Process();
		GameObject handler = trail.transform.parent.gameObject;
		Assert.NotNull(handler.GetComponent<CMissileParticleHandler>());
		Assert.False(trail.GetComponent<ParticleSystem>().enableEmission);
		Assert.Null(salvo.m_missiles[0].m_trail);

		// The handler first shrinks the trail below 0.5 while both stay active, then deactivates
		// itself. By then the trail is disabled, emitting again and back under the particle
		// manager, and the handler pool has 10 free.
		RunUntil(() => trail.GetTrailRenderer().time < 0.5f, 0.02f, 500, 0);
		Assert.True(trail.gameObject.activeSelf && handler.activeSelf);
		RunUntil(() => !handler.activeSelf, 0.02f, 100, 0);
		Assert.False(trail.gameObject.activeSelf || trail.GetTrailRenderer().enabled);
		Assert.True(trail.GetComponent<ParticleSystem>().enableEmission);
		Assert.Same(CParticleManagerCombat.GetInstance().transform, trail.transform.parent);
		Assert.Equal(10, EncounterManager.s_missileParticleHandlers.GetNumFreeObjects(EncounterManager.s_sourceMissileParticleHandler));

		// Played again, the trail is whole.
		m_ai.GunnerySystem.m_missileBatteries[1].FireSalvo(m_player.gameObject.GetInstanceID(), 0, "", 6);
		// The next salvo reuses the same trail object, restored to a time of 0.5 and enabled.
		Assert.Contains(m_player.m_incomingMissiles.Last().m_missiles, m => m.m_trail == trail);
		Assert.True(trail.GetTrailRenderer().time == 0.5f && trail.GetTrailRenderer().enabled);
	}

	[Fact]
	public void BombPumpedLaserStopsInRangeAndDamagesTheShipWhenItsLasersHit()
	{
		MakeFight();
		CMissileBattery battery = m_player.GunnerySystem.m_missileBatteries[0];
		// The BPL salvo carries both loaded lasers as one CBombPumpedLaser.
		battery.SetMissileType(CStaticDataCache.GetMissileDef(2));
		Assert.True(battery.FireSalvo(m_ai.gameObject.GetInstanceID(), 0, "", 3));
		CBombPumpedLaser bpl = Assert.IsType<CBombPumpedLaser>(Assert.Single(m_ai.m_incomingMissiles));
		Assert.Equal(2, bpl.m_numMissilesInSalvo);

		// After 4.6 s the salvo has stopped 14.5 to 15 units from the corvette and is still
		// active, with no damage done. Within 2 s more its lasers take 2 hull and the object is
		// released.
		Engine.Run(4.6f);
		Assert.InRange(Vector3.Distance(bpl.transform.position, m_ai.transform.position), 14.5f, 15f);
		Assert.True(bpl.gameObject.activeSelf);
		Assert.Equal(100f, m_ai.PlayerData.Ship.HullHealth);

		Engine.Run(2f);
		Assert.Equal(98f, m_ai.PlayerData.Ship.HullHealth);
		Assert.False(bpl.gameObject.activeSelf);
		Assert.Empty(m_ai.m_incomingMissiles);

		// With two wingtips left, each BPL's four lasers take them in turn.
		m_ai.PlayerData.Ship.Locators[4].RemoveRange(0, 2);
		// Restocks two BPLs and fires them from battery 1 at the corvette, which now has two
		// wingtips. The hull drops by another 2, to 96.
		m_player.PlayerData.m_missileStock[2] = 2;
		battery = m_player.GunnerySystem.m_missileBatteries[1];
		battery.SetMissileType(CStaticDataCache.GetMissileDef(2));
		Assert.True(battery.FireSalvo(m_ai.gameObject.GetInstanceID(), 0, "", 4));
		Engine.Run(6.6f);
		Assert.Equal(96f, m_ai.PlayerData.Ship.HullHealth);
	}

	[Fact]
	public void ParticleHandlerShrinksTheTrailThenReturnsItsParticlesAndItself()
	{
		// Runs without MakeFight, taking a handler and a particle straight from the pools.
		GameObject handler = EncounterManager.s_missileParticleHandlers.GetNextObject(EncounterManager.s_sourceMissileParticleHandler, true);
		GameObject particle = CParticleManagerCombat.GetInstance().PlayEffect(CParticleManagerCombat.eParticleValue.kSmallExplode, Vector3.zero);
		particle.transform.parent = handler.transform;
		particle.GetComponent<ParticleSystem>().enableEmission = false;
		TrailRenderer trail = particle.AddComponent<TrailRenderer>();
		trail.time = 2f;
		new GameObject("TrailOnly").transform.parent = particle.transform;

		// Two 0.1 s frames take the trail time from 2 to 1.2, which is 0.4 per frame. The next 0.5
		// s drives it to 0 or below, after which the renderer is off, emission is back on, and
		// both the particle and the handler are inactive.
		handler.GetComponent<CMissileParticleHandler>().MissileChase();
		Engine.Frame(0.1f);
		Engine.Frame(0.1f);
		Assert.Equal(1.2f, trail.time, 3);
		Engine.Run(0.5f, 0.1f);
		Assert.True(trail.time <= 0f && !trail.enabled);
		Assert.True(particle.GetComponent<ParticleSystem>().enableEmission);
		Assert.False(particle.activeSelf || handler.activeSelf);
		// All 10 handlers in the pool are free once this one has returned.
		Assert.Equal(10, EncounterManager.s_missileParticleHandlers.GetNumFreeObjects(EncounterManager.s_sourceMissileParticleHandler));
	}

	[Fact]
	public void BatteryButtonMirrorsItsBatteryAndPassesClicksOn()
	{
		MakeFight();
		CMissileBattery battery = m_player.GunnerySystem.m_missileBatteries[0];
		// StartCombat builds the combat UI, whose battery button binds to the player's first
		// battery. The frame below runs with InCombat set.
		CHonorUIRoot.Singleton.StartCombat();
		CBatteryButton button = CEngagementManager.Singleton.CombatUI.m_batteryButton;
		Assert.Same(battery, button.m_battery);
		List<CUIEventReceiver> clicks = new List<CUIEventReceiver>();
		button.m_clickedCallback = r => clicks.Add(r);
		m_globals.InCombat = true;
		Engine.Frame(0.02f);
		// With unlimited Mk1 loaded, the button shows the infinity sign, the ready marker, a full
		// slider and system strength 5.
		Assert.Equal("Mk1 Missile", button.m_missileName.text);
		Assert.True(button.m_infinity.activeSelf && button.m_missileReady.enabled && button.m_sysStrength.gameObject.activeSelf);
		Assert.Equal(1f, button.m_slider.value);
		Assert.Equal("5", button.m_sysStrength.m_strength.text);

		// After firing and switching to BPL, 3 s later the button names the BPL and shows x0,
		// since both stocked BPLs went into the battery, while the slider reads about half.
		battery.FireSalvo(m_ai.gameObject.GetInstanceID(), 0, "", 1);
		battery.SetMissileType(CStaticDataCache.GetMissileDef(2));
		Engine.Run(3f);
		Assert.Equal("Bomb-Pumped Laser", button.m_missileName.text);
		Assert.Equal("x0", button.m_missileCount.text);
		Assert.False(button.m_infinity.activeSelf || button.m_missileReady.enabled);
		Assert.Equal(0.5f, button.m_slider.value, 1);

		// 3.1 s later the reload has finished. Firing the loaded BPLs leaves the battery Empty,
		// with the slider at 0 and the icon and ready marker hidden.
		Engine.Run(3.1f);
		Assert.True(button.m_missileReady.enabled);
		battery.FireSalvo(m_ai.gameObject.GetInstanceID(), 0, "", 2);
		Engine.Frame(0.02f);
		Assert.Equal("Empty", button.m_missileName.text);
		Assert.Equal(0f, button.m_slider.value);
		Assert.False(button.m_missileIcon.gameObject.activeSelf || button.m_missileReady.enabled);

		// Both a click and a drag-over pass the button to the clicked callback.
		UICamera.Notify(button.gameObject, "OnClick", null);
		UICamera.Notify(button.gameObject, "OnDragOver", null);
		Assert.Equal(new[] { button, button }, clicks);
		// EnableButton toggles the collider, but out of combat the next frame leaves it off even
		// after EnableButton(true).
		button.EnableButton(false);
		Assert.False(button.collider.enabled);
		button.EnableButton(true);
		m_globals.InCombat = false;
		Engine.Frame(0.02f);
		Assert.False(button.collider.enabled);
	}

	[Fact]
	public void OfficerBuffShowsTheBonusWithItsCostInOneCentredRow()
	{
		COfficerData data = new COfficerData { m_spriteName = "WeaponsOfficer" };
		m_globals.PlayerData = new CPlayer();
		m_globals.PlayerData.m_officers.Add(new CPlayerOfficer { m_data = data });
		// With a cost of 5, the title is right-aligned and 100 wide at x 22, the cost label sits
		// at 47 and the prestige icon at 67, on the gold background. The icon comes from the
		// player's officer data.
		COfficerCombatBuff buff = Load<COfficerCombatBuff>("UI/Combat/OfficerCombatBuff");
		OfficerBonusDef bonus = new OfficerBonusDef { m_bonusData = new COfficerBonusData { m_name = "Overcharge", m_prestigeCost = 5 } };
		List<object> clicked = new List<object>();

		buff.Setup(bonus, r => clicked.Add(r.m_storedData));
		Assert.Equal("WeaponsOfficer", buff.m_officerIcon.spriteName);
		Assert.Equal(new object[] { "Overcharge", 100, UIWidget.Pivot.Right, "5" },
			new object[] { buff.m_buffTitle.text, buff.m_buffTitle.width, buff.m_buffTitle.pivot, buff.m_prestigeCostLabel.text });
		Assert.Equal(new[] { 67f, 47f, 22f }, new[] { buff.m_prestigeIcon.transform.localPosition.x,
			buff.m_prestigeCostLabel.transform.localPosition.x, buff.m_buffTitle.transform.localPosition.x });
		Assert.True(buff.m_goldBackground.gameObject.activeSelf && !buff.m_normalBackground.gameObject.activeSelf);

		// Clicking the child Button passes back the stored bonus.
		UICamera.Notify(buff.transform.Find("Button").gameObject, "OnClick", null);
		Assert.Same(bonus, Assert.Single(clicked));

		// With no cost, the cost label and the gold background hide and the title is centred.
		bonus.m_bonusData.m_prestigeCost = 0;
		buff.Setup(bonus, null);
		Assert.False(buff.m_prestigeCostLabel.gameObject.activeSelf || buff.m_goldBackground.gameObject.activeSelf);
		Assert.Equal(UIWidget.Pivot.Center, buff.m_buffTitle.pivot);
	}

	[Fact]
	public void CombatLogTimesMessagesOutAndRemovesOrResetsThem()
	{
		CCombatLogUI log = Load<CCombatLogUI>("UI/Combat/CombatLog");
		// Labels are read in name order, so the lists compare in a stable order.
		Func<string[]> shown = () => log.GetComponentsInChildren<UILabel>().OrderBy(l => l.name).Select(l => l.text).ToArray();
		log.AddMessage("Hull hit");
		log.AddMessage("Shields down");
		log.AddMessage("Hull breach");
		// The three messages were added together, yet after 3.1 s only the oldest has timed out.
		Engine.Run(3.1f);
		Assert.Equal(new[] { "Shields down", "Hull breach" }, shown());

		// RemoveMessage takes away Hull breach, the shown message that starts with Hull. With
		// timeouts off, Shields down survives 6 more seconds.
		log.RemoveMessage("Hull");
		log.m_messagesTimeOut = false;
		Engine.Run(6f);
		Assert.Equal(new[] { "Shields down" }, shown());
		// Reset clears every label. Afterwards eleven messages all show at once.
		log.Reset();
		Assert.Empty(shown());
		string[] hits = Enumerable.Range(1, 11).Select(i => "Hit " + i).ToArray();
		foreach (string hit in hits) log.AddMessage(hit);
		Assert.Equal(hits, shown());
	}

	/// <summary>An officer of the given personality in charge of the ship's system of that type.</summary>
	static CPlayerOfficer Officer(CStaticDataCache.eShipSystemTypes type, eOfficerPersonality personality = eOfficerPersonality.kCalm)
	{
		CPlayerOfficer o = new CPlayerOfficer { m_data = new COfficerData(), m_personality = personality };
		// Gives the officer one system of the requested type, taken from ship def 1.
		o.Systems.Add(new CPlayerShipSystem { m_def = CStaticDataCache.GetShipDef(1).GetSystemDefOfType(type) });
		return o;
	}

	/// <summary>The officer alert queue of the combat window, opened as a fight opens it.</summary>
	CCombatMessageQueue CombatAlerts()
	{
		MakeFight();
		CHonorUIRoot.Singleton.StartCombat();
		return CEngagementManager.Singleton.CombatUI.GetComponentInChildren<CCombatMessageQueue>();
	}

	[Fact]
	public void OfficerAlertsKeepTheMostUrgentPerOfficerShowTheFirstFewAndOpenTheRoomOnClick()
	{
		CCombatMessageQueue queue = CombatAlerts();
		CHonorUIRoot root = CHonorUIRoot.Singleton;
		CPlayerOfficer weapons = Officer(CStaticDataCache.eShipSystemTypes.kWeapons);
		CPlayerOfficer bridge = Officer(CStaticDataCache.eShipSystemTypes.kBridge);
		CPlayerOfficer engineering = Officer(CStaticDataCache.eShipSystemTypes.kEngineering);
		Func<string[]> shown = () => queue.GetComponentsInChildren<CCombatMessageUI>().OrderBy(m => m.name).Select(m => m.m_title.text).ToArray();

		// Weapons gets two alerts and keeps only the unpowered one, while engineering gets two and
		// keeps the hull breach. Only the first two officers' alerts are on screen, so engineering
		// waits.
		root.AddCombatMessage(eCombatMessageType.kComponentUnpowered, weapons);
		root.AddCombatMessage(eCombatMessageType.kNoCrew, weapons);
		root.AddCombatMessage(eCombatMessageType.kHullBreach, bridge);
		root.AddCombatMessage(eCombatMessageType.kComponentUnpowered, engineering);
		root.AddCombatMessage(eCombatMessageType.kHullBreach, engineering);
		Assert.Equal(new[] { "WEAPONS", "BRIDGE" }, shown());
		// The message text is the localized string for the alert type under the officer's calm
		// personality.
		Assert.Equal(Language.Get("MSG_UNPOWERED_CALM"), queue.GetComponentsInChildren<CCombatMessageUI>()[0].m_message.text);

		// After 5.1 s the shown alerts have expired, and engineering's hull breach is the one
		// left.
		Engine.Run(5.1f);
		CCombatMessageUI last = Assert.Single(queue.GetComponentsInChildren<CCombatMessageUI>());
		Assert.Equal(new object[] { "ENGINEERING", eCombatMessageType.kHullBreach }, new object[] { last.m_title.text, last.MessageType });
		// Before the click, the player data is replaced with a ship of def 1 whose systems have
		// been created, so that the room panel has systems to show.
		m_globals.PlayerData = new CPlayer { m_ship = new CPlayerShip() };
		m_globals.PlayerData.m_ship.m_data.m_defID = 1;
		m_globals.PlayerData.m_ship.CreateSystems(m_globals.PlayerData);
		// Clicking opens RoomPanel on the engineering system and clears the queue.
		UICamera.Notify(last.gameObject, "OnClick", null);
		Assert.Equal((int)CStaticDataCache.eShipSystemTypes.kEngineering, ((CComponentPanelUI)CWindowManager.Singleton.GetWindow("RoomPanel")).m_systemType);
		Assert.True(IsOpen("RoomPanel"));
		Assert.Empty(shown());
	}

	[Fact]
	public void EveryPersonalityHasItsOwnAlertForEveryMessageType()
	{
		CCombatMessageQueue queue = CombatAlerts();
		List<string> texts = new List<string>();
		foreach (eOfficerPersonality personality in Enum.GetValues(typeof(eOfficerPersonality)))
			foreach (eCombatMessageType type in Enum.GetValues(typeof(eCombatMessageType)))
			{
				// Each pair of personality and message type is shown alone after a Reset. The test
				// requires six distinct texts among those that don't start with MSG_.
				queue.Reset();
				CHonorUIRoot.Singleton.AddCombatMessage(type, Officer(CStaticDataCache.eShipSystemTypes.kWeapons, personality));
				texts.Add(Assert.Single(queue.GetComponentsInChildren<CCombatMessageUI>()).m_message.text);
			}
		Assert.Equal(6, texts.Distinct().Count(t => !t.StartsWith("MSG_")));
	}
}
