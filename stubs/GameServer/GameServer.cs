// Stand-in for the game's own server (the PHP pages that Manager.AddURL names): listens on 127.0.0.1 and answers
// what the game reads: the server time, the current version, the ads priority, the purchase check, and a plain
// "OK" for the calls whose answer is only logged (user data, push registration and publishing, save sync).
// Every request is printed. Start: dotnet run --project stubs/GameServer [PORT] [VERSION]
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public class GameServer {
	private readonly HttpListener listener = new HttpListener();
	private readonly string version;

	/// <summary>Listens on http://127.0.0.1:PORT/ and answers until Stop; the version is what the version check returns.</summary>
	public GameServer(int port, string version) {
		this.version = version;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public static void Main(string[] args) {
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		new GameServer(port, args.Length > 1 ? args[1] : "1.0");
		Console.WriteLine("[GameServer] listening on http://127.0.0.1:" + port + "/");
		Task.Delay(-1).Wait();
	}

	public void Stop() {
		listener.Close();
	}

	private async Task Serve() {
		while(listener.IsListening) {
			HttpListenerContext context;
			try {
				context = await listener.GetContextAsync();
			} catch(Exception) {
				return;
			}
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			string page = Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath);
			string answer = Answer(page);
			Console.WriteLine("[GameServer] " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + (body.Length > 0 ? " " + body : "") + " -> " + (answer ?? "404"));
			context.Response.StatusCode = answer == null ? 404 : 200;
			byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	/// <summary>The answer to a page, or null for a page the server does not have.</summary>
	private string Answer(string page) {
		switch(page) {
			case "get_server_time":
				return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
			case "get_version_multiple_platform":
				return version;
			case "ads_prior_multiple_platform":
				return "[{\"type\":\"UnityAds\",\"priority\":\"100\"}]";
			case "can_make_purchase":
				return "1";
			case "set_userdata":
			case "notification_register_parse":
			case "notification_publish_parse":
			case "parse_sync_savegame":
			case "parse_save_object":
				return "OK";
			default:
				return null;
		}
	}
}
