/*
 * Runs the first-login screen where the player types a name and picks a portrait before an account
 * is made. Awake builds one portrait per entry in the static data cache by cloning the prefab
 * portrait, and wires each click to PortraitSelected. Open restores the last server error and
 * stored name, selects the first portrait and marks the account creation flow. AcceptClicked and
 * AnonClicked share the same cleaning and checks, write name and portrait texture name to the
 * network manager, close this window and show a waiting dialog. AcceptClicked then hands off to
 * FirstTimeLogin, while AnonClicked starts an anonymous login.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class CLoginUI : CModalWindow
{
    public UILabel m_errorMessage;
    public UIInput m_nameInput;
    public CPlayerPortrait m_portrait;
    public Transform m_hintLocatorLoginPopUp;
    public UILabel m_benefits;
    public UILabel m_loginWith;
    public UILabel m_loginWithout;
    /// <summary>Asks for an account the player already has, with or without Google Play.</summary>
    public GameObject m_existingAccountButton;

    /// <summary>
    /// Local x offset between portraits: portrait i sits at the prefab's x plus 265 times i, so
    /// index 2 is 530 units right.
    /// </summary>
    protected float m_portraitSpacing = 265.0f;

    protected CPlayerPortrait m_selectedPortrait;

    /// <summary>
    /// Index 0 is always the prefab portrait; later entries are clones.
    /// </summary>
    protected List<CPlayerPortrait> m_portraits = new List<CPlayerPortrait>();
    
    // Use this for initialization
    public override void Awake()
    {
        if (m_portrait != null)
        {
			//first portrait is provided in prefab
            m_portraits.Add(m_portrait);
			
			//instantiate each additional one to match the number of portraits
            for (int i = 0; i < CStaticDataCache.Singleton.m_playerPortraits.Count; i++)
            {
                // The list starts with one entry and gains one per pass, so every index from 1 up
                // gets a new clone. With no cached portraits the loop never runs and the prefab
                // portrait gets no texture or click callback.
                if (i == m_portraits.Count)
                {
                    GameObject newPortrait = CUtilFunctions.InstantiateSharedParent(m_portrait.gameObject);
                    // The clone starts at the prefab's position, so the offset is measured from
                    // the first portrait.
                    Vector3 pos = newPortrait.transform.localPosition;
                    pos.x += m_portraitSpacing * i;
                    newPortrait.transform.localPosition = pos;
                    m_portraits.Add(newPortrait.GetComponent<CPlayerPortrait>());
                }
                m_portraits[i].SetTexture(CStaticDataCache.Singleton.m_playerPortraits[i]);
                m_portraits[i].m_clickedCallback = PortraitSelected;
            }
        }
		
		m_benefits.gameObject.SetActive(false);
		m_loginWith.textKey = "Login with Google Play";
		m_loginWithout.textKey = "Login without Google Play";
		// The network manager shows the button again when no account is found.
		CHonorGlobals.Singleton.m_tutorialManager.m_existingAccountButton = m_existingAccountButton;
    }
    
    public override void Open()
    {
        base.Open();
        m_errorMessage.textKey = IMGameFace.s_lastServerFail;
        m_nameInput.value = CHonorNetworkManager.Singleton.m_playerName;

        // Selects the prefab portrait on every open, removing the highlight from any earlier
        // choice.
        PortraitSelected(m_portrait);

        CHonorGlobals.Singleton.GameFlow.m_isInAccountCreationFlow = true;
    }

    public void AcceptClicked()
    {
        // Drops everything but ASCII letters, digits and spaces, and writes the result back so the
        // player sees it; "Zoë_1" becomes "Zo1". A name of only spaces stays non-empty and passes.
        m_nameInput.value = Regex.Replace(m_nameInput.value, "[^a-zA-Z0-9 ]", string.Empty);

        if (!string.IsNullOrEmpty(m_nameInput.value) && m_selectedPortrait != null)
        {
            CHonorNetworkManager.Singleton.m_playerName = m_nameInput.value;
            // The portrait is saved as its texture's name, not as an index.
            CHonorNetworkManager.Singleton.m_playerPortrait = m_selectedPortrait.m_texture.mainTexture.name;
            CWindowManager.Singleton.CloseLastWindow();
            CUIManager.Singleton.EnableDialog("Creating Account", "FIRST_LOGIN", ModalDialogScript.eModalType.kNone);
            CHonorGlobals.Singleton.GameFlow.FirstTimeLogin();
        }
        else
        {
            // An empty name is reported ahead of a missing portrait.
            if (string.IsNullOrEmpty(m_nameInput.value))
            {
                m_errorMessage.textKey = "Please type in a name";
            }
            else
            {
                m_errorMessage.textKey = "Select_Portrait";
            }
        }
    }

    public void AnonClicked()
    {
		m_nameInput.value = Regex.Replace(m_nameInput.value, "[^a-zA-Z0-9 ]", string.Empty);
		
		if (!string.IsNullOrEmpty(m_nameInput.value) && m_selectedPortrait != null)
		{
			CHonorNetworkManager.Singleton.m_playerName = m_nameInput.value;
			CHonorNetworkManager.Singleton.m_playerPortrait = m_selectedPortrait.m_texture.mainTexture.name;
			CWindowManager.Singleton.CloseLastWindow();
			CUIManager.Singleton.EnableDialog("Creating Account", "FIRST_LOGIN", ModalDialogScript.eModalType.kNone);
			// Set before the anonymous login starts, so a reported account match goes to the
			// anonymous handler.
			CHonorNetworkManager.Singleton.m_matchingAccountFoundCallback = CHonorNetworkManager.Singleton.AnonAccountMatchupResult;
			// Marks this path as a new account rather than an existing one.
			CHonorGlobals.Singleton.m_tutorialManager.m_loggingInToExistingAccount = false;
			CHonorNetworkManager.Singleton.InitiateAnonymousLogin(CHonorGlobals.Singleton.GameFlow.CheckAccount, CHonorGlobals.Singleton.GameFlow.LoginAccount);
		}
		else
		{
			if (string.IsNullOrEmpty(m_nameInput.value))
			{
				m_errorMessage.textKey = "Please type in a name";
			}
			else
			{
				m_errorMessage.textKey = "Select_Portrait";
			}
		}
	}
    
    public void ExistingAccountClicked()
    {
        // Hidden at once so the confirmation runs only once per showing of the button.
        m_existingAccountButton.SetActive(false);
        CHonorNetworkManager.Singleton.ExistingAccountConfirm();
    }

    public void ExistingAnonAccountClicked()
    {
        m_existingAccountButton.SetActive(false);
        CHonorNetworkManager.Singleton.ExistingAnonAccountConfirm();
    }

    //Player Portrait Selection
    public void PortraitSelected(CUIEventReceiver selectedPortrait)
    {
        // Clears the old highlight so only one portrait is shown as selected.
        if (m_selectedPortrait != null)
        {
            m_selectedPortrait.SetSelected(false);
        }
        // The cast throws InvalidCastException if the receiver is not a CPlayerPortrait.
        m_selectedPortrait = (CPlayerPortrait)selectedPortrait;
        m_selectedPortrait.SetSelected(true);
    }
}
