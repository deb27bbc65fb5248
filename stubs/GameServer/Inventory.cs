// Game server stand-in: the player's components (ComponentUpgrade.php, ComponentUpgradeFinish.php,
// CollectGenerator.php, ClearGenerator.php). Each is kept in the signed-in player, under
// "components" by its id: the item it is, the item it is upgrading to and since when, and what its
// generator holds.
using System;
using System.Collections.Specialized;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class Inventory
	{
		static string Error(string error)
		{
			return new JsonObject { ["error"] = error }.ToJsonString();
		}

		/// <summary>The record of the form's component id in the signed-in player (made on first use), or null.</summary>
		static JsonObject Component(Server server, NameValueCollection form)
		{
			JsonObject player = Accounts.SignedInPlayer(server, form);
			if (player == null)
				return null;
			if (player["components"] == null)
				player["components"] = new JsonObject();
			JsonObject components = player["components"].AsObject();
			if (components[form["id"]] == null)
				components[form["id"]] = new JsonObject();
			JsonObject component = components[form["id"]].AsObject();
			component["itemID"] = int.Parse(form["itemID"]);
			return component;
		}

		static string Answer(JsonObject component)
		{
			return new JsonObject { ["component"] = component.DeepClone() }.ToJsonString();
		}

		/// <summary>Form: id, itemID, upgradeItemID. Starts the upgrade now, unless one is under way.</summary>
		public static string ComponentUpgrade(Server server, NameValueCollection form)
		{
			JsonObject component = Component(server, form);
			if (component == null)
				return Error("AUTH_FAILED");
			if (component["upgradeItemID"] != null)
				return Error("ALREADY_UPGRADING");
			component["upgradeItemID"] = int.Parse(form["upgradeItemID"]);
			component["upgradeStarted"] = DateTime.UtcNow.ToString("o");
			return Answer(component);
		}

		/// <summary>Form: id, itemID, finishedItemID. Ends the upgrade under way: the component becomes finishedItemID.</summary>
		public static string ComponentUpgradeFinish(Server server, NameValueCollection form)
		{
			JsonObject component = Component(server, form);
			if (component == null)
				return Error("AUTH_FAILED");
			if (component["upgradeItemID"] == null)
				return Error("NOT_UPGRADING");
			component.Remove("upgradeItemID");
			component.Remove("upgradeStarted");
			component["itemID"] = int.Parse(form["finishedItemID"]);
			return Answer(component);
		}

		/// <summary>Form: id, itemID, amount1, amount2, lastCollected. Keeps what the generator holds.</summary>
		public static string CollectGenerator(Server server, NameValueCollection form)
		{
			JsonObject component = Component(server, form);
			if (component == null)
				return Error("AUTH_FAILED");
			component["amount1"] = int.Parse(form["amount1"]);
			component["amount2"] = int.Parse(form["amount2"]);
			component["lastCollected"] = form["lastCollected"];
			return Answer(component);
		}

		/// <summary>Form: id, itemID. The generator holds nothing and no longer collects.</summary>
		public static string ClearGenerator(Server server, NameValueCollection form)
		{
			JsonObject component = Component(server, form);
			if (component == null)
				return Error("AUTH_FAILED");
			component.Remove("amount1");
			component.Remove("amount2");
			component.Remove("lastCollected");
			return Answer(component);
		}
	}
}
