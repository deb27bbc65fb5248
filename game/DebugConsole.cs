using System.Collections.Generic;

/// <summary>
/// The in-game debug console: it keeps the lines printed for it, and touch gestures show or hide it.
/// </summary>
public class DebugConsole
{
	static DebugConsole s_instance;
	public static DebugConsole Instance
	{
		get
		{
			if (s_instance == null) s_instance = new DebugConsole();
			return s_instance;
		}
	}

	public bool m_visible;
	public List<string> m_log = new List<string>();

	public void Log(string message) { m_log.Add(message); }
	public void ClearLog() { m_log.Clear(); }
}
