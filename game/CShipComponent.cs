/*
 * Represents a ship component held as a player inventory item. It looks up its static definition
 * by item ID and runs a slotting timer and an upgrading timer, each stored as a UTC start time
 * where DateTime.MinValue means not running. Components that generate resources also build up two
 * currencies over elapsed minutes, at rates read from their definition. Frame moves both timers
 * forward, calls FinishedSlotting or FinishedUpgrading when one reaches zero, and refreshes the
 * tile's collection display. Slot, Unslot, Upgrade and CancelUpgrade change the tile link and the
 * timers, while UpdateCollecting reacts to power changes by banking, restarting or clearing the
 * built-up amounts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CShipComponent : CPlayerItem
{
	public CShipComponent()
	{
	}
	
	/// <summary>
	/// Read from Def, which is fetched again whenever m_itemID no longer matches the cached key.
	/// </summary>
	public int Level { get { return Def.m_componentData.m_level; } }
	public CShipRoomTile m_slot;
	/// <summary>
	/// Compares by reference, so the tile must point back to this exact object. A component whose
	/// slotting timer is still running is not Slotted yet.
	/// </summary>
	public bool Slotted { get { return (m_slot != null && (object)m_slot.m_currState.SlottedComponent == (object)this && !SlottingTimerRunning); } }
	/// <summary>
	/// Only Unslot and the loaders set a row of -1, so a component that is still slotting counts as
	/// neither Slotted nor Unslotted.
	/// </summary>
	public bool Unslotted { get { return (!Slotted && m_row == -1); } }
	/// <summary>
	/// Power state that UpdateCollecting compares with the tile's current power to spot a change.
	/// In this class, PostLoad sets it true and FinishedSlotting and Unslot set it false.
	/// </summary>
	public bool m_poweredBefore;
	/// <summary>
	/// Each timer start field uses DateTime.MinValue to mean idle.
	/// </summary>
	public bool SlottingTimerRunning { get { return (m_timeStartedSlotting != DateTime.MinValue); } }
	public bool Upgrading { get { return (m_timeStartedUpgrading != DateTime.MinValue); } }
	public bool Collecting { get { return (Slotted && m_slot.m_currState.Powered && IsResourceGenerator); } }

	public delegate void WaitingOnComponentLoad();
	/// <summary>
	/// Invoked once, then cleared, by UpdateSpriteAfterAtlasLoaded.
	/// </summary>
	public WaitingOnComponentLoad m_waitingOnSpriteLoad;

	public HonorData.TileDef.TileType TileType { get { return HonorData.TileDef.TileType.kComponent; } }

	private HonorStatic.ShipComponentDef m_def;
	public HonorStatic.ShipComponentDef Def {
		get {
			// Fetches the definition again when the item ID changes, so the cache follows
			// m_itemID.
			if(m_def == null || m_def.m_componentData.key != m_itemID) {
				m_def = (HonorStatic.ShipComponentDef)CStaticDataCache.GetInventoryItemDef(eInventoryItemType.kComponent, m_itemID);
			}
			return m_def;
		}
	}

	/// <summary>
	/// True only when no upgrade is running and the definition has a next level.
	/// </summary>
	public bool Upgradeable {
		get {
			if(m_timeStartedUpgrading == DateTime.MinValue) {
				HonorStatic.ShipComponentDef nextLevel = Def.m_nextLevel;
				if(nextLevel != null) {
					return true;
				}
			}
			return false;
		}
	}

	public bool PlayerCanUpgrade {
		get {
			// Upgradeable is checked first, which guarantees a non-null next level before the
			// price and officer checks read it. Slotted guarantees a non-null m_slot before
			// OfficerAllowsUpgrade reads it.
			if(Upgradeable && Slotted) {
				if(PlayerCanAffordUpgrade) {
					if(OfficerAllowsUpgrade) {
						if(!CHonorGlobals.Singleton.PlayerData.AtMaxUpgrades()) {
							return true;
						}
					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Reads Def.m_nextLevel without a null check, so callers must check Upgradeable first, as
	/// PlayerCanUpgrade does.
	/// </summary>
	public bool PlayerCanAffordUpgrade {
		get {
			var nextLevel = Def.m_nextLevel;
			return (CHonorGlobals.Singleton.PlayerData.GetCurrency(nextLevel.m_componentData.m_upgradePriceType) >= nextLevel.m_componentData.m_upgradePrice);
		}
	}

	/// <summary>
	/// Reads the officer through m_slot, so the component must be slotted.
	/// </summary>
	public bool OfficerAllowsUpgrade {
		get {
			var nextLevel = Def.m_nextLevel;

			return (m_slot.m_system.Officer.m_data.m_level >= nextLevel.m_componentData.m_officerLevelReq);
		}
	}

	public float TimeToSlot { get { return Def.m_componentData.m_baseTimeToSlot; } }

	/// <summary>
	/// Result is in minutes, because UpgradingTimeRemaining passes it to AddMinutes. A positive
	/// bridge effect multiplies the base: base 30 with mod 0.5 gives 15. The result is zero when
	/// the component is unslotted or at its last level.
	/// </summary>
	public float TimeToUpgrade {
		get {
			if(Slotted) {
				if(Def.m_nextLevel != null) {
					float mod = (m_slot.m_system.m_owner.GetEffectParameter(eSystemEffect.kFasterCompUpgrades, CStaticDataCache.eShipSystemTypes.kBridge, -1));
					if(mod > 0) {
						return Def.m_nextLevel.m_componentData.m_baseTimeToUpgrade * mod;
					}
					return Def.m_nextLevel.m_componentData.m_baseTimeToUpgrade;
				}
			}
			return 0f;
		}
	}
	
	/// <summary>
	/// Zero means not yet computed. Once the upgrade finishes this is reset, so the next call
	/// recomputes it for the new level.
	/// </summary>
	private TimeSpan m_timeSpanToUpgrade;
	public TimeSpan TimeSpanToUpgrade {
		get {
			if(m_timeSpanToUpgrade == TimeSpan.Zero) {
				// Splits fractional minutes into minutes and seconds: 2.5 gives 2 min 30 s. A
				// result of zero is never cached, so it is recomputed on every call.
				int timeSpanMinutes = (int)TimeToUpgrade;
				int timeSpanSeconds = (int)((TimeToUpgrade - timeSpanMinutes) * 60);
				m_timeSpanToUpgrade = new TimeSpan(0, 0, timeSpanMinutes, timeSpanSeconds);
			}
			return m_timeSpanToUpgrade;
		}
	}
	
	public UISprite NguiSprite { get; set; }
	
	//Slotting
	public TimeSpan SlottingTimeRemaining {
		get {
			if(m_timeStartedSlotting != DateTime.MinValue) {
				DateTime endOfSlotting = m_timeStartedSlotting.AddSeconds(TimeToSlot);
				if(DateTime.Compare(endOfSlotting, DateTime.UtcNow) > 0) {
					return endOfSlotting.Subtract(DateTime.UtcNow);
				}
			}
			return TimeSpan.Zero;
		}
	}

	/// <summary>
	/// TimeToUpgrade is evaluated on every call, so the end time moves if the slot or the bridge
	/// effect changes during an upgrade.
	/// </summary>
	public TimeSpan UpgradingTimeRemaining {
		get {
			if(m_timeStartedUpgrading != DateTime.MinValue) {
				DateTime endOfUpgrading = m_timeStartedUpgrading.AddMinutes(TimeToUpgrade);
				if(DateTime.Compare(endOfUpgrading, DateTime.UtcNow) > 0) {
					return endOfUpgrading.Subtract(DateTime.UtcNow);
				}
			}
			return TimeSpan.Zero;
		}
	}
	
	/// <summary>
	/// Cost is the remaining time rounded up to whole minutes, times the global per-minute cost: 4
	/// min 10 s left is charged as 5 minutes.
	/// </summary>
	public int FinishUpgradePrice { get { return (int)(Math.Ceiling(UpgradingTimeRemaining.TotalMinutes) * CStaticDataCache.Singleton.m_globalStaticValues.m_finishNowCostComp); } }

	//Harvesting
	public TimeSpan TimeSinceCollected { 
		// Zero for non-generators, when no collection time is set, or when that time is in the
		// future.
		get { 
			if(IsResourceGenerator) {
				if(m_timeLastCollected != DateTime.MinValue) {
					if(DateTime.Compare(DateTime.UtcNow, m_timeLastCollected) > 0) {
						return DateTime.UtcNow.Subtract(m_timeLastCollected);
					}
				}		
			}
			return TimeSpan.Zero;
		} 
	}

	/// <summary>
	/// Finds the minutes until each currency with a positive max fills (amount needed divided by
	/// rate per minute) and keeps the longer one. For example, needing 90 at 2/min gives 45 min and
	/// needing 30 at 1/min gives 30 min, so the result is 45 min. The result is zero when the
	/// component is not collecting or the stores are already full, and the callers treat zero as
	/// "schedule nothing".
	/// </summary>
	public TimeSpan TimeToFull { 
		get { 
			TimeSpan timeToFill = TimeSpan.Zero;
			if(Collecting) {
				if(MaxAmount1 > 0) {
					int currencyNeeded = MaxAmount1 - CurrentAmount1;
					float minutesTillFull = currencyNeeded/EffectParameter(eSystemEffect.kCurrency1Creator);
					timeToFill = new TimeSpan(0, (int)minutesTillFull, (int)((minutesTillFull - (int)minutesTillFull) * 60));
				}
				if(MaxAmount2 > 0) {
					int currencyNeeded = MaxAmount2 - CurrentAmount2;
					float minutesTillFull = currencyNeeded/EffectParameter(eSystemEffect.kCurrency2Creator);
					if(timeToFill != TimeSpan.Zero) {
						TimeSpan timeToFill2 = new TimeSpan(0, (int)minutesTillFull, (int)((minutesTillFull - (int)minutesTillFull) * 60));
						if(TimeSpan.Compare(timeToFill, timeToFill2) < 0) {
							timeToFill = timeToFill2;
						}
					} else {
						timeToFill = new TimeSpan(0, (int)minutesTillFull, (int)((minutesTillFull - (int)minutesTillFull) * 60));
					}
				}
			}
			
			return timeToFill;
		} 
	}

	/// <summary>
	/// Stored amount plus rate × elapsed minutes, truncated: stored 10 at rate 3 after 5.5 min
	/// gives 10 + 16 = 26. No cap is applied here, so callers cap the value with MaxAmount1.
	/// </summary>
	public int CurrentAmount1 {
		get {
			if(IsResourceGenerator) {
				if(Collecting) {
					return Amount1Stored + (int)(EffectParameter(eSystemEffect.kCurrency1Creator)*TimeSinceCollected.TotalMinutes);
				}
				return Amount1Stored;
			}
			return 0;
		}
	}
	
	private int m_amount1Stored;
	public int Amount1Stored {
		get { return m_amount1Stored; }
		// Writes are ignored when this currency has no rate. Otherwise the value is clamped to
		// 0..MaxAmount1, so 150 with a max of 100 stores 100.
		set {
			if(EffectParameter(eSystemEffect.kCurrency1Creator) > 0) {
				int cleaned = Math.Max(0, value);
				m_amount1Stored = Math.Min(cleaned, MaxAmount1);
			}
		}
	}
	
	public int CurrentAmount2 {
		get {
			if(IsResourceGenerator) {
				if(Collecting) {
					return Amount2Stored + (int)(EffectParameter(eSystemEffect.kCurrency2Creator)*TimeSinceCollected.TotalMinutes);
				}
				return Amount2Stored;
			}
			return 0;
		}
	}
	
	private int m_amount2Stored;
	/// <summary>
	/// Same ignore-and-clamp rule as Amount1Stored, using the second currency's rate and
	/// MaxAmount2.
	/// </summary>
	public int Amount2Stored {
		get { return m_amount2Stored; }
		set {
			if(EffectParameter(eSystemEffect.kCurrency2Creator) > 0) {
				int cleaned = Math.Max(0, value);
				m_amount2Stored = Math.Min(cleaned, MaxAmount2);
			}
		}
	}

	/// <summary>
	/// -1 means not fetched yet. It stays -1 for non-generators, and UpgradeFinishSavedToServer
	/// resets it so the new level's max is read.
	/// </summary>
	private int m_maxAmount1 = -1;
	public int MaxAmount1 {
		get { 
			if(m_maxAmount1 < 0) {
				if(IsResourceGenerator) {
					m_maxAmount1 = CStaticDataCache.GetCurrencyGeneratorMax(0, Def);
				}
			}
			return m_maxAmount1; 
		} 
	}
	private int m_maxAmount2 = -1;
	public int MaxAmount2 {
		get { 
			if(m_maxAmount2 < 0) {
				if(IsResourceGenerator) {
					m_maxAmount2 = CStaticDataCache.GetCurrencyGeneratorMax(1, Def);
				}
			}
			return m_maxAmount2; 
		} 
	}
	
	/// <summary>
	/// True if either currency rate is positive. Most of the currency members return early or zero
	/// when this is false.
	/// </summary>
	public bool IsResourceGenerator { get { return (EffectParameter(eSystemEffect.kCurrency1Creator) > 0 || EffectParameter(eSystemEffect.kCurrency2Creator) > 0); } }

	/// <summary>
	/// Credits each currency, capped at its max, shows the gains as rising text and logs analytics.
	/// It then empties the stores and restarts the clock, saves, and schedules a notification for
	/// when the stores will be full. ClearResources runs before TimeToFull, so the fill time is
	/// measured from empty stores.
	/// </summary>
	public void CollectResources() {
		if(IsResourceGenerator) {
			// The cap is needed because CurrentAmount keeps growing past the max while powered.
			int collected1 = Mathf.Min(CurrentAmount1, MaxAmount1);
			int collected2 = Mathf.Min(CurrentAmount2, MaxAmount2);
			List<string> collectStrings= new List<string>();
			if(collected1 > 0) {
				CHonorGlobals.Singleton.PlayerData.AddCurrency(collected1, 0);
				collectStrings.Add("+"+collected1);
				CAnalyticsManager.GetEvent("MetalCollected").SetProperty("FarthestMissionComplete",CHonorGlobals.Singleton.PlayerData.m_currentStoryNum).SetProperty("From", Def.m_name + " Level " + Level).SetProperty("Collected",collected1).BeginAndEnd();
			}
			if(collected2 > 0) {
				CHonorGlobals.Singleton.PlayerData.AddCurrency(collected2, 1);
				collectStrings.Add("+"+collected2);
				CAnalyticsManager.GetEvent("CrystalCollected").SetProperty("FarthestMissionComplete",CHonorGlobals.Singleton.PlayerData.m_currentStoryNum).SetProperty("From", Def.m_name + " Level " + Level).SetProperty("Collected",collected2).BeginAndEnd();
			}
			// The floating text is spawned only when the tile has UI, and is placed slightly above
			// the tile.
			if(m_slot != null && m_slot.m_ui != null) {
				Vector3 newPos;
				newPos = m_slot.m_ui.transform.position;
				newPos.y += 0.2f;
				CRisingFadingTextManager.Singleton.SpawnText(collectStrings, newPos, CWindowManager.Singleton.GetWindow("RoomPanel").m_panel.transform, 1f, new Vector2(0,.05f), Color.yellow, null, null, CHonorUtils.MINIGAME_REWARDTEXT_DEPTH);
			}
			ClearResources();
			CHonorGlobals.Singleton.StartCoroutine(CInventorySaves.CollectGenerator(this, null));
			CHonorGlobals.Singleton.PlayerData.SaveCurrency();
			// A generator that is not collecting never fills, so nothing is scheduled for it.
			if(TimeToFull != TimeSpan.Zero) {
				CNotificationManager.Singleton.ScheduleNotification(TimeToFull, 
					Language.Get("ResGen_Notification_Title"), 
					Language.Get("ResGen_Notification"), 
					string.Empty, "Window:RoomPanel/", eNotificationReplaceOption.kOlder);
			}
		}
	}
	
	/// <summary>
	/// Handles three cases. A slotted tile losing power banks what was built up and cancels the
	/// fill notice. A slotted tile gaining power restarts the collection clock and schedules the
	/// notice. An unslotted component is cleared. The method never updates m_poweredBefore itself.
	/// </summary>
	public void UpdateCollecting() {
		if(IsResourceGenerator) {
			if(Slotted && m_poweredBefore && !m_slot.m_currState.Powered) {
				StoreResources(m_poweredBefore);
				CNotificationManager.Singleton.CancelNotification(TimeToFull,
				     Language.Get("ResGen_Notification_Title"), 
				     Language.Get("ResGen_Notification"), 
				     string.Empty, "Window:RoomPanel/");
			} else if(Slotted && !m_poweredBefore && m_slot.m_currState.Powered) {
				if(!CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode) {
					CHonorGlobals.Singleton.StartCoroutine(CInventorySaves.CollectGenerator(this, null));
				}
				// Restarting the clock at power-on means time spent unpowered is never counted
				// toward production.
				m_timeLastCollected = DateTime.UtcNow;
				if(m_slot != null) {
					TimeSpan timeToFill = TimeToFull;
					if(timeToFill != TimeSpan.Zero) {
						CNotificationManager.Singleton.ScheduleNotification(TimeToFull, 
							Language.Get("ResGen_Notification_Title"), 
							Language.Get("ResGen_Notification"), 
							string.Empty, "Window:RoomPanel/", eNotificationReplaceOption.kOlder);
					}
				}
			} else if(Unslotted) {
				ClearResources();
				// Setting the time to MinValue makes TimeSinceCollected zero, and stops PostLoad
				// from treating the component as powered before.
				m_timeLastCollected = DateTime.MinValue;
				if(!CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode) {
					CHonorGlobals.Singleton.StartCoroutine(CInventorySaves.ClearGenerator(this, null));
				}
				CNotificationManager.Singleton.CancelNotification(TimeToFull,  
					Language.Get("ResGen_Notification_Title"), 
					Language.Get("ResGen_Notification"), 
					string.Empty, "Window:RoomPanel/");
			}
		}
	}
	
	public void StoreResources(bool poweredBefore) {
		if(IsResourceGenerator) {
			if(poweredBefore) {
				Amount1Stored = m_amount1Stored + (int)(EffectParameter(eSystemEffect.kCurrency1Creator)*TimeSinceCollected.TotalMinutes);
				Amount2Stored = m_amount2Stored + (int)(EffectParameter(eSystemEffect.kCurrency2Creator)*TimeSinceCollected.TotalMinutes);
			}
			m_timeLastCollected = DateTime.UtcNow;
			if(!CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode) {
				CHonorGlobals.Singleton.StartCoroutine(CInventorySaves.CollectGenerator(this, null));
			}
		}
	}
	
	/// <summary>
	/// Empties both stores and restarts the clock so that production counts from now.
	/// </summary>
	public void ClearResources() {
		if(IsResourceGenerator) {
			Amount1Stored = 0;
			Amount2Stored = 0;
			m_timeLastCollected = DateTime.UtcNow;
		}
	}
	
	public float EffectParameter(eSystemEffect effectType) {
		return Def.EffectParameter(effectType);
	}

	/// <summary>
	/// In tutorial mode the server save is skipped and the success callback runs directly.
	/// Otherwise the coroutine reports the result through UpgradeStartSavedToServer.
	/// </summary>
	public void Upgrade() {
		if(PlayerCanUpgrade) {
			if(CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode) {
				UpgradeStartSavedToServer(true);
			} else {
				CHonorGlobals.Singleton.StartCoroutine(CInventorySaves.ComponentUpgrade(this, UpgradeStartSavedToServer));
			}
		}
	}

	/// <summary>
	/// On success, starts the timer, spends the next level's price, saves, and notifies open
	/// windows. On failure nothing changes.
	/// </summary>
	public void UpgradeStartSavedToServer(bool savedSuccessfully) {
		if(savedSuccessfully) {
			m_timeStartedUpgrading = DateTime.UtcNow;
			CHonorGlobals.Singleton.PlayerData.SpendCurrency(Def.m_nextLevel.m_componentData.m_upgradePrice, Def.m_nextLevel.m_componentData.m_upgradePriceType);
			CHonorGlobals.Singleton.PlayerData.SaveCurrency();
			CWindowManager.Singleton.MessageOpenWindows("CompUpgradeBegan", this);
			// The notification target joins the component key with the room panel and the system
			// number. CancelUpgrade cancels by building the same string.
			CNotificationManager.Singleton.ScheduleNotification(UpgradingTimeRemaining, Language.Get("Comp_Notification_Title"), CUtilFunctions.LocalizeString("Comp_Notification", "Main", new string[2]{Language.Get(Def.m_name, "Components"), Def.m_nextLevel.m_componentData.m_level.ToString()}), string.Empty, "Component"+Def.m_componentData.key+"Window:RoomPanel/Room:" + (int)m_system, eNotificationReplaceOption.kEither);
		}
	}

	public void CancelUpgrade() {
		CNotificationManager.Singleton.CancelNotification(UpgradingTimeRemaining, Language.Get("Comp_Notification_Title"), CUtilFunctions.LocalizeString("Comp_Notification", "Main", new string[2]{Language.Get(Def.m_name, "Components"), Def.m_nextLevel.m_componentData.m_level.ToString()}), string.Empty, "Component"+Def.m_componentData.key+"Window:RoomPanel/Room:" + (int)m_system);
		// Refunds the next level's price.
		CHonorGlobals.Singleton.PlayerData.AddCurrency(Def.m_nextLevel.m_componentData.m_upgradePrice, Def.m_nextLevel.m_componentData.m_upgradePriceType);
		m_timeStartedUpgrading = DateTime.MinValue;
		CWindowManager.Singleton.MessageOpenWindows("CompUpgradeDone", this);
		// Reads m_slot without a null check, so the component must still be slotted.
		if(m_slot.m_ui != null) {
			m_slot.m_ui.SetUpgrading(-1);
		}
		CHonorGlobals.Singleton.StartCoroutine(CInventorySaves.ComponentUpgradeFinish(this, null));
	}

	/// <summary>
	/// Frame calls FinishedUpgrading on every update once the time runs out. This flag keeps it to
	/// one save while that save is in flight. A failed save clears the flag with the timer still
	/// set, so a later Frame tries again.
	/// </summary>
	bool m_upgradeFinishPending;
	private void UpgradeFinishSavedToServer(bool upgradeSucceeded) {
		if(upgradeSucceeded) {
			m_upgradeFinishPending = false;
			CHonorAudioManager.Singleton.PlaySound(HonorAudio.COMPONENT_LEVEL_UP);
			// The timer is cleared and collecting updated while Def is still the old level. Only
			// after that does ItemDef move to the next level.
			m_timeStartedUpgrading = DateTime.MinValue;
			UpdateCollecting();
			ItemDef = Def.m_nextLevel;
			// Forces the max amounts and the cached upgrade time span to be read again from the
			// new level.
			m_maxAmount1 = -1;
			m_maxAmount2 = -1;
			m_timeSpanToUpgrade = TimeSpan.Zero;
			UpdateSystem();

			CWindowManager.Singleton.MessageOpenWindows("CompUpgradeDone", this);
			if(m_slot.m_ui != null) {
				m_slot.m_ui.SetUpgrading(-1);
			}
			// Uses the new level's rates to reschedule the fill notice.
			TimeSpan timeToFill = TimeToFull;
			if(timeToFill != TimeSpan.Zero) {
				CNotificationManager.Singleton.ScheduleNotification(TimeToFull, 
					Language.Get("ResGen_Notification_Title"), 
					Language.Get("ResGen_Notification"), 
					string.Empty, "Window:RoomPanel/", eNotificationReplaceOption.kOlder);
			}
			if(Level == 10 && EffectParameter(eSystemEffect.kSystemBooster) > 0) {
				CAchievementManager.Singleton.ReportAchievementProgress("Level_10_Booster",1);
			}

			if(m_slot.m_currState.Powered) {
				// When powered, swaps the previous level's component sound for the new level's.
				CHonorAudioManager.Singleton.RemoveComponentSound(Level - 1);
				CHonorAudioManager.Singleton.AddComponentSound(Level);
			}

			CHonorGlobals.Singleton.PlayerData.SavePlayer();
		} else {
			m_upgradeFinishPending = false;
		}
	}

	public void FinishedUpgrading() {
		if(!m_upgradeFinishPending) {
			m_upgradeFinishPending = true;
			// What a collecting generator has made so far is stored at the old level's rate, and
			// saved under the old item before the finish is.
			StoreResources(Collecting);
			// Tutorial mode skips the server and finishes straight away.
			if(CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode) {
				UpgradeFinishSavedToServer(true);
			} else {
				CHonorGlobals.Singleton.StartCoroutine(CInventorySaves.ComponentUpgradeFinish(this, UpgradeFinishSavedToServer));
			}
		}
	}

	public void FinishedSlotting() {
		// Clearing the timer makes Slotted true from here on.
		m_timeStartedSlotting = DateTime.MinValue;
		if(IsResourceGenerator) {
			// Setting false makes UpdateCollecting treat a powered tile as a fresh power-on and
			// start the collection clock. An unpowered tile is left unchanged.
			m_poweredBefore = false;
			UpdateCollecting();
		}
		UpdateSystem();
		if(m_slot.m_ui != null) {
			m_slot.m_ui.SetSlotting(-1);
		}

		if(m_slot.m_currState.Powered) {
			CHonorGlobals.Singleton.PlaySound(HonorAudio.COMP_POWER_UP);
			CHonorAudioManager.Singleton.AddComponentSound(m_def.m_componentData.m_level);
		}
	}

	private void UpdateSystem() {
		if(m_slot != null) {
			m_slot.m_system.UpdatePower();
			m_slot.m_system.UpdateCrewPositions();
		}
	}

	/// <summary>
	/// A unique component is refused if any tile in the target system already holds a component on
	/// the same upgrade track. It also needs a matching system type (kNone fits any system), no
	/// slotting in progress, and an officer level that meets its requirement.
	/// </summary>
	public bool CanSlot(CShipRoomTile tile) {

		if (tile != null && Def.m_componentData.m_unique)
		{
			List<CShipRoomTile> compTiles = tile.m_system.ComponentTiles;
			for(int i = 0; i < compTiles.Count; i++)
			{
				CShipComponent comp = compTiles[i].m_currState.SlottedComponent;

				if(comp != null && Def.SameUpgradeTrack(comp.Def))
					return false;
			}
		}

		return (tile != null
			&& (tile.SystemType == (int)Def.m_componentData.m_systemType || Def.m_componentData.m_systemType == CStaticDataCache.eShipSystemTypes.kNone)
			&& !SlottingTimerRunning
			&& (tile.m_system.Officer.m_data.m_level >= Def.m_componentData.m_officerLevelReq));
	}

	/// <summary>
	/// forceSlot skips CanSlot, the slotting timer and the clearing of stores, so the component is
	/// Slotted at once. A normal slot starts the timer and only counts as slotted after
	/// FinishedSlotting. Returns false only for a null tile or a failed check.
	/// </summary>
	public bool Slot(CShipRoomTile tile, bool forceSlot) {
		if(tile == null || (!forceSlot && !CanSlot(tile))) {
			return false;
		}
		if(!forceSlot) {
			m_timeStartedSlotting = DateTime.UtcNow;
			ClearResources();
		}
		m_slot = tile;
		m_row = m_slot.m_slotRow;
		m_col = m_slot.m_slotCol;
		m_slottedShipIndex = CHonorGlobals.Singleton.PlayerData.m_data.m_currentPlayerShipIndex;
		// Records the tile position, current ship and system type. Unslot resets each of these to
		// -1 or kNone.
		m_system = m_slot.m_system.m_def.SystemType;
		m_slot.m_currState.SlottedComponent = this;
		UpdateSystem();
		return true;
	}

	/// <summary>
	/// Needs m_slot and its UI to be non-null.
	/// </summary>
	public void UnloadAtlas()
	{
		m_slot.m_ui.m_overlaySprite.StopAnim();
		Def.UnloadAtlas(this);
	}

	public bool Unslot() {
		bool upgrading = Upgrading;
		m_timeStartedSlotting = DateTime.MinValue;
		m_timeStartedUpgrading = DateTime.MinValue;
		if(upgrading && !CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode) {
			// The upgrade stopped here ends on the server too, as CancelUpgrade ends one.
			CHonorGlobals.Singleton.StartCoroutine(CInventorySaves.ComponentUpgradeFinish(this, null));
		}
		if(m_slot != null) {
			// Collects while still attached, so the rising text is placed at the tile and accrued
			// currency is credited.
			CollectResources();
			m_poweredBefore = false;
			if(m_slot.m_ui != null) {
				m_slot.m_ui.SetSlotting(-1);
				m_slot.m_ui.SetUpgrading(-1);
				UnloadAtlas();
			}

			// The tile is kept so its system can recompute power after the link is cleared. The
			// method always returns true.
			CShipRoomTile oldSlot = m_slot;
			m_slot.m_currState.SlottedComponent = null;
			m_slot = null;
			m_row = -1;
			m_col = -1;
			m_slottedShipIndex = -1;
			m_system = CStaticDataCache.eShipSystemTypes.kNone;
			oldSlot.m_system.UpdatePower();

			CHonorAudioManager.Singleton.RemoveComponentSound(m_def.m_componentData.m_level);
		}
		return true;
	}

	public virtual void Frame() {
		// Slotting progress is 1 − remaining/TimeToSlot: a 10 s slot with 4 s left gives 0.6.
		if(m_timeStartedSlotting != DateTime.MinValue) {
			TimeSpan timeRemaining = SlottingTimeRemaining;
			if(timeRemaining == TimeSpan.Zero) {
				FinishedSlotting();
			} else if(m_slot.m_ui != null) {
				m_slot.m_ui.SetSlotting((float)(1 - (timeRemaining.TotalSeconds / TimeToSlot)));
			}
		}
		if(m_timeStartedUpgrading != DateTime.MinValue) {
			TimeSpan timeRemaining = UpgradingTimeRemaining;
			// In tutorial mode, finishing waits for the tutorial manager's flag. Until then the
			// else branch shows the bar at 1 − 0 = 1.
			if(timeRemaining == TimeSpan.Zero && (!CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode || CHonorGlobals.Singleton.m_tutorialManager.m_componentsCanUpgradeOnTimer)) {
				FinishedUpgrading();
			} else if(m_slot.m_ui != null) {
				m_slot.m_ui.SetUpgrading((float)(1 - (timeRemaining.TotalMinutes / TimeToUpgrade)));
			}
		}
		// The first currency takes priority, and the second is shown only when the first is zero.
		// An amount at or below the minimum percent leaves the display unchanged. It is hidden
		// only when both amounts are zero.
		if(m_slot != null && m_slot.m_ui != null) {
			if(CurrentAmount1 > 0) {
				float percentFull = ((float)CurrentAmount1)/((float)MaxAmount1);
				if(percentFull > CStaticDataCache.Singleton.m_globalStaticValues.m_minCollectionPercent) {
					m_slot.m_ui.ShowCollection(true, 0, Mathf.Min(CurrentAmount1, MaxAmount1));
				}
			} else if(CurrentAmount2 > 0) {
				float percentFull = ((float)CurrentAmount2)/((float)MaxAmount2);
				if(percentFull > CStaticDataCache.Singleton.m_globalStaticValues.m_minCollectionPercent) {
					m_slot.m_ui.ShowCollection(true, 1, Mathf.Min(CurrentAmount2, MaxAmount2));
				}
			} else {
				m_slot.m_ui.ShowCollection(false, -1, 0);
			}
		}
	}
	
	public void UpdateSprite() {
		// An unslotted component with an inventory sprite gets its atlas and sprite name set
		// directly. A slotted one with tile UI subscribes to the atlas load event and then asks
		// for the atlas to load.
		if(NguiSprite != null && m_slot == null) {
			NguiSprite.enabled = true;
			if(Def != null) {
				NguiSprite.atlas = Def.Atlas;
				CUtilFunctions.SetSprite(NguiSprite, Def.SpriteName);
			}
		} else if(m_slot != null && m_slot.m_ui != null) {
			Def.OnAtlasLoaded += UpdateSpriteAfterAtlasLoaded;
			Def.LoadAtlas(this);
		}
	}
	private void UpdateSpriteAfterAtlasLoaded() {
		// Unsubscribes first, so each subscription from UpdateSprite runs this only once.
		Def.OnAtlasLoaded -= UpdateSpriteAfterAtlasLoaded;
		EngineData.SpriteAnimData animData = GetSprite();
		
		if(m_slot.m_ui == null)
			return;

		m_slot.m_ui.m_overlaySprite.ShowSprite(true);

		if(!m_slot.m_ui.m_overlaySprite.IsPlayingAnim(animData))
		{
			m_slot.m_ui.m_overlaySprite.PlayAnim(animData, 1.0f);
		}
		
		if(m_waitingOnSpriteLoad != null) {
			m_waitingOnSpriteLoad();
		}
		m_waitingOnSpriteLoad = null;
	}
	
	//============================================================
	#region OLD
	//============================================================
	
	
	public void Reset() {
	}
	
	/// <summary>
	/// Chooses the off or on animation from the tile's power, so m_slot must be set.
	/// </summary>
	public EngineData.SpriteAnimData GetSprite() {
		if(!m_slot.m_currState.Powered) {
			return Def.m_offAnimData;
		} else {
			return Def.m_onAnimData;
		}
	}
	
	public void PostLoad() {
		// A saved collection time marks the component as powered before, so a later power loss
		// banks its production.
		if(m_timeLastCollected != DateTime.MinValue) {
			m_poweredBefore = true;
		}
		// Assigning through the setters clamps loaded stores to 0..max. When not collecting, the
		// stores are set to zero.
		if(Collecting) {
			Amount1Stored = m_amount1Stored;
			Amount2Stored = m_amount2Stored;
		} else {
			m_amount1Stored = 0;
			m_amount2Stored = 0;
		}
		// Schedules the upgrade notice again if the upgrade is still running after the load.
		if(UpgradingTimeRemaining != TimeSpan.Zero) {
			string[] replacements = new string[2]{Language.Get(Def.m_name, "Components"),  Def.m_nextLevel.m_componentData.m_level.ToString()};
			CNotificationManager.Singleton.ScheduleNotification(UpgradingTimeRemaining, Language.Get("Comp_Notification_Title"), CUtilFunctions.LocalizeString("Comp_Notification", "Main", replacements), string.Empty, "Component"+Def.m_componentData.key+"Window:RoomPanel/Room:" + (int)m_system, eNotificationReplaceOption.kEither);
		}
	}
	
	/// <summary>
	/// Builds (count − 1) × 2 items that cycle through the definitions: with 5 defs this makes 8
	/// items using defs 0–4 then 0–2. It then adds 30 copies of the last definition. m_id restarts
	/// at 0 in the second loop, and a null componentData gives item ID 0.
	/// </summary>
	public static LinkedList<CShipComponent> _DebugLoad() {
		LinkedList<CShipComponent> items = new LinkedList<CShipComponent>();
		
		CShipComponent item;
		HonorStatic.ShipComponentDef shipComponentDef;

		for(int i = 0; i < (CStaticDataCache.Singleton.m_componentDefs.Count-1) * 2; i++) {
			item = new CShipComponent();
			item.m_invItem = new CHonorInvItem();
			item.m_id = i;

			shipComponentDef = CStaticDataCache.Singleton.m_componentDefs[i%CStaticDataCache.Singleton.m_componentDefs.Count];
			if(shipComponentDef.m_componentData != null) {
				item.m_itemID = shipComponentDef.m_componentData.key;
			} else {
				item.m_itemID = 0;
			}
			item.m_itemType = (int)eInventoryItemType.kComponent;
			items.AddLast(item);
		}

		shipComponentDef = CStaticDataCache.Singleton.m_componentDefs[CStaticDataCache.Singleton.m_componentDefs.Count-1];
		for(int i = 0; i < 30; i++) {
			item = new CShipComponent();
			item.m_invItem = new CHonorInvItem();
			item.m_id = i;
			if(shipComponentDef.m_componentData != null) {
				item.m_itemID = shipComponentDef.m_componentData.key;
			} else {
				item.m_itemID = 0;
			}
			
			item.m_itemType = (int)eInventoryItemType.kComponent;
			items.AddLast(item);
		}
		
		return items;
	}

	
	/// <summary>
	/// Same layout as _DebugLoad, except that each inventory item's row and column are set to -1.
	/// </summary>
	public static LinkedList<CShipComponent> LoadTutorialComponents() {
		LinkedList<CShipComponent> items = new LinkedList<CShipComponent>();
		
		CShipComponent item;
		HonorStatic.ShipComponentDef shipComponentDef;
		
		for(int i = 0; i < (CStaticDataCache.Singleton.m_componentDefs.Count-1) * 2; i++) {
			item = new CShipComponent();
			item.m_invItem = new CHonorInvItem();
			item.m_id = i;
			item.m_invItem.m_row = -1;
			item.m_invItem.m_col = -1;
			
			shipComponentDef = CStaticDataCache.Singleton.m_componentDefs[i%CStaticDataCache.Singleton.m_componentDefs.Count];
			if(shipComponentDef.m_componentData != null) {
				item.m_itemID = shipComponentDef.m_componentData.key;
			} else {
				item.m_itemID = 0;
			}
			item.m_itemType = (int)eInventoryItemType.kComponent;
			items.AddLast(item);
		}
		
		shipComponentDef = CStaticDataCache.Singleton.m_componentDefs[CStaticDataCache.Singleton.m_componentDefs.Count-1];
		for(int i = 0; i < 30; i++) {
			item = new CShipComponent();
			item.m_invItem = new CHonorInvItem();
			item.m_id = i;
			item.m_invItem.m_row = -1;
			item.m_invItem.m_col = -1;
			if(shipComponentDef.m_componentData != null) {
				item.m_itemID = shipComponentDef.m_componentData.key;
			} else {
				item.m_itemID = 0;
			}
			
			item.m_itemType = (int)eInventoryItemType.kComponent;
			items.AddLast(item);
		}
		
		return items;
	}
	
	/// <summary>
	/// Same item layout as _DebugLoad.
	/// </summary>
	public static LinkedList<CShipComponent> AILoad() {
		LinkedList<CShipComponent> items = new LinkedList<CShipComponent>();
		
		CShipComponent item;
		HonorStatic.ShipComponentDef shipComponentDef;

		for(int i = 0; i < (CStaticDataCache.Singleton.m_componentDefs.Count-1) * 2; i++) {
			item = new CShipComponent();
			item.m_invItem = new CHonorInvItem();
			item.m_id = i;

			shipComponentDef = CStaticDataCache.Singleton.m_componentDefs[i%CStaticDataCache.Singleton.m_componentDefs.Count];
			if(shipComponentDef.m_componentData != null) {
				item.m_itemID = shipComponentDef.m_componentData.key;
			} else {
				item.m_itemID = 0;
			}
			item.m_itemType = (int)eInventoryItemType.kComponent;
			items.AddLast(item);
		}

		shipComponentDef = CStaticDataCache.Singleton.m_componentDefs[CStaticDataCache.Singleton.m_componentDefs.Count-1];
		for(int i = 0; i < 30; i++) {
			item = new CShipComponent();
			item.m_invItem = new CHonorInvItem();
			item.m_id = i;
			if(shipComponentDef.m_componentData != null) {
				item.m_itemID = shipComponentDef.m_componentData.key;
			} else {
				item.m_itemID = 0;
			}
			
			item.m_itemType = (int)eInventoryItemType.kComponent;
			items.AddLast(item);
		}
		
		return items;
	}
	#endregion
}
