/// <summary>
/// The game's text in the current language, by key.
/// </summary>
public static class Language
{
	/// <summary>
	/// The text for the key. No language files are loaded yet, so the key is its own text.
	/// </summary>
	public static string Get( string key )
	{
		return key;
	}

	/// <summary>
	/// The text for the key in the sheet; as above, the key until language files are loaded.
	/// </summary>
	public static string Get( string key, string sheet )
	{
		return Get(key);
	}
}
