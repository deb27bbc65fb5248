/*
 * Plain data records for the store, ship system effects, tutorial setup and loot drops, and
 * weapons system stats. Only CStoreItemData computes anything: ItemCount feeds GemPrice, which
 * feeds both price strings, and a negative m_count marks an item whose quantity is worked out at
 * read time. WeaponsSystemDef keeps its data in the inherited base system-data field and casts it
 * on read.
 */
using System.Xml.Serialization;

namespace HonorStatic
{
    public class CStoreItemData : DatabaseObject
    {
        public string m_uiName;
        public int m_itemType;
        public int m_itemID;
        public int m_count;
        public eItemRarity m_rarity;
        public float m_gemPrice;       
        public float m_usdPrice;
        public bool m_tutorial;
        public PurchasableItem m_appStoreItem;

        /// <summary>
        /// A non-negative m_count is returned unchanged. A negative count with item type 2 returns
        /// the warp charges still missing, so max 5 with 2 held gives 3. Any other negative count
        /// gives -1.
        /// </summary>
        public int ItemCount {
            get {
                if (m_count >= 0)
                    return m_count;
                else if (m_itemType == 2) {
                    //Charge refill: fill charges to max
                    return (CWarpChargeManager.Singleton.MaxWarpCharges - CWarpChargeManager.Singleton.WarpCharges);
                }
                return -1;
            }
        }

        /// <summary>
        /// A fixed-count item truncates m_gemPrice to int. For types 0 and 2 with a negative count,
        /// m_gemPrice is a per-unit price times ItemCount, so 3 charges at 1.5 gems gives 4.5,
        /// truncated to 4. Anything else gives -1.
        /// </summary>
        public int GemPrice {
            get {
                if (m_count >= 0)
                    return (int)m_gemPrice; //For non-resource items, the base price is the final price
                else if (m_itemType == 0 || m_itemType == 2) {
                    return (int)(ItemCount * m_gemPrice);
                }
                return -1;
            }
        }

        /// <summary>
        /// A gem price of zero or less falls back to the USD price. Format n0 adds group separators
        /// and no decimals, so 12500 shows as 12,500 in an English culture.
        /// </summary>
        public string PriceString {
            get {
                int price = GemPrice;
                if (price > 0)
                    return string.Format("{0:n0}", price);
                else
                    return "$" + m_usdPrice;
            }
        }

        /// <summary>
        /// Same choice as PriceString, but the gem amount is followed by the localized currency
        /// name at index 2 of s_currencyNames.
        /// </summary>
        public string PriceStringWCurrency {
            get {
                int price = GemPrice;
                if (price > 0)
                    return string.Format("{0:n0}", price) + " " + Language.Get(CHonorUIRoot.s_currencyNames[2]);
                else
                    return "$" + m_usdPrice;
            }
        }
    }

    public class CSystemEffectData : DatabaseObject
    {
        public eSystemEffect m_effectType;
        public float m_min;
        public float m_max;
        public float m_aiMin;
        public float m_aiMax;
        public bool m_additive;
    }

    public class CSystemEffectModuleData : DatabaseObject
    {
        public CStaticDataCache.eShipSystemTypes m_systemType;             // Which system should we pay attention to?
        public eSystemEffect m_effectOnSystem;
        public float m_effectParameter;
    } 

    public class SystemEffectModuleDef : DataEditor.EditableDataObject
    {
        public CSystemEffectModuleData m_effectData;

        public override bool Registerable
        {
            get
            {
                return true;
            }
        }
    }

	public class CTutorialInitializationData : DatabaseObject {
		public int m_userShipDefKey;
		public int m_metalCount;			
		public int m_crystalCount;
		public int m_gemCount;
		public int m_conduitCount;
		public int m_hullMissileCount;
		public int m_laserMissileCount;
		public int m_counterMissileCount;
		public int m_ecmMissileCount;
		public int m_weaponsMissileCount;
		public int m_sidewallMissileCount;
		public int m_nukeMissileCount;
		public int m_mk13MissileCount;
		public int m_numSystemsToDamage;
		public int m_numTilesToDamage;
		public int m_numWarpCharges;
	}

	public class CTutorialLootDropData : DatabaseObject {
		public int m_encounterStoryNumber;
		public int m_itemType;
		public int m_itemKey;
		public int m_number;
	}

    public class CWeaponsSystemData : CSystemData
    {
        public float m_baseReloadTime;
        public int m_numMissileBatteries;
        public int m_numMissilesPerBattery;
        public int m_numDefenseBatteries;
        public float m_minReloadTime;
    }

    public class WeaponsSystemDef : CSystemDef
    {
        /// <summary>
        /// The getter casts the shared base field, so it throws InvalidCastException if that field
        /// holds a CSystemData that is not a CWeaponsSystemData.
        /// </summary>
        public CWeaponsSystemData m_systemData
        {
            get { return (CWeaponsSystemData)m_baseSystemData; }
            set { m_baseSystemData = value; }
        }

        public override CStaticDataCache.eShipSystemTypes SystemType
        {
            get { return CStaticDataCache.eShipSystemTypes.kWeapons; }
        }

        public override string SystemName
        {
            get { return "Weapons"; }
        }

        public override string SystemColorString
        {
            // Bracketed hex colour tag used by SystemColorString.
            get { return "[FF9E00]"; }
        }
    }
}
