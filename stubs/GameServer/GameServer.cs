// Stand-in for the game's backend server: HTTP on 127.0.0.1, state in memory. Protocol: POST of a
// request's JSON to <base>/api/<uri> with headers X-App-Key, X-User-Id and X-Session; the answer is
// the response's JSON with status 200, or {"error": message} with another status.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Answers the client's API calls from in-memory accounts on a loopback HttpListener. Start clears
/// all state, reads the catalogue resource and serves on a background thread; port 0 is replaced by
/// one that a probe listener found free. Each request is recorded and answered under one lock, so
/// Requests, Events and the accounts change one request at a time. user/device, user/autoRegister
/// and user/login need no session; every other known uri needs X-User-Id and an X-Session equal to
/// the session the last login gave. A ServerException becomes its status with an error body, and
/// unparsable JSON becomes a 400.
/// </summary>
public static class GameServer
{
	private class Account
	{
		public long userId;
		public string deviceId;
		public string session;
		public Dictionary<string, long> wallets = new Dictionary<string, long>();
	}

	private class ServerException : Exception
	{
		public int Status;

		public ServerException(int status, string message) : base(message)
		{
			Status = status;
		}
	}

	private static readonly string[] s_sessionEndpoints = { "game/common/settings", "commerce/readDetails", "commerce/getBalance", "commerce/purchase", "game/common/registerCustomEvent", "game/common/events" };
	private static readonly object s_lock = new object();
	private static HttpListener s_listener;
	private static JsonObject s_catalogue;
	private static Dictionary<long, Account> s_accounts = new Dictionary<long, Account>();
	private static Dictionary<string, long> s_devices = new Dictionary<string, long>();
	private static List<string> s_requests = new List<string>();
	private static List<string> s_events = new List<string>();
	private static long s_nextUserId;

	/// <summary>Uris of the requests taken so far, in order.</summary>
	public static List<string> Requests { get { lock (s_lock) { return new List<string>(s_requests); } } }

	/// <summary>Events logged so far: "name {trackVars}" for custom events, "gui row" for GUI events.</summary>
	public static List<string> Events { get { lock (s_lock) { return new List<string>(s_events); } } }

	/// <summary>
	/// Starts a fresh server (empty state, catalogue from catalogue.json) on the port given, or on a free
	/// one for 0, and returns its base URL, e.g. "http://127.0.0.1:5000/api/".
	/// </summary>
	public static string Start(int port = 0)
	{
		Stop();
		lock (s_lock)
		{
			using (Stream stream = typeof(GameServer).Assembly.GetManifestResourceStream("catalogue.json"))
			{
				s_catalogue = JsonNode.Parse(stream).AsObject();
			}
			s_accounts.Clear();
			s_devices.Clear();
			s_requests.Clear();
			s_events.Clear();
			s_nextUserId = 1000;
		}
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		s_listener = listener;
		Thread thread = new Thread(() => Serve(listener));
		thread.IsBackground = true;
		thread.Start();
		return "http://127.0.0.1:" + port + "/api/";
	}

	public static void Stop()
	{
		if (s_listener != null)
		{
			s_listener.Close();
			s_listener = null;
		}
	}

	public static int Main(string[] args)
	{
		Console.WriteLine("[server] listening on " + Start(args.Length > 0 ? int.Parse(args[0]) : 0));
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	private static void Serve(HttpListener listener)
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Handle(context);
			}
			catch (Exception)
			{
				// The answer was cut off: the client went away, or Stop closed the listener.
			}
		}
	}

	private static void Handle(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		int api = path.IndexOf("/api/", StringComparison.Ordinal);
		string uri = api >= 0 ? path.Substring(api + 5) : path.TrimStart('/');
		string body;
		using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
		{
			body = reader.ReadToEnd();
		}
		Console.WriteLine("[server] " + uri + " " + body);
		int status = 200;
		JsonNode answer;
		lock (s_lock)
		{
			s_requests.Add(uri);
			try
			{
				answer = Answer(uri, string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body), context.Request.Headers);
			}
			catch (ServerException e)
			{
				status = e.Status;
				answer = new JsonObject { ["error"] = e.Message };
			}
			catch (JsonException e)
			{
				status = 400;
				answer = new JsonObject { ["error"] = "bad request: " + e.Message };
			}
		}
		byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	private static JsonNode Answer(string uri, JsonNode request, System.Collections.Specialized.NameValueCollection headers)
	{
		JsonNode user = request["user"];
		switch (uri)
		{
			case "user/device":
			{
				string deviceId = Text(user?["deviceId"]);
				if (string.IsNullOrEmpty(deviceId) || !s_devices.ContainsKey(deviceId))
				{
					throw new ServerException(404, "unknown device");
				}
				return UserJson(s_accounts[s_devices[deviceId]], false);
			}
			case "user/autoRegister":
			{
				Account account = new Account { userId = ++s_nextUserId, deviceId = Text(user?["deviceId"]) };
				account.wallets["1"] = (long)s_catalogue["startingCoins"];
				s_accounts[account.userId] = account;
				if (!string.IsNullOrEmpty(account.deviceId))
				{
					s_devices[account.deviceId] = account.userId;
				}
				return UserJson(account, false);
			}
			case "user/login":
			{
				Account account;
				if (!s_accounts.TryGetValue(user?["userId"] != null ? (long)user["userId"] : 0, out account))
				{
					throw new ServerException(404, "unknown username");
				}
				account.session = Guid.NewGuid().ToString("N");
				return UserJson(account, true);
			}
		}

		if (Array.IndexOf(s_sessionEndpoints, uri) < 0)
		{
			throw new ServerException(404, "unknown endpoint " + uri);
		}
		Account caller = Caller(headers);
		switch (uri)
		{
			case "game/common/settings":
				return new JsonObject { ["properties"] = s_catalogue["settings"].DeepClone(), ["bannerCampaigns"] = new JsonArray() };
			case "commerce/readDetails":
				return new JsonObject { ["products"] = s_catalogue["products"].DeepClone() };
			case "commerce/getBalance":
			{
				string currency = Text(request["currency"]) ?? "1";
				long amount;
				caller.wallets.TryGetValue(currency, out amount);
				return new JsonObject { ["currency"] = int.Parse(currency), ["amount"] = amount };
			}
			case "commerce/purchase":
				Purchase(caller, request);
				return UserJson(caller, false);
			case "game/common/registerCustomEvent":
				s_events.Add(Text(request["eventName"]) + " " + (request["trackVars"]?.ToJsonString() ?? "{}"));
				return new JsonObject();
			default: // game/common/events
				foreach (JsonNode row in request["events"]?.AsArray() ?? new JsonArray())
				{
					s_events.Add("gui " + Text(row));
				}
				return new JsonObject();
		}
	}

	private static Account Caller(System.Collections.Specialized.NameValueCollection headers)
	{
		Account account;
		long userId;
		if (!long.TryParse(headers["X-User-Id"], out userId) || !s_accounts.TryGetValue(userId, out account) || account.session == null || account.session != headers["X-Session"])
		{
			throw new ServerException(401, "not logged in");
		}
		return account;
	}

	/// <summary>
	/// Buys a catalogue product at its price in the currency named ("1" = coins) and credits what the
	/// product holds. Store money ("3") needs a store receipt, which this server has no keys to check.
	/// </summary>
	private static void Purchase(Account account, JsonNode request)
	{
		string name = Text(request["product"]?["name"]);
		string currency = Text(request["currency"]);
		JsonNode product = null;
		foreach (JsonNode candidate in s_catalogue["products"].AsArray())
		{
			if (Text(candidate["name"]) == name)
			{
				product = candidate;
			}
		}
		if (product == null)
		{
			throw new ServerException(400, "unknown product " + name);
		}
		if (!string.IsNullOrEmpty(Text(request["receipt"])))
		{
			throw new ServerException(400, "receipt not verified");
		}
		JsonNode price = null;
		foreach (JsonNode candidate in product["prices"].AsArray())
		{
			if (Text(candidate["currency"]) == currency)
			{
				price = candidate;
			}
		}
		if (price == null)
		{
			throw new ServerException(400, "no price in currency " + currency);
		}
		long count = Math.Max(1, request["numberOfProducts"] != null ? (long)request["numberOfProducts"] : 1);
		long cost = (long)price["amount"] * count;
		long balance;
		account.wallets.TryGetValue(currency, out balance);
		if (balance < cost)
		{
			throw new ServerException(400, "insufficient funds");
		}
		account.wallets[currency] = balance - cost;
		JsonNode gain = product["walletAmount"];
		if (gain != null)
		{
			string gainCurrency = Text(gain["currency"]);
			long held;
			account.wallets.TryGetValue(gainCurrency, out held);
			account.wallets[gainCurrency] = held + (long)gain["amount"] * count;
		}
	}

	private static JsonObject UserJson(Account account, bool withSession)
	{
		JsonObject json = new JsonObject { ["userId"] = account.userId, ["deviceId"] = account.deviceId };
		if (withSession)
		{
			json["session"] = account.session;
		}
		return json;
	}

	private static string Text(JsonNode node)
	{
		if (node == null)
		{
			return null;
		}
		return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
	}
}
