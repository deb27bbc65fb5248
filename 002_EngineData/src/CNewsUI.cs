using UnityEngine;

/// <summary>
/// The news page (window "NewsPage"): the current live event's instructions, one part per event
/// type (CLiveEventDef.eType), with the leaderboard event's rules or standings and its battle costs,
/// as the live event manager fills them.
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
}
