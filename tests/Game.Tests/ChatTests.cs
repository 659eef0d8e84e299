/*
 * Runs the chat tests against a real IRC server. IrcServer starts ngircd on a free loopback port
 * once per test class as the fixture, and RawClient is a second user speaking raw protocol lines.
 * ChatTests boots the scene with the chat manager's client pointed at that port by reflection,
 * then registers nicknames, joins a room, sends and receives messages and checks the send limit,
 * the unread count and the HUD floater. It also checks a nickname collision, and checks the word
 * filter with no server at all.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Debian's ngircd, started from .ci/ngircd.conf on a free port of 127.0.0.1 for the chat tests, and
/// stopped by its process id.
/// </summary>
public sealed class IrcServer : IDisposable {
	public readonly int Port;
	private readonly Process process;
	private readonly string folder;

	public IrcServer() {
		string root = AppContext.BaseDirectory;
		// Walks up from the test binary's folder, one parent at a time, until a folder holds
		// .ci/ngircd.conf.
		while(!File.Exists(Path.Combine(root, ".ci", "ngircd.conf"))) {
			root = Path.GetDirectoryName(root.TrimEnd('/'));
		}
		// Port 0 lets the system choose a free port; the listener is stopped at once so ngircd can
		// bind that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		folder = Directory.CreateTempSubdirectory("ngircd-").FullName;
		// The copy of the config gets the chosen port and a pid file inside the temporary folder
		// that Dispose deletes.
		string config = File.ReadAllText(Path.Combine(root, ".ci", "ngircd.conf"))
			.Replace("Ports = 6667", "Ports = " + Port).Replace("/tmp/ngircd-island.pid", Path.Combine(folder, "pid"));
		File.WriteAllText(Path.Combine(folder, "ngircd.conf"), config);
		// The Debian path when it exists, otherwise whatever ngircd the PATH finds.
		string binary = File.Exists("/usr/sbin/ngircd") ? "/usr/sbin/ngircd" : "ngircd";
		process = Process.Start(new ProcessStartInfo(binary, "-n -f " + Path.Combine(folder, "ngircd.conf")) { RedirectStandardOutput = true, RedirectStandardError = true });
		// Output and error are read and dropped, so full pipe buffers cannot stall the server.
		process.OutputDataReceived += (s, e) => { };
		process.ErrorDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		// Tries a connection every 20 ms; the SocketException is swallowed only while under 5000
		// ms, after that the filter is false and the exception leaves the constructor.
		for(Stopwatch wait = Stopwatch.StartNew(); ; Thread.Sleep(20)) {
			try {
				new TcpClient("127.0.0.1", Port).Close();
				return;
			}
			catch(SocketException) when(wait.ElapsedMilliseconds < 5000) {
			}
		}
	}

	/// <summary>
	/// The process is killed and awaited before its folder is deleted.
	/// </summary>
	public void Dispose() {
		process.Kill();
		process.WaitForExit();
		Directory.Delete(folder, true);
	}
}

/// <summary>A second IRC client: plain lines over a socket, read on a thread of its own.</summary>
public sealed class RawClient : IDisposable {
	private readonly TcpClient tcp;
	private readonly StreamWriter writer;
	private readonly StringBuilder received = new StringBuilder();

	public RawClient(int port, string nick) {
		tcp = new TcpClient("127.0.0.1", port);
		// UTF-8 without a byte order mark and CRLF line ends, the framing of IRC lines; AutoFlush
		// sends each line at once.
		writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
		StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
		// A background thread appends every line to received under its lock; the IOException
		// raised when Dispose closes the socket ends it quietly.
		new Thread(() => {
			try {
				for(string line; (line = reader.ReadLine()) != null; ) {
					lock(received) {
						received.AppendLine(line);
					}
				}
			}
			catch(IOException) {
			}
		}) { IsBackground = true }.Start();
		// Registration with NICK and USER, then a wait for the 001 welcome, so the client is
		// usable once the constructor returns.
		Send("NICK " + nick);
		Send("USER second 0 * :" + nick);
		WaitFor(" 001 ");
	}

	public void Send(string line) {
		writer.WriteLine(line);
	}

	/// <summary>Whether a line holding the text has arrived.</summary>
	public bool Has(string text) {
		lock(received) {
			// Searches everything received so far, so a text once seen stays seen; callers pad
			// numerics with spaces, as in " 001 ", so they match only as a reply code.
			return received.ToString().Contains(text);
		}
	}

	public void WaitFor(string text) {
		for(Stopwatch wait = Stopwatch.StartNew(); !Has(text); Thread.Sleep(5)) {
			// Fails after 5000 ms, with what arrived in the message.
			Assert.True(wait.ElapsedMilliseconds < 5000, "no " + text + " in " + received);
		}
	}

	public void Dispose() {
		tcp.Close();
	}
}

[Collection("Engine")]
public class ChatTests : IClassFixture<IrcServer> {
	private const string Chat = "UI Root/InventoryPopup/PopupPanel/Content/Tabs/ChatTab/Content/";
	private readonly IrcServer server;

	public ChatTests(IrcServer server) {
		this.server = server;
	}

	/// <summary>The scene with its chat pointed at the test's server, up to a new game on the island.</summary>
	private void Boot() {
		PlayerPrefs.FilePath = null;
		Scene.Load();
		// The chat manager's private irc field and that object's private port field are set before
		// any frame runs, so the client connects to the fixture's port.
		object irc = typeof(ChatManager).GetField("irc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Manager<ChatManager>.Instance);
		irc.GetType().GetField("port", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(irc, server.Port);
		Engine.RunFrames(300);
		Program.Click("LoadingBarButton");
		Engine.RunFrames(900);
	}

	/// <summary>Frames at real time until the condition holds, so the server's answers arrive.</summary>
	private static void Until(Func<bool> condition) {
		// Sleeps between single frames so replies from the server, read on other threads, get real
		// time to arrive; fails after 8000 ms.
		for(Stopwatch wait = Stopwatch.StartNew(); !condition(); Thread.Sleep(5)) {
			Assert.True(wait.ElapsedMilliseconds < 8000, "timed out");
			Engine.RunFrames(1);
		}
	}

	private static GameObject Find(string path) {
		return GameObject.Find(Chat + path);
	}

	private static void Type(string path, string text) {
		Find(path).GetComponent<UIInput>().value = text;
	}

	private static string Text(string path) {
		return Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Null when no message is shown or the shown one is not a FeedbackMessage.
	/// </summary>
	private static FeedbackMessage Notice() {
		return Manager<MenuManager>.Instance.Messages.Current as FeedbackMessage;
	}

	[Fact]
	public void APlayerRegistersJoinsARoomAndChatsWithAnotherClient() {
		Boot();
		// Ben joins first, so the room lists one user; the game shows his name as Ben, as asserted
		// below.
		using(RawClient ben = new RawClient(server.Port, "Ben|X1")) {
			ben.Send("JOIN #island-general");
			// 366 ends the names list a server sends after a JOIN, so Ben is in the room.
			ben.WaitFor(" 366 ");
			Program.Click("ChatButton");
			// A nickname of one space gets the nickname error and leaves the chat unregistered.
			Type("UsernameContent/Input", " ");
			Program.Click(Chat + "UsernameContent/RegisterButton");
			Assert.Equal(FeedbackMessage.MessageTypes.IrcNicknameError, Notice().MessageType);
			Assert.False(Manager<ChatManager>.Instance.IsRegistered);
			Program.Click("UI Root/FeedbackMessage/PopupPanel/Content/ContinueButton");

			Type("UsernameContent/Input", "Anna");
			Program.Click(Chat + "UsernameContent/RegisterButton");
			Until(() => Find("ChatRoomsContent") != null);
			string room = "ChatRoomsContent/ScrollView/Rooms/00_ChatRoomField/";
			Assert.Equal("General", Text(room + "Available/Title"));
			Assert.Equal("1/100", Text(room + "Available/UserCount"));
			Assert.Equal("Join", Text(room + "JoinButton/Title"));

			Program.Click(Chat + room + "JoinButton");
			Until(() => Find("ChatRoomContent") != null);
			Assert.Equal("General", Text("ChatRoomContent/Title"));
			Type("ChatRoomContent/Input", "Hello Ben");
			Program.Click(Chat + "ChatRoomContent/SendButton");
			Until(() => ben.Has("PRIVMSG #island-general :Hello Ben"));
			// One message every two seconds: the second waits in the input.
			Type("ChatRoomContent/Input", "Again");
			Program.Click(Chat + "ChatRoomContent/SendButton");
			Assert.Equal("Again", Find("ChatRoomContent/Input").GetComponent<UIInput>().value);
			// After 120 frames the text still in the input goes out on the next click.
			Engine.RunFrames(120);
			Program.Click(Chat + "ChatRoomContent/SendButton");
			Until(() => ben.Has("PRIVMSG #island-general :Again"));

			ben.Send("PRIVMSG #island-general :oh darn");
			// Anna's two messages fill the fields 00 and 01, so Ben's line is the third field.
			Until(() => Find("ChatRoomContent/ScrollView/Messages/02_ChatMessageField") != null);
			Assert.Equal("Ben", Text("ChatRoomContent/ScrollView/Messages/02_ChatMessageField/User/Name"));
			Assert.Equal("oh ****", Text("ChatRoomContent/ScrollView/Messages/02_ChatMessageField/User/Message"));

			// Back to the list: what arrives then is counted on the room and marked on the HUD.
			Program.Click(Chat + "ChatRoomContent/BackButton");
			ben.Send("PRIVMSG #island-general :are you there?");
			Until(() => Find(room + "MessageCount") != null);
			Assert.Equal("1", Text(room + "MessageCount/Label"));
			Assert.NotNull(GameObject.Find("UI Root/InGameMenu/Anchor_BottomLeft/ChatButton/Floater"));

			// Opening the room again clears the HUD floater.
			Program.Click(Chat + room + "JoinButton");
			Assert.Null(GameObject.Find("UI Root/InGameMenu/Anchor_BottomLeft/ChatButton/Floater"));
			Program.Click(Chat + "ChatRoomContent/LeaveButton");
			Until(() => ben.Has("PART #island-general"));
			Assert.NotNull(Find("ChatRoomsContent"));
			string nickname = Manager<ChatManager>.Instance.FormattedNickname;
			// After the game quits, Ben asks WHOIS for its nickname up to 50 times, 100 ms apart,
			// until a 401 reply shows the nickname has left the server.
			Engine.Quit();
			for(int i = 0; i < 50 && !ben.Has(" 401 "); i++) {
				ben.Send("WHOIS " + nickname);
				Thread.Sleep(100);
			}
			Assert.True(ben.Has(" 401 "), nickname + " is still on the server");
		}
	}

	[Fact]
	public void ANicknameInUseBringsBackTheNicknameViewAndSettingsChangeIt() {
		Boot();
		Program.Click("ChatButton");
		// A nickname of 15 letters gets an empty unique code, so another client can hold it first.
		using(RawClient other = new RawClient(server.Port, "Islandfarmer123|")) {
			Type("UsernameContent/Input", "Islandfarmer123");
			Program.Click(Chat + "UsernameContent/RegisterButton");
			Until(() => Notice() != null);
			// 600 frames let the collision play out: the error shows, the nickname view comes back
			// and the chat is disconnected.
			Engine.RunFrames(600);
			Assert.Equal(FeedbackMessage.MessageTypes.IrcNicknameError, Notice().MessageType);
			Assert.NotNull(Find("UsernameContent"));
			Assert.True(Manager<ChatManager>.Instance.IsDisconnected);
			Program.Click("UI Root/FeedbackMessage/PopupPanel/Content/ContinueButton");
		}

		// A different nickname registers once the error is dismissed.
		Type("UsernameContent/Input", "Zoe");
		Program.Click(Chat + "UsernameContent/RegisterButton");
		Until(() => Find("ChatRoomsContent") != null);

		// Settings' username button opens the nickname view, which stays while the chat is connected.
		Program.Click("UI Root/InventoryPopup/PopupPanel/TabButtons/SettingsTabButton");
		Program.Click("UI Root/InventoryPopup/PopupPanel/Content/Tabs/SettingsTab/Content/Settings/SettingsPanel/Table/07_UsernameSettings/UsernameButton");
		// Sixty rounds of a 5 ms sleep and 10 frames give the connected client real time, and
		// still the view stays and no message appears.
		for(int i = 0; i < 60; i++) {
			Thread.Sleep(5);
			Engine.RunFrames(10);
		}
		Assert.NotNull(Find("UsernameContent"));
		Assert.Null(Manager<MenuManager>.Instance.Messages.Current);
		Engine.Quit();
	}

	[Fact]
	public void TheWordFilterHidesWholeWordsInAnySpellingAndPartsOfWordsWhereTheDataSays() {
		// No Boot and no server: after two frames the scene's word filter and nickname checks work
		// on their data alone.
		Scene.Load();
		Engine.RunFrames(2);
		ChatManager chat = Manager<ChatManager>.Instance;
		Assert.Equal("oh ****", chat.WordFilter.Process("oh darn"));
		// Spaced and mixed-case letters of a whole word are caught and starred, with the
		// punctuation kept.
		Assert.Equal("**** it, ****!", chat.WordFilter.Process("D a R n it, HECK!"));
		Assert.Equal("heckle and darned", chat.WordFilter.Process("heckle and darned"));
		// Inside a longer word only the listed part is starred.
		Assert.Equal("s****py", chat.WordFilter.Process("scrappy"));
		// Both names are refused and the chat stays unregistered.
		Assert.False(chat.RegisterNickname("Darn It"));
		Assert.False(chat.RegisterNickname("Stupidface"));
		Assert.False(chat.IsRegistered);
	}
}
