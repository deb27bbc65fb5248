using System.Collections;
using UnityEngine;

/// <summary>
/// The game's link to its game server: addresses from the settings resource (Resources/Settings.json)
/// and requests posted to the server.
/// </summary>
public class IMGameFace
{
	public static string m_gameServerURL = GetSetting("m_gameServerURL");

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

	/// <summary>Posts form to url.</summary>
	public static WWW OpenURL(string url, WWWForm form)
	{
		return new WWW(url, form);
	}
}
