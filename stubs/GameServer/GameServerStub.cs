// Stand-in for the game's server (the web service that GameServerController talks to): a small HTTP server on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class GameServerStub : IDisposable
{
	readonly HttpListener listener = new HttpListener();

	public string Url { get; private set; }
	public GameServerState State { get; private set; }

	GameServerStub(int port)
	{
		Url = "http://127.0.0.1:" + port + "/";
		State = new GameServerState();
		listener.Prefixes.Add(Url);
		listener.Start();
		Task.Run(Serve);
	}

	// port 0: a free port of this machine
	public static GameServerStub Start(int port)
	{
		if (port == 0)
		{
			var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		return new GameServerStub(port);
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync().ConfigureAwait(false);
			}
			catch (Exception)
			{
				return; // stopped
			}
			Answer(context);
		}
	}

	void Answer(HttpListenerContext context)
	{
		HttpListenerResponse response = context.Response;
		try
		{
			string body;
			using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			Dictionary<string, string> form = ParseForm(context.Request.Url.Query.TrimStart('?'));
			foreach (KeyValuePair<string, string> field in ParseForm(body)) form[field.Key] = field.Value;
			string path = context.Request.Url.AbsolutePath.TrimEnd('/');
			string service = path.Substring(path.LastIndexOf('/') + 1);
			Write(response, 200, State.Handle(service, form));
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(e);
			Write(response, 500, "{\"E\":null}");
		}
	}

	static void Write(HttpListenerResponse response, int status, string json)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(json);
		response.StatusCode = status;
		response.ContentType = "application/json";
		response.ContentLength64 = bytes.Length;
		response.OutputStream.Write(bytes, 0, bytes.Length);
		response.Close();
	}

	static Dictionary<string, string> ParseForm(string text)
	{
		var fields = new Dictionary<string, string>();
		foreach (string pair in text.Split('&'))
		{
			if (pair.Length == 0) continue;
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? "" : pair.Substring(eq + 1);
			fields[Unescape(key)] = Unescape(value);
		}
		return fields;
	}

	static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

	public void Dispose()
	{
		if (listener.IsListening) listener.Stop();
		listener.Close();
	}

	public static int Main(string[] args)
	{
		int port = 5123;
		if (args.Length > 0 && !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: GameServer [port]");
			return 2;
		}
		using (GameServerStub server = Start(port))
		{
			Console.WriteLine("Game server stand-in listening on " + server.Url);
			var quit = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => quit.Set();
			quit.Wait();
		}
		return 0;
	}
}
