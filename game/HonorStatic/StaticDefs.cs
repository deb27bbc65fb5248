using System;
using System.Collections;
using DataEditor;
using EngineData;
using UnityEngine;

namespace HonorStatic
{
    /// <summary>
    /// A cargo pod of one rarity, dropped as loot.
    /// </summary>
    public class CargoPodDef : EditableDataObject
    {
        public eItemRarity m_rarity;
    }

    /// <summary>
    /// A space backdrop shown behind a fight or the bridge.
    /// </summary>
    public class BackdropDef : EditableDataObject
    {
    }

    /// <summary>
    /// A kind of crew member walking the ship's rooms.
    /// </summary>
    public class CrewDef : EditableDataObject
    {
    }

    /// <summary>
    /// The advisor's hint for one hint flag, with the advisor's portrait.
    /// </summary>
    public class HintEventData : EditableDataObject
    {
        public CHintManager.eHintFlags m_hintEvent;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public ImageData m_charIcon;
    }

    /// <summary>
    /// The live event the server runs now: its sectors and prizes per difficulty, costs and scoring.
    /// </summary>
    public class CLiveEventDef : DatabaseObject
    {
        public enum eType
        {
            kOffDuty,
            kMilitiaRallyRelentless,
            kMilitiaRallyInsatiable
        }

        public enum eDifficulty
        {
            kEasy,
            kMedium,
            kHard
        }

        public int m_EventType;
        public DateTime m_EndTime;
        public string m_SectorNameEasy;
        public string m_SectorNameMedium;
        public string m_SectorNameHard;
        public int m_easyPrizeID;
        public int m_mediumPrizeID;
        public int m_hardPrizeID;
        public int m_warpChargeCost;
        public int m_prestigeCost;
        /// <summary>Comma-separated base score of each wave.</summary>
        public string m_easyWaveBaseScores;
        public string m_mediumWaveBaseScores;
        public string m_hardWaveBaseScores;
        /// <summary>Seconds between free plays.</summary>
        public int m_freePlayCooldown;

        /// <summary>Asks the game server for the live event it runs now: CStaticDataCache holds it, or null when none runs.</summary>
        public static IEnumerator CheckForLiveEvent(bool atStartup)
        {
            return CR_CheckForEvent("CheckForLiveEvent.php", typeof(CLiveEventDef),
                found => CStaticDataCache.Singleton.m_currentLiveEvent = (CLiveEventDef)found);
        }

        /// <summary>
        /// Posts to the server's event check, which answers {"event": row} or {} when no event runs;
        /// a failed request leaves the event held as it was.
        /// </summary>
        internal static IEnumerator CR_CheckForEvent(string path, Type type, Action<DatabaseObject> found)
        {
            WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + path, new WWWForm());
            yield return www;
            Hashtable reply = www.error == null ? MiniJSON.jsonDecode(www.text) as Hashtable : null;
            if (reply == null)
            {
                CIdolDebug.PrintError("Event check failed: " + www.error);
                yield break;
            }
            Hashtable row = reply["event"] as Hashtable;
            found(row == null ? null : (DatabaseObject)EditableDataObjectFactory.CreateObject(type, row, null, null, null));
        }
    }

    /// <summary>
    /// The PvP event the server runs now.
    /// </summary>
    public class CPvPEventDef : DatabaseObject
    {
        /// <summary>Asks the game server for the PvP event it runs now: CStaticDataCache holds it, or null when none runs.</summary>
        public static IEnumerator CheckForPvPEvent(bool atStartup)
        {
            return CLiveEventDef.CR_CheckForEvent("CheckForPvPEvent.php", typeof(CPvPEventDef),
                found => CStaticDataCache.Singleton.m_currentPvPEvent = (CPvPEventDef)found);
        }
    }
}
