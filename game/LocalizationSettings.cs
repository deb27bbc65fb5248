using UnityEngine;

/// <summary>
/// Which language file Language loads, and the sheet a key without one is looked up in.
/// </summary>
public class LocalizationSettings : ScriptableObject
{
	/// <summary>The language file's name, without folder or extension.</summary>
	public string m_language;
	public string m_defaultSheet;
}
