/*
 * Popup for one player officer. Setup stores the officer, fills the card and description,
 * refreshes the controls and shows the upgrade hint. UpdateButtons derives every control from the
 * officer's state: while idle it shows the upgrade button with next-level price and time, and
 * while upgrading it shows the finish-early price and a countdown. Upgrading or finishing goes
 * through the officer, broadcasts "SetupOfficers" to open windows and closes. A purchase the
 * player cannot afford opens a dialog leading to the premium store. Cancelling asks for
 * confirmation first.
 */
using System;
using UnityEngine;

#pragma warning disable 0108

public class COfficerPopup : CWindow
{
	public COfficerUI m_officerUI;
	public UIButton m_upgradeButton;
	public UILabel m_upgradeMessage;
	public UILabel m_priceLabel;
	public UISprite m_priceSprite;
	public UILabel m_cantUpgradeLabel;
	public UIButton m_finishUpgradeButton;
	public GameObject m_cancelButton;
	public UILabel m_finishPriceLabel;
	public UILabel m_description;
	public UILabel m_upgradeTime;
	
	public CPlayerOfficer m_officer;
	
    public void Setup(CPlayerOfficer officer)
    {
        m_officer = officer;
        
        if (m_officerUI != null)
        {
            m_officerUI.Setup(m_officer);
        }
        
        m_description.textKey = m_officer.m_data.OfficerDescription;
        UpdateButtons();

        // Hint offset of 161 units down and 159 left from the upgrade button.
        Vector3 offset = -Vector3.up * 161;
        offset -= Vector3.right * 159;
        CHintManager.Singleton.ShowHintEvent(CHintManager.eHintFlags.kOfficerUpgrade, m_upgradeButton.transform, offset, null, null);
    }
	
	/// <summary>
	/// Refreshes only while an upgrade is running so the countdown ticks; an idle popup updates
	/// only through Setup.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (m_finishUpgradeButton.gameObject.activeSelf)
		{
			UpdateButtons();
		}
	}
	
	public void UpdateButtons()
	{
		m_upgradeButton.gameObject.SetActive(m_officer.Upgradeable);
		// The button is shown whenever the officer is upgradeable, but is clickable only if the
		// ship allows it; UpdateColor then redraws its state.
		m_upgradeButton.collider.enabled = m_officer.ShipAllowsUpgrade;
        m_upgradeButton.UpdateColor(true, true);
		m_cantUpgradeLabel.gameObject.SetActive(!m_officer.PlayerCanUpgrade);
		// Finish-early and cancel appear together, and only while upgrade time remains above zero.
		m_finishUpgradeButton.gameObject.SetActive(m_officer.UpgradeTimeRemaining > TimeSpan.Zero);
		m_cancelButton.gameObject.SetActive(m_finishUpgradeButton.gameObject.activeSelf);
		
		if (!m_officer.Upgradeable && !m_officer.Upgrading)
		{
			m_upgradeTime.textKey = "Max Level";
		}
		
		if (!m_finishUpgradeButton.gameObject.activeSelf)
		{
			if (m_upgradeButton.gameObject.activeSelf)
			{
				HonorStatic.COfficerData upgradeData = m_officer.m_data.NextLevelData;
				// The price type indexes s_currencySpriteNames here and s_currencyNames in
				// UpgradeClicked, so both arrays share one order.
				CUtilFunctions.SetSprite(m_priceSprite, CHonorUIRoot.s_currencySpriteNames[upgradeData.m_upgradePriceType]);
				m_priceLabel.text = string.Format("{0:n0}", upgradeData.m_upgradePrice);
				m_priceLabel.color = Color.white;
				m_upgradeMessage.textKey = "Upgrade Officer";
				
				// The two values substituted into "Upgrade_Time" are a line break and a line break
				// followed by the next level's upgrade time.
				m_upgradeTime.text = CUtilFunctions.LocalizeString("Upgrade_Time", "Main", new string[2]{ "\n", "\n" + CUtilFunctions.TimeStringDHMS(m_officer.m_data.NextLevelData.TimeToUpgrade) } , new string[2]);
				
				// Price turns red when the player cannot upgrade. The ship limit is checked before
				// affordability; if neither applies, the label keeps its previous key.
				if (m_cantUpgradeLabel.gameObject.activeSelf)
				{
					m_priceLabel.color = Color.red;
					if (!m_officer.ShipAllowsUpgrade)
					{
						m_cantUpgradeLabel.textKey = "Max_Level_Officer_Ship"; 
					}
					else if (!m_officer.PlayerCanAffordUpgrade)
					{
						m_cantUpgradeLabel.textKey = "CANNOT_AFFORD_UPGRADE";
					}
				}
			}
			else
			{
				m_upgradeMessage.textKey = "Max Level";
				m_cantUpgradeLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			m_cantUpgradeLabel.gameObject.SetActive(false);
			m_finishPriceLabel.text = string.Format("{0:n0}", m_officer.FinishUpgradePrice);
			TimeSpan timeLeft = m_officer.UpgradeTimeRemaining;
			m_upgradeMessage.textKey = "Finish_Early";
			// Seconds are shown only in the last minute: 1h 05m 00s uses TimeStringDHM, while 0h
			// 00m 45s uses TimeStringDHMS.
			if (timeLeft.Days > 0 || timeLeft.Hours > 0 || timeLeft.Minutes > 0)
			{
				m_upgradeTime.text = Language.Get("Upgrading") + "\n" + CUtilFunctions.TimeStringDHM(timeLeft);
			}
			else
			{
				m_upgradeTime.text = Language.Get("Upgrading") + "\n" + CUtilFunctions.TimeStringDHMS(timeLeft);
			}
		}
	}
	
	public void UpdateOfficer()
	{
        if (m_officer != null)
        {
            m_officerUI.UpdateData();
        }
	}
	
	public void FinishUpgrade()
	{
		// A failed finish is treated as running out of prestige and offers the store.
		if (m_officer.FinishUpgradeNow())
		{
			CWindowManager.Singleton.MessageOpenWindows("SetupOfficers");
			Close();
		}
		else
		{
            string title = CUtilFunctions.LocalizeString("OUT_OF_RESOURCE", "Main", "Prestige");
            string description = CUtilFunctions.LocalizeString("MISSING_RESOURCE_MSG", "Main", "Prestige");
            
            CUIManager.Singleton.EnableDialog(title, description, "Cancel", "Marketplace",
                null, GoToMarketPlace, false, null, ModalDialogScript.eModalType.kNone);
		}
	}
	
	private void GoToMarketPlace()
	{
		CWindowManager.Singleton.OpenWindow("PremiumStore");
	}
	
	public void UpgradeClicked()
	{
		if (m_officer.PlayerCanAffordUpgrade)
		{
			m_officer.Upgrade();
			CWindowManager.Singleton.MessageOpenWindows("SetupOfficers");
			// Setup must run before Close, because Close sets m_officer to null.
			Setup(m_officer);
			Close();
		}
		else
		{
            string title = CUtilFunctions.LocalizeString("OUT_OF_RESOURCE", "Main", CHonorUIRoot.s_currencyNames[m_officer.m_data.NextLevelData.m_upgradePriceType]);
            string description = CUtilFunctions.LocalizeString("MISSING_RESOURCE_MSG", "Main", CHonorUIRoot.s_currencyNames[m_officer.m_data.NextLevelData.m_upgradePriceType]);
            
            CUIManager.Singleton.EnableDialog(title, description, "Cancel", "Marketplace",
                null, GoToMarketPlace, false, null, ModalDialogScript.eModalType.kNone);
		}
	}
	
	public virtual void CancelUpgrade()
	{
		if (m_officer != null)
		{
			// Confirming calls CancelUpgradeConfirmed; choosing "Cancel_Cancel" leaves the upgrade
			// running.
			CUIManager.Singleton.EnableDialog("Cancel Upgrade", CUtilFunctions.LocalizeString("Sure_Cancel_Upgrade", "Main", m_officer.m_name, "CharacterNames"),
				"Cancel_Cancel", "Cancel_Confirm", null, CancelUpgradeConfirmed, false, null, ModalDialogScript.eModalType.kNone);
		}
	}
	
	public virtual void CancelUpgradeConfirmed()
	{
		if (m_officer != null)
		{
			m_officer.CancelUpgrade();
		}
		
		// Closes even when no officer is set.
		Close();
	}
	
	public override void Close()
	{
		// UpdateOfficer checks for null, so a "SetupOfficers" message after closing does nothing
		// to the card.
		m_officer = null;
		CWindowManager.Singleton.MessageOpenWindows("ClearSelectedOfficer");
		// Closed by itself, the popup's window is closed through the window manager, which calls back here.
		if (CWindowManager.Singleton.IsWindowOpen("OfficerPopup"))
		{
			CWindowManager.Singleton.CloseWindow("OfficerPopup");
		}
		else
		{
			base.Close();
		}
	}

	/// <summary>An officer changed: the popup's card shows its officer again.</summary>
	void SetupOfficers()
	{
		UpdateOfficer();
	}
}
