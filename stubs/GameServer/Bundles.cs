// Game server stand-in: the asset bundles' version check (GetManifestVersion1_6.php) and the bundle
// downloads (Bundles/<name>), answered from the bundles the server holds in <data folder>/Bundles
// beside its version manifests (<versionManifestName>.json: {"items": [{BundleName, Version, Priority}]}).
using System;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class Bundles
	{
		/// <summary>
		/// Form field "versionManifestName" names the manifest. Answers each listed bundle that the
		/// server holds: name, version, priority, where to download it and the MD5 of its bytes.
		/// </summary>
		public static string GetManifestVersion(Server server, NameValueCollection form)
		{
			string folder = Path.Combine(server.DataPath, "Bundles");
			JsonNode manifest = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, form["versionManifestName"] + ".json")));
			JsonArray answer = new JsonArray();
			foreach (JsonNode item in manifest["items"].AsArray())
			{
				string name = (string)item["BundleName"];
				byte[] bytes = Download(server, name);
				if (bytes == null)
					continue;
				answer.Add(new JsonObject
				{
					["BundleName"] = name,
					["Version"] = (int)item["Version"],
					["Priority"] = (int)item["Priority"],
					["BundleLocation"] = "Bundles/" + Uri.EscapeDataString(name),
					["MD5"] = Convert.ToHexStringLower(MD5.HashData(bytes)),
				});
			}
			return answer.ToJsonString();
		}

		/// <summary>The bytes of the bundle held under name, or null.</summary>
		public static byte[] Download(Server server, string name)
		{
			string file = Path.Combine(server.DataPath, "Bundles", name);
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		}
	}
}
