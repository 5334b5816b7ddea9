/*
 * Pushes server messages by service id to the logged-in player and checks how the client handles
 * each one. Some become toasts, confirm popups or slider text; others update GameData, such as the
 * unread count, the balance and jackpots. Push addresses each message by GameData's current
 * username, so every test logs in first.
 */
using System;
using bem.proto;
using Xunit;

public class NoticeTests
{
	static void Push(int serviceId, object message)
	{
		World.server.Push(GameData.main.iModel.username, serviceId, message);
	}

	[Fact]
	public void ToastPopupNoticesAndTopUpResultReachThePlayer()
	{
		World.Login("carol", "secret1");
		World.Until(() => GamePrefs.isLoggedIn);

		Push(IService.ERROR, new CommonString { value = "Server busy" });
		World.Until(() => World.Text("Toast/m_TxtContent") == "Server busy");

		// Each notice is dismissed before the next, so the text check sees the new popup.
		foreach (int id in new[] { IService.MSG_POPUP, IService.CASHOUT_CARD, IService.CASHOUT_ITEM })
		{
			Push(id, new CommonString { value = "Notice " + id });
			World.Until(() => World.Text("PopupConfirm/m_TxtContent") == "Notice " + id);
			World.Run("click PopupConfirm DoClickBtn1");
		}

		// A card top-up credits 50000 and flags the balance UI for a refresh.
		Game.main.session.TopupWithCard("viettel", "123", "456", "50000");
		World.Until(() => World.Text("PopupConfirm/m_TxtContent") == "Top-up of 50000 accepted");
		Assert.Equal(GameServer.Server.START_BALANCE + 50000, GameData.main.GetBalance());
		Assert.True(GameData.main.needUpdateBalanceUI);
	}

	[Fact]
	public void UnreadBalanceAndJackpotNoticesUpdateGameData()
	{
		World.Login("dave", "secret1");
		World.Until(() => GamePrefs.isLoggedIn);

		Push(IService.UPDATE_NOTIFY, new CommonVectorValue { lstIntValue = { 7 } });
		World.Until(() => GameData.main.unreadMsg == 7);

		Push(IService.UPDATE_BALANCE, new CommonVectorValue { lstIntValue = { 4242 } });
		World.Until(() => GameData.main.GetBalance() == 4242);

		// The strings name the games, and the ints come in pairs per game, money then rate:
		// minipoker1 gets 100 and 2, minislot331 gets 300 and 4.
		Push(IService.GET_BOOM_EVENT, new CommonVectorValue { lstStringValue = { "minipoker1", "minislot331" }, lstIntValue = { 100, 2, 300, 4 } });
		World.Until(() => GameData.main.GetJackpotFromCode("minislot331") != null && GameData.main.GetJackpotFromCode("minislot331").money == 300);
		Assert.Equal(4, GameData.main.GetJackpotFromCode("minislot331").xRate);
		Assert.Equal(100, GameData.main.GetJackpotFromCode("minipoker1").money);

		PopupMNPoker.JACKPOT_PROTO = null;
		// The award names minipoker1. The client balance becomes 9000, the third int, and only
		// PopupMNPoker keeps the award, not PopupMNSMClub33.
		CommonVectorValue award = new CommonVectorValue { lstStringValue = { "minipoker1", "Jackpot!" }, lstIntValue = { 5000, 1, 9000 } };
		Push(IService.GET_BOOM_AWARD, award);
		World.Until(() => PopupMNPoker.JACKPOT_PROTO != null);
		Assert.Equal(9000, GameData.main.GetBalance());
		Assert.Null(PopupMNSMClub33.JACKPOT_PROTO);
	}

	[Fact]
	public void SliderShowsWhileLoggedInPingIsAnsweredAndDuplicateLoginLogsOut()
	{
		World.Login("erin", "secret1");
		World.Until(() => GamePrefs.isLoggedIn);

		Push(IService.MSG_SLIDER, new CommonString { value = "Big jackpot tonight" });
		World.Until(() => World.Text("SliderMessage/m_TxtContent") == "Big jackpot tonight");

		DateTime since = DateTime.UtcNow;
		// An empty PONG makes the client answer, and the server records the answer as a newer
		// lastPong on erin's connection.
		Push(IService.PONG, new CommonVectorValue());
		World.Until(() => { lock (World.server.gate) return World.server.connections.Exists(c => c.username == "erin" && c.lastPong > since); });

		// A duplicate login logs the player out to HomeScene, sets isX2Login and hides the slider.
		Push(IService.DUPLICATE_LOGIN, new CommonVectorValue());
		World.Until(() => !GamePrefs.isLoggedIn && World.Scene == "HomeScene");
		Assert.True(GameData.main.isX2Login);
		World.Until(() => !World.Active("SliderMessage"));
	}
}
