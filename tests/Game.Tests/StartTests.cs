/*
 * Tests the start-up path end to end: each test resets to a connected guest at HomeScene through
 * World, steps simulated frames, then checks scenes, on-screen objects and the session's connect
 * counter.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartFetchesConfigConnectsAndOpensHomeScene()
	{
		World.Guest();
		Assert.Equal("HomeScene", World.Scene);
		Assert.NotNull(Config.main.GetServer());
		lock (World.server.gate)
			Assert.NotEmpty(World.server.connections);
	}

	[Fact]
	public void ServerDownShowsReconnectingRetriesEachSecondThenAsksExitOrRetry()
	{
		World.Guest();
		int port = World.server.port;
		World.server.Stop();
		try
		{
			World.Until(() => World.Text("m_TvLoading") == "reconnecting...");
			Assert.True(World.Active("m_GoLoading"));

			// At most one try a second of the frame clock; each refusal comes back in real time.
			int before = Game.main.session.countConnect;
			float start = Time.time;
			World.Until(() => Game.main.session.countConnect - before >= 3, 30f);
			// Three tries at least a second apart span about two seconds of frame time, so 1.9
			// leaves room for frame steps.
			Assert.True(Time.time - start >= 1.9f);

			World.Until(() => World.Active("PopupConfirm"), 60f);
			Assert.Equal("Exit Game", World.Text("PopupConfirm/m_Btn1/Text"));
			Assert.Equal("Retry", World.Text("PopupConfirm/m_Btn2/Text"));
			// The popup appears with the session's connect counter back at zero.
			Assert.Equal(0, Game.main.session.countConnect);
		}
		finally
		{
			// Restarts on the same port, since GAME_HOST_MAP still points the game there and later
			// tests share this server.
			World.server.Start(port);
		}
		World.Run("click PopupConfirm DoClickBtn2");
		World.Until(() => Game.main.session.CheckSocketConnected() && World.Scene == "HomeScene");
	}

	[Fact]
	public void ServerNullGoesBackToSplashSceneWhichStartsAgain()
	{
		World.Guest();
		Game.main.QueueSocketData(IService.SOCKET_SERVER_NULL, null);
		World.Until(() => World.Scene == "SplashScene");
		World.Until(() => World.Scene == "HomeScene" && Game.main.session.CheckSocketConnected());
	}

	[Fact]
	public void RequestWithoutReplyHidesOverlayAfterFiveSeconds()
	{
		World.Guest();
		// The server answers nothing to leaving a slot room.
		Game.main.session.LeaveRoom();
		World.host.Frame();
		Assert.True(World.Active("m_GoLoading"));
		// 4.5 simulated seconds stays under the five-second limit; one more second passes it.
		World.Wait(4.5f);
		Assert.True(World.Active("m_GoLoading"));
		World.Wait(1f);
		Assert.False(World.Active("m_GoLoading"));
	}
}
