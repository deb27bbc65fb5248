using System;

namespace HonorStatic
{
    /// <summary>
    /// One level of an officer: what reaching it costs and how long it takes.
    /// </summary>
    public class COfficerData : DatabaseObject
    {
        public eOfficerType m_type;
        public int m_level;
        public int m_upgradePriceType;
        public int m_upgradePrice;
        /// <summary>Minutes that reaching this level takes.</summary>
        public int m_upgradeTime;
        public string m_spriteName;
        /// <summary>Text key of the officer's description.</summary>
        public string OfficerDescription { get; set; }

        public TimeSpan TimeToUpgrade
        {
            get { return TimeSpan.FromMinutes(m_upgradeTime); }
        }

        /// <summary>The same officer's next level, or null at the highest.</summary>
        public COfficerData NextLevelData
        {
            get { return CStaticDataCache.GetOfficerData(m_type, m_level + 1); }
        }
    }

    /// <summary>
    /// One level of a ship system and the effect it gives.
    /// </summary>
    public class CSystemLevelData : DatabaseObject
    {
        public CStaticDataCache.eShipSystemTypes m_systemType;
        public int m_level;
        public float m_effectValue;
    }

    /// <summary>
    /// How much of a currency a generating component holds before it must be collected.
    /// </summary>
    public class CCurrencyGeneratorData : DatabaseObject
    {
        public int m_currencyType;
        public int m_componentID;
        public int m_max;
    }

    public class CHelpfulHintsData : DatabaseObject
    {
    }

    public class CFAQData : DatabaseObject
    {
    }

    /// <summary>
    /// A paint scheme for a ship.
    /// </summary>
    public class CSkinsData : DatabaseObject
    {
        public int m_shipID;
        /// <summary>The skin's name, which is also its thumbnail's file name.</summary>
        public string m_name;
    }

    /// <summary>
    /// A ship the player may fly in PvP.
    /// </summary>
    public class CPvpShipData : DatabaseObject
    {
        /// <summary>The ship's name, which is also its icon's file name.</summary>
        public string m_name;
    }

    public class CSkinsPricingData : DatabaseObject
    {
    }

    /// <summary>
    /// A PvP rank and the stars that reach it; the table is in ascending stars.
    /// </summary>
    public class CPvPRankData : DatabaseObject
    {
        public int m_level;
        public string m_rankName;
        public int m_stars;
    }

    public class CAchievementData : DatabaseObject
    {
        public string ID;
    }

    public class CNewsData : DatabaseObject
    {
    }

    public class CDmgMiniGameGlobalValues : DatabaseObject
    {
    }

    /// <summary>
    /// Tuning values that hold for the whole game.
    /// </summary>
    public class CGlobalStaticValues : DatabaseObject
    {
        public int m_continueCombatCost;
        public float m_secBetweenBPL;
        public float m_missileCollisionRadius;
        public float m_finishNowCostComp;
        public string m_leaderboardScoringWinFormula;
        public string m_leaderboardScoringLossFormula;
        public float m_minCollectionPercent;
        public int m_floorCurrencyCostType;
        public int m_padCurrencyCostType;
        public int m_conduitCurrencyCostType;
        /// <summary>How many components may upgrade at once.</summary>
        public int m_maxComponentUpgrades;
    }
}
