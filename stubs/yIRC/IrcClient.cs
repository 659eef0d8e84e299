// Stand-in for yIRC.IrcClient (the yIRC chat client library): a small IRC client (RFC 2812) over a real TCP socket, read without blocking from the game's frame loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace yIRC {
	public class IrcClient {
		#region Member Variables
		TcpClient tcp;
		NetworkStream stream;
		readonly List<byte> received = new List<byte>();
		readonly byte[] chunk = new byte[4096];
		readonly Queue<string> sendQueue = new Queue<string>();
		readonly Stopwatch sinceLastSend = new Stopwatch();
		#endregion

		#region Settings
		public Encoding Encoding { get; set; } = Encoding.UTF8;

		/// <summary>
		/// Milliseconds between two queued lines, so the server does not drop the client for flooding.
		/// Registration, PONG and QUIT go out at once.
		/// </summary>
		public int SendDelay { get; set; } = 200;

		/// <summary>
		/// Keeps channel data in step with the server. Nothing here reads channel data beyond the
		/// events, so the flag only records the choice.
		/// </summary>
		public bool ActiveChannelSyncing { get; set; }

		public bool IsConnected {
			get { return tcp != null; }
		}
		#endregion

		#region Events
		public event EventHandler OnConnected;
		public event EventHandler OnConnectionError;
		public event EventHandler OnDisconnected;
		public event EventHandler OnRegistered;
		/// <summary>Every line the server sends, before the events below.</summary>
		public event EventHandler<IrcEventArgs> OnRawMessage;
		public event EventHandler<IrcEventArgs> OnQueryMessage;
		public event EventHandler<JoinEventArgs> OnJoin;
		public event EventHandler<ListEventArgs> OnList;
		public event EventHandler<ErrorEventArgs> OnError;
		#endregion

		#region Connection
		/// <summary>
		/// Opens the socket. When the server cannot be reached, OnConnectionError fires and the client
		/// stays disconnected.
		/// </summary>
		public void Connect(string address, int port) {
			try {
				tcp = new TcpClient();
				tcp.Connect(address, port);
				stream = tcp.GetStream();
			}
			catch (Exception e) when (e is SocketException || e is ArgumentException) {
				Close();
				Raise(OnConnectionError);
				return;
			}
			sinceLastSend.Reset();
			Raise(OnConnected);
		}

		/// <summary>
		/// Registers with the server: PASS (when a password is given), NICK and USER. The username
		/// defaults to the nickname's letters, digits and "+-._" (servers refuse other characters in a
		/// username, e.g. "Anna|x1" gives "Annax1"). Registration ends with the welcome reply, which
		/// raises OnRegistered.
		/// </summary>
		public void Login(string nick, string realname, int usermode, string username = "", string password = "") {
			if (string.IsNullOrEmpty(username)) {
				StringBuilder user = new StringBuilder();
				foreach (char c in nick) {
					if (char.IsLetterOrDigit(c) && c < 128 || "+-._".IndexOf(c) >= 0) {
						user.Append(c);
					}
				}
				username = user.Length > 0 ? user.ToString() : "user";
			}
			if (!string.IsNullOrEmpty(password)) {
				WriteNow("PASS " + password);
			}
			WriteNow("NICK " + nick);
			WriteNow(string.Format("USER {0} {1} * :{2}", username, usermode, realname));
		}

		public void Quit() {
			WriteNow("QUIT");
		}

		public void Disconnect() {
			if (IsConnected) {
				Close();
				Raise(OnDisconnected);
			}
		}
		#endregion

		#region Commands
		public void Nick(string newNick) {
			WriteLine("NICK " + newNick);
		}

		public void Join(string channel, string key) {
			WriteLine(string.IsNullOrEmpty(key) ? "JOIN " + channel : string.Format("JOIN {0} {1}", channel, key));
		}

		public void Part(string channel) {
			WriteLine("PART " + channel);
		}

		public void List(string channel) {
			WriteLine("LIST " + channel);
		}

		public void SendMessage(SendType type, string destination, string message) {
			WriteLine(string.Format("PRIVMSG {0} :{1}", destination, message));
		}

		/// <summary>
		/// Queues a raw line; it goes out SendDelay milliseconds after the previous queued line.
		/// </summary>
		public void WriteLine(string line) {
			sendQueue.Enqueue(line);
			SendQueued();
		}
		#endregion

		#region Listening
		/// <summary>
		/// Sends the queued lines that are due and handles every complete line received so far.
		/// Blocking waits for at least one line; non-blocking returns at once when none is there.
		/// </summary>
		public void ListenOnce(bool blocking) {
			SendQueued();
			string line;
			while (IsConnected && (line = ReadLine(blocking)) != null) {
				blocking = false;
				if (line.Length > 0) {
					Handle(line);
				}
			}
		}

		string ReadLine(bool blocking) {
			try {
				while (true) {
					int end = received.IndexOf((byte)'\n');
					if (end >= 0) {
						string line = Encoding.GetString(received.GetRange(0, end).ToArray()).TrimEnd('\r');
						received.RemoveRange(0, end + 1);
						return line;
					}
					if (!blocking && tcp.Available == 0) {
						// Readable with nothing to read means the server closed the link.
						if (tcp.Client.Poll(0, SelectMode.SelectRead) && tcp.Available == 0) {
							LoseConnection();
						}
						return null;
					}
					int count = stream.Read(chunk, 0, chunk.Length);
					if (count == 0) {
						LoseConnection();
						return null;
					}
					received.AddRange(new ArraySegment<byte>(chunk, 0, count));
				}
			}
			catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) {
				LoseConnection();
				return null;
			}
		}

		/// <summary>
		/// Takes a line apart as "[:prefix] COMMAND params [:trailing]" and raises its events.
		/// </summary>
		void Handle(string line) {
			string prefix = string.Empty;
			if (line[0] == ':') {
				int space = line.IndexOf(' ');
				prefix = space < 0 ? line.Substring(1) : line.Substring(1, space - 1);
				line = space < 0 ? string.Empty : line.Substring(space + 1);
			}
			string trailing = null;
			int colon = line.IndexOf(" :", StringComparison.Ordinal);
			if (colon >= 0) {
				trailing = line.Substring(colon + 2);
				line = line.Substring(0, colon);
			}
			else if (line.StartsWith(":", StringComparison.Ordinal)) {
				trailing = line.Substring(1);
				line = string.Empty;
			}
			List<string> parameters = new List<string>(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			string command = parameters.Count > 0 ? parameters[0].ToUpperInvariant() : string.Empty;
			if (parameters.Count > 0) {
				parameters.RemoveAt(0);
			}
			string nick = prefix.Split('!')[0];
			string first = parameters.Count > 0 ? parameters[0] : trailing;

			int numeric;
			if (command.Length == 3 && int.TryParse(command, out numeric)) {
				HandleNumeric((ReplyCode)numeric, nick, parameters, trailing);
				return;
			}

			switch (command) {
				case "PING":
					WriteNow("PONG :" + first);
					RaiseRaw(new IrcMessageData(ReceiveType.Unknown, ReplyCode.Null, nick, null, trailing));
					break;
				case "ERROR": {
					IrcMessageData data = new IrcMessageData(ReceiveType.Error, ReplyCode.Null, nick, null, trailing);
					RaiseRaw(data);
					if (OnError != null) {
						OnError(this, new ErrorEventArgs(data, trailing));
					}
					break;
				}
				case "JOIN": {
					IrcMessageData data = new IrcMessageData(ReceiveType.Join, ReplyCode.Null, nick, first, trailing);
					RaiseRaw(data);
					if (OnJoin != null) {
						OnJoin(this, new JoinEventArgs(data, first));
					}
					break;
				}
				case "PRIVMSG": {
					bool toChannel = !string.IsNullOrEmpty(first) && "#&+!".IndexOf(first[0]) >= 0;
					IrcMessageData data = new IrcMessageData(toChannel ? ReceiveType.ChannelMessage : ReceiveType.QueryMessage, ReplyCode.Null, nick, toChannel ? first : null, trailing);
					RaiseRaw(data);
					if (!toChannel && OnQueryMessage != null) {
						OnQueryMessage(this, new IrcEventArgs(data));
					}
					break;
				}
				default:
					RaiseRaw(new IrcMessageData(ReceiveType.Unknown, ReplyCode.Null, nick, first, trailing));
					break;
			}
		}

		/// <summary>
		/// 001 ends registration, 322 is one channel of a LIST reply ("me #channel users :topic"),
		/// and 400 to 599 are errors, read by the caller from OnRawMessage.
		/// </summary>
		void HandleNumeric(ReplyCode code, string server, List<string> parameters, string trailing) {
			int number = (int)code;
			if (code == ReplyCode.List && parameters.Count >= 3) {
				int users;
				int.TryParse(parameters[2], out users);
				IrcMessageData list = new IrcMessageData(ReceiveType.List, code, server, parameters[1], trailing);
				RaiseRaw(list);
				if (OnList != null) {
					OnList(this, new ListEventArgs(list, new ChannelInfo(users)));
				}
				return;
			}
			ReceiveType type = code == ReplyCode.Welcome ? ReceiveType.Login : number >= 400 && number < 600 ? ReceiveType.ErrorMessage : ReceiveType.Unknown;
			RaiseRaw(new IrcMessageData(type, code, server, null, trailing));
			if (code == ReplyCode.Welcome) {
				Raise(OnRegistered);
			}
		}
		#endregion

		#region Sending
		void SendQueued() {
			while (IsConnected && sendQueue.Count > 0 && (!sinceLastSend.IsRunning || sinceLastSend.ElapsedMilliseconds >= SendDelay)) {
				WriteNow(sendQueue.Dequeue());
				sinceLastSend.Restart();
			}
		}

		void WriteNow(string line) {
			if (!IsConnected) {
				return;
			}
			byte[] bytes = Encoding.GetBytes(line + "\r\n");
			try {
				stream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) {
				LoseConnection();
			}
		}
		#endregion

		#region Helpers
		/// <summary>
		/// The link broke or the server closed it: OnConnectionError, then OnDisconnected.
		/// </summary>
		void LoseConnection() {
			Close();
			Raise(OnConnectionError);
			Raise(OnDisconnected);
		}

		void Close() {
			if (tcp != null) {
				tcp.Close();
			}
			tcp = null;
			stream = null;
			received.Clear();
			sendQueue.Clear();
		}

		void Raise(EventHandler handler) {
			if (handler != null) {
				handler(this, EventArgs.Empty);
			}
		}

		void RaiseRaw(IrcMessageData data) {
			if (OnRawMessage != null) {
				OnRawMessage(this, new IrcEventArgs(data));
			}
		}
		#endregion
	}
}
