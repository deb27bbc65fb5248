using UnityEngine;

/// <summary>
/// Runs one engagement: the player's ship against the AI's (or another player's) ship.
/// </summary>
public class CEngagementManager : MonoBehaviour
{
	public static CEngagementManager Singleton { get; private set; }

	void Awake()
	{
		Singleton = this;
	}

	/// <summary>Whether the player won the engagement just fought.</summary>
	public bool PlayerVictorious { get; set; }

	/// <summary>
	/// Ends the encounter once the after-combat screens are done: PvP is left, the encounter
	/// unloaded and the windows closed.
	/// </summary>
	public void EndEncounter()
	{
		if (CPvPManager.Singleton.m_playingPvP)
			CPvPManager.Singleton.ExitPvP();
		EncounterManager.Singleton.UnloadEncounter();
		CWindowManager.Singleton.ClearWindowStack();
	}

	/// <summary>
	/// After a loss the player fights on: the continue cost is paid in premium currency (free in
	/// the tutorial) and saved, and combat starts again.
	/// </summary>
	public void ContinueAfterLoss()
	{
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		if (!player.m_data.m_tutorialMode)
		{
			player.SpendCurrency(CStaticDataCache.Singleton.m_globalStaticValues.m_continueCombatCost, 2);
			player.SaveCurrency();
		}
		CHonorUIRoot.Singleton.StartCombat();
	}
}
