// Stand-in for the game's HTTP server (its <Name>.php scripts): serves http://127.0.0.1:<port>/,
// one handler per path, registered in s_handlers. Each handler computes its answer from the form
// it was sent and what the server holds: its data folder, and state kept in memory.
// Requests are answered one at a time, so handlers need no locks.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	public class Server : IDisposable
	{
		/// <summary>Answers one request: the posted form (and query) in, the reply's text out.</summary>
		public delegate string Handler(Server server, NameValueCollection form);

		/// <summary>Thrown by a handler that refuses the request: answered with status 403 and the reason (such as NO_EVENT), which the game sees as the request's error.</summary>
		public class Refused : Exception { public Refused(string reason) : base(reason) { } }

		/// <summary>The paths served, by name without ".php".</summary>
		static readonly Dictionary<string, Handler> s_handlers = new Dictionary<string, Handler>
		{
			{ "CheckTableVersions", Tables.CheckTableVersions },
			{ "GetManifestVersion1_6", Bundles.GetManifestVersion },
			{ "CheckAccount", Accounts.CheckAccount },
			{ "Auth", Accounts.Auth },
			{ "LoadPlayer", Accounts.LoadPlayer },
			{ "PvPAIVictory", PvP.PvPAIVictory },
			{ "RequestPvPMatch", PvP.RequestPvPMatch },
			{ "SavePlayer", Accounts.SavePlayer },
			{ "CheckForLiveEvent", LiveEvents.CheckForLiveEvent },
			{ "CheckForPvPEvent", LiveEvents.CheckForPvPEvent },
			{ "GetCurrentLeaderboardStandings", LiveEvents.GetCurrentLeaderboardStandings },
			{ "SendBattleScoreToLeaderboard", LiveEvents.SendBattleScoreToLeaderboard },
			{ "GetPostBattleLeaderboardRankAndScore", LiveEvents.GetPostBattleLeaderboardRankAndScore },
			{ "IncrementLiveEventMode2VictoryCount", LiveEvents.IncrementLiveEventMode2VictoryCount },
			{ "ProcessLiveEventMode2Start", LiveEvents.ProcessLiveEventMode2Start },
			{ "CheckForPrizePod", LiveEvents.CheckForPrizePod },
			{ "ComponentUpgrade", Inventory.ComponentUpgrade },
			{ "ComponentUpgradeFinish", Inventory.ComponentUpgradeFinish },
			{ "CollectGenerator", Inventory.CollectGenerator },
			{ "ClearGenerator", Inventory.ClearGenerator },
		};

		/// <summary>Gives the bytes of the file asked for by name, or null if the server has none.</summary>
		public delegate byte[] Download(Server server, string name);

		/// <summary>The files served whole, by the path's first folder (<folder>/<name>).</summary>
		static readonly Dictionary<string, Download> s_downloads = new Dictionary<string, Download>
		{
			{ "Bundles", Bundles.Download },
		};

		readonly HttpListener m_listener = new HttpListener();
		/// <summary>The server's own folder: Tables/ holds its copy of the static data tables.</summary>
		public readonly string DataPath;
		public int Port { get; private set; }

		public Server(string dataPath) { DataPath = dataPath; }

		/// <summary>Starts serving on 127.0.0.1; port 0 takes a free one.</summary>
		public void Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_listener.Start();
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await m_listener.GetContextAsync(); }
				catch (Exception) { return; }
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			Handler handler;
			Download download;
			string reply = "";
			byte[] file = null;
			int status = 200;
			string[] path = context.Request.Url.AbsolutePath.TrimStart('/').Split('/', 2);
			if (path.Length == 2 && s_downloads.TryGetValue(path[0], out download))
			{
				file = download(this, Uri.UnescapeDataString(path[1]));
				if (file == null) status = 404;
			}
			else if (!s_handlers.TryGetValue(Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath), out handler))
				status = 404;
			else
			{
				NameValueCollection form = HttpUtility.ParseQueryString(context.Request.Url.Query);
				using (StreamReader reader = new StreamReader(context.Request.InputStream))
					form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
				try { reply = handler(this, form); }
				catch (Refused e) { status = 403; reply = e.Message; }
				catch (Exception e) { status = 500; reply = e.Message; }
			}
			byte[] body = file ?? Encoding.UTF8.GetBytes(reply);
			context.Response.StatusCode = status;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		public void Dispose() { m_listener.Close(); }

		/// <summary>Arguments: the port (8765 if none) and the data folder (Data beside the program if none).
		/// The realtime relay listens on the next port.</summary>
		static void Main(string[] args)
		{
			Server server = new Server(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "Data"));
			server.Start(args.Length > 0 ? int.Parse(args[0]) : 8765);
			new Relay().Start(server.Port + 1);
			Console.WriteLine("Game server stand-in on http://127.0.0.1:" + server.Port + "/ (relay on port " + (server.Port + 1) + "), data in " + server.DataPath);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
