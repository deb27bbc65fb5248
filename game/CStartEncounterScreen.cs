using UnityEngine;
using HonorStatic;

/// <summary>
/// The screen before an encounter: the officers' combat bonuses for it, and the engage button that
/// starts its fight.
/// </summary>
public class CStartEncounterScreen : CWindow
{
	public UITable m_officerBuffTable;
	/// <summary>The bonus tag, copied into the table for each bonus offered.</summary>
	public COfficerCombatBuff m_officerBuffTag;

	/// <summary>
	/// Opens with a tag for each bonus of the current chapter's sets, the plain one's and the gold
	/// one's (in PvP the PvP sets); the table shows only when there are bonuses.
	/// </summary>
	public override void Open()
	{
		base.Open();
		foreach (Transform tag in m_officerBuffTable.transform)
		{
			tag.gameObject.SetActive(false);
			Destroy(tag.gameObject);
		}
		HonorData.SectorData sector = CHonorGlobals.Singleton.m_sectorData;
		int chapter = sector == null ? 0 : sector.m_chapterNum;
		OfficerBonusSetDef[] sets = CPvPManager.Singleton.m_inPvpMode
			? new[] { CStaticDataCache.GetPvPOfficerBonusDefSet(), CStaticDataCache.GetPvPGoldOfficerBonusDefSet() }
			: new[] { CStaticDataCache.GetOfficerBonusDefSet(chapter), CStaticDataCache.GetGoldOfficerBonusDefSet(chapter) };
		bool any = false;
		foreach (OfficerBonusSetDef set in sets)
		{
			if (set == null)
				continue;
			foreach (OfficerBonusDef bonus in set.m_bonusDefs)
			{
				COfficerCombatBuff tag = (COfficerCombatBuff)Instantiate(m_officerBuffTag);
				tag.transform.parent = m_officerBuffTable.transform;
				tag.gameObject.SetActive(true);
				tag.Setup(bonus, BonusClicked);
				any = true;
			}
		}
		m_officerBuffTable.gameObject.SetActive(any);
		m_officerBuffTable.Reposition();
	}

	/// <summary>
	/// A tag clicked: its bonus is taken for the encounter, once. A gold bonus is paid in prestige;
	/// a player short of it is told so and offered the store.
	/// </summary>
	void BonusClicked(CUIEventReceiver receiver)
	{
		OfficerBonusDef bonus = (OfficerBonusDef)receiver.m_storedData;
		if (EncounterManager.Singleton.m_bonuses.Contains(bonus))
			return;
		int cost = bonus.m_bonusData.m_prestigeCost;
		if (cost > 0)
		{
			if (!COutpostUI.PlayerHasSufficientCurrency(cost, 2))
			{
				COutpostUI.ShowNotEnough("Prestige");
				return;
			}
			CHonorGlobals.Singleton.PlayerData.SpendCurrency(cost, 2);
			CHonorGlobals.Singleton.PlayerData.SaveCurrency();
		}
		EncounterManager.Singleton.m_bonuses.Add(bonus);
	}

	public void Engage()
	{
		CEngagementManager.Singleton.StartEngagement(EncounterManager.Singleton.m_encounterData);
	}
}
