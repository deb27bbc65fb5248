/*
 * Describes ship systems for the data editor. A CSystemDef holds a shared CSystemData record, a
 * room layout and the rows of the system level table for its type. Each subclass fixes the system
 * type, display name and colour string, and exposes the data through a typed m_systemData property
 * that wraps the base field. SetupLevelDataList must run before GetLevelData, which searches the
 * list it fills.
 */
using System.Collections.Generic;
using HonorData;

namespace HonorStatic
{
    /// <summary>
    /// The values every ship system has; each system's data adds its own.
    /// </summary>
    public class CSystemData : DatabaseObject
    {
        public int m_maxLevel;
        public float m_baseEffectiveness;
        public float m_baseRepair;
    }

    /// <summary>
    /// One ship system of a ship definition: its data, its room and its levels from the system
    /// level table.
    /// </summary>
    public abstract class CSystemDef : DataEditor.EditableDataObject
    {
        /// <summary>
        /// GetSystemName indexes this array by the enum's integer value, so entry i names the type
        /// whose value is i. A value of 7 or more throws IndexOutOfRangeException.
        /// </summary>
        private static string[] s_systemNames = { "Weapons", "Bridge", "Shields", "Laser Defense", "AMM Defense",
                                                  "ECM Defense", "Engineering" };

        /// <summary>
        /// Subclasses read and write this through m_systemData, so its actual class must be the one
        /// that subclass casts to.
        /// </summary>
        public CSystemData m_baseSystemData;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public RoomData m_roomLayout;
        /// <summary>
        /// Null until SetupLevelDataList runs or the list is assigned directly; rows are matched by
        /// m_level, not by their position.
        /// </summary>
        public List<CSystemLevelData> m_levelData;

        public override bool Registerable
        {
            get { return true; }
        }

        public abstract CStaticDataCache.eShipSystemTypes SystemType { get; }
        public abstract string SystemName { get; }
        public abstract string SystemColorString { get; }

        /// <summary>The name of a system type below kMaxSystems.</summary>
        public static string GetSystemName(CStaticDataCache.eShipSystemTypes type)
        {
            return s_systemNames[(int)type];
        }

        /// <summary>Takes this system's rows of the system level table.</summary>
        public void SetupLevelDataList()
        {
            // Assigns the cache's rows for this def's SystemType, so calling it again just reloads
            // them.
            m_levelData = CStaticDataCache.GetSystemLevelData(SystemType);
        }

        /// <summary>The row for that level, or null.</summary>
        public CSystemLevelData GetLevelData(int level)
        {
            // Returns the first row whose m_level equals level, so with duplicate levels the first
            // one wins; returns null when no row matches. Throws NullReferenceException while
            // m_levelData is null.
            return m_levelData.Find(data => data.m_level == level);
        }
    }

    public class CBridgeSystemData : CSystemData
    {
        public float m_baseRollCooldown;
        public float m_baseManeuveringSpeed;
        public float m_rotationHold;
    }

    /// <summary>
    /// Data of the defence systems and the shields: the time before the system can act again.
    /// </summary>
    public class CDefenseSystemData : CSystemData
    {
        public float m_refreshTimer;
    }

    public class BridgeSystemDef : CSystemDef
    {
        /// <summary>
        /// Casts the shared base field on every read. A CSystemData of another subclass in
        /// m_baseSystemData throws InvalidCastException, while null comes back as null. The defence
        /// system defs below repeat this pattern with CDefenseSystemData.
        /// </summary>
        public CBridgeSystemData m_systemData
        {
            get { return (CBridgeSystemData)m_baseSystemData; }
            set { m_baseSystemData = value; }
        }

        public override CStaticDataCache.eShipSystemTypes SystemType { get { return CStaticDataCache.eShipSystemTypes.kBridge; } }
        public override string SystemName { get { return "Bridge"; } }
        public override string SystemColorString { get { return "[00BFFD]"; } }
    }

    public class LaserSystemDef : CSystemDef
    {
        public CDefenseSystemData m_systemData
        {
            get { return (CDefenseSystemData)m_baseSystemData; }
            set { m_baseSystemData = value; }
        }

        public override CStaticDataCache.eShipSystemTypes SystemType { get { return CStaticDataCache.eShipSystemTypes.kLaserDefense; } }
        public override string SystemName { get { return "Laser Defense"; } }
        public override string SystemColorString { get { return "[FF4040]"; } }
    }

    public class AMMSystemDef : CSystemDef
    {
        public CDefenseSystemData m_systemData
        {
            get { return (CDefenseSystemData)m_baseSystemData; }
            set { m_baseSystemData = value; }
        }

        public override CStaticDataCache.eShipSystemTypes SystemType { get { return CStaticDataCache.eShipSystemTypes.kAMMDefense; } }
        public override string SystemName { get { return "AMM Defense"; } }
        public override string SystemColorString { get { return "[FFFF40]"; } }
    }

    public class ECMSystemDef : CSystemDef
    {
        public CDefenseSystemData m_systemData
        {
            get { return (CDefenseSystemData)m_baseSystemData; }
            set { m_baseSystemData = value; }
        }

        public override CStaticDataCache.eShipSystemTypes SystemType { get { return CStaticDataCache.eShipSystemTypes.kECMDefense; } }
        public override string SystemName { get { return "ECM Defense"; } }
        public override string SystemColorString { get { return "[D703FD]"; } }
    }

    public class ShieldSystemDef : CSystemDef
    {
        public CDefenseSystemData m_systemData
        {
            get { return (CDefenseSystemData)m_baseSystemData; }
            set { m_baseSystemData = value; }
        }

        public override CStaticDataCache.eShipSystemTypes SystemType { get { return CStaticDataCache.eShipSystemTypes.kShields; } }
        public override string SystemName { get { return "Shields"; } }
        public override string SystemColorString { get { return "[40A0FF]"; } }
    }

    public class EngineeringSystemDef : CSystemDef
    {
        /// <summary>
        /// Engineering has no data subclass of its own, so this returns the base field without a
        /// cast.
        /// </summary>
        public CSystemData m_systemData
        {
            get { return m_baseSystemData; }
            set { m_baseSystemData = value; }
        }

        public override CStaticDataCache.eShipSystemTypes SystemType { get { return CStaticDataCache.eShipSystemTypes.kEngineering; } }
        public override string SystemName { get { return "Engineering"; } }
        public override string SystemColorString { get { return "[0CFC01]"; } }
    }
}
