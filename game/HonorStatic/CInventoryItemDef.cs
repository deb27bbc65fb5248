using UnityEngine;
using DataEditor;
using EngineData;

namespace HonorStatic
{
    /// <summary>
    /// An item the player can own: its name, icon and description, and its data row, which each
    /// kind of item reads through its own typed property.
    /// </summary>
    public class CInventoryItemDef : EditableDataObject
    {
        public string m_name;
        public string m_spriteName;
        public string m_description;
        public DatabaseObject m_baseData;

        public override bool Registerable
        {
            get { return true; }
        }

        public virtual string ItemName
        {
            get { return m_name; }
        }
    }

    public class CMissileData : DatabaseObject
    {
        /// <summary>Gems; -1 marks a missile that is only won, never bought.</summary>
        public int m_price;
        public float m_baseReloadTime;
    }

    public class MissileDef : CInventoryItemDef
    {
        public bool m_defenseMissile;
        public string m_prefabName;
        public string m_combatSpriteName;
        public Color m_radarColor;
        /// <summary>The effect each of its missiles makes when it hits.</summary>
        public CParticleManagerCombat.eParticleValue m_shipHitEffect;
        /// <summary>The effect each of its missiles makes when a counter missile destroys it.</summary>
        public CParticleManagerCombat.eParticleValue m_defenseHitEffect;

        public CMissileData m_missileData
        {
            get { return (CMissileData)m_baseData; }
            set { m_baseData = value; }
        }

        public Color RadarColor
        {
            get { return m_radarColor; }
        }

        public string CombatSpriteName
        {
            get { return m_combatSpriteName; }
        }
    }

    public class CShipComponentData : DatabaseObject
    {
        public CStaticDataCache.eShipSystemTypes m_systemType;
        public int m_level;
        /// <summary>Gems; -1 marks a component that is only won, never bought.</summary>
        public int m_price;
        public int m_upgradePrice;
        public int m_upgradePriceType;
        public int m_officerLevelReq;
        public float m_baseTimeToSlot;
        public float m_baseTimeToUpgrade;
        public bool m_unique;
    }

    /// <summary>
    /// A component for a system's pads. Its effects are its SystemEffectModuleDef children; its
    /// upgrades follow m_nextLevel.
    /// </summary>
    public class ShipComponentDef : CInventoryItemDef
    {
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public ShipComponentDef m_nextLevel;
        public string m_shortDescription;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public SpriteAnimData m_onAnimData;
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public SpriteAnimData m_offAnimData;

        public CShipComponentData m_componentData
        {
            get { return (CShipComponentData)m_baseData; }
            set { m_baseData = value; }
        }

        /// <summary>The sum of the component's effects of that kind; 0 when it has none.</summary>
        public float EffectParameter(eSystemEffect effect)
        {
            float total = 0;
            foreach (SystemEffectModuleDef module in GetChildrenOfType<SystemEffectModuleDef>())
                if (module.m_effectData.m_effectOnSystem == effect)
                    total += module.m_effectData.m_effectParameter;
            return total;
        }

        /// <summary>The inventory atlas that holds the component's icon.</summary>
        public UIAtlas Atlas
        {
            get { return CHonorUIRoot.Singleton.m_componentAtlas; }
        }

        public string SpriteName
        {
            get { return m_spriteName; }
        }

        /// <summary>True when both components are levels of one upgrade chain.</summary>
        public bool SameUpgradeTrack(ShipComponentDef other)
        {
            return CStaticDataCache.GetFirstCompDefInUpgrade(this) == CStaticDataCache.GetFirstCompDefInUpgrade(other);
        }

        /// <summary>Runs once the atlas of the component's animations is ready.</summary>
        public event CallbackFunc OnAtlasLoaded;

        /// <summary>
        /// Readies the atlas of the component's animations for a fitted component. The atlas comes
        /// with the component project, so it is ready at once.
        /// </summary>
        public void LoadAtlas(CShipComponent component)
        {
            if (OnAtlasLoaded != null)
                OnAtlasLoaded();
        }

        /// <summary>A fitted component no longer shows the atlas; it stays with the project.</summary>
        public void UnloadAtlas(CShipComponent component)
        {
        }
    }

    /// <summary>
    /// The components drawn from one atlas, as its children.
    /// </summary>
    public class ShipComponentAtlasGroup : EditableDataObject
    {
    }
}
