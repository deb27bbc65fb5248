using UnityEngine;
using eDifficulty = HonorStatic.CLiveEventDef.eDifficulty;

/// <summary>
/// The news page (window "NewsPage"): the current live event's instructions, one part per event
/// type (CLiveEventDef.eType), with the leaderboard event's rules or standings, as the live event
/// manager fills them; the event's prize pod, and its easy, medium and hard buttons with their
/// costs, which start the event.
/// </summary>
public class CNewsUI : CWindow
{
	public CLiveEventModeUI[] m_uiForLiveEventModes;

	public bool m_leaderboardRulesShowing;
	public bool m_leaderboardReady;
	public UILabel m_leaderboardRulesPrizesButtonLabel;
	public UILabel m_leaderboardScrollViewTitle;
	public GameObject m_leaderboardRulesUI;
	public GameObject m_leaderboardUI;
	public GameObject m_leaderboardLoading;

	public GameObject m_freeEventObjects;
	public GameObject m_paidEventObjects;
	public UILabel m_easyEventCost;
	public UILabel m_mediumEventCost;
	public UILabel m_hardEventCost;
	public UILabel m_freeEventTimer;
	public UILabel m_freeEventTimerTitle;
	/// <summary>The pod of the event's prize (its ID is the pod's rarity).</summary>
	public CCargoPodUI m_prize;

	/// <summary>Opens on the event's instructions, its prize and its battles' prestige cost (as the leaderboard event's part shows it).</summary>
	public override void Open()
	{
		base.Open();
		m_leaderboardReady = false;
		CLiveEventManager.Singleton.DisplayLiveEventInstructionsUI(true);
		m_prize.m_rarity = (eItemRarity)CLiveEventManager.Singleton.GetLiveEventPrizeID();
		m_prize.Setup();
		m_easyEventCost.text = m_mediumEventCost.text = m_hardEventCost.text = CLiveEventManager.Singleton.CurrentLiveEvent.m_prestigeCost.ToString();
	}

	/// <summary>The Leave button: the news page closes, and the player stays out of the event.</summary>
	public void Leave()
	{
		CWindowManager.Singleton.CloseWindow("NewsPage");
	}

	public void EasyClicked() { DifficultyClicked(eDifficulty.kEasy); }
	public void MediumClicked() { DifficultyClicked(eDifficulty.kMedium); }
	public void HardClicked() { DifficultyClicked(eDifficulty.kHard); }

	/// <summary>
	/// Starts the event at the difficulty when the player can pay: the event's warp charges and, for
	/// a battle that is not free, its prestige, as the event says it charges them here; else the
	/// not-enough dialog shows and the player stays out of the event. An event past its end time
	/// starts nothing, nor does a leaderboard event before its standings (and free battle) are in.
	/// </summary>
	void DifficultyClicked(eDifficulty difficulty)
	{
		CLiveEventManager live = CLiveEventManager.Singleton;
		if (!live.LiveEventActive() || (live.IsLeaderboardEvent() && !m_leaderboardReady))
			return;
		HonorStatic.CLiveEventDef liveEvent = live.CurrentLiveEvent;
		bool chargeWarp = live.ShouldChargeWarpAtInstructions();
		bool chargePrestige = live.ShouldChargePrestigeAtInstructions() && !live.m_freeLiveEventStart;
		string missing = !live.CanWarpToLiveEvent(false) ? "WarpCharges"
			: chargePrestige && !COutpostUI.PlayerHasSufficientCurrency(liveEvent.m_prestigeCost, 2) ? "Prestige" : null;
		if (missing != null)
		{
			COutpostUI.ShowNotEnough(missing);
			return;
		}
		if (chargeWarp)
			CWarpChargeManager.Singleton.WarpCharges -= liveEvent.m_warpChargeCost;
		if (chargePrestige)
		{
			CHonorGlobals.Singleton.PlayerData.SpendCurrency(liveEvent.m_prestigeCost, 2);
			CHonorGlobals.Singleton.PlayerData.SaveCurrency();
		}
		CWindowManager.Singleton.CloseWindow("NewsPage");
		live.StartLiveEvent(difficulty);
	}
}
