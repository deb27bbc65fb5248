using UnityEngine;

/// <summary>
/// The game's logging. Print* write to the log; the *Console forms are the ones meant for the
/// in-game debug console as well.
/// </summary>
public static class CIdolDebug
{
	public static bool IsReleaseMode() { return !Debug.isDebugBuild; }

	public static void Print(string message) { Debug.Log(message); }
	public static void PrintWarning(string message) { Debug.LogWarning(message); }
	public static void PrintError(string message) { Debug.LogError(message); }
	public static void PrintConsole(string message) { Debug.Log(message); DebugConsole.Instance.Log(message); }
	public static void PrintWarningConsole(string message) { Debug.LogWarning(message); DebugConsole.Instance.Log(message); }
	public static void PrintErrorConsole(string message) { Debug.LogError(message); DebugConsole.Instance.Log(message); }

	public static void ShowDebugConsole(bool show) { DebugConsole.Instance.m_visible = show; }
}
