/*
 * Carries PvP match events between this client and the realtime server, with one message class per
 * event kind. Each class turns its fields into an outgoing client packet. A static handler for
 * each kind casts an incoming server packet to the matching type and copies it into a new message.
 * That message goes onto the engagement manager's gameplay message queue, and its Process runs
 * later against local combat and player state. Packets of the wrong type fail the `as` cast and
 * are dropped without a message being queued.
 */
using System.Collections.Generic;
using HonorLog;
using System;
using RealtimeServer.Client.Lib;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using AI;
using pg.realtime;

/// <summary>
/// Tells one client that a ship used a defensive or bridge system, and which active salvos that
/// affected. On Process it replays the effect on the local copies of those salvos.
/// </summary>
public class CGameplayMessageActivateDefense : CGameplayMessage
{
  public CStaticDataCache.eShipSystemTypes m_systemType;
  /// <summary>
  /// Keys are IDs looked up in the engagement manager's active salvos. Values are a count: missiles
  /// removed for AMM, laser, shields and hull, and the amount passed to AffectParticlesWithECM for
  /// ECM. The AMM, shields and hull branches enumerate it without a null check, so they need a
  /// non-null dictionary.
  /// </summary>
  public Dictionary<int, int> m_salvosAffected;
  /// <summary>
  /// Used as the refresh time for the AMM, ECM and laser timers. For the bridge it is a flag
  /// instead: -1 means unroll, and any other value means roll.
  /// </summary>
  public float m_refreshTime;

  public CGameplayMessageActivateDefense(int shipID, CStaticDataCache.eShipSystemTypes systemType, float refreshTime, Dictionary<int, int> salvosAffected = null)
  {
    m_shipID = shipID;
    m_systemType = systemType;
    m_salvosAffected = salvosAffected;
    m_refreshTime = refreshTime;
    // Only bridge activations set m_sendToSelf to true. For every other system type the
    // constructor leaves the inherited value alone.
    m_sendToSelf = systemType == CStaticDataCache.eShipSystemTypes.kBridge;

  }

  public override void Process()
  {
    // Ship ID 0 selects the player ship and any other ID selects the AI ship. So a message for
    // ship 1 acts on the AI-side ship.
    CCombatShipBase ship = (m_shipID == 0) ? CEngagementManager.Singleton.GetPlayerShip() : CEngagementManager.Singleton.GetAIShip();

    if (ship != null)
    {
      switch (m_systemType)
      {
        case CStaticDataCache.eShipSystemTypes.kAMMDefense:

          // For each salvo, missiles are pulled out one at a time, and the battery fires at each
          // removed missile's position.
          foreach (KeyValuePair<int, int> kvp in m_salvosAffected)
          {
            if (CEngagementManager.Singleton.m_activeSalvos.ContainsKey(kvp.Key))
            {
              CFiredMissileBase missile = CEngagementManager.Singleton.m_activeSalvos[kvp.Key];
              if (missile != null)
              {
                // kvp.Value is how many missiles of this salvo to shoot down; each one is taken
                // out of the salvo before the defensive battery fires at its position, and a null
                // handler ends no loop early, it just fires nothing.
                for (int i = 0; i < kvp.Value; ++i)
                {
                  Vector3 missilePosition;
                  GameObject handler = missile.RemoveMissileForCMDestruction(out missilePosition);
                  if (handler != null)
                  {
                    ship.GunnerySystem.FireDefensiveBattery(handler, missilePosition, missile.m_def.m_defenseHitEffect, ship.GetMissileLayer(), -1);
                  }
                }

                // Once the removals leave the salvo with zero missiles, the whole salvo object is
                // torn down with DestroyAllMissiles(true). With 5 missiles and a count of 5, the
                // loop empties it and this branch runs.
                if (missile.m_numMissilesInSalvo == 0)
                {
                  missile.DestroyAllMissiles(true);
                }
              }
            }
            else
            {
              // A salvo ID unknown on this client is logged and skipped, and the remaining entries
              // are still processed.
              CIdolDebug.PrintWarningConsole("moist - Attempting to do something with active salvo ID " + kvp.Key + " which does not exist on this client.");
            }
          }

          // The refresh timer starts after the loop, whether or not any listed salvo was found.
          ship.AMMDefenseSystem.StartRefreshTimer(m_refreshTime);

          break;
        case CStaticDataCache.eShipSystemTypes.kECMDefense:

           // A null dictionary only produces a warning. The activation effect still plays and the
           // ECM timer still starts.
           if (m_salvosAffected != null)
           {
             foreach (KeyValuePair<int, int> kvp in m_salvosAffected)
           {
              if (CEngagementManager.Singleton.m_activeSalvos.ContainsKey(kvp.Key))
              {
                CEngagementManager.Singleton.m_activeSalvos[kvp.Key].AffectParticlesWithECM(kvp.Value);
              }
              else
              {
                CIdolDebug.PrintWarningConsole("moist - Attempting to do something with active salvo ID " + kvp.Key + " which does not exist on this client.");
              }

           }
          } else
         {
              CIdolDebug.PrintWarning("Activating the ECM for PvP without any missiles being affected... Is this valid?");
          }
          
            // The activation effect plays at the ship's position in both the null and the non-null
            // case.
            CParticleManagerCombat.GetInstance().PlayEffect(CParticleManagerCombat.eParticleValue.kECM_Activate, ship.transform.position);

          ship.ECMDefenseSystem.StartRefreshTimer(m_refreshTime);

          break;
        case CStaticDataCache.eShipSystemTypes.kLaserDefense:
          // With a dictionary, the listed missiles are destroyed and no refresh timer is started.
          // The laser timer starts only in the else branch, when m_salvosAffected is null.
          if (m_salvosAffected != null)
          {
          foreach (KeyValuePair<int, int> kvp in m_salvosAffected)
          {
            if (CEngagementManager.Singleton.m_activeSalvos.ContainsKey(kvp.Key))
            {
              CEngagementManager.Singleton.m_activeSalvos[kvp.Key].DestroyMissiles(kvp.Value, CParticleManagerCombat.eParticleValue.kSmallExplode);
            }
            else
            {
              CIdolDebug.PrintWarningConsole("moist - Attempting to do something with active salvo ID " + kvp.Key + " which does not exist on this client.");
            }
          }
        }
          else
        {
          ship.LaserDefenseSystem.StartRefreshTimer(m_refreshTime);
        }

          break;
        case CStaticDataCache.eShipSystemTypes.kBridge:

          // The value -1 unrolls the ship. Any other value rolls it: -90 for ship ID 0 and 90 for
          // any other ID, so the two sides roll in opposite directions.
          if (m_refreshTime == -1f)
          {
            ship.ManeuveringSystem.UnrollShip();
          }
          else
          {
            ship.ManeuveringSystem.InitiateShipRoll(m_shipID == 0 ? -90 : 90);
          }

          break;
        case CStaticDataCache.eShipSystemTypes.kShields:

          // Shield kills use the shield-hit particle effect. Hull kills below use the same small
          // explosion as the laser.
          foreach (KeyValuePair<int, int> kvp in m_salvosAffected)
          {
            if (CEngagementManager.Singleton.m_activeSalvos.ContainsKey(kvp.Key))
            {
              CEngagementManager.Singleton.m_activeSalvos[kvp.Key].DestroyMissiles(kvp.Value, CParticleManagerCombat.eParticleValue.kMissileShieldHit);
            }
            else
            {
              CIdolDebug.PrintWarningConsole("moist - Attempting to do something with active salvo ID " + kvp.Key + " which does not exist on this client.");
            }
          }

          break;
        case CStaticDataCache.eShipSystemTypes.kHull:

          foreach (KeyValuePair<int, int> kvp in m_salvosAffected)
          {
            if (CEngagementManager.Singleton.m_activeSalvos.ContainsKey(kvp.Key))
            {
              CEngagementManager.Singleton.m_activeSalvos[kvp.Key].DestroyMissiles(kvp.Value, CParticleManagerCombat.eParticleValue.kSmallExplode);
            }
            else
            {
              CIdolDebug.PrintWarningConsole("moist - Attempting to do something with active salvo ID " + kvp.Key + " which does not exist on this client.");
            }
          }

          break;
      }
    }
  }

  /// <summary>
  /// The system type arrives as an int and is cast straight to the enum. Enqueuing defers the
  /// effect until the gameplay queue is drained, rather than applying it on the network callback.
  /// </summary>
  public static void HandleActivateDefenseServerPacket(ServerPacket serverPacket, BaseServerPacket basePacket)
  {
    ActivateDefenseServer packet = basePacket as ActivateDefenseServer;
    if (packet != null)
    {
      var msg = new CGameplayMessageActivateDefense(packet.shipID, (CStaticDataCache.eShipSystemTypes)packet.systemType, packet.refreshTime, packet.salvosAffected);
      CEngagementManager.Singleton.m_gameplayMessageQueue.Enqueue(msg);
    }
  }

  /// <summary>
  /// Stamps the packet with the current PvP match ID. Every other field is taken from this message
  /// unchanged, with the system type converted back to int.
  /// </summary>
  public override ClientPacket CreateClientPacket()
  {
    BaseClientPacket packet = new ActivateDefenseClient()
    {
      matchID = CPvPManager.Singleton.m_pvpMatchID,
      shipID = m_shipID,
      systemType = (int)m_systemType,
      salvosAffected = m_salvosAffected,
      refreshTime = m_refreshTime
    };
    return new ClientPacket(packet);
  }
}

/// <summary>
/// Only ever received from the server: CreateClientPacket returns null, so there is nothing to
/// send.
/// </summary>
public class CGameplayMessageBattleFinished : CGameplayMessage
{
  public bool m_localPlayerWins;
  public int m_newNumStars;

  public CGameplayMessageBattleFinished()
  {

  }

  public override void Process()
  {
    // Both outcomes write the new star count into the first PvP record, or add a record if there
    // is none. Unlike the disconnect message, there is no -1 check and m_previousPoints is not
    // updated. A win calls DebugEndCombat(null) before EndEngagement. A loss first sets
    // PlayerVictorious to false.
    if (m_localPlayerWins)
    {
      if (CHonorGlobals.Singleton.PlayerData.m_pvpData.Count > 0)
        CHonorGlobals.Singleton.PlayerData.m_pvpData[0].m_points = m_newNumStars;
      else
        CHonorGlobals.Singleton.PlayerData.m_pvpData.Add(new CPvPData(m_newNumStars));

      CEngagementManager.Singleton.DebugEndCombat(null);
      CEngagementManager.Singleton.EndEngagement();
    }
    else
    {
      if (CHonorGlobals.Singleton.PlayerData.m_pvpData.Count > 0)
        CHonorGlobals.Singleton.PlayerData.m_pvpData[0].m_points = m_newNumStars;
      else
        CHonorGlobals.Singleton.PlayerData.m_pvpData.Add(new CPvPData(m_newNumStars));

      CEngagementManager.Singleton.PlayerVictorious = false;
      CEngagementManager.Singleton.EndEngagement();
    }

    // Disconnect from server
    CPvPManager.Singleton.DisconnectPvpServer();
  }

  /// <summary>
  /// This shares its name with the disconnect handler below but only accepts BattleFinishedServer
  /// packets.
  /// </summary>
  public static void HandlePvPStateServerPacket(ServerPacket serverPacket, BaseServerPacket basePacket)
  {
    BattleFinishedServer packet = basePacket as BattleFinishedServer;
    if (packet != null)
    {
      CGameplayMessageBattleFinished msg = new CGameplayMessageBattleFinished();
      msg.m_localPlayerWins = packet.localPlayerWins;
      msg.m_newNumStars = packet.newNumStars;

      CEngagementManager.Singleton.m_gameplayMessageQueue.Enqueue(msg);
    }
  }

  public override ClientPacket CreateClientPacket()
  {
    return null;
  }
}

/// <summary>
/// Syncs system effectiveness and hull health for the opponent. Keys are system types. A value of
/// -1 marks a system as healing, and the kNone key carries the shield health.
/// </summary>
public class CGameplayMessageDamageShip : CGameplayMessage
{
  public Dictionary<CStaticDataCache.eShipSystemTypes, float> m_damageTaken;

  public CGameplayMessageDamageShip(int shipID, Dictionary<CStaticDataCache.eShipSystemTypes, float> damageTaken)
  {
    m_shipID = shipID;
    m_sendToSelf = false;
    m_damageTaken = damageTaken;
  }

  public override void Process()
  {
    // Damage is always applied to the AI ship, whatever m_shipID holds.
    CCombatShipBase ship = CEngagementManager.Singleton.GetAIShip();

    if (ship != null)
    {
      // The loop index serves both as the enum value and as the index into Systems. This only
      // works while enum order matches the Systems array order. Types missing from the dictionary,
      // and empty system slots, are skipped.
      for (int i = 0; i < (int)CStaticDataCache.eShipSystemTypes.kMaxSystems; ++i)
      {
        CStaticDataCache.eShipSystemTypes type = (CStaticDataCache.eShipSystemTypes)i;

        if (m_damageTaken.ContainsKey(type) &&
            ship.PlayerData.Ship.Systems[i] != null)
        {
          //Heal the system if its damage is -1
          if (m_damageTaken[type] == -1)
          {
            // There is a single m_systemHealing field. If several systems carry -1, the one latest
            // in enum order is the one left set.
            ship.m_playerData.Ship.m_systemHealing = ship.m_playerData.Ship.Systems[(int)type];
          }
          else if (type == CStaticDataCache.eShipSystemTypes.kShields)
          {
            // A shields entry other than -1 needs a kNone entry as well. Without it, the
            // dictionary indexer throws KeyNotFoundException.
            ship.ShieldDefenseSystem.m_shieldHealth = m_damageTaken[CStaticDataCache.eShipSystemTypes.kNone];
            ship.PlayerData.Ship.Systems[i].Effectiveness = m_damageTaken[type];
          }
          else // Set the value
          {
            ship.PlayerData.Ship.Systems[i].Effectiveness = m_damageTaken[type];
          }
        }
      }

      if (m_damageTaken.ContainsKey(CStaticDataCache.eShipSystemTypes.kHull))
      {
        // The hull value is truncated toward zero by the int cast, so 57.9 becomes 57 hull health.
        ship.PlayerData.Ship.HullHealth = (int)m_damageTaken[CStaticDataCache.eShipSystemTypes.kHull];
      }
    }
  }

  public static void HandleDamageShipServerPacket(ServerPacket serverPacket, BaseServerPacket basePacket)
  {
    DamageShipServer packet = basePacket as DamageShipServer;
    if (packet != null)
    {
      CGameplayMessageDamageShip msg = new CGameplayMessageDamageShip(packet.shipID, packet.damageTaken);
      // This is the only handler in the file that copies the packet's match ID onto the message,
      // cast from its packet type to int.
      msg.m_matchID = (int)packet.matchID;
      CEngagementManager.Singleton.m_gameplayMessageQueue.Enqueue(msg);
    }
  }

  public override ClientPacket CreateClientPacket()
  {
    BaseClientPacket packet = new DamageShipClient()
    {
      matchID = CPvPManager.Singleton.m_pvpMatchID,
      shipID = m_shipID,
      damageTaken = m_damageTaken
    };
    return new ClientPacket(packet);
  }
}

/// <summary>
/// Fires a missile battery. The salvo ID ties the fired salvo to later defense messages that refer
/// to it.
/// </summary>
public class CGameplayMessageFireMissiles : CGameplayMessage
{
  public int m_batteryIndex;
  public int m_missileKey;
  public int m_numMissiles;
  public int m_salvoID;

  public CGameplayMessageFireMissiles(int shipID, int batteryIndex, int missileKey, int numMissiles, int salvoID = -1)
  {
    m_shipID = shipID;
    m_batteryIndex = batteryIndex;
    m_missileKey = missileKey;
    m_numMissiles = numMissiles;

    // A salvo ID of -1 asks for a fresh one. Random IDs are drawn in [0, int.MaxValue) until one
    // is not already an active salvo on this client. IDs in use only on the other client are not
    // checked.
    if (salvoID == -1)
    {
      int salvo = -1;
      do
      {
        salvo = Random.Range(0, int.MaxValue);
      } while (CEngagementManager.Singleton.m_activeSalvos.ContainsKey(salvo));

      m_salvoID = salvo;
    }
    else
    {
      m_salvoID = salvoID;
    }
  }

  public override void Process()
  {
    // The player ship fires its own configured battery and uses only the battery index and salvo
    // ID. The missile key and count matter only on the opponent path, where the missile definition
    // is looked up by key.
    if (m_shipID == 0)
    {
      CCombatShipBase playerShip = CEngagementManager.Singleton.GetPlayerShip();

      if (playerShip != null)
      {
        playerShip.GunnerySystem.FireBattery(m_batteryIndex, playerShip.GetMissileLayer(), m_salvoID);
      }
    }
    else
    {
      HonorStatic.MissileDef missileDef = CStaticDataCache.GetMissileDef(m_missileKey);
	  CMissileBattery.FireEnemyPvPMissiles(missileDef, m_batteryIndex, m_numMissiles, m_salvoID);
    }
  }

  public static void HandleFireMissilesServerPacket(ServerPacket serverPacket, BaseServerPacket basePacket)
  {
    FireMissilesServer packet = basePacket as FireMissilesServer;
    if (packet != null)
    {
      // The packet's type field is the missile key. Passing the packet's salvo ID keeps the
      // sender's ID, so a -1 here would make this client generate its own.
      CGameplayMessageFireMissiles msg = new CGameplayMessageFireMissiles(packet.shipID, packet.batteryID, packet.type, packet.numMissiles, packet.salvoID);
      CEngagementManager.Singleton.m_gameplayMessageQueue.Enqueue(msg);
    }
  }

  public override ClientPacket CreateClientPacket()
  {
    BaseClientPacket packet = new FireMissilesClient()
    {
      matchID = CPvPManager.Singleton.m_pvpMatchID,
      shipID = m_shipID,
      batteryID = m_batteryIndex,
      type = m_missileKey,
      numMissiles = m_numMissiles,
      salvoID = m_salvoID
    };
    return new ClientPacket(packet);
  }
}

/// <summary>
/// Carries the opponent ship's stats for the start of a match. Process hands the whole message to
/// the PvP manager's InitializePvPOpponent, which reads its fields.
/// </summary>
public class CGameplayMessageInitializeOpponent : CGameplayMessage
{
  public int m_maxHullHealth;
  public int m_maxShieldHits;
  public float m_hullRepairPoints;
  public float m_rollTimeStayRolled;
  public float m_rollBaseSpeed;
  public float m_rollCooldownTime;

  public float[] m_pvpOpponentSystemHealAmounts;
  public int[] m_pvpOpponentSystemMaxStrengths;
  public float[] m_pvpOpponentSystemMaxHealths;
  public float[] m_offensiveComponentEffects;

  /// <summary>
  /// The constructor's parameter order differs from the field order: strengths, healths and heal
  /// amounts come before maxShieldHits. The handler below passes them in the constructor's order.
  /// </summary>
  public CGameplayMessageInitializeOpponent(int shipID, int maxHullHealth, float hullRepairPoints, float rollTimeStayRolled,
      float rollBaseSpeed, float rollCooldownTime, int[] maxStrengths, float[] maxHealths, float[] healAmounts, int maxShieldHits,
      float[] offensiveComponentEffects)
  {
    m_shipID = shipID;
    m_sendToSelf = false;
    m_maxHullHealth = maxHullHealth;
    m_hullRepairPoints = hullRepairPoints;
    m_rollTimeStayRolled = rollTimeStayRolled;
    m_rollCooldownTime = rollCooldownTime;
    m_rollBaseSpeed = rollBaseSpeed;
    m_pvpOpponentSystemMaxStrengths = maxStrengths;
    m_pvpOpponentSystemMaxHealths = maxHealths;
    m_pvpOpponentSystemHealAmounts = healAmounts;
    m_maxShieldHits = maxShieldHits;
    m_offensiveComponentEffects = offensiveComponentEffects;
    m_sendToSelf = false;
  }

  public override void Process()
  {
    CPvPManager.Singleton.InitializePvPOpponent(this);
  }

  public static void HandleInitializeOpponentServerPacket(ServerPacket serverPacket, BaseServerPacket basePacket)
  {
    InitializeOpponentServer packet = basePacket as InitializeOpponentServer;
    if (packet != null)
    {
      // Packet field names such as systemMaxStrenghts are used exactly as spelled on the packet
      // type.
      var msg = new CGameplayMessageInitializeOpponent(packet.shipID, packet.maxHullHealth, packet.hullRepairPoints, packet.rollTimeStayRolled, packet.rollBaseSpeed, packet.rollCooldownTime, packet.systemMaxStrenghts, packet.systemMaxHealths, packet.systemHealAmounts, packet.maxShieldHits, packet.offensiveComponentEffects);
      CEngagementManager.Singleton.m_gameplayMessageQueue.Enqueue(msg);
    }
  }

  public override ClientPacket CreateClientPacket()
  {
    BaseClientPacket packet = new InitializeOpponentClient()
    {
      matchID = CPvPManager.Singleton.m_pvpMatchID,
      shipID = m_shipID,
      maxHullHealth = m_maxHullHealth,
      hullRepairPoints = m_hullRepairPoints,
      rollTimeStayRolled = m_rollTimeStayRolled,
      rollCooldownTime = m_rollCooldownTime,
      rollBaseSpeed = m_rollBaseSpeed,
      systemMaxStrenghts = m_pvpOpponentSystemMaxStrengths,
      systemMaxHealths = m_pvpOpponentSystemMaxHealths,
      systemHealAmounts = m_pvpOpponentSystemHealAmounts,
      maxShieldHits = m_maxShieldHits,
      offensiveComponentEffects = m_offensiveComponentEffects
    };
    return new ClientPacket(packet);
  }
}

/// <summary>
/// Reports that a match ended by disconnection. m_localWin decides whether the PvP manager treats
/// it as the opponent leaving or as the local player leaving.
/// </summary>
public class CGameplayMessageOpponentDisconnected : CGameplayMessage
{
  public int m_newNumStars;
  public ePvPDisconnectionState m_disconnectionState;
  public bool m_localWin;

  public CGameplayMessageOpponentDisconnected(ePvPDisconnectionState inDisconnectionState)
  {
    m_disconnectionState = inDisconnectionState;
    m_sendToSelf = false;
  }

  public override void Process()
  {
    if (m_localWin)
    {
      // The manager is notified before the star record changes, in both branches.
      CPvPManager.Singleton.OpponentDisconnectedFromMatch(m_disconnectionState);
      // -1 stars means no new score: the record is left as it is. A new score with no record yet
      // is appended as a new record.
      if (CHonorGlobals.Singleton.PlayerData.m_pvpData.Count > 0 && m_newNumStars != -1)
      {
        // The old score is copied to m_previousPoints before it is overwritten. So with 12 stars
        // stored and 15 received, previous becomes 12 and current becomes 15.
        CHonorGlobals.Singleton.PlayerData.m_pvpData[0].m_previousPoints = CHonorGlobals.Singleton.PlayerData.m_pvpData[0].m_points;
        CHonorGlobals.Singleton.PlayerData.m_pvpData[0].m_points = m_newNumStars;
      }
      else if (m_newNumStars != -1)
      {
        CHonorGlobals.Singleton.PlayerData.m_pvpData.Add(new CPvPData(m_newNumStars));
      }
    }
    else
    {
      // Same star bookkeeping as the win branch, but after a local disconnection.
      CPvPManager.Singleton.LocalDisconnectedFromMatch(m_disconnectionState);
      if (CHonorGlobals.Singleton.PlayerData.m_pvpData.Count > 0 && m_newNumStars != -1)
      {
        CHonorGlobals.Singleton.PlayerData.m_pvpData[0].m_previousPoints = CHonorGlobals.Singleton.PlayerData.m_pvpData[0].m_points;
        CHonorGlobals.Singleton.PlayerData.m_pvpData[0].m_points = m_newNumStars;
      }
      else if (m_newNumStars != -1)
      {
        CHonorGlobals.Singleton.PlayerData.m_pvpData.Add(new CPvPData(m_newNumStars));
      }
    }
  }

  public static void HandlePvPStateServerPacket(ServerPacket serverPacket, BaseServerPacket basePacket)
  {
    OpponentDisconnectedServer packet = basePacket as OpponentDisconnectedServer;
    if (packet != null)
    {
      // The constructor takes only the disconnection state. The star count and the win flag are
      // assigned afterwards from the packet.
      CGameplayMessageOpponentDisconnected msg = new CGameplayMessageOpponentDisconnected(packet.disconnectionState);
      msg.m_newNumStars = packet.newNumStars;
      msg.m_localWin = packet.localWin;

      CEngagementManager.Singleton.m_gameplayMessageQueue.Enqueue(msg);
    }
  }

  /// <summary>
  /// The outgoing packet type is ClientDisconnectFromServer. m_shipID is not set by this class's
  /// constructor, so it holds whatever the caller assigned or the inherited value.
  /// </summary>
  public override ClientPacket CreateClientPacket()
  {
    BaseClientPacket packet = new ClientDisconnectFromServer()
    {
      matchID = CPvPManager.Singleton.m_pvpMatchID,
      shipID = m_shipID,
      disconnectionState = m_disconnectionState
    };
    return new ClientPacket(packet);
  }
}
