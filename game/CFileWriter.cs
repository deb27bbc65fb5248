using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// A small key/value file (one "key\tvalue" line an entry), and whole text files kept encrypted in
/// the persistent data folder.
/// </summary>
public class CFileWriter
{
	private string m_path;
	private Dictionary<string, string> m_data = new Dictionary<string, string>();

	public CFileWriter(string path)
	{
		m_path = path;
	}

	//==============================================================================
	public static bool FileExists(string path)
	{
		return File.Exists(path);
	}

	public static void RemoveFile(string path)
	{
		File.Delete(path);
	}

	//==============================================================================
	/// <summary>Reads the file's entries, added to those held.</summary>
	public void Read()
	{
		foreach (string line in File.ReadAllLines(m_path))
		{
			int tab = line.IndexOf('\t');
			if (tab >= 0)
				m_data[line.Substring(0, tab)] = line.Substring(tab + 1);
		}
	}

	public void Clear()
	{
		m_data.Clear();
	}

	public void Add(string key, string value)
	{
		m_data[key] = value;
	}

	/// <summary>The value held under key, or null.</summary>
	public string GetData(string key)
	{
		string value;
		m_data.TryGetValue(key, out value);
		return value;
	}

	public void Save()
	{
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string> entry in m_data)
			sb.Append(entry.Key).Append('\t').Append(entry.Value).Append('\n');
		File.WriteAllText(m_path, sb.ToString());
	}

	//==============================================================================
	// Encrypted text files, by name in the persistent data folder: AES, the IV ahead of the text.
	private static readonly byte[] s_key = SHA256.HashData(Encoding.UTF8.GetBytes("CFileWriter"));

	private static string EncryptedPath(string filename)
	{
		return Path.Combine(Application.persistentDataPath, filename);
	}

	public static bool FileExistsEncrypted(string filename)
	{
		return File.Exists(EncryptedPath(filename));
	}

	public static void SaveTextEncrypted(string filename, string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = s_key;
			byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
			byte[] file = new byte[aes.IV.Length + data.Length];
			aes.IV.CopyTo(file, 0);
			data.CopyTo(file, aes.IV.Length);
			File.WriteAllBytes(EncryptedPath(filename), file);
		}
	}

	/// <summary>Throws if the file is missing or was not written by SaveTextEncrypted.</summary>
	public static string LoadTextEncrypted(string filename)
	{
		byte[] file = File.ReadAllBytes(EncryptedPath(filename));
		using (Aes aes = Aes.Create())
		{
			aes.Key = s_key;
			byte[] iv = file[..16];
			return Encoding.UTF8.GetString(aes.DecryptCbc(file[16..], iv));
		}
	}
}
