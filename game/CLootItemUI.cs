/*
 * Fills one loot-reward row from a CLootItem. Setup stores the item on the receiver and clears the
 * optional system and level fields, then branches on the loot type to set the sprite, count text,
 * and name and description. Component and missile rows read the item's def; when the def is
 * missing, a warning is printed and the row's GameObject is deactivated. Crew, conduit, metal,
 * crystal and gem rows show a "+count" and switch to defeat description keys in a lost PvP match.
 * Optional widgets are null-checked, but m_sprite, m_count and m_name are used without checks.
 */
using UnityEngine;
using HonorStatic;

public class CLootItemUI : CUIEventReceiver
{
	public UISprite m_sprite;
	public UILabel m_count;
	public UILabel m_name;
	public UILabel m_description;
	public UILabel m_systemName;
	public UISprite m_systemIcon;
	public UILabel m_level;
	
	public void Setup(CLootItem lootItem)
	{
		// Kept on the base receiver so the row carries the item it shows.
		m_storedData = lootItem;
		
		// These are reset first because only the component branch writes the system and level
		// fields. Every other loot type leaves them blank or hidden.
		if (m_systemName != null)
		{
			m_systemName.text = string.Empty;
		}
		
		if (m_systemIcon != null)
		{
			m_systemIcon.enabled = false;
		}
		
		if (m_level != null)
		{
			m_level.text = string.Empty;
		}
		
		// Default atlas for the built-in icons below; the component branch replaces it with the
		// def's own atlas.
		m_sprite.atlas = CWindowManager.Singleton.m_atlas;
		// There is no default case: an unlisted loot type keeps the default atlas and whatever
		// text the labels already held.
		switch (lootItem.m_itemType)
		{
		case eLootType.kComponent:
			if (lootItem.ItemDef == null)
			{
				CIdolDebug.PrintWarningConsole("This component doesn't have a corresponding def.  ItemID: " + lootItem.m_itemID);
				gameObject.SetActive(false);
			}
			else
			{
                // The cast assumes every component def is a ShipComponentDef; any other def type
                // throws here.
                ShipComponentDef compDef = (ShipComponentDef)lootItem.ItemDef;
                m_sprite.atlas = compDef.Atlas;
                CUtilFunctions.SetSprite(m_sprite, compDef.SpriteName);
                
                // Components show no quantity, so the count is blanked rather than left from
                // earlier use.
                m_count.text = string.Empty;
                m_name.text = lootItem.ItemDef.ItemName;
                
                if (m_description != null)
                {
                    m_description.text = Language.Get(((ShipComponentDef)lootItem.ItemDef).m_shortDescription, "Components");
                }
                
                if (m_level != null)
                {
                    m_level.text = Language.Get("Level") + " " + compDef.m_componentData.m_level;
                }
                
                // Types below kAny name one specific system, and their integer value indexes
                // s_systemIcons. kAny and anything above it get the generic "AnySystem" key
                // instead, and the icon stays hidden.
                if (compDef.m_componentData.m_systemType < CStaticDataCache.eShipSystemTypes.kAny)
                {
                    if (m_systemName != null)
                        m_systemName.text = Language.Get("System") + ": " + CSystemDef.GetSystemName(compDef.m_componentData.m_systemType);
                    
                    if (m_systemIcon != null)
                    {
                        m_systemIcon.enabled = true;
                        m_systemIcon.spriteName = CHonorUIRoot.s_systemIcons[(int)compDef.m_componentData.m_systemType];
                    }
                }
                else
                {
                    if (m_systemName != null)
                        m_systemName.textKey = "AnySystem";
                }
			}
			break;
		case eLootType.kMissile:
			if (lootItem.ItemDef == null)
			{
				CIdolDebug.PrintWarningConsole("This missile doesn't have a corresponding def.  ItemID: " + lootItem.m_itemID);
				gameObject.SetActive(false);
			}
			else
			{
				CUtilFunctions.SetSprite(m_sprite, lootItem.ItemDef.m_spriteName);
				// "{0:n0}" adds group separators in the current culture, so a count of 1500 reads
				// "+1,500" under en-US.
				m_count.text = "+" + string.Format("{0:n0}", lootItem.m_count);
				m_name.textKey = lootItem.ItemDef.ItemName;
				if (m_description != null)
				{
					m_description.textKey = lootItem.ItemDef.m_description;
				}
			}
			break;
		case eLootType.kCrew:
			CUtilFunctions.SetSprite(m_sprite, "crewBox");
			m_count.text = "+" + string.Format("{0:n0}", lootItem.m_count);
			m_name.textKey = "Crew";
			if (m_description != null)
			{
				// Defeat wording is used only when the match is PvP and the player did not win.
				// PvE results and PvP wins use the normal key.
				if (CPvPManager.Singleton.m_playingPvP && !CEngagementManager.Singleton.PlayerVictorious)
				{
					m_description.textKey = "DEFEAT_LOOT_CREW_DESC";
				}
				else
				{
					m_description.textKey = "Crew_Description";
				}
			} 
			break;
		case eLootType.kConduit:
			CUtilFunctions.SetSprite(m_sprite, "ConduitIcon");
			m_count.text = "+" + string.Format("{0:n0}", lootItem.m_count);
			m_name.textKey = "Conduit";
			if (m_description != null)
			{
				if (CPvPManager.Singleton.m_playingPvP && !CEngagementManager.Singleton.PlayerVictorious)
				{
					m_description.textKey = "DEFEAT_LOOT_CONDUIT_DESC";
				}
				else
				{
					m_description.textKey = "Conduit_Description";
				}
			}
			break;
            case eLootType.kMetal:
                // Metal, crystal and gems read s_currencySpriteNames at indices 0, 1 and 2, so
                // that array's order decides their icons.
                CUtilFunctions.SetSprite(m_sprite, CHonorUIRoot.s_currencySpriteNames[0]);
                m_count.text = "+" + string.Format("{0:n0}", lootItem.m_count);
                m_name.textKey = "Metal";
                if (m_description != null)
                {
                    if (CPvPManager.Singleton.m_playingPvP && !CEngagementManager.Singleton.PlayerVictorious)
                    {
                        m_description.textKey = "DEFEAT_LOOT_METAL_DESC";
                    }
                    else
                    {
                        m_description.textKey = "Metal_Description";
                    }
                }
                break;
            case eLootType.kCrystal:
                CUtilFunctions.SetSprite(m_sprite, CHonorUIRoot.s_currencySpriteNames[1]);
                m_count.text = "+" + string.Format("{0:n0}", lootItem.m_count);
                m_name.textKey = "Crystal";
                if (m_description != null)
                {
                    if (CPvPManager.Singleton.m_playingPvP && !CEngagementManager.Singleton.PlayerVictorious)
                    {
                        m_description.textKey = "DEFEAT_LOOT_PLASMA_DESC";
                    }
                    else
                    {
                        m_description.textKey = "Crystal_Description";
                    }
                }
                break;
            case eLootType.kGem:
                CUtilFunctions.SetSprite(m_sprite, CHonorUIRoot.s_currencySpriteNames[2]);
                m_count.text = "+" + string.Format("{0:n0}", lootItem.m_count);
                m_name.textKey = "Gems";
                if (m_description != null)
                {
                    if (CPvPManager.Singleton.m_playingPvP && !CEngagementManager.Singleton.PlayerVictorious)
                    {
                        m_description.textKey = "DEFEAT_LOOT_PRESTIGE_DESC";
                    }
                    else
                    {
                        m_description.textKey = "Gems_Description";
                    }
                }
                break;
            case eLootType.kQuestItem:
                // Quest items hide the whole row. The count and description keys are still set,
                // but the sprite and name are left untouched.
                gameObject.SetActive(false);
                m_count.textKey = "Quest Item";
                if (m_description != null)
                {
                    m_description.textKey = "QuestItem_Description";
                }
                break;
        }
	}
}
