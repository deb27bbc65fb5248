/*
 * Defines ships, enemy captains and fights as editable data. A ShipDef points to one definition
 * per ship system. An EngagementDef names its captain's AIDef by integer key, and an AIDef names
 * its ShipDef the same way. GetSystemDefOfType turns a system type into the matching field.
 */
using DataEditor;

namespace HonorStatic
{
    public class CShipData : DatabaseObject
    {
        public int m_hullHealth;
    }

    /// <summary>
    /// A ship: its data and one definition for each system it has; a system it lacks is null.
    /// </summary>
    public class ShipDef : EditableDataObject
    {
        public string m_name;
        public string m_shipClass;
        public CShipData m_shipData;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public WeaponsSystemDef m_weaponsSystemDef;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public BridgeSystemDef m_bridgeSystemDef;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public ShieldSystemDef m_shieldsSystemDef;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public LaserSystemDef m_laserSystemDef;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public AMMSystemDef m_ammSystemDef;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public ECMSystemDef m_ecmSystemDef;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public EngineeringSystemDef m_engineeringSystemDef;

        /// <summary>
        /// Returns null when the ship lacks that system, and also for any type without a case here,
        /// such as kMaxSystems. Callers must therefore check the result before using it.
        /// </summary>
        public CSystemDef GetSystemDefOfType(CStaticDataCache.eShipSystemTypes type)
        {
            switch (type)
            {
                case CStaticDataCache.eShipSystemTypes.kWeapons: return m_weaponsSystemDef;
                case CStaticDataCache.eShipSystemTypes.kBridge: return m_bridgeSystemDef;
                case CStaticDataCache.eShipSystemTypes.kShields: return m_shieldsSystemDef;
                case CStaticDataCache.eShipSystemTypes.kLaserDefense: return m_laserSystemDef;
                case CStaticDataCache.eShipSystemTypes.kAMMDefense: return m_ammSystemDef;
                case CStaticDataCache.eShipSystemTypes.kECMDefense: return m_ecmSystemDef;
                case CStaticDataCache.eShipSystemTypes.kEngineering: return m_engineeringSystemDef;
            }
            return null;
        }
    }

    public class CAIData : DatabaseObject
    {
        /// <summary>The key of the ShipDef the captain flies.</summary>
        public int m_shipDefKey;
    }

    /// <summary>
    /// An enemy captain.
    /// </summary>
    public class AIDef : EditableDataObject
    {
        public CAIData m_aiData;
    }

    public class CEngagementData : DatabaseObject
    {
        /// <summary>The key of the AIDef fought.</summary>
        public int m_aiDefKey;
    }

    /// <summary>
    /// A fight.
    /// </summary>
    public class EngagementDef : EditableDataObject
    {
        public CEngagementData m_engagementData;
    }
}
