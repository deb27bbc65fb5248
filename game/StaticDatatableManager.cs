using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The static data tables: those shipped in Resources/StaticData/Tables, one file a table, brought
/// up to the game server's versions by CheckVersions. A table file holds
/// {"type": row class, "version": n, "rows": [{"id": row name, "row": {fields}}]}.
/// </summary>
public class StaticDatatableManager : MonoBehaviour
{
	private class CTable
	{
		public Type m_type;
		public int m_version;
		public List<DatabaseObject> m_rows;
		public Dictionary<string, DatabaseObject> m_rowsByName = new Dictionary<string, DatabaseObject>();
	}

	private const string TABLE_FOLDER = "StaticData/Tables";

	public static StaticDatatableManager Singleton { get; private set; }

	private Dictionary<string, CTable> m_tables = new Dictionary<string, CTable>();
	private GameObject m_callbackObject;
	private string m_okMessage;
	private string m_failMessage;

	//==============================================================================
	/// <summary>Adds the manager to go unless one is there already.</summary>
	public static void Create(GameObject go)
	{
		if (Singleton == null)
			Singleton = go.AddComponent<StaticDatatableManager>();
	}

	//==============================================================================
	/// <summary>CheckVersions sends okMessage or failMessage to go by name when it ends.</summary>
	public void SetStartCallback(GameObject go, string okMessage, string failMessage)
	{
		m_callbackObject = go;
		m_okMessage = okMessage;
		m_failMessage = failMessage;
	}

	//==============================================================================
	public void LoadVersions()
	{
		foreach (UnityEngine.Object asset in Resources.LoadAll(TABLE_FOLDER, typeof(TextAsset)))
			AddTable(asset.name, MiniJSON.jsonDecode(((TextAsset)asset).text) as Hashtable);
	}

	private void AddTable(string name, Hashtable json)
	{
		CTable table = new CTable();
		table.m_type = Type.GetType((string)json["type"]);
		table.m_version = Convert.ToInt32(json["version"]);
		ArrayList rows = (ArrayList)json["rows"];
		table.m_rows = EditableDataObjectFactory.CreateTable(table.m_type, rows);
		for (int i = 0; i < rows.Count; i++)
			table.m_rowsByName[JsonUtil.JsonString((Hashtable)rows[i], "id", null)] = table.m_rows[i];
		m_tables[name] = table;
	}

	//==============================================================================
	/// <summary>
	/// Posts the versions held to the game server, which answers with each of its tables that is
	/// at another version, whole; those replace ours.
	/// </summary>
	public void CheckVersions(string url)
	{
		StartCoroutine(CR_CheckVersions(url));
	}

	private IEnumerator CR_CheckVersions(string url)
	{
		Hashtable versions = new Hashtable();
		foreach (KeyValuePair<string, CTable> table in m_tables)
			versions[table.Key] = table.Value.m_version;
		WWWForm form = new WWWForm();
		form.AddField("versions", MiniJSON.jsonEncode(versions));
		WWW www = new WWW(url + "CheckTableVersions.php", form);
		yield return www;

		Hashtable changed = www.error == null ? MiniJSON.jsonDecode(www.text) as Hashtable : null;
		if (changed == null)
		{
			CIdolDebug.PrintError("Table version check failed: " + www.error);
			m_callbackObject.SendMessage(m_failMessage);
			yield break;
		}
		foreach (DictionaryEntry table in changed)
			AddTable((string)table.Key, (Hashtable)table.Value);
		m_callbackObject.SendMessage(m_okMessage);
	}

	//==============================================================================
	/// <summary>The rows of the table of that row type, or null when there is none.</summary>
	public List<DatabaseObject> GetTableList(Type type)
	{
		foreach (CTable table in m_tables.Values)
			if (table.m_type == type)
				return table.m_rows;
		return null;
	}

	/// <summary>The row of that name in the table of that name, or null.</summary>
	public DatabaseObject GeTableObjPtr(string table, string rowName)
	{
		CTable found;
		DatabaseObject row = null;
		if (m_tables.TryGetValue(table, out found))
			found.m_rowsByName.TryGetValue(rowName, out row);
		return row;
	}
}
