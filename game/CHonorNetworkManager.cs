/*
 * Signs the player in to the game's account service through a device-ID anonymous login, Google
 * Play Games or a debug path, and picks the dialogs shown on the way. Login reads the saved
 * HonorLogin file from persistent data: a "GOOGLE_PLAY:" entry starts a silent Google Play login,
 * an "ANON:" entry starts an anonymous one, and a missing file or neither entry loads the tutorial
 * player. A Google Play login runs silent authentication, then noisy authentication if allowed,
 * then an account lookup through IMGameFaceAuthenticate.CR_CheckAccount, which reports to
 * m_matchingAccountFoundCallback. The result handlers open dialogs whose buttons lead to
 * LogIntoExistingAccount, OverwriteExistingAccount or SwitchGoogleAccount, and these end in
 * GameFlow.LoginAccount. State passes between steps through instance fields and static fields on
 * IMGameFaceAuthenticate and IMGameFace, so the callback fields must be set before authentication
 * starts.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames; 

/// <summary>
/// Manages network availability and the login process.
/// </summary>
public class CHonorNetworkManager : MonoBehaviour
{
	#region Members
	/// <summary>
	/// Set by the first instance's Awake; any later instance destroys its own GameObject instead of
	/// replacing this.
	/// </summary>
	public static CHonorNetworkManager s_networkManager;

    /// <summary>
    /// Toggle to enable modal dialogs during login process.
    /// </summary>
    public bool m_loginWithModalDialogs = true;

    /// <summary>
    /// ID for game center.
    /// </summary>
    [HideInInspector]
	public string 	m_gID;
    /// <summary>
    /// Player Captain name filled in with account data.
    /// </summary>
    [HideInInspector]
    public string	m_playerName;
    /// <summary>
    /// Player Commander Specialization filled in with account data.
    /// </summary>
    [HideInInspector]
    public string m_playerPortrait;
    /// <summary>
    /// Login ID for game Center.
    /// </summary>
    [HideInInspector]
	public string 	m_gName;
    /// <summary>
    /// Set true by CheckGCAccount when the ids match, and by the debug and anonymous paths when
    /// m_loginSelected is set; ViewLogin clears it and, if it was true, also clears m_gAuth.
    /// </summary>
    [HideInInspector]
	public bool 	m_gLogin;
    /// <summary>
    /// Flag to determine when player has been authenticated.
    /// </summary>
    [HideInInspector]
	public bool 	m_gAuth;
    /// <summary>
    /// Flag to determine when player has selected the login screen.
    /// </summary>
    [HideInInspector]
	public bool 	m_loginSelected;
    /// <summary>
    /// Flag to determine when player login is in process.
    /// </summary>
    [HideInInspector]
	public bool 	m_connecting;
    /// <summary>
    /// Flag to determine when player is connected.
    /// </summary>
    [HideInInspector]
	public bool 	m_connected;

    [HideInInspector]
    public bool m_waitingAuthentication;

    /// <summary>
    /// Stored by Login and InitialLogin, and called with true by GCLogin and by AnonymousLogin
    /// while connecting; BootHonorLoginFailed clears it.
    /// </summary>
    public IMGameFaceAuthenticate.LoginCallback m_loginFunc;
    public CallbackFunc m_retryConnection;
    /// <summary>
    /// Called with true when Google Play authentication fails for good: a silent failure with
    /// staySilent, or a normal noisy failure.
    /// </summary>
    public IMGameFaceAuthenticate.LoginCallback m_loginFailedCallback;
    /// <summary>
    /// Handed to CR_CheckAccount in GooglePlayActivelySignedIn, so it receives whether a matching
    /// account exists; InitiateGooglePlayLogin overwrites it with its loginFunction argument.
    /// </summary>
    public IMGameFaceAuthenticate.LoginCallback m_matchingAccountFoundCallback;

    /// <summary>
    /// Set to true by OverwriteExistingAccountConfirmed and to false by LogIntoExistingAccount, in
    /// each case just before GameFlow.LoginAccount runs.
    /// </summary>
    public bool m_overwriteExistingAccount;
    /// <summary>
    /// Called with true when the overwrite confirmation is aborted, so the player returns to an
    /// account dialog; each account-found handler assigns it before opening its dialog.
    /// </summary>
    public IMGameFaceAuthenticate.LoginCallback m_abortOverwriteAccountCallback;

    /// <summary>
    /// Counts SwitchGoogleAccount calls for the life of the instance and is never reset here.
    /// </summary>
    int m_numSwitchAccountAttempts;

    #endregion

    #region Methods

    /// <summary>
    /// Gets the singleton instance.
    /// </summary>
    public static CHonorNetworkManager Singleton
	{
		// Null until an instance has run Awake.
		get { return s_networkManager; }
	}
	
	/// <summary>
	/// Gets a value indicating whether the network connection is available.
	/// </summary>
	public bool NetworkAvailable
	{
		get
		{
			// Only NotReachable counts as unavailable; carrier data and local network reachability
			// both return true.
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// MonoBehavior callback to initialize.
	/// </summary>
	public void Awake()
	{          
		// Keeps the first manager; a second one in the scene removes itself.
		if(s_networkManager != null)
		{
			Destroy(gameObject);
			// Returning here stops the duplicate from replacing the singleton or activating the
			// platform a second time.
			return;
		}

		// Activate, a few lines below, makes Social.Active a PlayGamesPlatform, which every later
		// cast of Social.Active depends on.
		s_networkManager = this;
        // Authenticate immediately on platforms other than iOS and Android
        if ((Application.platform != RuntimePlatform.IPhonePlayer) && (Application.platform != RuntimePlatform.Android))
        {
            // On the editor and desktop players the authenticated flag starts true.
            m_gAuth = true;
        }
        // recommended for debugging:
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
	}

    /// <summary>
    /// Takes no arguments, so it fits the dialog button callbacks used by AccountMatchupResult,
    /// while BootHonorLoginFailed fits LoginCallback through its bool parameter.
    /// </summary>
    public void BootHonorLoginFailedCallback()
    {
        BootHonorLoginFailed();
    }
    /// <summary>
    /// Fallback for the boot login: clears the failure state, drops pending login callbacks, turns
    /// modal dialogs back on (Login turns them off for the silent Google path) and continues as the
    /// tutorial player; result is ignored.
    /// </summary>
    public void BootHonorLoginFailed(bool result = true)
    {
        IMGameFace.m_authFailed = false;
        IMGameFace.s_lastServerFail = string.Empty;
        m_loginFailedCallback = null;
        m_loginFunc = null;
        m_loginWithModalDialogs = true;
        CHonorGlobals.Singleton.LoadTutorialPlayer();
    }

    /// <summary>
    /// IMGameFace.m_account must already be set, since its PlayerID becomes the "ac" form field.
    /// </summary>
    public void SetFormAccountVerify( WWWForm form )
    {
        form.AddField("ac", IMGameFace.m_account.PlayerID);
    }

    /// <summary>
    /// Boot entry point, picking a login path from the saved login file.
    /// </summary>
    public void Login( IMGameFaceAuthenticate.LoginCallback loginFunc )
    {
        CIdolDebug.PrintConsole(" CHonorNetworkManager.Login call");
        m_loginFunc = loginFunc;

        string filePath = Application.persistentDataPath + "/HonorLogin";
        CFileWriter reader = new CFileWriter(filePath);

        // No saved file means no earlier login, so the tutorial player loads and loginFunc is
        // stored but not called.
        if( !CFileWriter.FileExists(filePath) )
        {
            CHonorGlobals.Singleton.LoadTutorialPlayer();
            return;
        }

        // The file must be read before GetData; the Google key is checked first, so it wins if
        // both keys are present.
        reader.Read();
        
        m_gName = reader.GetData("GOOGLE_PLAY:");
        // Google Play login in progress
        if (!string.IsNullOrEmpty(m_gName))
        {
            CIdolDebug.PrintConsole("start Google Play Auth");

            // We're trying to login to an existing account, SO we don't want any modal dialogs
            m_loginWithModalDialogs = false;

            // With staySilent true, a failed silent authentication calls BootHonorLoginFailed
            // rather than showing a sign-in prompt; on success the lookup result goes to
            // HandleGoogleAccountMatchingHonorLoginFile, which compares the signed-in ID with the
            // saved one.
            InitiateGooglePlayLogin( new IMGameFaceAuthenticate.LoginCallback(HandleGoogleAccountMatchingHonorLoginFile), new IMGameFaceAuthenticate.LoginCallback( BootHonorLoginFailed ), true);
            return;
        }

        m_gName = reader.GetData("ANON:");
        // Anonymous login in progress
        if (!string.IsNullOrEmpty(m_gName))
        {
            CIdolDebug.PrintConsole("start Anon Auth");
            // LoginAccount is stored as the found-account handler, then InitiateAnonymousLogin
            // calls CheckAccount(true) at once; the saved ANON value is replaced there by the
            // device identifier.
            Singleton.m_matchingAccountFoundCallback = new IMGameFaceAuthenticate.LoginCallback( CHonorGlobals.Singleton.GameFlow.LoginAccount );
            InitiateAnonymousLogin( new IMGameFaceAuthenticate.LoginCallback( CHonorGlobals.Singleton.GameFlow.CheckAccount ), new IMGameFaceAuthenticate.LoginCallback( BootHonorLoginFailed ) );
            return;
        }
        CHonorGlobals.Singleton.LoadTutorialPlayer();
    }

    /// <summary>
    /// Only stores the callback and clears the last server failure; no authentication starts here.
    /// </summary>
    public void InitialLogin( IMGameFaceAuthenticate.LoginCallback loginFunc )
    {
        CIdolDebug.PrintConsole(" CHonorNetworkManager.InitialLogin call");
        IMGameFace.s_lastServerFail = string.Empty;
        m_loginFunc = loginFunc;
    }

    /// <summary>
    /// Close action for the account-creation dialogs: drops the modal and reopens the login window.
    /// </summary>
    public void GoBackToLoginUI()
    {
        CWindowManager.Singleton.CloseWindow("ModalDialog");
        CWindowManager.Singleton.OpenWindow("LoginUI");
    }

    /// <summary>
    /// result is ignored; the parameter only lets it serve as a LoginCallback.
    /// </summary>
    public void FailedToLogIntoGoogleOnAccountCreation(bool result = false)
    {
        CUIManager.Singleton.EnableDialog("LOGIN_FAILED_TITLE", "GOOGLE_LOGIN_FAILED", "OK", GoBackToLoginUI);   
    }

    /// <summary>
    /// Result of a Google account lookup during account creation. On success the account is already
    /// linked, so the message shows the Google name in colour code 1 and the captain name in code
    /// 4, with code 0 after each, and the dialog offers log in, overwrite or switch; with no match
    /// the new account is logged in directly.
    /// </summary>
    public void HandleExistingOnAccountCreation( bool success )
    {
        if( success )
        {
            CIdolDebug.Print("Matching account found.");
            string authStr = Language.Get("THE_ACTIVE_GOOGLE_ACCOUNT") + " " + CHonorUIRoot.s_rarityColorCodes[1] + Social.localUser.userName +
                         CHonorUIRoot.s_rarityColorCodes[0] + " " + Language.Get("ALREADY_ASSOCIATED_WITH") + " " +
                         CHonorUIRoot.s_rarityColorCodes[4] + IMGameFaceAuthenticate.m_captainName +
                         CHonorUIRoot.s_rarityColorCodes[0] + ".";

            // Points the abort action at this method, so aborting an overwrite shows this same
            // dialog again.
            m_abortOverwriteAccountCallback = HandleExistingOnAccountCreation;
            CUIManager.Singleton.EnableLoginDialog( "EXISTING_ACCOUNT_TITLE", authStr, "LOG_INTO_EXISTING", "OVERWRITE_EXISTING", 
                                                    "SWITCH_GOOGLE_ACCOUNT", LogIntoExistingAccount, OverwriteExistingAccount, 
                                                    SwitchGoogleAccount, true, GoBackToLoginUI);
        }
        else
        {
            CIdolDebug.Print("No matching account found.");
            CHonorGlobals.Singleton.GameFlow.LoginAccount(true);
        }
    }

    /// <summary>
    /// This function initiates an anonymous login.
    /// </summary>
    public void InitiateAnonymousLogin( IMGameFaceAuthenticate.LoginCallback loginFunction, IMGameFaceAuthenticate.LoginCallback loginFailedCallback )
    {
        IMGameFace.s_lastServerFail = string.Empty;
        // The device identifier becomes the account ID, replacing any m_gName read from the saved
        // file.
        m_gName = SystemInfo.deviceUniqueIdentifier;
        IMGameFaceAuthenticate.m_uniqueID = m_gName;
        IMGameFaceAuthenticate.m_authMethod = IMGameFaceAuthenticate.authMethod.kAnonymous;
        m_loginFailedCallback = loginFailedCallback;

        // The state above and the failure callback are already set when this check returns early.
        if (loginFunction == null)
        {
            CIdolDebug.PrintErrorConsole("Can't initiate an anonymous login without a login function.");
            return;
        }
        
        // Login to Anonymous Account
        loginFunction(true);
    }

    /// <summary>
    /// Result of an anonymous account lookup; a match offers log in or overwrite, no match creates
    /// and logs in the account.
    /// </summary>
    public void AnonAccountMatchupResult(bool accountExists)
    {
        if( accountExists )
        {
            CIdolDebug.Print("Matching anonymous account found.");
            string authStr = Language.Get("DEVICE_ALREADY_ASSOCIATED") + " " +
                         CHonorUIRoot.s_rarityColorCodes[4] + IMGameFaceAuthenticate.m_captainName +
                         CHonorUIRoot.s_rarityColorCodes[0] + ".";

            m_abortOverwriteAccountCallback = HandleExistingOnAccountCreation;
            // This second assignment is the one that holds, so aborting the overwrite reopens this
            // anonymous dialog.
            m_abortOverwriteAccountCallback = AnonAccountMatchupResult;
            CUIManager.Singleton.EnableLoginDialog( "EXISTING_ACCOUNT_TITLE", authStr, "LOG_INTO_EXISTING", "OVERWRITE_EXISTING", LogIntoExistingAccount,
                                                    OverwriteExistingAccount, true, GoBackToLoginUI);
        }
        else
        {
            CHonorGlobals.Singleton.m_tutorialManager.m_loggingInToExistingAccount = false;
            CHonorGlobals.Singleton.GameFlow.LoginAccount(true);
        }
    }

    /// <summary>
    /// Asks for confirmation first; Abort goes to OverwriteExistingAccountAborted and Confirm to
    /// OverwriteExistingAccountConfirmed.
    /// </summary>
    public void OverwriteExistingAccount()
    {
        CUIManager.Singleton.EnableDialog("OVERWRITE_ACCOUNT_CONFIRMATION_TITLE", "OVERWRITE_ACCOUNT_CONFIRMATION_MESSAGE", "Abort", "Confirm", OverwriteExistingAccountAborted, OverwriteExistingAccountConfirmed, false, null);        
    }
    
    /// <summary>
    /// The tutorial and overwrite flags are set before LoginAccount runs.
    /// </summary>
    public void OverwriteExistingAccountConfirmed()
    {
        if (m_loginWithModalDialogs)
        {
            CUIManager.Singleton.EnableDialog("LOGGING_IN_TITLE", "LOGGING_INTO_EXISTING_ACCOUNT");
        }
        
        CHonorGlobals.Singleton.m_tutorialManager.m_loggingInToExistingAccount = false;
        m_overwriteExistingAccount = true;
        CHonorGlobals.Singleton.GameFlow.LoginAccount(true);
    }

    /// <summary>
    /// Returns to whichever account dialog last set the abort callback; when it is null nothing is
    /// reopened.
    /// </summary>
    public void OverwriteExistingAccountAborted()
    {
        if (m_abortOverwriteAccountCallback != null)
        {
            m_abortOverwriteAccountCallback(true);
        }
    }

    /// <summary>
    /// Clears the current sector entry along with the flags before logging in to the existing
    /// account.
    /// </summary>
    public void LogIntoExistingAccount()
    {
        if (m_loginWithModalDialogs)
        {
             CUIManager.Singleton.EnableDialog("LOGGING_IN_TITLE", "LOGGING_INTO_EXISTING_ACCOUNT");
        }
        m_overwriteExistingAccount = false;
        CHonorGlobals.Singleton.m_tutorialManager.m_loggingInToExistingAccount = true;
        CHonorGlobals.Singleton.m_currentSectorEntry = null;
        CHonorGlobals.Singleton.GameFlow.LoginAccount(true);
    }

    /// <summary>
    /// staySilent is false here, so a failed silent attempt falls through to the noisy prompt;
    /// failures end in ExistingLoginFailed.
    /// </summary>
    public void ExistingAccountConfirm()
    {
        CHonorGlobals.Singleton.m_tutorialManager.m_loggingInToExistingAccount = true;
        InitiateGooglePlayLogin(new IMGameFaceAuthenticate.LoginCallback( AccountMatchupResult ), new IMGameFaceAuthenticate.LoginCallback(ExistingLoginFailed) ,false);
    }

    /// <summary>
    /// Begins a Google Play login, authenticating first if the player is not already signed in.
    /// </summary>
    public void InitiateGooglePlayLogin( IMGameFaceAuthenticate.LoginCallback loginFunction, IMGameFaceAuthenticate.LoginCallback loginFailedCallback, bool staySilent)
    {
        // m_gName is the first unique ID; GooglePlayActivelySignedIn replaces it with the
        // signed-in user's ID.
        IMGameFace.s_lastServerFail = string.Empty;
        IMGameFaceAuthenticate.m_uniqueID = m_gName;
        IMGameFaceAuthenticate.m_authMethod = IMGameFaceAuthenticate.authMethod.kGoogle;
        m_matchingAccountFoundCallback = loginFunction;
        m_loginFailedCallback = loginFailedCallback;

        // Skips authentication when the platform reports the player is already signed in.
        if (((PlayGamesPlatform)Social.Active).IsAuthenticated())
        {
            GooglePlayActivelySignedIn();
        }
        else
        {
            AttemptSilentGooglePlayAuthentication(staySilent);
        }
	}
	
	/// <summary>
	/// Reached once Google Play is signed in: shows the search dialog only in modal mode, sets the
	/// Google auth method and the signed-in user's ID, then runs CR_CheckAccount, which reports to
	/// m_matchingAccountFoundCallback, so that field must be set first.
	/// </summary>
	public void GooglePlayActivelySignedIn()
	{
        CIdolDebug.Print("moist - The Google Play account " + Social.localUser.userName
                        + " is now actively signed in on this device.");

        if (m_loginWithModalDialogs)
        {
            CUIManager.Singleton.EnableDialog("FIND_MATCHING_ACCOUNT_TITLE", "SEARCHING_FOR_MATCHING_ACCOUNT");
        }

        IMGameFaceAuthenticate.m_authMethod = IMGameFaceAuthenticate.authMethod.kGoogle;
        IMGameFaceAuthenticate.m_uniqueID = Social.localUser.id;
        StartCoroutine(IMGameFaceAuthenticate.CR_CheckAccount(m_matchingAccountFoundCallback));
	}

    /// <summary>
    /// result is ignored; closing the dialog runs NoAccountDialogClosed.
    /// </summary>
    public void ExistingLoginFailed(bool result = true)
    {
        CUIManager.Singleton.EnableDialog("LOGIN_FAILED_TITLE", "GOOGLE_LOGIN_FAILED", "OK", NoAccountDialogClosed);        
    }

    /// <summary>
    /// Both conditions must hold to skip the dialogs: with "X" saved and "X" signed in and an
    /// account found, LoginAccount runs; with "Y" signed in, AccountMatchupResult(true) asks the
    /// player instead.
    /// </summary>
    public void HandleGoogleAccountMatchingHonorLoginFile(bool matchingDBAccountFound = false)
    {
        // If the player is already logged into the correct google account
        if( matchingDBAccountFound && m_gName == Social.localUser.id )
        {
            CHonorGlobals.Singleton.GameFlow.LoginAccount(true);            
        }
        // Otherwise, if google accounts don't match
        else
        {
            AccountMatchupResult(matchingDBAccountFound);
        }
    }

    
	/// <summary>
	/// Shows either a confirm-login dialog for the found account or a no-account dialog offering a
	/// switch of Google account.
	/// </summary>
	public void AccountMatchupResult( bool success )
	{
        if (success)
        {
            CIdolDebug.Print("Matching account found.");
            string authStr = Language.Get("CURRENTLY_LOGGED_IN_GOOGLE") + " " + CHonorUIRoot.s_rarityColorCodes[1] + Social.localUser.userName +
                             CHonorUIRoot.s_rarityColorCodes[0] + " " + Language.Get("ABOUT_TO_LOG_IN_AS") + " " + 
                             CHonorUIRoot.s_rarityColorCodes[4] + IMGameFaceAuthenticate.m_captainName +
                             CHonorUIRoot.s_rarityColorCodes[0] + ".";

            m_abortOverwriteAccountCallback = HandleExistingOnAccountCreation;
            // In the silent boot path there is no login UI to go back to, so the exit falls back
            // to the tutorial player, as the no-account dialog's abort does.
            CUIManager.Singleton.EnableLoginDialog("EXISTING_ACCOUNT_TITLE", authStr, "LOG_INTO_EXISTING",
                                                   "SWITCH_GOOGLE_ACCOUNT", LogIntoExistingAccount, SwitchGoogleAccount,
                                                   true, m_loginWithModalDialogs ? (OKPressedCallback)NoAccountDialogClosed : BootHonorLoginFailedCallback);
        }
        else
        {
            CIdolDebug.Print("Matching account not found.");
            string noAcctStr = Language.Get("NO_ACCOUNT_ASSOCIATED") + " " + CHonorUIRoot.s_rarityColorCodes[1] + Social.localUser.userName +
                         CHonorUIRoot.s_rarityColorCodes[0] + ".";

            // Set even though this dialog has no overwrite option.
            m_abortOverwriteAccountCallback = HandleExistingOnAccountCreation;
            // Modal mode returns to the login screen on abort; the silent boot path continues as
            // the tutorial player.
            if (m_loginWithModalDialogs)
            {
                CUIManager.Singleton.EnableLoginDialog("NO_ACCOUNT_FOUND_TITLE", noAcctStr, "SWITCH_GOOGLE_ACCOUNT", "ABORT_LOGIN", SwitchGoogleAccount, NoAccountDialogClosed, false);
            }
            else
            {
                CUIManager.Singleton.EnableLoginDialog("NO_ACCOUNT_FOUND_TITLE", noAcctStr, "SWITCH_GOOGLE_ACCOUNT", "ABORT_LOGIN", SwitchGoogleAccount, BootHonorLoginFailedCallback, false);
            }
        }
    }

    /// <summary>
    /// The trailing true asks the plugin for silent sign-in without its UI; on failure staySilent
    /// chooses between the failure callback and a noisy attempt.
    /// </summary>
    public void AttemptSilentGooglePlayAuthentication( bool staySilent )
    {
        CIdolDebug.Print("Attempting silent Google Play authentication.");
        if (m_loginWithModalDialogs)
        {
            CUIManager.Singleton.EnableDialog("LOGGING_IN_TITLE", "LOGGING_INTO_GOOGLE");
        }

        ((PlayGamesPlatform)Social.Active).Authenticate(( bool success ) =>
        {
            if (success)
            {
                CIdolDebug.Print("Silent Google Play authentication succeeded.");
                GooglePlayActivelySignedIn();
            }
            else if (staySilent)
            {
                CIdolDebug.Print("Silent Google Play authentication failed normally. staySilent = true. Calling m_googleLoginFailedCallback.");
                if (m_loginFailedCallback != null)
                {
                    m_loginFailedCallback(true);
                }
            }
            else
            {
                CIdolDebug.Print("Silent Google Play authentication failed normally. staySilent = false. Attempting noisy authentication next.");
                AttemptNoisyGooglePlayAuthentication();
            }
        }, true);
    }

    /// <summary>
    /// Abnormal failures retry noisy authentication with no limit; only a normal sign-in failure
    /// reaches m_loginFailedCallback.
    /// </summary>
    public void AttemptNoisyGooglePlayAuthentication()
    {
        if (m_loginWithModalDialogs)
        {
            CUIManager.Singleton.EnableDialog("LOGGING_IN_TITLE", "LOGGING_INTO_GOOGLE");
        }
        CIdolDebug.Print("Attempting noisy Google Play authentication.");
        ((PlayGamesPlatform)Social.Active).Authenticate(( bool success ) =>
        {
            if (success)
            {
                CIdolDebug.Print("Noisy Google Play authentication succeeded.");
                GooglePlayActivelySignedIn();
            }
            else
            {
                if (((PlayGamesPlatform)Social.Active).IsNormalSignInFailure() == false)
                {
                    CIdolDebug.Print("Noisy Google Play authentication failed abnormally. Attempting noisy login again.");
                    AttemptNoisyGooglePlayAuthentication();
                }
                else
                {
                    CIdolDebug.Print("Noisy Google Play authentication failed normally.");
                    if (m_loginFailedCallback != null)
                    {
                        m_loginFailedCallback(true);
                    }
                }
            }
        });
    }

    /// <summary>
    /// SignOut is followed by a poll each frame until the plugin reports it finished, so a new
    /// sign-in never starts while the old sign-out is running.
    /// </summary>
    public IEnumerator CR_SignOutOfGooglePlay( bool signInAgain )
    {
        CIdolDebug.Print("Beginning to sign out of Google Play.");
        ((PlayGamesPlatform)Social.Active).SignOut();

        while (((PlayGamesPlatform)Social.Active).IsSignOutInProgress())
        {
            yield return null;
        }

        CIdolDebug.Print("Successfully signed out of Google Play.");

        if (signInAgain)
        {
            CIdolDebug.Print("signInAgain = true, attempting noisy authentication.");
            AttemptNoisyGooglePlayAuthentication();
        }
    }

    /// <summary>
    /// The first call signs out at once; the second and later calls show a device-settings warning
    /// first, and dismissing it signs out anyway.
    /// </summary>
    public void SwitchGoogleAccount()
    {
        m_numSwitchAccountAttempts++;
        if (m_numSwitchAccountAttempts > 1)
        {
            CUIManager.Singleton.EnableDialog("CHECK_DEVICE_SETTINGS_TITLE", "SWITCH_ACCOUNTS_SETTINGS_MESSAGE", "Dismiss", SwitchAccountsWarningDismissed);
            return;
        }

        if (m_loginWithModalDialogs)
        {
            CUIManager.Singleton.EnableDialog("SIGNING_OUT_TITLE", "SIGNING_OUT_OF_GOOGLE");
        }
        
        StartCoroutine(CR_SignOutOfGooglePlay(true));
    }

    public void SwitchAccountsWarningDismissed()
    {
        if (m_loginWithModalDialogs)
        {
            CUIManager.Singleton.EnableDialog("SIGNING_OUT_TITLE", "SIGNING_OUT_OF_GOOGLE");
        }

        StartCoroutine(CR_SignOutOfGooglePlay(true));
    }

    /// <summary>
    /// Resets the login state and shows the existing-account button again so the player can retry.
    /// </summary>
    public void NoAccountDialogClosed()
    {
        CWindowManager.Singleton.CloseWindow("ModalDialog");
        IMGameFace.m_authFailed = false;
        IMGameFace.s_lastServerFail = string.Empty;
        CHonorGlobals.Singleton.m_tutorialManager.m_loggingInToExistingAccount = false;
        CHonorGlobals.Singleton.GameFlow.m_isInLoginFlow = false;
        
        CHonorGlobals.Singleton.m_tutorialManager.m_existingAccountButton.SetActive(true);
    }
    
    /// <summary>
    /// The logging-in dialog is shown here regardless of m_loginWithModalDialogs; a failed
    /// anonymous login goes to GameFlow.NoAccountFound.
    /// </summary>
    public void ExistingAnonAccountConfirm()
    {
        CHonorGlobals.Singleton.m_tutorialManager.m_loggingInToExistingAccount = true;
        CUIManager.Singleton.EnableDialog("LOGGING_IN_TITLE", "LOGGING_INTO_EXISTING_ACCOUNT");
        Singleton.m_matchingAccountFoundCallback = new IMGameFaceAuthenticate.LoginCallback(CHonorGlobals.Singleton.GameFlow.LoginAccount);
       
        Singleton.InitiateAnonymousLogin( new IMGameFaceAuthenticate.LoginCallback( CHonorGlobals.Singleton.GameFlow.CheckAccount ), new IMGameFaceAuthenticate.LoginCallback( CHonorGlobals.Singleton.GameFlow.NoAccountFound) );    
    }
	
	/// <summary>
	/// With m_loginSelected the given identity becomes current, using name as the unique ID, and
	/// m_loginFunc is called; otherwise the id is only compared with the stored one.
	/// </summary>
	public void GCLogin( string id, string name )
	{
        CIdolDebug.Print("GCLogin call");
		if(m_loginSelected)
		{
			m_gName = name;
			m_gID = id;
			IMGameFaceAuthenticate.m_uniqueID = m_gName;
			if( m_loginFunc != null)
				m_loginFunc(true);
		}
		else
		{
			CheckGCAccount( id, name );
		}
	}
	
	/// <summary>
	/// Debug path: while connecting it saves a "DEBUG:" entry, logs analytics and logs in; Login
	/// does not read that key, so the next boot loads the tutorial player.
	/// </summary>
	public void Authentication_DBG( bool success )
	{
        CIdolDebug.PrintConsole("Auth_DBG " + success);
        IMGameFaceAuthenticate.m_uniqueID = m_gName;
        IMGameFaceAuthenticate.m_authMethod = IMGameFaceAuthenticate.authMethod.kDebug;
        if (m_connecting)
        {
            string filePath = Application.persistentDataPath + "/HonorLogin";
            CFileWriter writer = new CFileWriter(filePath);
            // If we already have saved data, clear it
            if (CFileWriter.FileExists(filePath))
            {
                // Read then Clear drops any saved entries, so only the new key is left in the
                // file.
                writer.Read();
                writer.Clear();
                writer.Add("DEBUG:", m_gName);
                writer.Save();
            }
            else
            {
                writer.Add("DEBUG:", m_gName);
                writer.Save();
            }
            CAnalyticsManager.PlayerLogin(m_gName);
            CHonorGlobals.Singleton.GameFlow.LoginAccount(true);
        }
        else if (m_loginSelected)
        {
            m_gLogin = true;
            GCLogin("G:1", "Debug_Player");
        }
        else
        {
            CheckGCAccount("G:1", "Debug_Player");
        }

        // Both flags are cleared on every branch.
        m_connecting = false;
        m_connected = false;
	}
	
	/// <summary>
	/// Same shape as the debug path, but it saves an "ANON:" entry, which Login reads at the next
	/// boot, and calls m_loginFunc instead of LoginAccount.
	/// </summary>
	public void AnonymousLogin()
	{
        IMGameFaceAuthenticate.m_uniqueID = m_gName;
        IMGameFaceAuthenticate.m_authMethod = IMGameFaceAuthenticate.authMethod.kAnonymous;

		if(m_connecting)
		{
            string filePath = Application.persistentDataPath + "/HonorLogin";
            CFileWriter writer = new CFileWriter(filePath);
            // If we already have saved data, clear it
            if (CFileWriter.FileExists(filePath))
            {
                writer.Read();
                writer.Clear();
                writer.Add("ANON:", m_gName);
                writer.Save();
            }
            else
            {
                writer.Add("ANON:", m_gName);
                writer.Save();
            }

			if( m_loginFunc != null )
				m_loginFunc( true );
		}
		else if( m_loginSelected )
		{
			m_gLogin = true;
			GCLogin( "G:1", "Debug_Player" );
		}
		else
		{
			CheckGCAccount( "G:1", "Debug_Player" );
		}
        // Both flags are cleared on every branch.
        m_connecting = false;
        m_connected = false;
	}
	
	#region GameCenterStuff
	/// <summary>
	/// A match marks the player logged in and takes the given name; a mismatch only logs both
	/// pairs; a null id throws a NullReferenceException.
	/// </summary>
	public void CheckGCAccount( string id, string name )
	{
		if( id.Equals( m_gID ) )
		{
			m_gLogin = true;
			m_gName = name;
		}
		else
		{
            CIdolDebug.PrintConsole("id " + id + " name " + name);
            CIdolDebug.PrintConsole("gid " + m_gID + " name " + m_gName);
		}
	}
	
	/// <summary>
	/// Clears the stored identity; m_gAuth is cleared only when a login was active.
	/// </summary>
	public void ViewLogin()
    {
        CIdolDebug.PrintConsole("View Login");
        if (m_gLogin)
        {
            CIdolDebug.PrintConsole("Sign out of Google Play");
            m_gAuth = false;
        }

		m_gLogin = false;
		m_gName = string.Empty;
		m_gID = string.Empty;
		CIdolDebug.PrintConsole("touch turned off");
    }
    #endregion
    #endregion
}
