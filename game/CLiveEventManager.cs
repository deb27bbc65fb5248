/*
 * Runs the game's live event mode: moving the player into and out of the event sector, scoring
 * each wave of a leaderboard event, and the server requests behind the instructions page, victory
 * counts, battle scores and prize pods. Create attaches the one component to the globals' game
 * object, and other code reaches it through Singleton. EngagementStarted and EngagementEnded
 * bracket each fight: the first clears the wave stats and starts the timer, the second adds the
 * wave's score to m_aggregateScoreForThisEncounter and then lets the event type decide what goes
 * to the server. The mode 3 instructions request stores the previous rank and score, the battle
 * token and the next free play time, which the score signature and the post-battle count-up later
 * read. m_sendingBattleScore makes the post-battle rank request wait until the score upload has
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Idol;
using P31RestKit;
using UnityEngine;


/// <summary>
/// Component gets added to the honor glob
/// </summary>
public class CLiveEventManager : MonoBehaviour
{
	/// <summary>
	/// True from StartLiveEvent until ExitLiveEvent; most of the hooks below do nothing while it is
	/// false.
	/// </summary>
	public bool m_playingLiveEvent;
	/// <summary>
	/// Set in StartLiveEvent and used to pick the sector, the prize ID and the wave base score
	/// list. It is also sent to the server, by name as "difficulty" and as an integer as "df".
	/// </summary>
	public HonorStatic.CLiveEventDef.eDifficulty m_liveEventDifficulty;

	/// <summary>
	/// Stats for the current wave, zeroed by ResetLeaderboardScoringStats. Of these, this class
	/// only adds to the two system damage totals, in CalculateLeaderboardWaveScore.
	/// </summary>
	public float m_playerHullDamageTaken;
	public float m_enemyHullDamageTaken;
	public float m_playerSystemDamageTaken;
	public float m_enemySystemDamageTaken;
	public int m_playerMissilesFired;
	public int m_enemyMissilesFired;
	/// <summary>
	/// Won fights since the last full reset; CalculateLeaderboardWaveScore uses it as a 1-based
	/// index into the wave base score list.
	/// </summary>
	public int m_wavesDefeated;
	/// <summary>
	/// Fed the frame time in Update, started in EngagementStarted, and stopped and reset by
	/// ResetLeaderboardScoringStats.
	/// </summary>
	public CTimer m_waveTimer = new CTimer();
	/// <summary>
	/// Running sum of wave scores. Only a full reset clears it, and it is truncated to an int
	/// before it is sent or signed.
	/// </summary>
	public float m_aggregateScoreForThisEncounter;
	public int m_waveBaseScore;
	/// <summary>
	/// Filled from the standings reply, or set to 0 when the player is unranked; the post-battle
	/// animation counts up from these values.
	/// </summary>
	public int m_previousLeaderboardScore;
	public int m_previousLeaderboardRank;
	
	/// <summary>
	/// Filled by CheckForPrizePod from the server reply; false with IDs of -1 means no pod is
	/// waiting.
	/// </summary>
	public bool m_unclaimedPrizePod;
	public int m_unclaimedPrizePodID = -1;
	public int m_prizePodEventID = -1;
	public int m_prizePodRowID = -1;
	public int m_prizePodFinalLeaderboardPosition;
	public int m_prizePodLeaderboardNumPlayers;
	public string m_prizePodAlertTitle;
	public string m_prizePodAlertMessage;
	
	/// <summary>
	/// Set from the mode 2 instructions reply, then read and cleared by
	/// PerformEventSpecificPostSectorLoad.
	/// </summary>
	private bool m_mode2BossUnlocked;
	/// <summary>
	/// Set on exit when a leaderboard event is still running, so a return to its instructions can
	/// be requested.
	/// </summary>
	public bool m_goBackToLiveEventInstructions;
	public int m_numPrizePodComponents;
	public bool m_claimingPrizePod;
	public bool m_playerIsOnLeaderboard;
	
	/// <summary>
	/// True once m_timeOfNextFreePlay has passed, as worked out when the mode 3 standings arrive;
	/// it chooses between the free and the paid start controls.
	/// </summary>
	public bool m_freeLiveEventStart;
	/// <summary>
	/// Starts at the current time, so play counts as free until a standings reply supplies a later
	/// time.
	/// </summary>
	public System.DateTime m_timeOfNextFreePlay = System.DateTime.UtcNow;
	
	/// <summary>
	/// The last value from the standings reply, or -1 when the reply had no data; it is the first
	/// part of the signed string in CR_SendBattleScoreToLeaderboard.
	/// </summary>
	private int m_leaderboardBattleToken = -1;
	/// <summary>True while the battle's score is on its way to the leaderboard; the new rank is asked after it.</summary>
	private bool m_sendingBattleScore;
	
	/// <summary>
	/// A MonoBehaviour is created through AddComponent, which is what Create does; this constructor
	/// is not meant to be called directly.
	/// </summary>
	private CLiveEventManager()
	{
	}
	
	static CLiveEventManager s_instance = null;
	/// <summary>
	/// Each call replaces s_instance with a new component, and the call needs
	/// CHonorGlobals.Singleton to exist already.
	/// </summary>
	public static void Create()
	{
		s_instance = CHonorGlobals.Singleton.gameObject.AddComponent<CLiveEventManager>();
	}

	public static CLiveEventManager Singleton
	{
		get { return s_instance; }
	}
	
	/// <summary>
	/// Only the static reference is dropped here; the component stays on its game object.
	/// </summary>
	public static void Shutdown()
	{
		s_instance = null;
	}
	
	/// <summary>
	/// The wave timer gets the frame time here on every frame; EngagementStarted and
	/// ResetLeaderboardScoringStats decide when it starts and stops.
	/// </summary>
	void Update()
	{
		m_waveTimer.Update(Time.deltaTime);
	}

	/// <summary>A fight of the live event begins (CEngagementManager.StartEngagement): its scoring stats start at zero and its wave timer runs.</summary>
	public void EngagementStarted()
	{
		if (m_playingLiveEvent)
		{
			// A full reset, so each engagement starts with zero waves defeated and an aggregate of
			// 0.
			ResetLeaderboardScoringStats(true);
			m_waveTimer.Start();
		}
	}

	/// <summary>
	/// A fight of the live event has ended (CEngagementManager.EndEngagement): a won one counts as a
	/// wave defeated, the wave is scored, and the event's type takes the result to the server.
	/// </summary>
	public void EngagementEnded()
	{
		if (m_playingLiveEvent)
		{
			// The win is counted before scoring, so after one won fight m_wavesDefeated is 1 and
			// the first base score entry is picked.
			if (CEngagementManager.Singleton.PlayerVictorious)
				m_wavesDefeated++;
			// Scoring has to come first, because the mode 3 upload sends the aggregate that this
			// call has just updated.
			CalculateLeaderboardWaveScoreAndResetForNextWave();
			EventSpecificProcessPostEngagementPlayerInfo();
		}
	}

	/// <summary>Once the game has loaded: a prize pod waiting on the server opens the cargo pod popup, which claims it.</summary>
	public IEnumerator CR_ClaimPrizePod()
	{
		// If the check fails on the network, m_unclaimedPrizePod keeps its earlier value.
		yield return StartCoroutine(CheckForPrizePod());
		if (m_unclaimedPrizePod)
		{
			// While this flag is set, CheckForPrizePod skips further requests.
			m_claimingPrizePod = true;
			CWindowManager.Singleton.OpenWindow("CargoPodPopup");
		}
	}

	//this function will return NULL when no live event is active
	public HonorStatic.CLiveEventDef CurrentLiveEvent
	{
		get { return CStaticDataCache.GetCurrentLiveEvent();}
	}
	
	/// <summary>
	/// Runs only when an event exists and is not already being played. The player is packed and
	/// saved while m_playingLiveEvent is still false, and ParseLocationIDs runs after the flag is
	/// set; ExitLiveEvent follows the same order with the flag cleared.
	/// </summary>
	public void StartLiveEvent(HonorStatic.CLiveEventDef.eDifficulty difficulty)
	{
		//this function should only be called at most ONCE per game launch
		if (CStaticDataCache.Singleton.m_currentLiveEvent != null
			&& !Singleton.m_playingLiveEvent)
		{
			CHonorGlobals.Singleton.m_lastSectorToUnloadFileName = CHonorGlobals.Singleton.m_currentSectorFilename;
			//save the current player state and sector so we can restore it when we return to the normal game
			CHonorGlobals.Singleton.PlayerData.PackLocationIDs();
			CHonorGlobals.Singleton.PlayerData.SavePlayer();
			Singleton.m_playingLiveEvent = true;
			CHonorGlobals.Singleton.PlayerData.ParseLocationIDs();
			//load the live event sector
			HonorStatic.CLiveEventDef currentEvent = CStaticDataCache.GetCurrentLiveEvent();
			
			// Story number -1 on entry. LiveEventEndsAfterBattle checks for 2 in off duty, and the
			// post-load step sets 0 or 2.
			CHonorGlobals.Singleton.PlayerData.m_currentStoryNum = -1;
			m_liveEventDifficulty = difficulty;
			// If no difficulty case matches, ChangeSector receives an empty name.
			string sectorName = string.Empty;
			switch (difficulty)
			{
				case HonorStatic.CLiveEventDef.eDifficulty.kEasy:
					sectorName = currentEvent.m_SectorNameEasy;
					break;
					
				case HonorStatic.CLiveEventDef.eDifficulty.kMedium:
					sectorName = currentEvent.m_SectorNameMedium;
					break;
					
				case HonorStatic.CLiveEventDef.eDifficulty.kHard:
					sectorName = currentEvent.m_SectorNameHard;
					break;
			}
			CHonorGlobals.Singleton.GameFlow.ChangeSector(sectorName, false, true);
		}
	}
	
	/// <summary>
	/// Returns true in modes 2 and 3 whenever a live event is being played, and in off duty only
	/// once the story number is 2. It returns false when nothing is being played or no event
	/// exists.
	/// </summary>
	public bool LiveEventEndsAfterBattle()
	{
		bool retVal = false;
		if (Singleton.m_playingLiveEvent)
		{
			HonorStatic.CLiveEventDef currentEvent = CurrentLiveEvent;
			if (currentEvent != null)
			{
				switch (currentEvent.m_EventType)
				{
					case (int)HonorStatic.CLiveEventDef.eType.kOffDuty:
					{
						//live off duty only has you play a single battle without returning the to base camp
						if (CHonorGlobals.Singleton.PlayerData.m_currentStoryNum == 2)
						{
							retVal = true;
						}
					}
					break;
					
					case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyRelentless:
					{
						//mode 2 has you fight ONLY postmen and ONLY ends after the battle that was initiated via the post man
						retVal = true;
					}
					break;
					
					case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyInsatiable:
					{
						//mode 3 ONLY has the user play public encounters so it always ends after the first battle
						retVal = true;
					}
					break;
				}
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// Needs more than one second left before m_EndTime, measured against UtcNow; with 0.5 s left,
	/// the event already counts as inactive.
	/// </summary>
	public bool LiveEventActive()
	{
		bool retVal = false;
		if (CurrentLiveEvent != null)
		{
			if (CurrentLiveEvent.m_EndTime.Subtract(System.DateTime.UtcNow).TotalSeconds > 1.0)
				retVal = true;
		}
		return retVal;
	}
	
	/// <summary>
	/// Returns -1 when there is no event or the difficulty matches no case.
	/// </summary>
	public int GetLiveEventPrizeID()
	{
		int retVal = -1;
		HonorStatic.CLiveEventDef currentEvent = CurrentLiveEvent;
		if (currentEvent != null)
		{
			switch (m_liveEventDifficulty)
			{
				case HonorStatic.CLiveEventDef.eDifficulty.kEasy:
					retVal = currentEvent.m_easyPrizeID;
					break;
					
				case HonorStatic.CLiveEventDef.eDifficulty.kMedium:
					retVal = currentEvent.m_mediumPrizeID;
					break;
					
				case HonorStatic.CLiveEventDef.eDifficulty.kHard:
					retVal = currentEvent.m_hardPrizeID;
					break;
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// Off duty never charges warp here, even when m_warpChargeCost is above 0.
	/// </summary>
	public bool ShouldChargeWarpAtInstructions()
	{
		bool retVal = false;
		if (CurrentLiveEvent != null)
		{
			retVal = CurrentLiveEvent.m_warpChargeCost > 0
				&& CurrentLiveEvent.m_EventType != (int)HonorStatic.CLiveEventDef.eType.kOffDuty;
		}
		return retVal;
	}
	
	public bool ShouldChargePrestigeAtInstructions()
	{
		bool retVal = false;
		if (CurrentLiveEvent != null)
		{
			retVal = CurrentLiveEvent.m_prestigeCost > 0;
		}
		return retVal;
	}
	
	/// <summary>
	/// Only mode 3, the insatiable rally, counts as a leaderboard event, and only while PvP is not
	/// being played.
	/// </summary>
	public bool IsLeaderboardEvent()
	{
		bool retVal = false;
		if (CurrentLiveEvent != null && !CPvPManager.Singleton.m_playingPvP)
		{
			retVal = CurrentLiveEvent.m_EventType == (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyInsatiable;
		}
		return retVal;
	}
	
	/// <summary>
	/// ChangeSector loads whatever m_currentSectorFilename holds after ParseLocationIDs; if nothing
	/// sets it in between, it still holds "INVALID".
	/// </summary>
	public void ExitLiveEvent()
	{
		//this function should only be called at most ONCE per game launch
		if (CStaticDataCache.Singleton.m_currentLiveEvent != null
			&& Singleton.m_playingLiveEvent)
		{
			CHonorGlobals.Singleton.m_lastSectorToUnloadFileName = CHonorGlobals.Singleton.m_currentSectorFilename;
			CHonorGlobals.Singleton.PlayerData.m_currentStoryNum = -1;
			CHonorGlobals.Singleton.m_currentSectorFilename = "INVALID";
			
			// A mode 3 event that is still running marks a return to its instructions page.
			if (IsLeaderboardEvent() && LiveEventActive())
			{
				m_goBackToLiveEventInstructions = true;
			}
			
			//restore the stored player state and sector
			CHonorGlobals.Singleton.PlayerData.PackLocationIDs();
			CHonorGlobals.Singleton.PlayerData.SavePlayer();
			Singleton.m_playingLiveEvent = false;
			CHonorGlobals.Singleton.PlayerData.ParseLocationIDs();
			CHonorGlobals.Singleton.GameFlow.ChangeSector(CHonorGlobals.Singleton.m_currentSectorFilename, false, true);
		}
	}
	
	/// <summary>
	/// True only while playing mode 2 or mode 3. CurrentLiveEvent is dereferenced with no null
	/// check once playing.
	/// </summary>
	public bool ShouldPerformEventSpecificPostSectorLoad()
	{
		bool retVal = false;
		if (Singleton.m_playingLiveEvent)
		{
			switch (CurrentLiveEvent.m_EventType)
			{
				case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyRelentless:
				case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyInsatiable:
					retVal = true;
					break;
			}
		}

		return retVal;
	}
	
	/// <summary>
	/// Call this only after ShouldPerformEventSpecificPostSectorLoad returns true, because
	/// CurrentLiveEvent is used unchecked. Each branch acts on the first sector entry with the
	/// wanted story mission number and ignores any later ones.
	/// </summary>
	public void PerformEventSpecificPostSectorLoad()
	{
		switch (CurrentLiveEvent.m_EventType)
		{
			case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyRelentless:
			{
				if (m_mode2BossUnlocked)
				{
					// Boss path: the story 2 entry becomes the current entry, and the player
					// travels to the encounter that entry points to.
					List<DataEditor.EditableDataObject> list = CHonorGlobals.Singleton.m_sectorData.GetChildren(typeof(HonorData.SectorEntry));
					for(int i = 0;i<list.Count;i++)
					{
						HonorData.SectorEntry entry = (HonorData.SectorEntry)list[i];
						if (entry.m_storyMissionNumber == 2)
						{
							CHonorGlobals.Singleton.PlayerData.m_currentStoryNum = 2;
							CHonorGlobals.Singleton.m_currentSectorEntry = entry;
							CHonorGlobals.Singleton.GameFlow.Travel(entry.m_encounterPointer);
							break;
						}
					}
				}
				else
				{
					// Normal path: the story 0 entry becomes current, and the player travels to a
					// random encounter.
					List<DataEditor.EditableDataObject> list = CHonorGlobals.Singleton.m_sectorData.GetChildren(typeof(HonorData.SectorEntry));
					for(int i = 0;i<list.Count;i++)
					{
						HonorData.SectorEntry entry = (HonorData.SectorEntry)list[i];
						if (entry.m_storyMissionNumber == 0)
						{
							CHonorGlobals.Singleton.PlayerData.m_currentStoryNum = 0;
							CHonorGlobals.Singleton.m_currentSectorEntry = entry;
							HonorData.Encounter encounter = EncounterManager.Singleton.GetRandomEncounter(null);
							CHonorGlobals.Singleton.GameFlow.Travel(encounter);
							break;
						}
					}
				}
				// Cleared after either path, so the next load goes to a random fight unless the
				// mode 2 instructions set the flag again.
				m_mode2BossUnlocked = false;
			}
			break;
			
			case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyInsatiable:
			{
				List<DataEditor.EditableDataObject> list = CHonorGlobals.Singleton.m_sectorData.GetChildren(typeof(HonorData.SectorEntry));
				for(int i = 0;i<list.Count;i++)
				{
					HonorData.SectorEntry entry = (HonorData.SectorEntry)list[i];
					if (entry.m_storyMissionNumber == 0)
					{
						CHonorGlobals.Singleton.PlayerData.m_currentStoryNum = 0;
						CHonorGlobals.Singleton.m_currentSectorEntry = entry;
						HonorData.Encounter encounter = EncounterManager.Singleton.GetRandomEncounter(null);
						CHonorGlobals.Singleton.GameFlow.Travel(encounter);
						break;
					}
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// With checkIfPlaying true, this is false unless a live event is being played. For example, a
	/// cost of 3 with 3 charges gives true, while 2 charges give false.
	/// </summary>
	public bool CanWarpToLiveEvent(bool checkIfPlaying = true)
	{
		bool retVal = false;
		if (CurrentLiveEvent != null)
		{
			if (Singleton.m_playingLiveEvent || !checkIfPlaying )
			{
				retVal = CWarpChargeManager.Singleton.WarpCharges >= CurrentLiveEvent.m_warpChargeCost;
			}
		}
		return retVal;
	}
	
	public void PerformEventSpecificMarkMissionAsComplete()
	{
		//there are some scenarios where we need to process certain event types differently when we overwrite the story mission as complete
		if (CurrentLiveEvent != null && Singleton.m_playingLiveEvent)
		{
			switch (CurrentLiveEvent.m_EventType)
			{
			case (int)HonorStatic.CLiveEventDef.eType.kOffDuty:
				{
					break;
				}

			}
		}
	}
	
	/// <summary>
	/// Mode 2 posts a victory only for a won story 0 fight, which excludes the boss fight at story
	/// 2. Mode 3 uploads the score after every fight, won or lost, and the coroutine itself skips
	/// the upload when the player fled.
	/// </summary>
	public void EventSpecificProcessPostEngagementPlayerInfo()
	{
		if (CurrentLiveEvent != null && Singleton.m_playingLiveEvent)
		{
			switch (CurrentLiveEvent.m_EventType)
			{
				case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyRelentless:
				{
					if (CEngagementManager.Singleton.PlayerVictorious && CHonorGlobals.Singleton.PlayerData.m_currentStoryNum == 0)
					{
						StartCoroutine(CR_IncrementLiveEventVictoryCount());
					}
				}
				break;
					
				case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyInsatiable:
				{
					StartCoroutine(CR_SendBattleScoreToLeaderboard());
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Only the difficulty's enum name is sent; the reply body is ignored, and only an error is
	/// logged.
	/// </summary>
	private IEnumerator CR_IncrementLiveEventVictoryCount()
	{
		var form = new WWWForm();
		form.AddField("difficulty", Singleton.m_liveEventDifficulty.ToString());
		
		string URL = IMGameFace.m_gameServerURL + "IncrementLiveEventMode2VictoryCount.php";
		WWW www = IMGameFace.OpenURL(URL, form);
		
		yield return www;
		if (www.error != null)
		{
			CIdolDebug.PrintErrorConsole(www.error);//exit early on connection failure
			yield break;
		}
	}
	
	/// <summary>
	/// With false, the wave count and the aggregate survive between waves while the per-wave stats
	/// clear; with true, everything clears. The timer is stopped and rewound in both cases.
	/// </summary>
	public void ResetLeaderboardScoringStats(bool resetEverything)
	{
		if (resetEverything)
		{
			m_wavesDefeated = 0;
			m_aggregateScoreForThisEncounter = 0;
		}
		
		m_playerHullDamageTaken = 0;
		m_enemyHullDamageTaken = 0;
		m_playerSystemDamageTaken = 0;
		m_enemySystemDamageTaken = 0;
		m_playerMissilesFired = 0;
		m_enemyMissilesFired = 0;
		m_waveBaseScore = 0;
		m_waveTimer.Stop();
		m_waveTimer.Reset();
	}
	
	/// <summary>
	/// Returns 0 unless the current event is mode 3. Otherwise it adds each non-null system's
	/// accumulated damage from both ships to the running totals, sets the base score for this wave,
	/// and evaluates the win or loss formula.
	/// </summary>
	public float CalculateLeaderboardWaveScore()
	{
		float deltaForThisWave = 0;
		if (CurrentLiveEvent != null && CurrentLiveEvent.m_EventType == (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyInsatiable)
		{
			CPlayerShip playerShip = CEngagementManager.Singleton.GetPlayerShip().PlayerData.Ship;
			int numSystems = playerShip.Systems.Length;
			for (int i = 0; i < numSystems; ++i)
			{
				if (playerShip.Systems[i] != null)
				{
					m_playerSystemDamageTaken += playerShip.Systems[i].m_accumulatedDamage;
				}
			}

			// The same local variable is reused here for the AI ship.
			playerShip = CEngagementManager.Singleton.GetAIShip().PlayerData.Ship;
			numSystems = playerShip.Systems.Length;
			for (int i = 0; i < numSystems; ++i)
			{
				if (playerShip.Systems[i] != null)
				{
					m_enemySystemDamageTaken += playerShip.Systems[i].m_accumulatedDamage;
				}
			}
			
			// Starts as a single empty entry, so there is still an array when the difficulty
			// matches no case.
			string[] waveBaseScores = {string.Empty};
			switch (m_liveEventDifficulty)
			{
				case HonorStatic.CLiveEventDef.eDifficulty.kEasy:
					waveBaseScores = CurrentLiveEvent.m_easyWaveBaseScores.Split(',');
				break;
					
				case HonorStatic.CLiveEventDef.eDifficulty.kMedium:
					waveBaseScores = CurrentLiveEvent.m_mediumWaveBaseScores.Split(',');
				break;
					
				case HonorStatic.CLiveEventDef.eDifficulty.kHard:
					waveBaseScores = CurrentLiveEvent.m_hardWaveBaseScores.Split(',');
				break;
			}
			
			// A 1-based lookup: with "100,250,400" and two waves defeated, the base score is 250.
			// With no wins it stays at the 0 set by the last reset. The list needs at least
			// m_wavesDefeated entries for the index to exist.
			if (m_wavesDefeated > 0)
			{
				m_waveBaseScore = int.Parse(waveBaseScores[m_wavesDefeated - 1]);
			}
			
			// The formula text comes from the global static values, chosen by the fight's outcome;
			// m_eval.Execute evaluates it with null as its second argument, and the result is cast
			// to float.
			deltaForThisWave = (float)CHonorGlobals.Singleton.m_eval.Execute(CEngagementManager.Singleton.PlayerVictorious
				? CStaticDataCache.Singleton.m_globalStaticValues.m_leaderboardScoringWinFormula
				: CStaticDataCache.Singleton.m_globalStaticValues.m_leaderboardScoringLossFormula, null);
			
			// Logging only outside release mode. The printed total is what the aggregate will
			// become once the caller adds this wave.
			if (!CIdolDebug.IsReleaseMode())
			{
				float totalForThisEncounter = (m_aggregateScoreForThisEncounter + deltaForThisWave);
				CIdolDebug.PrintWarningConsole("Your aggregate score for this encounter is: " + totalForThisEncounter);
				CIdolDebug.PrintWarningConsole("Your score for this wave is: " + deltaForThisWave);
				CIdolDebug.PrintWarningConsole("Wave base score: " + m_waveBaseScore);
				CIdolDebug.PrintWarningConsole("Player hull damage: " + m_playerHullDamageTaken);
				CIdolDebug.PrintWarningConsole("Enemy hull damage: " + m_enemyHullDamageTaken);
				CIdolDebug.PrintWarningConsole("Player system damage: " + m_playerSystemDamageTaken);
				CIdolDebug.PrintWarningConsole("Enemy system damage: " + m_enemySystemDamageTaken);
				
				CIdolDebug.PrintWarningConsole("Player missiles fired: " + m_playerMissilesFired);
				CIdolDebug.PrintWarningConsole("Enemy missiles fired: " + m_enemyMissilesFired);
				CIdolDebug.PrintWarningConsole("Waves defeated: " + m_wavesDefeated);
				CIdolDebug.PrintWarningConsole("Time to beat wave: " + m_waveTimer.TimeElapsed);
			}
		}
		return deltaForThisWave;
	}
	
	/// <summary>
	/// The wave score is added before the partial reset, because the reset clears the stats the
	/// calculation reads.
	/// </summary>
	public void CalculateLeaderboardWaveScoreAndResetForNextWave()
	{
		m_aggregateScoreForThisEncounter += CalculateLeaderboardWaveScore();
		ResetLeaderboardScoringStats(false);
	}
	
	/// <summary>
	/// Falls back to "User" when the social user name is null or empty.
	/// </summary>
	public string GetPlayerNameForLeaderboard()
	{
		//if the person is not logged into their social account it might be null, just return something generic
		string playerName = "User";
		
		if (!string.IsNullOrEmpty(Social.localUser.userName))
		{
			playerName = Social.localUser.userName;
		}
		
		return playerName;
	}
	
	/// <summary>
	/// A stored PvpName wins. Without one, the social name is used, and "User" gets the account's
	/// player ID appended, so ID 4821 gives "User 4821". The result is stored in PvpName, so later
	/// calls return it directly. A social name that is literally "User" is also given the ID.
	/// </summary>
	public string GetLocalUserSocialName()
	{
		string retStr = CHonorGlobals.Singleton.PlayerData.m_data.PvpName;
		if (string.IsNullOrEmpty(retStr))
		{
			retStr = Singleton.GetPlayerNameForLeaderboard();
			//name will be set to "user name (account ID)" if there is no user name
			if (retStr == "User")
			{
				retStr += " " + IMGameFace.m_account.PlayerID;
			}
			CHonorGlobals.Singleton.PlayerData.m_data.PvpName = retStr;
		}
		
		return retStr;
	}
	
	/// <summary>
	/// Sends the aggregate truncated to int as "ticks" and the difficulty as "df". "data" holds the
	/// Base64 HMAC-SHA1 of the token, score and access token joined with no separators; for
	/// example, token 7 and score 1520 sign "71520" followed by the access token.
	/// </summary>
	private IEnumerator CR_SendBattleScoreToLeaderboard()
	{
		//ignore all of this if the player has fled from battle as there is a forfeit penalty for doing so
		if (CEngagementManager.Singleton.m_fledFromBattle == false)
		{
			var form = new WWWForm();
			form.AddField("ticks", ((int)m_aggregateScoreForThisEncounter).ToString());
			form.AddField("df", (int)m_liveEventDifficulty);
			
			string key = "YOUR_LEADERBOARD_HMAC_KEY";
			var hmac = new System.Security.Cryptography.HMACSHA1(System.Text.Encoding.ASCII.GetBytes(key));
			string signatureBaseString = m_leaderboardBattleToken.ToString() + ((int)m_aggregateScoreForThisEncounter).ToString() + IMGameFace.m_account.AccessToken;
			byte[] signatureBytes = hmac.ComputeHash(System.Text.Encoding.ASCII.GetBytes(signatureBaseString));
			string encodedSignature = System.Convert.ToBase64String(signatureBytes);
			form.AddField("data", encodedSignature);
			
			string URL = IMGameFace.m_gameServerURL + "SendBattleScoreToLeaderboard.php";
			WWW www = IMGameFace.OpenURL(URL, form);
			
			// The flag is set only around this request. A fled battle never sets it, so the rank
			// request that waits on it goes ahead at once.
			m_sendingBattleScore = true;
			yield return www;
			m_sendingBattleScore = false;
			if (www.error != null)
			{
				CIdolDebug.PrintErrorConsole(www.error);//exit early on connection failure
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Once the game is loaded, any event qualifies; before that, only off duty does.
	/// </summary>
	public bool ShouldAttemptToUseLiveEventID()
	{
		bool retVal = false;
		if (CurrentLiveEvent != null)
		{
			if (CHonorGlobals.Singleton.GameLoaded)
			{
				retVal = true;
			}
			else
			{
				switch (CurrentLiveEvent.m_EventType)
				{
					case (int)HonorStatic.CLiveEventDef.eType.kOffDuty:
						retVal = true;
						break;
					case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyRelentless:
					case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyInsatiable:
					break;
				}
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// Passing false does nothing, and in particular hides nothing. Mode UI slots 0, 1 and 2 belong
	/// to off duty, mode 2 and mode 3; modes 2 and 3 then fill their pages from the server.
	/// </summary>
	public void DisplayLiveEventInstructionsUI(bool show)
	{
		CNewsUI newsUI = CWindowManager.Singleton.GetWindow("NewsPage") as CNewsUI;
		if (newsUI != null && show)
		{
			switch (CurrentLiveEvent.m_EventType)
			{
				case (int)HonorStatic.CLiveEventDef.eType.kOffDuty:
				{
					newsUI.m_uiForLiveEventModes[0].gameObject.SetActive(true);
					newsUI.m_uiForLiveEventModes[0].m_instructionPages[0].gameObject.SetActive(true);
					newsUI.m_uiForLiveEventModes[1].gameObject.SetActive(false);
					newsUI.m_uiForLiveEventModes[2].gameObject.SetActive(false);
				}
				break;
				
				case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyRelentless:
				{
					newsUI.m_uiForLiveEventModes[0].gameObject.SetActive(false);
					newsUI.m_uiForLiveEventModes[1].gameObject.SetActive(true);
					newsUI.m_uiForLiveEventModes[2].gameObject.SetActive(false);
					StartCoroutine(CR_DisplayLiveEventMode2Instructions());	
				}
				break;
			
				case (int)HonorStatic.CLiveEventDef.eType.kMilitiaRallyInsatiable:
				{
					newsUI.m_uiForLiveEventModes[0].gameObject.SetActive(false);
					newsUI.m_uiForLiveEventModes[1].gameObject.SetActive(false);
					newsUI.m_uiForLiveEventModes[2].gameObject.SetActive(true);
					StartCoroutine(CR_DisplayLiveEventMode3Instructions());	
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// The reply's first field must be exactly "true" to show the boss page. For example,
	/// "false,3,10,10,10,0,5" sets the bars to 0.3, 1.0 and 0, and turns on only the medium
	/// completion object.
	/// </summary>
	private IEnumerator CR_DisplayLiveEventMode2Instructions()
	{
		CNewsUI newsUI = CWindowManager.Singleton.GetWindow("NewsPage") as CNewsUI;
		if (newsUI !=  null)
		{
			var form = new WWWForm();
			string URL = IMGameFace.m_gameServerURL + "ProcessLiveEventMode2Start.php";
			WWW www = IMGameFace.OpenURL(URL, form);
		
			yield return www;
			if (www.error != null)
			{
				CIdolDebug.PrintErrorConsole(www.error);//exit early on connection failure
				yield break;
			}
		
			//incoming string will comma seperate:
			//bool - for boss unlocked to decide which page to show, true is boss unlocked, false is progress bars
			//if the boss is unlocked:
			//1. remaining time until reset
			//otherwise:
			//1. current easy victories
			//2. current easy victory gate
			//3. current medium victories
			//4. current medium victory gate
			//5. current hard victories
			//6. current hard victory gate
			string[] data = www.text.Split(',');
			if (data[0] == "true")
			{
				//show the boss unclocked info
				newsUI.m_uiForLiveEventModes[1].m_instructionPages[0].gameObject.SetActive(false);
				newsUI.m_uiForLiveEventModes[1].m_instructionPages[1].gameObject.SetActive(true);
				// Remembered for the next post-load step, which sends the player to the boss
				// encounter instead of a random one.
				m_mode2BossUnlocked = true;
				UILabel timeRemainingLabel = newsUI.m_uiForLiveEventModes[1].m_instructionPages[1].m_targetObjects[0].GetComponent<UILabel>();
				if (timeRemainingLabel != null)
				{
					timeRemainingLabel.text = data[1];
				}

			}
			else
			{
				m_mode2BossUnlocked = false;
				int easyVictories = int.Parse(data[1]);
				int easyGate = int.Parse(data[2]);
				UISlider easyProgressBar = newsUI.m_uiForLiveEventModes[1].m_instructionPages[0].m_targetObjects[0].GetComponent<UISlider>();
				if (easyProgressBar != null)
				{
					easyProgressBar.value = (float)easyVictories / (float)easyGate;
				}
				
				int mediumVictories = int.Parse(data[3]);
				int mediumGate = int.Parse(data[4]);
				UISlider mediumProgressBar = newsUI.m_uiForLiveEventModes[1].m_instructionPages[0].m_targetObjects[1].GetComponent<UISlider>();
				if (mediumProgressBar != null)
				{
					mediumProgressBar.value = (float)mediumVictories / (float)mediumGate;
				}
				
				int hardVictories = int.Parse(data[5]);
				int hardGate = int.Parse(data[6]);
				UISlider hardProgressBar = newsUI.m_uiForLiveEventModes[1].m_instructionPages[0].m_targetObjects[2].GetComponent<UISlider>();
				if (hardProgressBar != null)
				{
					hardProgressBar.value = (float)hardVictories / (float)hardGate;
				}
				
				// Target objects 3 to 5 appear once the victories for that difficulty reach its
				// gate.
				newsUI.m_uiForLiveEventModes[1].m_instructionPages[0].m_targetObjects[3].SetActive(easyVictories >= easyGate);
				newsUI.m_uiForLiveEventModes[1].m_instructionPages[0].m_targetObjects[4].SetActive(mediumVictories >= mediumGate);
				newsUI.m_uiForLiveEventModes[1].m_instructionPages[0].m_targetObjects[5].SetActive(hardVictories >= hardGate);
				
				//show the progress bar information
				newsUI.m_uiForLiveEventModes[1].m_instructionPages[0].gameObject.SetActive(true);
				newsUI.m_uiForLiveEventModes[1].m_instructionPages[1].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Fills the top and local leaderboards from the standings reply, then stores the previous rank
	/// and score, the next free play time and the battle token. It finishes by switching the page
	/// between rules and rankings and between free and paid starts.
	/// </summary>
	private IEnumerator CR_DisplayLiveEventMode3Instructions()
	{
		CNewsUI newsUI = CWindowManager.Singleton.GetWindow("NewsPage") as CNewsUI;
		if (newsUI !=  null)
		{
			var form = new WWWForm();
			string URL = IMGameFace.m_gameServerURL + "GetCurrentLeaderboardStandings.php";
			WWW www = IMGameFace.OpenURL(URL, form);
			
			yield return www;
			if (www.error != null)
			{
				CIdolDebug.PrintErrorConsole(www.error);//exit early on connection failure
				yield break;
			}
			
			CLeaderboardUI topLeaderboardUI = newsUI.m_uiForLiveEventModes[2].m_instructionPages[0].m_targetObjects[0].GetComponent<CLeaderboardUI>();
			topLeaderboardUI.ClearText();
		
			CLeaderboardUI localLeaderboardUI = newsUI.m_uiForLiveEventModes[2].m_instructionPages[0].m_targetObjects[1].GetComponent<CLeaderboardUI>();
			localLeaderboardUI.ClearText();
			
			CLeaderboardUI activeLeaderboard = topLeaderboardUI;
			
			
			//incoming string will be a list of comma seperated strings in the order:
			//id&name, score, id&name, score, etc., optionally a BREAK followed by the start rank of the local section,
			//then the time of the last free play and the leaderboard battle token
			string[] data = www.text.Split(',');
			//entries at even positions hold the id and name, odd positions hold the score
			int nameRemainder = 0;
			// Reset before parsing, so it is true only if the player's ID appears in this reply.
			m_playerIsOnLeaderboard = false;
			bool isLocalPlayer = false;
			// A reply needs more than one entry and a non-empty first entry before any row is
			// drawn.
			if (data.Length > 1	&& !string.IsNullOrEmpty(data[0]))
			{
				int top10Index = 0;
				int myStart = -1;
				
				// The loop stops two entries short, leaving the last two entries for the free play
				// time and the battle token.
				for (int i = 0; i < data.Length - 2; ++i)
				{
					// After "BREAK", rows go to the local panel, and the next entry is read as
					// that section's starting rank. Skipping it keeps the name and score pairs on
					// the same even and odd positions.
					if (data[i] == "BREAK")
					{
						activeLeaderboard = localLeaderboardUI;
						activeLeaderboard.ClearText();
						
						//this next one will be the starting rank for the local section
						++i;
						//if we are here it means the player is not currently displayed in the top 10
						myStart = int.Parse(data[i]);
					}
					else if (i % 2 == nameRemainder)
					{
						//expect people without a social name to return null for this field, so default to User
						string name = string.Empty;
						string[] IDNamePair = data[i].Split('&');
						
						if (IDNamePair[0] == IMGameFace.m_account.PlayerID.ToString())
						{
							m_playerIsOnLeaderboard = true;
							isLocalPlayer = true;
						}
						
						if (IDNamePair.Length > 1 && !string.IsNullOrEmpty(IDNamePair[1]))
						{
							name = IDNamePair[1];
						}
						else
						{
							name = "User";
						}
						
						//name will be set to "user name (account ID)" if there is no user name
						if (name == "User")
						{
							name += " " + IDNamePair[0];
						}

						// Top rows are numbered 1, 2, 3 and so on. Local rows continue from the
						// starting rank: "BREAK,41" makes the first local row rank 42.
						int rank = myStart == -1 ? ++top10Index : ++myStart;

						// Names longer than 11 characters are cut to 11 and followed by "...", so
						// "Commander Shepard" becomes "Commander S...".
						const int maxDisplayedNameLength = 11;
						if (isLocalPlayer)
						{
							// The local player's rank and name are wrapped in colour tags that set
							// them apart from the other rows.
							activeLeaderboard.AddRank("[FFA500]" + rank.ToString() + "[FFFFFF]");
							string truncatedName = name.Length <= maxDisplayedNameLength ? name : name.Substring(0, Math.Min(name.Length, maxDisplayedNameLength)) + "...";
							activeLeaderboard.AddName("[FFA500]" + truncatedName + "[FFFFFF]");
							m_previousLeaderboardRank = rank;
						}
						else
						{
							activeLeaderboard.AddRank(rank.ToString());
							string truncatedName = name.Length <= maxDisplayedNameLength ? name : name.Substring(0, Math.Min(name.Length, maxDisplayedNameLength)) + "...";
							activeLeaderboard.AddName(truncatedName);
						}
					}
					else
					{
						// isLocalPlayer carries over from a name entry to the score entry that
						// follows it, and is cleared once that score is handled.
						if (isLocalPlayer)
						{
							// "{0:n0}" adds group separators, so 12345 shows as 12,345 in an
							// English culture.
							string formattedScore = string.Format("{0:n0}", int.Parse(data[i]));
							activeLeaderboard.AddScore("[FFA500]" + formattedScore + "[FFFFFF]");
							try
							{
								m_previousLeaderboardScore = int.Parse(data[i]);
							}
							catch (Exception e)
							{
								CIdolDebug.PrintWarningConsole(e.Message);
								// If the score cannot be parsed, the stored previous score becomes
								// int.MaxValue.
								m_previousLeaderboardScore = int.MaxValue;
							}

							isLocalPlayer = false;
						}
						else
						{
							string formattedScore = string.Empty;
							try
							{
								formattedScore = string.Format("{0:n0}", int.Parse(data[i]));
							}
							catch (Exception e)
							{
								CIdolDebug.PrintWarningConsole(e.Message);
								formattedScore = string.Format("{0:n0}", int.MaxValue);
							}
							
							activeLeaderboard.AddScore(formattedScore);
						}
					}
				}
			}
			else
			{
				topLeaderboardUI.AddErrorMessage("No one is currently ranked.");
			}
			
			//if the player wasn't on the leaderboard let them know they are not ranked yet
			if (!m_playerIsOnLeaderboard)
			{
				localLeaderboardUI.AddErrorMessage("You are not yet ranked.");
				m_previousLeaderboardScore = 0;
				m_previousLeaderboardRank = 0;
			}
			
			// The second-to-last entry is the last free play time. Empty means free now; otherwise
			// the time is parsed and the event's cooldown is added, so T plus a 3600 cooldown
			// gives T plus one hour. The last entry is the battle token.
			if (data.Length > 1)
			{
				string time = data[data.Length - 2];
				if (string.IsNullOrEmpty(time))
				{
					m_timeOfNextFreePlay = System.DateTime.UtcNow;	
				}
				else
				{
					m_timeOfNextFreePlay = System.DateTime.Parse(data[data.Length - 2]);
					m_timeOfNextFreePlay = m_timeOfNextFreePlay.AddSeconds(CurrentLiveEvent.m_freePlayCooldown);
				}
				
				m_leaderboardBattleToken = int.Parse(data[data.Length - 1]);
			}
			else
			{
				m_timeOfNextFreePlay = System.DateTime.UtcNow;
				m_leaderboardBattleToken = -1;
			}

			CLiveEventInstructionsUIPage eventPage = newsUI.m_uiForLiveEventModes[2].m_instructionPages[0];
			eventPage.gameObject.SetActive(true);

			//show rules or show leaderboard if they have a score
			newsUI.m_leaderboardRulesShowing = !m_playerIsOnLeaderboard;
			newsUI.m_leaderboardRulesPrizesButtonLabel.textKey = !m_playerIsOnLeaderboard ? "EVENT_RANKING_BUTTON" : "EVENT_INFO_BUTTON";
			newsUI.m_leaderboardScrollViewTitle.textKey = !m_playerIsOnLeaderboard ? "EVENT_INFO_TITLE" : "EVENT_LEADERBOARD_TITLE";
			newsUI.m_leaderboardRulesUI.SetActive(!m_playerIsOnLeaderboard);
			newsUI.m_leaderboardUI.SetActive(m_playerIsOnLeaderboard);
			
			if (m_playerIsOnLeaderboard)
			{
				newsUI.m_leaderboardLoading.SetActive(false);
			}
			
			TimeSpan timeTillFreeEvent = m_timeOfNextFreePlay.Subtract(System.DateTime.UtcNow);
			// Free when the next free time is now or already past.
			m_freeLiveEventStart = timeTillFreeEvent.TotalSeconds <= 0.0;
			newsUI.m_freeEventObjects.SetActive(m_freeLiveEventStart);
			newsUI.m_paidEventObjects.SetActive(!m_freeLiveEventStart);
			
			// All three difficulties show the same prestige cost.
			newsUI.m_easyEventCost.text = CurrentLiveEvent.m_prestigeCost.ToString();
			newsUI.m_mediumEventCost.text = CurrentLiveEvent.m_prestigeCost.ToString();
			newsUI.m_hardEventCost.text = CurrentLiveEvent.m_prestigeCost.ToString();
			
			if (m_freeLiveEventStart)
			{
				newsUI.m_freeEventTimer.textKey = "NOW!";
				newsUI.m_freeEventTimerTitle.textKey = "FREE_BATTLE";
			}
			else
			{
				newsUI.m_freeEventTimerTitle.textKey = "NEXT_FREE_BATTLE";
			}
			
			// Set only when the request succeeded; an error exits before this line.
			newsUI.m_leaderboardReady = true;
		}
	}
	
	public void IncrementLeaderboardRankAndScoreUI(UILabel rankLabel, UILabel scoreLabel, bool playerVictorious)
	{
		StartCoroutine(CR_GetNewLeaderboardPositionAndIncrementNameAndScore(rankLabel, scoreLabel, playerVictorious));
	}
	
	/// <summary>
	/// Polls until the score upload ends, then asks for the new zero-based rank and the score,
	/// shown 1-based. After 0.5 s, both count up every 0.1 s in steps of 1/30 of the gap, at least
	/// 1: a score going from 1000 to 4000 takes 30 steps. A new score below the old one leaves the
	/// label untouched. A rank going from 0 to 42 takes 42 single steps, while a rank going from 50
	/// to 20 jumps straight to 20.
	/// </summary>
	private IEnumerator CR_GetNewLeaderboardPositionAndIncrementNameAndScore(UILabel rankLabel, UILabel scoreLabel, bool playerVictorious)
	{
		while (m_sendingBattleScore)
			yield return null;
		var form = new WWWForm();
		string URL = IMGameFace.m_gameServerURL + "GetPostBattleLeaderboardRankAndScore.php";
		int scoreDelta = (int)m_aggregateScoreForThisEncounter;
		form.AddField("sd", scoreDelta);
		form.AddField("pv", playerVictorious ? 1 : 0);
		WWW www = IMGameFace.OpenURL(URL, form);
		
		yield return www;
		if (www.error != null)
		{
			CIdolDebug.PrintErrorConsole(www.error);//exit early on connection failure
		}
		else
		{
			string[] data = www.text.Split(',');
			//view it from a 1 indexing point of view
			int newRank = int.Parse(data[0]) + 1;
			int newScore = int.Parse(data[1]);
			int scoreIncrement = Math.Max(1, (newScore - m_previousLeaderboardScore) / 30);
			int rankIncrement = Math.Max(1, (newRank - m_previousLeaderboardRank) / 30);
		
			//update the rank and score over time
			int shownScore = m_previousLeaderboardScore;
			int shownRank = m_previousLeaderboardRank;
		
			yield return new WaitForSeconds(.5f);//give a gap at the start
			while (shownScore < newScore)
			{
				yield return new WaitForSeconds(.1f);
				shownScore = Math.Min(shownScore + scoreIncrement, newScore);
				scoreLabel.text = string.Format("{0:n0}", shownScore);
			}
			
			while (shownRank != newRank)
			{
				yield return new WaitForSeconds(.1f);
				shownRank = Math.Min(shownRank + rankIncrement, newRank);
				rankLabel.text = shownRank.ToString();
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Does nothing while a pod is already known or being claimed. On a network error it sets
	/// s_lastServerFail and leaves the fields as they were. A non-empty reply has seven
	/// comma-separated fields, with the position shifted to 1-based. An empty reply clears the pod
	/// state.
	/// </summary>
	public IEnumerator CheckForPrizePod()
	{
		if (!m_unclaimedPrizePod && !Singleton.m_claimingPrizePod)
		{
			var form = new WWWForm();
			string URL = IMGameFace.m_gameServerURL + "CheckForPrizePod.php";
			WWW www = IMGameFace.OpenURL(URL, form);
		
			yield return www;
			if (www.error != null)
			{
				CIdolDebug.Print("WWW connection for prize pod check failed: " + www.error + " " + URL);//exit early on connection failure
				IMGameFace.s_lastServerFail = "NETWORK_ERROR";
				yield break;
			}
			else
			{
				if (!string.IsNullOrEmpty(www.text))
				{
					string[] data = www.text.Split(',');
					m_unclaimedPrizePod = true;
					m_unclaimedPrizePodID = int.Parse(data[0]);
					m_prizePodEventID = int.Parse(data[1]);
					m_prizePodFinalLeaderboardPosition = int.Parse(data[2]) + 1;//for display purposes must be 1 indexed
					m_prizePodLeaderboardNumPlayers = int.Parse(data[3]);
					m_prizePodAlertTitle = data[4];
					m_prizePodAlertMessage = data[5];
					m_prizePodRowID = int.Parse(data[6]);
				}
				else
				{
					m_unclaimedPrizePod = false;
					m_unclaimedPrizePodID = -1;
					m_prizePodEventID = -1;
					m_prizePodFinalLeaderboardPosition = -1;
					m_prizePodLeaderboardNumPlayers = 0;
					m_prizePodRowID = -1;
				}
			}
		}
	}
}
