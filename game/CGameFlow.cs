/*
 * Runs the game's startup chain and later sector changes and travel. Start or RetryNetwork checks
 * the network and version-checks static data, StaticDataLoaded builds the static data cache, and
 * StaticDataCacheLoaded starts the login. LoginAccount then authenticates, and LoggedIn,
 * PlayerLoaded, PlayerShipLoaded and SectorLoadedCallback each start the next step through a
 * callback or coroutine. A missing network or a failed version check reopens NoConnection and
 * registers RetryNetwork as the network manager's retry hook. State is shared through singletons,
 * mainly CHonorGlobals, CHonorNetworkManager and CWindowManager, plus the two public flags below.
 */
using HonorStatic;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class CGameFlow : MonoBehaviour
{
    public delegate void NameSetCallback();

    /// <summary>
    /// Only cleared in this class, in NoAccountDialogClosed, when a login to an existing account
    /// ends with no account found.
    /// </summary>
    public bool m_isInLoginFlow;
    /// <summary>
    /// Only cleared in this class, by LoginAccount just before it starts authentication.
    /// </summary>
    public bool m_isInAccountCreationFlow;

    /// <summary>
    /// Unity entry point: with no network it shows NoConnection and waits for RetryNetwork,
    /// otherwise it opens the session analytics event and splash screens and starts the static data
    /// version check.
    /// </summary>
    private void Start()
    {
        if (!IMGameFace.IsNetworkReachable())
        {
            CHonorNetworkManager.Singleton.m_retryConnection = RetryNetwork;
            CWindowManager.Singleton.OpenWindow("NoConnection");
        }
        else
        {
            CAnalyticsManager.GetEvent("Session", eAnalyticsType.kSession).Begin();
            CWindowManager.Singleton.OpenWindow("SplashScreens");
            StaticDatatableManager.Create(this.gameObject);
            // The completion handlers are passed as method names in strings, so renaming
            // StaticDataLoaded or StaticDataFailed must keep these strings in step.
            StaticDatatableManager.Singleton.SetStartCallback(this.gameObject, "StaticDataLoaded", "StaticDataFailed");
            StaticDatatableManager.Singleton.LoadVersions();
            StaticDatatableManager.Singleton.CheckVersions(IMGameFace.m_gameServerURL);
        }
    }

    /// <summary>
    /// Yields until the WWW request completes, then logs the response body when error is null,
    /// otherwise the error text; nothing else is done with the result.
    /// </summary>
    private IEnumerator GetApplifier(WWW www)
    {
        yield return www;

        // check for errors
        if (www.error == null)
        {
            CIdolDebug.PrintConsole("Applifier Ok!: " + www.text);
        }
        else
        {
            CIdolDebug.PrintConsole("Applifier Error: " + www.error);
        }
    }
    /// <summary>
    /// Repeats Start's two branches; on another failure it registers itself again, so the player
    /// can retry any number of times.
    /// </summary>
    private void RetryNetwork()
    {
        if (IMGameFace.IsNetworkReachable())
        {
            CAnalyticsManager.GetEvent("Session", eAnalyticsType.kSession).Begin();
            CWindowManager.Singleton.OpenWindow("SplashScreens");
            StaticDatatableManager.Create(this.gameObject);
            StaticDatatableManager.Singleton.SetStartCallback(this.gameObject, "StaticDataLoaded", "StaticDataFailed");
            StaticDatatableManager.Singleton.LoadVersions();
            StaticDatatableManager.Singleton.CheckVersions(IMGameFace.m_gameServerURL);
        }
        else
        {
            CHonorNetworkManager.Singleton.m_retryConnection = RetryNetwork;
            CWindowManager.Singleton.OpenWindow("NoConnection");
        }
    }
    /// <summary>
    /// The cache build finishes by calling StaticDataCacheLoaded, while the live event and PvP
    /// event checks start at once as coroutines and do not wait for the cache.
    /// </summary>
    private void StaticDataLoaded()
    {
        CStaticDataCache.Create(StaticDataCacheLoaded);

        StartCoroutine(CLiveEventDef.CheckForLiveEvent(true));
        StartCoroutine(CPvPEventDef.CheckForPvPEvent(true));
    }
    /// <summary>
    /// A failed version check offers the same retry as a missing network.
    /// </summary>
    private void StaticDataFailed()
    {
        CHonorNetworkManager.Singleton.m_retryConnection = RetryNetwork;
        CWindowManager.Singleton.OpenWindow("NoConnection");
    }
    /// <summary>
    /// Marks the network manager as connecting before logging in with a null callback.
    /// </summary>
    private void StaticDataCacheLoaded()
    {
        CHonorNetworkManager.Singleton.m_connecting = true;
        CHonorNetworkManager.Singleton.Login(null);
    }
    /// <summary>
    /// Both handlers belong to the network manager, so what follows the Google Play login is
    /// decided there, not in this class.
    /// </summary>
    public void FirstTimeLogin()
    {
        CHonorNetworkManager.Singleton.InitiateGooglePlayLogin(CHonorNetworkManager.Singleton.HandleExistingOnAccountCreation,
            CHonorNetworkManager.Singleton.FailedToLogIntoGoogleOnAccountCreation, false);
    }

    /// <summary>
    /// Removes the saved login file written by UpdateHonorLoginFile, closes any open ModalDialog
    /// window, then shows the no-account dialog whose OK runs NoAccountDialogClosed.
    /// </summary>
    public void NoAccountFound(bool result = true)
    {
        string filename = Application.persistentDataPath + "/HonorLogin";
        if (CFileWriter.FileExists(filename))
        {
            CFileWriter.RemoveFile(filename);
        }

        CWindowManager.Singleton.CloseWindow("ModalDialog");

        CUIManager.Singleton.EnableDialog("No account", "Account does not exist.", "OK",
            NoAccountDialogClosed, ModalDialogScript.eModalType.kNone);
    }
    /// <summary>
    /// Only acts while the tutorial manager is logging in to an existing account: it resets the
    /// auth failure state, shows the existing-account button again and clears both login flags.
    /// </summary>
    public void NoAccountDialogClosed()
    {
        if (CHonorGlobals.Singleton.m_tutorialManager.m_loggingInToExistingAccount)
        {
            IMGameFace.m_authFailed = false;
            // Clearing the last server failure stops LoginAccount's NO_ACCOUNT check from matching
            // again on a later login.
            IMGameFace.s_lastServerFail = string.Empty;
            CHonorGlobals.Singleton.m_tutorialManager.m_existingAccountButton.SetActive(true);
            CHonorGlobals.Singleton.m_tutorialManager.m_loggingInToExistingAccount = false;
            CHonorGlobals.Singleton.GameFlow.m_isInLoginFlow = false;
        }
    }
    /// <summary>
    /// With success false it only forwards to the network manager's login-failed callback, if one
    /// is set. With success true it either treats the login as a missing account or starts
    /// authentication, whose completion is LoggedIn.
    /// </summary>
    public void LoginAccount(bool success = true)
    {
        if (success)
        {
            CIdolDebug.PrintConsole(" CGameFlow.LoginAccount call");
            // Example: a player still in tutorial mode whose last server failure was NO_ACCOUNT
            // takes this branch; the same player with no recorded failure goes on to
            // authentication.
            if (CHonorGlobals.Singleton.PlayerData != null && CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode
                    && IMGameFace.s_lastServerFail == "NO_ACCOUNT")
            {
                // A registered login-failed callback takes precedence; the local handling below
                // matches NoAccountFound.
                if (CHonorNetworkManager.Singleton.m_loginFailedCallback != null)
                {
                    CHonorNetworkManager.Singleton.m_loginFailedCallback(true);
                }
                else
                {
                    string filename = Application.persistentDataPath + "/HonorLogin";
                    if (CFileWriter.FileExists(filename))
                    {
                        CFileWriter.RemoveFile(filename);
                    }

                    CWindowManager.Singleton.CloseWindow("ModalDialog");

                    CUIManager.Singleton.EnableDialog("No account", "Account does not exist.", "OK",
                        NoAccountDialogClosed, ModalDialogScript.eModalType.kNone);
                }
            }
            else
            {
                // Returning players on an existing account get every hint flag set, and leave the
                // login screen they asked from.
                if (CHonorGlobals.Singleton.m_tutorialManager != null && CHonorGlobals.Singleton.m_tutorialManager.m_loggingInToExistingAccount)
                {
                    CHintManager.Singleton.SetAllFlags();
                    CWindowManager.Singleton.CloseWindow("LoginUI");
                }

                CHonorGlobals.Singleton.GameFlow.m_isInAccountCreationFlow = false;

                // Debug uses its own login coroutine and the other three methods share CR_DoAuth;
                // an unlisted method starts nothing, so LoggedIn is not reached.
                switch (IMGameFaceAuthenticate.m_authMethod)
                {
                    case IMGameFaceAuthenticate.authMethod.kDebug:
                        StartCoroutine(IMGameFaceAuthenticate.CR_DebugLogin(LoggedIn));
                        break;
                    case IMGameFaceAuthenticate.authMethod.kGameCenter:
                        StartCoroutine(IMGameFaceAuthenticate.CR_DoAuth(LoggedIn));
                        break;
                    case IMGameFaceAuthenticate.authMethod.kGoogle:
                        StartCoroutine(IMGameFaceAuthenticate.CR_DoAuth(LoggedIn));
                        break;
                    case IMGameFaceAuthenticate.authMethod.kAnonymous:
                        StartCoroutine(IMGameFaceAuthenticate.CR_DoAuth(LoggedIn));
                        break;
                    default:
                        break;
                }
            }
        }
        else if (CHonorNetworkManager.Singleton.m_loginFailedCallback != null)
        {
            CHonorNetworkManager.Singleton.m_loginFailedCallback(true);
        }
    }
    /// <summary>
    /// For the debug method the account check completes straight into LoginAccount; the other
    /// methods complete into the network manager's matching-account callback, which decides the
    /// next step.
    /// </summary>
    public void CheckAccount(bool result = true)
    {
        CIdolDebug.PrintConsole(" CGameFlow.CheckAccount call");
        switch (IMGameFaceAuthenticate.m_authMethod)
        {
            case IMGameFaceAuthenticate.authMethod.kDebug:
                StartCoroutine(IMGameFaceAuthenticate.CR_DebugCheckAccount(LoginAccount));
                break;
            case IMGameFaceAuthenticate.authMethod.kGameCenter:
                StartCoroutine(IMGameFaceAuthenticate.CR_CheckAccount(CHonorNetworkManager.Singleton.m_matchingAccountFoundCallback));
                break;
            case IMGameFaceAuthenticate.authMethod.kGoogle:
                StartCoroutine(IMGameFaceAuthenticate.CR_CheckAccount(CHonorNetworkManager.Singleton.m_matchingAccountFoundCallback));
                break;
            case IMGameFaceAuthenticate.authMethod.kAnonymous:
                StartCoroutine(IMGameFaceAuthenticate.CR_CheckAccount(CHonorNetworkManager.Singleton.m_matchingAccountFoundCallback));
                break;
            default:
                CIdolDebug.PrintErrorConsole("Invalid IMGameFaceAuthenticate.m_authMethod in CGameFlow's CheckAccount().");
                break;
        }
    }
    /// <summary>
    /// Rewrites the HonorLogin file with one entry whose key names the auth method: debug and
    /// anonymous logins store m_gName, Game Center and Google Play store the social platform's
    /// local user id.
    /// </summary>
    private void UpdateHonorLoginFile()
    {
        string filename = Application.persistentDataPath + "/HonorLogin";
        CFileWriter fw = new CFileWriter(filename);
        // An existing file is read and then cleared, so the new entry replaces the old contents
        // instead of being added to them.
        if (CFileWriter.FileExists(filename))
        {
            fw.Read();
            fw.Clear();
        }

        switch (IMGameFaceAuthenticate.m_authMethod)
        {
            case IMGameFaceAuthenticate.authMethod.kDebug:
                fw.Add("DEBUG:", CHonorNetworkManager.Singleton.m_gName);
                break;
            case IMGameFaceAuthenticate.authMethod.kGameCenter:
                // save game center user name
                fw.Add("GAME_CENTER:", Social.localUser.id);
                break;
            case IMGameFaceAuthenticate.authMethod.kGoogle:
                // save google user name
                fw.Add("GOOGLE_PLAY:", Social.localUser.id);
                break;
            case IMGameFaceAuthenticate.authMethod.kAnonymous:
                fw.Add("ANON:", CHonorNetworkManager.Singleton.m_gName);
                break;
            default:
                CIdolDebug.PrintErrorConsole("Invalid IMGameFaceAuthenticate.m_authMethod in CGameFlow's UpdateHonorLoginFile().");
                break;
        }
        // Save runs on every branch, including the default one that logs an error.
        fw.Save();
    }
    /// <summary>
    /// Does nothing on failure. On success it saves the login identity and loads quest flags before
    /// the player record is requested; notifications and analytics run without waiting for
    /// PlayerLoaded.
    /// </summary>
    private void LoggedIn(bool success = true)
    {
        if (success)
        {
            UpdateHonorLoginFile();
            CStaticDataCache.Singleton.LoadQuestFlags();

            // The manager must be created before its Singleton is used on the next line.
            PlayerDatatableManager.Create();
            StartCoroutine(PlayerDatatableManager.Singleton.LoadPlayer(PlayerLoaded));

            CNotificationManager.Singleton.PlayerLogin();

            CAnalyticsManager.PlayerLoggedIn();
        }
    }
    /// <summary>
    /// Copies the loaded player into the globals, then creates the ship, whose completion is
    /// PlayerShipLoaded.
    /// </summary>
    private void PlayerLoaded(bool success, int shipIndex = -1)
    {
        if (success)
        {
            CHonorGlobals.Singleton.LoadPlayerData();

            // craete ship
            CHonorGlobals.Singleton.CreatePlayerShip(PlayerShipLoaded);
        }
    }
    /// <summary>
    /// Creates the 3D view camera only if none exists yet, chooses the sector file and loads it
    /// with SectorLoadedCallback as completion.
    /// </summary>
    public void PlayerShipLoaded()
    {
        if (CHonorGlobals.Singleton.Camera3DView == null)
        {
            CHonorGlobals.Singleton.Create3DViewCamera();
        }

        // Tutorial players always start in Sector_01; other players get the sector set after
        // parsing their location IDs, or Sector_02 if the filename is still null or empty.
        if (CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode)
        {
            CHonorGlobals.Singleton.m_currentSectorFilename = "Encounters/Honor_Sector_01";
        }
        else
        {
            CHonorGlobals.Singleton.PlayerData.ParseLocationIDs();
            if (string.IsNullOrEmpty(CHonorGlobals.Singleton.m_currentSectorFilename))
            {
                CHonorGlobals.Singleton.m_currentSectorFilename = "Encounters/Honor_Sector_02";
            }
        }
        // Passing m_sectorPO by ref lets the asset manager assign it; ChangeSector later reads its
        // m_ptr to unload the sector.
        CAssetManager.Singleton.LoadProject(CHonorGlobals.Singleton.m_currentSectorFilename, SectorLoadedCallback,
            ref CHonorGlobals.Singleton.m_sectorPO, this.transform);
    }
    /// <summary>
    /// While the splash screens are still open, the loaded sector is only stored; otherwise the
    /// loading windows close and the sector starts at once.
    /// </summary>
    private void SectorLoadedCallback(DataEditor.ProjectObject po, object o)
    {
        if (CWindowManager.Singleton.IsWindowOpen("SplashScreens"))
        {
            // we were running in the background, just sit back and wait to start up
            CHonorGlobals.Singleton.m_initialSectorProjectObject = po;
        }
        else
        {
            // close window that was loading, and the transition of the tutorial's sector change
            // that the new account's player ends
            CWindowManager.Singleton.CloseLastWindow();
            CWindowManager.Singleton.CloseWindow("TransitionOverview");

            // go to star map, we might be coming from a loading screen
            CHonorGlobals.Singleton.m_initialSectorProjectObject = po;
            CHonorGlobals.Singleton.SectorLoaded(CHonorGlobals.Singleton.m_initialSectorProjectObject);
        }
    }
    /// <summary>
    /// Sets ChangingSectors and marks any open star map for reset. In tutorial mode it only records
    /// the new sector and opens the transition and login windows; otherwise it unloads the old
    /// project and loads the new one, completing in SectorChanged.
    /// </summary>
    public void ChangeSector(string sectorName, bool appendEncountersPrefix = true, bool isLiveEventTransition = false)
    {
        CHonorGlobals.Singleton.ChangingSectors = true;
        CStarMap starMap = CWindowManager.Singleton.GetWindow("StarMap") as CStarMap;
        if (starMap != null)
        {
            starMap.MarkForReset();
        }

        if (CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode)
        {
            // Example: ChangeSector("Honor_Sector_03") stores "Encounters/Honor_Sector_03"; with
            // appendEncountersPrefix false the name is stored as given.
            CHonorGlobals.Singleton.m_currentSectorFilename = (appendEncountersPrefix ? "Encounters/" : "") + sectorName;

            CWindowManager.Singleton.OpenWindow("TransitionOverview");
            CHonorGlobals.Singleton.PlayerData.PackLocationIDs();
            // the tutorial ends at the login screen: the account made there loads its own player
            CWindowManager.Singleton.OpenWindow("LoginUI");
        }
        else
        {
            CWindowManager.Singleton.OpenWindow("TransitionOverview");

            // A live event transition unloads the file named by m_lastSectorToUnloadFileName; a
            // normal change unloads the current sector file.
            if (isLiveEventTransition)
            {
                CAssetManager.Singleton.UnloadProject(CHonorGlobals.Singleton.m_lastSectorToUnloadFileName,
                    CHonorGlobals.Singleton.m_sectorPO.m_ptr);
                CHonorGlobals.Singleton.m_currentSectorFilename = (appendEncountersPrefix ? "Encounters/" : "") + sectorName;
                CHonorGlobals.Singleton.PlayerData.PackLocationIDs();
                CAssetManager.Singleton.LoadProject(CHonorGlobals.Singleton.m_currentSectorFilename, SectorChanged,
                        ref CHonorGlobals.Singleton.m_sectorPO, this.transform);
            }
            else
            {
                // The unload must run before the filename is overwritten, since it names the
                // project being removed.
                CAssetManager.Singleton.UnloadProject(CHonorGlobals.Singleton.m_currentSectorFilename,
                    CHonorGlobals.Singleton.m_sectorPO.m_ptr);
                CHonorGlobals.Singleton.m_currentSectorFilename = (appendEncountersPrefix ? "Encounters/" : "") + sectorName;
                CHonorGlobals.Singleton.PlayerData.PackLocationIDs();
                CAssetManager.Singleton.LoadProject(CHonorGlobals.Singleton.m_currentSectorFilename, SectorChanged,
                        ref CHonorGlobals.Singleton.m_sectorPO, this.transform);
            }
        }

    }
    /// <summary>
    /// Clears the flag set by ChangeSector, closes the transition window and passes the new sector
    /// to SectorLoaded.
    /// </summary>
    private void SectorChanged(DataEditor.ProjectObject po, object o)
    {
        CHonorGlobals.Singleton.ChangingSectors = false;

        // the new sector is in: the transition closes and its star map opens
        CWindowManager.Singleton.CloseWindow("TransitionOverview");
        CHonorGlobals.Singleton.SectorLoaded(po);
    }
    /// <summary>
    /// When UseWarpCharge returns false nothing happens; otherwise the encounter's dialogue starts,
    /// every open window gets LocationChanged with no argument, and all fire tiles on the player's
    /// ship explode.
    /// </summary>
    public void Travel(HonorData.Encounter encounter)
    {
        // only start this encounter if we got thru the diplomatic immunity, removing is done by star map
        if (CWarpChargeManager.Singleton.UseWarpCharge(encounter))
        {
            EncounterManager.s_encounterManager.StartDialogue(encounter);
            CWindowManager.Singleton.MessageOpenWindows("LocationChanged", null);

            // explode all fire tiles in player's ship on travel
            CHonorGlobals.Singleton.PlayerData.Ship.ExplodeAllFireTiles();
        }
    }
}
