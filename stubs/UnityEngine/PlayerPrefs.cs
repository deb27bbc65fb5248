// Stand-in for UnityEngine.PlayerPrefs: settings by key, kept as JSON in PlayerPrefs.json in
// Application.persistentDataPath and written at each change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Read()
		{
			string file = FilePath;
			return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string value;
			return Read().TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Dictionary<string, string> values = Read();
			values[key] = value.ToString("R", CultureInfo.InvariantCulture);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}
	}
}
