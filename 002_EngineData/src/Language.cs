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
}
