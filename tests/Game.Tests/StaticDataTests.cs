/*
 * Exercises the static-data cache from start to finish. Each test builds it through BuildCache,
 * which hands new globals and a counting callback to LoadStaticData, then reads the
 * CStaticDataCache singleton and its static lookups. The singleton, the crew definitions, the
 * language tables and the quest flags are static and shared between tests, so Dispose shuts the
 * static data down after every test. Tests that wait for the loaded callback or for quest-flag
 * work advance the engine one frame before asserting. The last test writes the cache to a file and
 * reads it back through LoadFile, then checks that the links between definitions survive the round
 * trip.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataEditor;
using HonorData;
using HonorStatic;
using UnityEngine;
using Xunit;

public class StaticDataTests : GameTest
{
	/// <summary>
	/// Counts calls of the loaded callback given to LoadStaticData by BuildCache; the first test
	/// expects exactly one after a frame.
	/// </summary>
	int m_loadedCalls;

	public override void Dispose()
	{
		// Runs before base.Dispose. The cache lives in a static singleton that every test reads,
		// so it is released on each teardown.
		ShutdownStaticData();
		base.Dispose();
	}

	CHonorGlobals BuildCache()
	{
		// Returns the globals the cache was built with, so a test can attach player data
		// afterwards. Each build adds one to m_loadedCalls through the lambda.
		return LoadStaticData(MakeGlobals(), () => m_loadedCalls++);
	}

	[Fact]
	public void CreateLoadsEveryProjectAndTableAndCallsBackOnce()
	{
		BuildCache();
		// The count is read only after one engine frame, so a callback fired once per project or
		// table would show up as more than one.
		Engine.Frame(0.02f);
		CStaticDataCache cache = CStaticDataCache.Singleton;
		Assert.Equal(1, m_loadedCalls);
		Assert.True(cache.m_dataCached);
		// Every system type's first definition carries two level rows, and kWeapons has two
		// definitions in all.
		for (int i = 0; i < (int)CStaticDataCache.eShipSystemTypes.kMaxSystems; i++)
			Assert.Equal(2, cache.m_systemDefs[i][0].m_levelData.Count);
		Assert.Equal(2, cache.m_systemDefs[(int)CStaticDataCache.eShipSystemTypes.kWeapons].Count);
		Assert.Equal(5, cache.m_componentDefs.Count);
		Assert.Equal(2, CCrewController.s_crewDefs.Count);
		// The ten counts are compared as one array in the order of the properties listed, so a
		// failure shows which position differs.
		Assert.Equal(new[] { 3, 5, 2, 2, 1, 5, 1, 2, 5, 1 }, new[] { cache.m_missileDefs.Count, cache.m_shipDefs.Count,
			cache.m_roomLayouts.Count, cache.m_backgroundDefs.Count, cache.m_bridgeBackgroundDefs.Count, cache.m_cargoPodDefs.Count,
			cache.m_characterPortraits.Count, cache.m_hintEventData.Count, cache.m_officerBonusDefs.Count, cache.m_pvpOfficerBonusSetDefs.Count });
		// The inventory atlas prefab is already a loaded GameObject once the cache is built.
		Assert.IsType<GameObject>(cache.m_componentInvAtlas.m_prefabAsset.m_asset);
		Assert.Equal(9, cache.m_officerDefs.Count);
		Assert.Equal(3, cache.m_pvpRankData.Count);
		Assert.Equal(2, cache.m_outpostData[0].m_items.Count);
		Assert.Equal(5, cache.m_tutorialInitializationData.m_numWarpCharges);
		Assert.NotNull(cache.m_dmgMiniGameValues);
		Assert.Equal(20, cache.m_globalStaticValues.m_continueCombatCost);
	}

	[Fact]
	public void LookupsFindDefinitionsAndRows()
	{
		CHonorGlobals globals = BuildCache();
		// Missile 1 is a defense missile. Id 9 has no definition, and its lookup returns null
		// rather than throwing.
		Assert.True(CStaticDataCache.GetMissileDef(1).m_defenseMissile);
		// The generic inventory lookup for kMissile returns the same instance as GetMissileDef.
		Assert.Same(CStaticDataCache.GetMissileDef(2), CStaticDataCache.GetInventoryItemDef(eInventoryItemType.kMissile, 2));
		Assert.Null(CStaticDataCache.GetMissileDef(9));

		// Ship 2 has a gunnery system but no ECM defense. Ship 1's ECM system, found through
		// GetSystemDefOfType, is the very object GetECMDefenseDef(1) returns.
		ShipDef frigate = CStaticDataCache.GetShipDef(2);
		Assert.Same(CStaticDataCache.GetGunneryDef(2), frigate.m_weaponsSystemDef);
		Assert.Same(CStaticDataCache.GetECMDefenseDef(1), CStaticDataCache.GetShipDef(1).GetSystemDefOfType(CStaticDataCache.eShipSystemTypes.kECMDefense));
		Assert.Null(frigate.GetSystemDefOfType(CStaticDataCache.eShipSystemTypes.kECMDefense));
		// GetLevelData(2) reads the second level row, whose effect value is 1.
		Assert.Equal(1f, frigate.m_weaponsSystemDef.GetLevelData(2).m_effectValue);
		// Room tiles are indexed [row, col]; bridge tile [1,1] is a component base.
		Assert.Equal(TileDef.TileType.kComponentBase, frigate.m_bridgeSystemDef.m_roomLayout.m_roomTiles[1, 1].tile.m_tileType);

		// Components 200, 201 and 202 form one upgrade track linked by m_nextLevel. Two links from
		// 200 reach 202, and GetFirstCompDefInUpgrade walks back from 202 to 200.
		ShipComponentDef first = CStaticDataCache.GetComponentDef(200), last = CStaticDataCache.GetComponentDef(202);
		Assert.Same(last, first.m_nextLevel.m_nextLevel);
		Assert.Same(first, CStaticDataCache.GetFirstCompDefInUpgrade(last));
		Assert.True(last.SameUpgradeTrack(CStaticDataCache.GetComponentDef(201)));
		// Name lookups also take a system type: comp_Refinery under kShields resolves to 400, and
		// comp_Extractor2 under kEngineering resolves to 201.
		Assert.Same(CStaticDataCache.GetComponentDef(400), CStaticDataCache.GetComponentDef("comp_Refinery", CStaticDataCache.eShipSystemTypes.kShields));
		Assert.Same(CStaticDataCache.GetComponentDef(201), CStaticDataCache.GetComponentDef("comp_Extractor2", CStaticDataCache.eShipSystemTypes.kEngineering));
		// Three engineering components carry kCurrency1Creator, and GetCurrencyGeneratorMax for
		// currency index 0 on component 201 gives 1000.
		Assert.Equal(3, CStaticDataCache.GetComponentDefsByEffect(eSystemEffect.kCurrency1Creator, CStaticDataCache.eShipSystemTypes.kEngineering).Count);
		Assert.Equal(1000, CStaticDataCache.GetCurrencyGeneratorMax(0, CStaticDataCache.GetComponentDef(201)));
		Assert.Equal(2, CStaticDataCache.GetPurchasableCompDefs().Count);

		Assert.Equal(500, CStaticDataCache.GetOfficerData(eOfficerType.kWeapons, 2).m_upgradePrice);
		// Bonus sets hold the bonus definitions themselves. Set 1's second entry is the object
		// found by the name bonus_EvasiveRoll, and the PvP gold set's first entry is the bonus
		// with id 31.
		Assert.Same(CStaticDataCache.GetPvPOfficerBonusDef("bonus_EvasiveRoll"), CStaticDataCache.GetOfficerBonusDefSet(1).m_bonusDefs[1]);
		Assert.Equal(5, CStaticDataCache.GetGoldOfficerBonusDefSet(1).m_bonusDefs[0].m_bonusData.m_prestigeCost);
		Assert.Equal("PvP Overcharge", CStaticDataCache.GetPvPOfficerBonusDef(31).m_bonusData.m_name);
		Assert.Same(CStaticDataCache.GetPvPGoldOfficerBonusDefSet().m_bonusDefs[0], CStaticDataCache.GetPvPOfficerBonusDef(31));

		Assert.Equal("Ensign", CStaticDataCache.GetRankData(0).m_rankName);
		Assert.Equal("Lieutenant", CStaticDataCache.GetRankData(4).m_rankName);
		Assert.Equal("MSG_HULL_BREACH_EXCITABLE", CStaticDataCache.GetCombatMessage(eCombatMessageType.kHullBreach, eOfficerPersonality.kExcitable).m_message);
		Assert.Equal("pod_Rare", CStaticDataCache.GetCargoPodDef(eItemRarity.kRare).uniqueId);
		Assert.Equal(0.25f, CStaticDataCache.GetEffectData(eSystemEffect.kSystemBooster).m_max);

		// GetPlayerPortrait reads the portrait name from the player on the globals, so a player
		// must be attached first. The name Portrait2 maps to the definition portrait_2.
		globals.PlayerData = new CPlayer();
		globals.PlayerData.m_data.PlayerPortrait = "Portrait2";
		Assert.Equal("portrait_2", CStaticDataCache.GetPlayerPortrait().uniqueId);
		Assert.NotNull(CStaticDataCache.GetFirstHintCharacterTexture());
	}

	[Fact]
	public void LocalizationProjectGivesLanguageItsSettingsAndTexts()
	{
		BuildCache();
		// Loading the cache also fills Language, with its settings, a single language file and
		// texts from several sheets.
		Assert.Equal("English", Language.settings.m_language);
		Assert.Single(Language.s_languageFiles);
		// The second key and sheet pair supplies the word that appears in the OUT_OF_RESOURCE
		// text.
		Assert.Equal("Not enough Prestige", CUtilFunctions.LocalizeString("OUT_OF_RESOURCE", "Main", "Prestige", "Main"));
		Assert.Equal("Mines metal while powered.", Language.Get("Extractor_Short", "Components"));
		// A UILabel given only a textKey shows the localized text when its text is read.
		UILabel label = new GameObject("Label").AddComponent<UILabel>();
		label.textKey = "FREE_BATTLE";
		Assert.Equal("Free battle", label.text);
		// Get without a sheet name still finds Hull.
		Assert.Equal("Hull", Language.Get("Hull"));
	}

	[Fact]
	public void LoadQuestFlagsStoresTheShipOutsideTutorialAndPvp()
	{
		CHonorGlobals globals = BuildCache();
		globals.PlayerData = new CPlayer();
		globals.PlayerData.m_ship = new CPlayerShip();
		// With a normal player, loading the quest flags writes this ship definition id, 2, into
		// the first quest byte after a frame.
		globals.PlayerData.m_ship.m_data.m_defID = 2;
		CStaticDataCache.Singleton.LoadQuestFlags();
		Engine.Frame(0.02f);
		QuestFlagsData flags = CStaticDataCache.Singleton.m_globalQuestFlag;
		Assert.Equal(2, flags.m_questBytes[0]);

		// The byte is cleared first, so the final assertion passes only if neither the PvP call
		// nor the tutorial call writes it again.
		flags.m_questBytes[0] = 0;
		CPvPManager.Singleton.m_inPvpMode = true;
		CStaticDataCache.Singleton.LoadQuestFlags();
		Engine.Frame(0.02f);
		// PvP mode is switched off before the tutorial case, so each case is tested on its own.
		CPvPManager.Singleton.m_inPvpMode = false;
		globals.PlayerData.m_data.m_tutorialMode = true;
		CStaticDataCache.Singleton.LoadQuestFlags();
		Engine.Frame(0.02f);
		Assert.Equal(0, flags.m_questBytes[0]);
	}

	[Fact]
	public void StoreItemsGiveCountsAndPrices()
	{
		BuildCache();
		List<CStoreItemData> items = CStaticDataCache.Singleton.m_storeItemData;
		// The first three store items are taken by position: a missile pack, a warp refill and a
		// real-money gem purchase.
		CStoreItemData missiles = items[0], refill = items[1], gems = items[2];
		Assert.Equal(10, missiles.ItemCount);
		Assert.Equal(1200, missiles.GemPrice);
		// Prices get a thousands separator. For the prestige-priced item, the currency suffix
		// reads Prestige.
		Assert.Equal("1,200", missiles.PriceString);
		Assert.Equal("1,200 Prestige", missiles.PriceStringWCurrency);

		// The refill follows the warp manager: with 5 maximum and 1 held, its count is 5 - 1 = 4.
		CWarpChargeManager.Singleton.MaxWarpCharges = 5;
		CWarpChargeManager.Singleton.WarpCharges = 1;
		Assert.Equal(4, refill.ItemCount);
		Assert.Equal(50, refill.GemPrice);
		Assert.Equal("50", refill.PriceString);
		// The real-money item shows the same string with and without the currency.
		Assert.Equal("$4.99", gems.PriceString);
		Assert.Equal("$4.99", gems.PriceStringWCurrency);
	}

	[Fact]
	public void WriteOutStaticDataWritesTheCacheThatLoadFileReadsBack()
	{
		BuildCache();
		CStaticDataCache written = CStaticDataCache.Singleton;
		// Writes staticDataCache.txt under the persistent data path. LoadFile then replaces the
		// singleton with a new instance built from that file.
		CStaticDataCache.WriteOutStaticData();
		Assert.True(File.Exists(Application.persistentDataPath + "/staticDataCache.txt"));
		CStaticDataCache.LoadFile();
		Assert.NotSame(written, CStaticDataCache.Singleton);
		Assert.Equal(3, CStaticDataCache.GetShipDef(2).m_weaponsSystemDef.m_systemData.m_numMissileBatteries);
		Assert.Equal(202, CStaticDataCache.GetComponentDef(200).m_nextLevel.m_nextLevel.m_componentData.key);
		Assert.Equal("Lieutenant", CStaticDataCache.GetRankData(4).m_rankName);
		Assert.Equal(4f, CStaticDataCache.GetShieldDefenseDef(1).m_systemData.m_refreshTimer);
		Assert.Equal(TileDef.TileType.kComponentBase, CStaticDataCache.GetShipDef(2).m_bridgeSystemDef.m_roomLayout.m_roomTiles[1, 1].tile.m_tileType);
		// A cache read back from the file reports m_dataCached as false, unlike one built from the
		// projects.
		Assert.False(CStaticDataCache.Singleton.m_dataCached);

		// Read back at a fresh start, with nothing registered: the ships hold the dump's own systems.
		EditableDataObjectFactory.s_objectRegistry.Clear();
		// With the registry empty, reading must log no clash. The ship's system and the next-level
		// link must point at the instances read from the dump.
		Assert.DoesNotContain("clash", Log(CStaticDataCache.LoadFile));
		Assert.Same(CStaticDataCache.GetGunneryDef(2), CStaticDataCache.GetShipDef(2).m_weaponsSystemDef);
		Assert.Same(CStaticDataCache.GetComponentDef(201), CStaticDataCache.GetComponentDef(200).m_nextLevel);
		// The gold and PvP bonuses are in the dump, so their sets answer as the built cache did.
		Assert.Equal(new[] { "Overcharge", "Shield Boost", "PvP Overcharge", "PvP Overcharge" }, new[] { CStaticDataCache.GetGoldOfficerBonusDefSet(1).m_bonusDefs[0],
			CStaticDataCache.GetPvPOfficerBonusDefSet().m_bonusDefs[0], CStaticDataCache.GetPvPGoldOfficerBonusDefSet().m_bonusDefs[0],
			CStaticDataCache.GetPvPOfficerBonusDef(31) }.Select(b => b.m_bonusData.m_name));
	}
}
