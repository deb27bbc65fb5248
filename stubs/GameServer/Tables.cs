// Game server stand-in: the static data tables' version check (CheckTableVersions.php), answered
// from the server's own copy of the tables in <data folder>/Tables, one <table>.json a table.
using System.Collections.Specialized;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class Tables
	{
		/// <summary>
		/// Form field "versions": {table: version} as the game holds them. Answers with each of the
		/// server's tables that the game holds at another version or not at all, whole.
		/// </summary>
		public static string CheckTableVersions(Server server, NameValueCollection form)
		{
			JsonObject held = JsonNode.Parse(form["versions"] ?? "{}").AsObject();
			JsonObject changed = new JsonObject();
			string folder = Path.Combine(server.DataPath, "Tables");
			if (Directory.Exists(folder))
				foreach (string file in Directory.GetFiles(folder, "*.json"))
				{
					JsonNode table = JsonNode.Parse(File.ReadAllText(file));
					string name = Path.GetFileNameWithoutExtension(file);
					JsonNode version;
					if (!held.TryGetPropertyValue(name, out version) || (int)version != (int)table["version"])
						changed[name] = table;
				}
			return changed.ToJsonString();
		}
	}
}
