using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class OnlineStartTests : IDisposable {
	private readonly int port = FreePort();
	private GameServer server;

	[Fact]
	public void TheOnlineStartTakesTheServersTimeAndVersion() {
		server = new GameServer(port, "9.0");
		Start();
		ConnectionManager connection = Manager<ConnectionManager>.Instance;
		Assert.True(RunUntil(() => connection.ConnectionType == ConnectionManager.ConnectionTypes.UpdateAvailable));
		Assert.True(RunUntil(() => Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME));
		Assert.Null(Manager<MenuManager>.Instance.Messages.Current);
	}

	[Fact]
	public void WithoutTheServerTheStartSaysThereIsNoConnectionAndRetriesUntilItAnswers() {
		Start();
		Assert.True(RunUntil(() => Manager<MenuManager>.Instance.Messages.Current is FeedbackMessage));
		FeedbackMessage message = (FeedbackMessage)Manager<MenuManager>.Instance.Messages.Current;
		Assert.Equal(FeedbackMessage.MessageTypes.NoConnection, message.MessageType);

		Program.Click("UI Root/FeedbackMessage/PopupPanel/Content/ContinueButton");
		Assert.True(RunUntil(() => Manager<MenuManager>.Instance.Messages.Current == message));
		Assert.NotEqual(GameManager.GameState.INGAME, Manager<GameManager>.Instance.CurrentGameState);

		server = new GameServer(port, "1.0");
		Program.Click("UI Root/FeedbackMessage/PopupPanel/Content/ContinueButton");
		Assert.True(RunUntil(() => Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME));
		Assert.Equal(ConnectionManager.ConnectionTypes.Connected, Manager<ConnectionManager>.Instance.ConnectionType);
		Assert.Null(Manager<MenuManager>.Instance.Messages.Current);
	}

	public void Dispose() {
		if(server != null) {
			server.Stop();
		}
		WWW.Server = null;
		// The private persistantConnection field of BuildProfile.Instance is set back to false
		// through reflection, since it is not public.
		PersistantConnection().SetValue(BuildProfile.Instance, false);
	}

	/// <summary>A new game started with the Host's setting pointing at the port.</summary>
	private void Start() {
		PlayerPrefs.FilePath = null;
		Program.UseGameServer("http://127.0.0.1:" + port);
		Scene.Load();
	}

	/// <summary>Runs frames, letting the server's answers arrive, until the condition holds (at most 10 s).</summary>
	private static bool RunUntil(Func<bool> condition) {
		// At most 1000 rounds of ten frames and a 10 ms sleep, about 10 s of sleeping in all; the
		// condition is checked once more for the result.
		for(int i = 0; i < 1000 && !condition(); i++) {
			Engine.RunFrames(10);
			Thread.Sleep(10);
		}
		return condition();
	}

	private static FieldInfo PersistantConnection() {
		return typeof(BuildProfile).GetField("persistantConnection", BindingFlags.NonPublic | BindingFlags.Instance);
	}

	private static int FreePort() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int free = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return free;
	}
}
