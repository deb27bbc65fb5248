/*
 * Shows the screens that follow a battle and routes the player on from them. On open, a PvP-type
 * encounter hides the victory, defeat, story and rank screens, then shows the PvP rank screen when
 * PvP is being played, the victory loot when the player won, or the defeat screen. Any other
 * encounter goes straight to ContinuePastVictoryScreen, which shows a post-battle story when the
 * encounter's victory data has a start response and otherwise ends the encounter. The rank screen
 * first shows the player's previous stars and, after a one-second coroutine, the new count and the
 * change. EndEncounter and ContinueEncounter also stop, or resume, the Everyplay recording around
 * the engagement manager's calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HonorStatic;

public class CAfterCombatUI : CWindow
{
	public CEncounterVictoryScreen m_victoryScreen;
	public CEncounterDefeatScreen m_defeatScreen;
    public CPostEncounterStoryScreen m_storyScreen;
	public GameObject m_recordingEnabledButtons;
	public GameObject m_recordingDisabledButtons;
    public GameObject m_pvpRankScreen;
    public GameObject m_pvpRankLossGroup;
    public GameObject m_pvpRankWinGroup;
    /// <summary>
    /// A star sprite takes the active colour when its index is below the player's stars within the
    /// current rank, and the inactive colour otherwise.
    /// </summary>
    public Color m_activeStarColor;
    public Color m_inactiveStarColor;
    public UILabel m_playerNameLabel;
    public UILabel m_rankLabel;
    public UILabel m_rankNameLabel;
    public UILabel m_rankDelta;
    public UILabel m_starDelta;
    /// <summary>
    /// Star sprites in rank order; the rank-change coroutine reads element 2 directly for a
    /// remainder of 3, so that path needs at least three sprites.
    /// </summary>
    public UISprite[] m_stars;
    /// <summary>A leaderboard event's rank and score, counted up after its battle.</summary>
    public GameObject m_leaderboard;
    public UILabel m_leaderboardRank;
    public UILabel m_leaderboardScore;
	
    /// <summary>
    /// Looked up lazily from the UI root in SetupCameras and switched off again in Close.
    /// </summary>
    private Camera m_backdropCamera;
    public Transform m_hintLocatorLootPopUp;
    public Transform m_hintLocatorSystemDamagePopUp;
    public UIRect m_damageReportRect;
    /// <summary>
    /// Set back to false each time a PvP-type encounter opens this window.
    /// </summary>
    public bool m_cargoPodOpened = false;

    //--------------------------------------------------------------------------
	public override void Awake()
	{
        base.Awake();
	}
	
	//--------------------------------------------------------------------------
	public override void Open()
	{
        base.Open();

        // The leaderboard panel shows only in a live event that is a leaderboard event, and its
        // counters are started with this battle's outcome.
        bool leaderboardBattle = CLiveEventManager.Singleton.m_playingLiveEvent && CLiveEventManager.Singleton.IsLeaderboardEvent();
        m_leaderboard.SetActive(leaderboardBattle);
        if (leaderboardBattle)
            CLiveEventManager.Singleton.IncrementLeaderboardRankAndScoreUI(m_leaderboardRank, m_leaderboardScore, CEngagementManager.Singleton.PlayerVictorious);

		if (EncounterManager.Singleton.m_encounterData.m_encounterType == HonorEnum.eEncounterType.kPVP)
		{
			m_victoryScreen.gameObject.SetActive(false);
			m_defeatScreen.gameObject.SetActive(false);
			m_storyScreen.gameObject.SetActive(false);
            m_pvpRankScreen.SetActive(false);

            // Each post-battle visit starts with the pod flag cleared.
            m_cargoPodOpened = false;

			// The checks run in priority order: a PvP match always gets the rank screen, whatever
			// the outcome; loot or defeat apply only to other PvP-type encounters.
			if (CPvPManager.Singleton.m_playingPvP)
				DisplayPvPRankScreen();
			else if (CEngagementManager.Singleton.PlayerVictorious)
				m_victoryScreen.DisplayLoot();
			else
				m_defeatScreen.Display();
		}
		else
		{
			// Non-PvP encounters never show the victory or defeat screen from here.
			ContinuePastVictoryScreen();
        }
	}
	
	//--------------------------------------------------------------------------
	public override void Close()
	{
		base.Close();
		
		// want to turn backdrop camera off when this is closed
		if(m_backdropCamera != null)
		    m_backdropCamera.gameObject.SetActive(false);
		
		// All three sub-screens are hidden so the next Open starts with none showing; the rank
		// screen is not hidden here, but Open hides it for PvP-type encounters.
		m_victoryScreen.Hide();
		m_defeatScreen.Hide();
		m_storyScreen.Hide();
	}
	
	//--------------------------------------------------------------------------
	public void ContinuePastVictoryScreen()
	{
        HonorData.Encounter encounter = EncounterManager.Singleton.m_encounterData;
	    // A story exists only when both the victory data and its start response are present; the
	    // story screen is passed this window.
	    if (encounter.m_victory != null && encounter.m_victory.m_startResponse != null)
		{
			m_victoryScreen.Hide();
			m_storyScreen.Display(this);
		}
		else
		{
			EndEncounter();
		}
	}

	//--------------------------------------------------------------------------
	public void EndEncounter()
	{
		CEngagementManager.Singleton.EndEncounter();

        // Pausing an active recording first makes the following IsPaused check hold, so both an
        // active recording and one already paused end up stopped.
        if (Everyplay.IsSupported() && Everyplay.IsRecordingSupported())
        {
            if (Everyplay.IsRecording())
            {
                Everyplay.PauseRecording();
            }
            if (Everyplay.IsPaused())
            {
                Everyplay.StopRecording();
            }
        }
    }
	
	//--------------------------------------------------------------------------
	public void ContinueEncounter()
	{
        // Tutorial mode lets the player continue whether or not the currency check passes.
        if (COutpostUI.PlayerHasSufficientCurrency(CStaticDataCache.Singleton.m_globalStaticValues.m_continueCombatCost, 2) || CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode)
		{
            // A recording paused by EndEncounter's path picks up again as combat resumes.
            if (Everyplay.IsSupported() && Everyplay.IsRecordingSupported() && Everyplay.IsPaused())
            {
                Everyplay.ResumeRecording();
            }
            CEngagementManager.Singleton.ContinueAfterLoss();
		}
		else
		{
			string title = CUtilFunctions.LocalizeString("OUT_OF_RESOURCE", "Main", "Prestige", "Main");
			string message = CUtilFunctions.LocalizeString("MISSING_RESOURCE_MSG", "Main", "Prestige", "Main");
			// Without enough currency, a dialog offers Cancel and Marketplace, with
			// GoToMarketPlace as its callback, which opens the premium store.
			CUIManager.Singleton.EnableDialog( title, message, "Cancel", "Marketplace", null, GoToMarketPlace, false, null, ModalDialogScript.eModalType.kNone);
		}
	}

	//--------------------------------------------------------------------------
	public void InstantReplayButtonClicked()
	{
        if (Everyplay.IsSupported() && Everyplay.IsRecordingSupported())
            Everyplay.PlayLastRecording();
	}
	
	//--------------------------------------------------------------------------
	void GoToMarketPlace()
	{
		CWindowManager.Singleton.OpenWindow("PremiumStore");
	}
	
	//--------------------------------------------------------------------------
	void SetupCameras()
	{
		// The backdrop camera is cached on first use, then shown while the 3D view camera is
		// hidden; Close switches the backdrop off again.
		if(m_backdropCamera == null)
		    m_backdropCamera = CHonorUIRoot.Singleton.BackdropCamera;
		
		if(m_backdropCamera != null)
		    m_backdropCamera.gameObject.SetActive(true);
		
        CHonorGlobals.Singleton.Camera3DView.gameObject.SetActive(false);
	}

    //--------------------------------------------------------------------------
    public void DisplayPvPRankScreen()
    {
        m_pvpRankScreen.SetActive(true);
        // Both delta labels stay hidden until the coroutine has the new standing.
        m_rankDelta.gameObject.SetActive(false);
        m_starDelta.gameObject.SetActive(false);

        if (CEngagementManager.Singleton.PlayerVictorious)
        {
            if (!CPvPManager.Singleton.m_playingPvPAgainstPlayer) // AI battles need to send PvP results, otherwise we can just wait for opponent's results
                CPvPManager.Singleton.SendPvPAIVictory();

            m_pvpRankWinGroup.SetActive(true);
            m_pvpRankLossGroup.SetActive(false);
        }
        else
        {
            m_pvpRankLossGroup.SetActive(true);
            m_pvpRankWinGroup.SetActive(false);
        }
        
        // Stars come from the player's previous PvP points, so this first view shows the standing
        // from before this battle.
        int numStars = CHonorGlobals.Singleton.PlayerData.PvPPreviousPoints;
        CPvPRankData rankData = CStaticDataCache.GetRankData(numStars);
        int rank = rankData.m_level;
        string rankName = rankData.m_rankName;
        // The remainder is the stars past the rank's own star value: for example, 7 stars in a
        // rank whose data holds 6 leaves 1, which lights only the first sprite.
        int starRemainder = numStars - rankData.m_stars;

        m_rankLabel.text = "Rank " + rank;
        m_rankNameLabel.text = rankName;
        m_playerNameLabel.text = CHonorGlobals.Singleton.PlayerData.m_data.PvpName;

        // Sprite i lights when the remainder exceeds i, so a remainder of 2 lights sprites 0 and
        // 1.
        for (int i = 0; i < m_stars.Length; ++i)
        {
            UISprite starSprite = m_stars[i];

            if (starRemainder > i)
            {
                starSprite.color = m_activeStarColor;
            }
            else
            {
                starSprite.color = m_inactiveStarColor;
            }
        }


        StartCoroutine(CR_DisplayPvPRankChange());
    }

    //--------------------------------------------------------------------------
    public IEnumerator CR_DisplayPvPRankChange()
    {
        // The one-second wait leaves the old standing on screen before the change is shown.
        yield return new WaitForSeconds(1.0f);

        int numStars = 0;
        int starDelta = 0;

        // With no PvP data the count and the delta stay 0, so the rank for zero stars is shown.
        if(CHonorGlobals.Singleton.PlayerData.m_pvpData.Count > 0)
        {
            CPvPData pvpData = CHonorGlobals.Singleton.PlayerData.m_pvpData[0];
            // The delta is the first PvP record's points minus its previous points: 9 and 7 give
            // +2.
            starDelta = pvpData.m_points - pvpData.m_previousPoints;
            numStars = pvpData.m_points;
        }

        CPvPRankData rankData = CStaticDataCache.GetRankData(numStars);
        int rank = rankData.m_level;
        string rankName = rankData.m_rankName;
        int starRemainder = numStars - rankData.m_stars;

        // A gain gets a plus sign and green; a loss keeps the minus sign from ToString and turns
        // red; zero takes the middle branch and turns blue.
        if (starDelta > 0)
        {
            m_starDelta.text = "+" + starDelta.ToString();
            m_starDelta.color = Color.green;
        }
        else if (starDelta == 0)
        {
            m_starDelta.text = "-" + starDelta.ToString();
            m_starDelta.color = Color.blue;
        }
        else
        {
            m_starDelta.text = starDelta.ToString();
            m_starDelta.color = Color.red;
        }

        m_starDelta.gameObject.SetActive(true);
        
        m_rankLabel.text = "Rank " + rank;
        m_rankNameLabel.text = rankName;

        for (int i = 0; i < m_stars.Length; ++i)
        {
            UISprite starSprite = m_stars[i];

            if (starRemainder > i)
            {
                starSprite.color = m_activeStarColor;
            }
            else
            {
                starSprite.color = m_inactiveStarColor;
            }
        }

        // The rank delta label shows only in the cases below that move the delta text onto it;
        // otherwise the star delta label is moved over a star.
        m_rankDelta.gameObject.SetActive(false);
        switch (starRemainder)
        {
            // With a remainder of 0, a loss puts the label over the first sprite; a gain or no
            // change moves the text and colour onto the rank delta label and hides the star label.
            case 0:
                if (starDelta < 0)
                {
                    UISprite starSprite = m_stars[0];
                    m_starDelta.transform.localPosition = starSprite.transform.localPosition;                    
                }
                else
                {
                    m_rankDelta.gameObject.SetActive(true);
                    m_starDelta.gameObject.SetActive(false);
                    m_rankDelta.text = m_starDelta.text;
                    m_rankDelta.color = m_starDelta.color;
                }
                break;
            // A loss points at sprite [remainder], the star just emptied; a gain points at sprite
            // [remainder - 1], the last lit one. For example, a gain with remainder 2 points at
            // sprite 1.
            case 1:
            case 2:
                if (starDelta < 0)
                {
                    UISprite starSprite = m_stars[starRemainder];
                    m_starDelta.transform.localPosition = starSprite.transform.localPosition;
                }
                else
                {
                    UISprite starSprite = m_stars[starRemainder - 1];
                    m_starDelta.transform.localPosition = starSprite.transform.localPosition;
                }
                break;
            // With a remainder of 3, a loss moves the delta onto the rank label, and a gain points
            // at the third sprite; a remainder with no case leaves the label where it was.
            case 3:
                if (starDelta < 0)
                {
                    m_rankDelta.gameObject.SetActive(true);
                    m_starDelta.gameObject.SetActive(false);
                    m_rankDelta.text = m_starDelta.text;
                    m_rankDelta.color = m_starDelta.color;
                }
                else
                {
                    UISprite starSprite = m_stars[2];
                    m_starDelta.transform.localPosition = starSprite.transform.localPosition;
                }
                break;
        }
    }

    //--------------------------------------------------------------------------
    public void ContinuePastPvPRankClicked()
    {
        m_pvpRankScreen.SetActive(false);

        // If the local PvP state is back on the pre-combat screen, the encounter is unloaded
        // without loot or EndEncounter.
        if (CPvPManager.Singleton.m_localUserPvPState == CPvPManager.eLocalUserPvPState.kOnPreCombatScreen)
        {
            EncounterManager.Singleton.UnloadEncounter();            
        }
        else if ( CEngagementManager.Singleton.PlayerVictorious) // A win, also by the opponent's disconnect: only a winner is allowed to buy the extra cargopod.
        {
            m_victoryScreen.DisplayLoot();
        }            
        else
        {
            EndEncounter();
        }
    }
}
