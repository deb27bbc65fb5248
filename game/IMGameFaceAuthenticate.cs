using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Signs the player in to a game server account: asks whether the sign-in's id has an account, and
/// authenticates with it (logging in, creating it or overwriting its player), each request in its turn
/// among the player's requests, so those made before a sign-in go out under the account they were made for.
/// </summary>
public class IMGameFaceAuthenticate
{
	public delegate void LoginCallback(bool result);

	public enum authMethod
	{
		kDebug,
		kGameCenter,
		kGoogle,
		kAnonymous
	}

	public static authMethod m_authMethod;
	/// <summary>The sign-in's id: the platform user's id, or the device's for an anonymous account.</summary>
	public static string m_uniqueID;
	/// <summary>The captain name of the account last found or signed in to.</summary>
	public static string m_captainName;

	static WWWForm AccountForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("method", m_authMethod.ToString());
		form.AddField("uniqueID", m_uniqueID ?? string.Empty);
		return form;
	}

	//==============================================================================
	/// <summary>Calls back with whether the sign-in's id has an account; its captain name is kept.</summary>
	public static IEnumerator CR_CheckAccount(LoginCallback callback)
	{
		yield return CHonorGlobals.Singleton.WaitForRequestTurn();
		WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + "CheckAccount.php", AccountForm());
		yield return www;
		CHonorGlobals.Singleton.RequestAnswered();
		Hashtable reply = IMGameFace.ServerReply(www);
		bool exists = reply != null && (bool)reply["exists"];
		if (exists)
			m_captainName = (string)reply["captainName"];
		callback(exists);
	}

	/// <summary>
	/// Signs in to the id's account. A missing account is created with the captain name and portrait
	/// chosen on the login screen; a confirmed overwrite gives the account a new player. The account
	/// is kept in IMGameFace.m_account; a refusal sets m_authFailed and s_lastServerFail.
	/// </summary>
	public static IEnumerator CR_DoAuth(LoginCallback callback)
	{
		CHonorNetworkManager network = CHonorNetworkManager.Singleton;
		WWWForm form = AccountForm();
		form.AddField("captainName", network.m_playerName ?? string.Empty);
		form.AddField("portrait", network.m_playerPortrait ?? string.Empty);
		form.AddField("overwrite", network.m_overwriteExistingAccount ? 1 : 0);
		yield return CHonorGlobals.Singleton.WaitForRequestTurn();
		WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + "Auth.php", form);
		yield return www;
		CHonorGlobals.Singleton.RequestAnswered();
		Hashtable reply = IMGameFace.ServerReply(www);
		IMGameFace.m_authFailed = reply == null;
		if (reply != null)
		{
			IMGameFace.m_account = new IMGameFace.CAccount();
			IMGameFace.m_account.PlayerID = Convert.ToInt32(reply["playerID"]);
			IMGameFace.m_account.AccessToken = (string)reply["accessToken"];
			m_captainName = (string)reply["captainName"];
		}
		callback(reply != null);
	}

	//==============================================================================
	/// <summary>The debug sign-in's check: the same question, under the debug method.</summary>
	public static IEnumerator CR_DebugCheckAccount(LoginCallback callback)
	{
		return CR_CheckAccount(callback);
	}

	public static IEnumerator CR_DebugLogin(LoginCallback callback)
	{
		return CR_DoAuth(callback);
	}
}
