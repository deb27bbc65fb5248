using System.Collections.Generic;
using DataEditor;

namespace HonorStatic
{
    public class COfficerBonusData : DatabaseObject
    {
        /// <summary>The system whose officer gives the bonus; kNone for none.</summary>
        public CStaticDataCache.eShipSystemTypes m_systemType;
        public string m_name;
        /// <summary>Prestige paid to use a gold bonus; 0 for a free one.</summary>
        public int m_prestigeCost;
    }

    /// <summary>
    /// A bonus an officer can give the ship before a fight.
    /// </summary>
    public class OfficerBonusDef : EditableDataObject
    {
        public COfficerBonusData m_bonusData;

        public override bool Registerable
        {
            get { return true; }
        }
    }

    /// <summary>
    /// The bonuses offered in one chapter of the story.
    /// </summary>
    public class OfficerBonusSetDef : EditableDataObject
    {
        public int m_chapterNum;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public List<OfficerBonusDef> m_bonusDefs;
    }
}
