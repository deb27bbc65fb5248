using System.Collections;
using UnityEngine;

/// <summary>
/// The game's link to its game server: addresses from the settings resource (Resources/Settings.json)
/// and requests posted to the server.
/// </summary>
public class IMGameFace
{
	/// <summary>The game server's account signed in, set by a successful authentication.</summary>
	public class CAccount
	{
		public int PlayerID { get; set; }
		public string AccessToken { get; set; }
	}

	public static string m_gameServerURL = GetSetting("m_gameServerURL");
	public static CAccount m_account;
	public static bool m_authFailed;
	/// <summary>The error of the server's last failed answer, such as "NO_ACCOUNT".</summary>
	public static string s_lastServerFail = string.Empty;

	/// <summary>A value of the settings resource, or null.</summary>
	public static string GetSetting(string name)
	{
		TextAsset settings = Resources.Load("Settings") as TextAsset;
		Hashtable ht = settings == null ? null : MiniJSON.jsonDecode(settings.text) as Hashtable;
		return ht == null ? null : ht[name] as string;
	}

	public static bool IsNetworkReachable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>Posts form to url, with the signed-in account's id and token.</summary>
	public static WWW OpenURL(string url, WWWForm form)
	{
		if (m_account != null)
		{
			form.AddField("playerID", m_account.PlayerID);
			form.AddField("accessToken", m_account.AccessToken);
		}
		return new WWW(url, form);
	}

	/// <summary>The server's JSON answer, or null with its error (or NETWORK_ERROR) in s_lastServerFail.</summary>
	public static Hashtable ServerReply(WWW www)
	{
		Hashtable reply = www.error == null ? MiniJSON.jsonDecode(www.text) as Hashtable : null;
		if (reply == null || reply.ContainsKey("error"))
		{
			s_lastServerFail = reply == null ? "NETWORK_ERROR" : (string)reply["error"];
			return null;
		}
		return reply;
	}
}
