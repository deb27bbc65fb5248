using UnityEngine;
using HonorStatic;

public class CCargoPodPopupUI : CModalWindow
{
	public CCargoPodUI m_podUI;
    public GameObject m_leaderboardStandings;
    public UILabel m_leaderboardPlayerName;
    public UILabel m_leaderboardRank;

	public override void Open()
	{
		base.Open();
        // A live event's prize pod is the pod of the rarity the server named as its prize.
        if (CLiveEventManager.Singleton.m_claimingPrizePod)
            m_podUI.m_rarity = (eItemRarity)CLiveEventManager.Singleton.m_unclaimedPrizePodID;
        m_podUI.Setup();
        CHonorGlobals.Singleton.m_toggleLights.Hide(); // Turn off lights when in 2D menu	
		
		if(CLiveEventManager.Singleton.m_claimingPrizePod)
        {
            // A leaderboard size of -1 hides the standings panel.
            m_leaderboardStandings.SetActive(!(CLiveEventManager.Singleton.m_prizePodLeaderboardNumPlayers == -1));
            m_leaderboardPlayerName.text = CLiveEventManager.Singleton.GetPlayerNameForLeaderboard();
            // Shows the position out of the total, with thousands separators, for example "1,204 /
            // 5,000".
            m_leaderboardRank.text = string.Format("{0:n0}",CLiveEventManager.Singleton.m_prizePodFinalLeaderboardPosition) + " / " + string.Format("{0:n0}", CLiveEventManager.Singleton.m_prizePodLeaderboardNumPlayers);
        }     
        else
        {
            m_leaderboardStandings.SetActive(false);
        }
	}
	
	/// <summary>The close button: the popup closes through the window manager.</summary>
	public void CloseClicked()
	{
		CWindowManager.Singleton.CloseWindow("CargoPodPopup");
	}

	public override void Close()
	{
        // On pod closing, if it's a pod given out from a live event, refresh the inventory 
        // This is necessary because the lootTable won't be updated automatically in this situation
		if(CLiveEventManager.Singleton.m_claimingPrizePod)
		{
			// The flag is cleared before the refresh, so the next pod that opens is not treated as
			// a prize pod.
			CLiveEventManager.Singleton.m_claimingPrizePod = false;
			
			CShipOverviewUI shipOv = CWindowManager.Singleton.GetWindow("ShipOverview") as CShipOverviewUI;
			if(shipOv != null)
				shipOv.m_inventory.Setup();
		}
		
        base.Close();
        CWindowManager.Singleton.MessageOpenWindows("CargoPodPopupClosed");  // Excludes PremiumStore, which is enabled but not open at this point   
        CHonorGlobals.Singleton.m_toggleLights.Show(); // Turn lights back on when no longer displaying 2D menu (does not check to ensure that there are no other 2D menus will be up if this closes)     		
	}
}
