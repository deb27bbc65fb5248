using System.Collections;

public static class JsonUtil
{
	/// <summary>The value under key as a string, or defaultValue when there is none.</summary>
	public static string JsonString(Hashtable ht, string key, string defaultValue)
	{
		object value = ht[key];
		return value == null ? defaultValue : value.ToString();
	}
}
