// Game server stand-in: accounts and their players (CheckAccount.php, Auth.php, LoadPlayer.php, SavePlayer.php),
// kept in memory for the server's run. An account is found by its sign-in (method and id); it has
// a player id, the access token of its last sign-in, and its player.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Accounts
	{
		internal class Account
		{
			public int m_playerID;
			public string m_accessToken;
			public JsonObject m_player;
		}

		class Store
		{
			public Dictionary<string, Account> m_bySignIn = new Dictionary<string, Account>();
			public List<Account> m_byPlayerID = new List<Account>();
		}

		static readonly ConditionalWeakTable<Server, Store> s_stores = new ConditionalWeakTable<Server, Store>();

		static Account Find(Server server, NameValueCollection form)
		{
			Account account;
			s_stores.GetOrCreateValue(server).m_bySignIn.TryGetValue(form["method"] + ":" + form["uniqueID"], out account);
			return account;
		}

		static string Error(string error)
		{
			return new JsonObject { ["error"] = error }.ToJsonString();
		}

		/// <summary>Form: method, uniqueID. Answers whether that sign-in has an account, and its captain's name.</summary>
		public static string CheckAccount(Server server, NameValueCollection form)
		{
			Account account = Find(server, form);
			JsonObject reply = new JsonObject { ["exists"] = account != null };
			if (account != null)
				reply["captainName"] = (string)account.m_player["captainName"];
			return reply.ToJsonString();
		}

		/// <summary>
		/// Form: method, uniqueID, captainName, portrait, overwrite. Signs in to the sign-in's account. A
		/// missing one is made when a captain name is given (else the answer is the error NO_ACCOUNT);
		/// overwrite 1 gives an account a new player. Answers the player id, a new access token and
		/// the captain's name.
		/// </summary>
		public static string Auth(Server server, NameValueCollection form)
		{
			Store store = s_stores.GetOrCreateValue(server);
			Account account = Find(server, form);
			bool newPlayer = form["overwrite"] == "1";
			if (account == null)
			{
				if (string.IsNullOrEmpty(form["captainName"]))
					return Error("NO_ACCOUNT");
				account = new Account { m_playerID = store.m_byPlayerID.Count + 1 };
				store.m_byPlayerID.Add(account);
				store.m_bySignIn[form["method"] + ":" + form["uniqueID"]] = account;
				newPlayer = true;
			}
			if (newPlayer)
				account.m_player = new JsonObject { ["captainName"] = form["captainName"], ["portrait"] = form["portrait"] };
			account.m_accessToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
			return new JsonObject { ["playerID"] = account.m_playerID, ["accessToken"] = account.m_accessToken,
				["captainName"] = (string)account.m_player["captainName"] }.ToJsonString();
		}

		/// <summary>The account of the form's playerID, if its accessToken is that of the last sign-in; else null.</summary>
		internal static Account SignedIn(Server server, NameValueCollection form)
		{
			List<Account> accounts = s_stores.GetOrCreateValue(server).m_byPlayerID;
			int id;
			if (!int.TryParse(form["playerID"], out id) || id < 1 || id > accounts.Count || accounts[id - 1].m_accessToken != form["accessToken"])
				return null;
			return accounts[id - 1];
		}

		/// <summary>Form: playerID, accessToken of the last sign-in. Answers the account's player, or the error AUTH_FAILED.</summary>
		public static string LoadPlayer(Server server, NameValueCollection form)
		{
			Account account = SignedIn(server, form);
			if (account == null)
				return Error("AUTH_FAILED");
			return new JsonObject { ["player"] = account.m_player.DeepClone() }.ToJsonString();
		}

		/// <summary>The player of the account the form's playerID and accessToken sign in to, or null.</summary>
		internal static JsonObject SignedInPlayer(Server server, NameValueCollection form)
		{
			Account account = SignedIn(server, form);
			return account == null ? null : account.m_player;
		}

		/// <summary>Form: playerID, accessToken, data (a JSON object of the player's changed fields). Takes the fields into the player; answers the player.</summary>
		public static string SavePlayer(Server server, NameValueCollection form)
		{
			JsonObject player = SignedInPlayer(server, form);
			if (player == null)
				return Error("AUTH_FAILED");
			Merge(player, JsonNode.Parse(form["data"]).AsObject());
			return new JsonObject { ["player"] = player.DeepClone() }.ToJsonString();
		}

		/// <summary>Takes the fields into the object; a field that is an object in both is merged, so what the server keeps in it stays (a component's upgrade).</summary>
		static void Merge(JsonObject into, JsonObject fields)
		{
			foreach (KeyValuePair<string, JsonNode> field in fields)
			{
				if (field.Value is JsonObject && into[field.Key] is JsonObject)
					Merge(into[field.Key].AsObject(), field.Value.AsObject());
				else
					into[field.Key] = field.Value == null ? null : field.Value.DeepClone();
			}
		}
	}
}
