/*
 * Keeps one CAnalyticsEvent per name. Each begin, end or one-off report becomes a text line with
 * the name, the kind of report and every gathered property as key=value. That line is appended to
 * s_reported and printed through CIdolDebug. Because events are cached by name, a property set on
 * an event stays in every later report of that name until it is overwritten.
 */
using System.Collections.Generic;
using UnityEngine;

public enum eAnalyticsType
{
	kEvent,
	kSession,
}

/// <summary>
/// One analytics event: properties are gathered, then it is reported when it begins and ends.
/// </summary>
public class CAnalyticsEvent
{
	public string m_name;
	public eAnalyticsType m_type;
	public Dictionary<string, object> m_properties = new Dictionary<string, object>();
	public float m_beginTime = -1.0f;

	public CAnalyticsEvent SetProperty(string name, object value)
	{
		m_properties[name] = value;
		return this;
	}

	public void Begin()
	{
		m_beginTime = Time.realtimeSinceStartup;
		CAnalyticsManager.Report(this, "begin");
	}

	public void End()
	{
		// An End with no running Begin (m_beginTime still -1) reports plain "end". Begin at 10s
		// and End at 12.5s reports "end after 2.5s". The reset then makes a repeated End plain
		// again.
		CAnalyticsManager.Report(this, m_beginTime < 0.0f ? "end" : "end after " + (Time.realtimeSinceStartup - m_beginTime) + "s");
		m_beginTime = -1.0f;
	}

	public void BeginAndEnd()
	{
		CAnalyticsManager.Report(this, "once");
	}
}

/// <summary>
/// The game's analytics: named events kept by name, and the logged-in player they are reported for.
/// </summary>
public static class CAnalyticsManager
{
	static Dictionary<string, CAnalyticsEvent> s_events = new Dictionary<string, CAnalyticsEvent>();
	public static string s_playerName;
	public static bool s_playerLoggedIn;
	public static List<string> s_reported = new List<string>();

	public static CAnalyticsEvent GetEvent(string name)
	{
		return GetEvent(name, eAnalyticsType.kEvent);
	}

	/// <summary>
	/// The type applies only when the name is first seen; a later call with another type returns
	/// the cached event unchanged.
	/// </summary>
	public static CAnalyticsEvent GetEvent(string name, eAnalyticsType type)
	{
		CAnalyticsEvent analyticsEvent;
		if (!s_events.TryGetValue(name, out analyticsEvent))
		{
			analyticsEvent = new CAnalyticsEvent();
			analyticsEvent.m_name = name;
			analyticsEvent.m_type = type;
			s_events[name] = analyticsEvent;
		}
		return analyticsEvent;
	}

	public static void PlayerLogin(string playerName)
	{
		s_playerName = playerName;
	}

	public static void PlayerLoggedIn()
	{
		s_playerLoggedIn = true;
	}

	public static void Report(CAnalyticsEvent analyticsEvent, string what)
	{
		string line = analyticsEvent.m_name + " " + what;
		foreach (KeyValuePair<string, object> property in analyticsEvent.m_properties)
			line += " " + property.Key + "=" + property.Value;
		s_reported.Add(line);
		CIdolDebug.Print("Analytics: " + line);
	}
}
