using System.Collections;
using System.Collections.Generic;
using System.IO;
using DataEditor;
using UnityEngine;

/// <summary>
/// The game's text in the current language, by key. A language file is a JSON object of sheets,
/// each an object of keys and their texts.
/// </summary>
public static class Language
{
	public static LocalizationSettings settings;
	public static List<EditableDataObjectAsset> s_languageFiles;

	private static Hashtable s_sheets = new Hashtable();

	/// <summary>
	/// Reads the language file that the settings name (the first file when there are no settings).
	/// </summary>
	public static void Init()
	{
		s_sheets = new Hashtable();
		foreach (EditableDataObjectAsset file in s_languageFiles)
		{
			if (settings == null || Path.GetFileNameWithoutExtension(file.m_resourcename) == settings.m_language)
			{
				s_sheets = (Hashtable)MiniJSON.jsonDecode(((TextAsset)file.m_asset).text);
				break;
			}
		}
	}

	/// <summary>
	/// The text for the key in the settings' default sheet; the key itself when there is none.
	/// </summary>
	public static string Get( string key )
	{
		return Get(key, settings != null ? settings.m_defaultSheet : null);
	}

	/// <summary>
	/// The text for the key in the sheet; the key itself when there is none.
	/// </summary>
	public static string Get( string key, string sheet )
	{
		Hashtable texts = sheet != null ? s_sheets[sheet] as Hashtable : null;
		string text = texts != null && key != null ? texts[key] as string : null;
		return text != null ? text : key;
	}
}
