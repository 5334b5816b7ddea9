/*
 * Checks the inbox, mail view, missions and rank popups against accounts held by World.server.
 * Cells collects the shown children of a popup's pooled scroll content, and Text and Shown read a
 * named child of one cell. With these, the tests compare what is drawn with server state, which
 * they read or change under World.server.gate. LoginAs logs in with a fixed password and waits for
 * GamePrefs.isLoggedIn, and ProfileTests reuses it. Replies arrive later, so most checks wait with
 * World.Until instead of asserting at once.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MailTests
{
	/// <summary>The shown cells of a popup's pool.</summary>
	public static List<Transform> Cells(string popup)
	{
		List<Transform> cells = new List<Transform>();
		// Only active children count, so hidden cells left in the pool's content are skipped.
		foreach (Transform cell in World.host.Find(popup + "/m_Pool/m_ScrollRect/m_Content").transform)
			if (cell.gameObject.activeSelf)
				cells.Add(cell);
		return cells;
	}

	public static string Text(Transform cell, string child)
	{
		return cell.Find(child).GetComponent<Text>().text;
	}

	static bool Shown(Transform cell, string child)
	{
		return cell.Find(child).gameObject.activeSelf;
	}

	internal static void LoginAs(string username)
	{
		World.Login(username, "secret1");
		World.Until(() => GamePrefs.isLoggedIn);
	}

	[Fact]
	public void InboxOpensOnPageOnePagesByTheTotalAndIgnoresARepeatedPage()
	{
		LoginAs("m6mia");
		// Seven unread mails are awaited before the inbox opens; page one then fills with
		// Server.MAIL_PAGE cells.
		World.Until(() => GameData.main.unreadMsg == 7);
		World.Run("call PopupInbox.Show");
		World.Until(() => World.Text("PopupInbox/m_TxtPage") == "1" && Cells("PopupInbox").Count == Server.MAIL_PAGE);
		Assert.Equal("Welcome, m6mia!", Text(Cells("PopupInbox")[0], "m_TxtTitle"));
		Assert.False(World.Active("PopupInbox/m_GoPrev"));
		Assert.True(World.Active("PopupInbox/m_GoNext"));

		World.Run("click PopupInbox DoClickNext");
		World.Until(() => World.Text("PopupInbox/m_TxtPage") == "2");
		// Page two shows the last two of the seven mails and hides Next, so page one holds the
		// other five.
		Assert.Equal(new[] { "Tip 4", "Another gift card" }, Cells("PopupInbox").Select(c => Text(c, "m_TxtTitle")));
		Assert.True(World.Active("PopupInbox/m_GoPrev"));
		Assert.False(World.Active("PopupInbox/m_GoNext"));

		// The seventh mail is removed on the server and page two is requested again. Two cells
		// still show a second later, so a request for the page already on screen is not redrawn.
		lock (World.server.gate)
			World.server.users["m6mia"].mail.RemoveAt(6);
		Game.main.session.GetInbox(2);
		World.Wait(1);
		Assert.Equal(2, Cells("PopupInbox").Count);

		World.Run("click PopupInbox DoClickPrev");
		World.Until(() => World.Text("PopupInbox/m_TxtPage") == "1");
	}

	[Fact]
	public void OpenedMailIsShownAndReadDeleteRemovesItAndACardGiftTopsUpOnce()
	{
		LoginAs("m6nora");
		World.Run("call PopupInbox.Show");
		// The test waits for both the unread count and the first title, so the cell read next is
		// the welcome mail.
		World.Until(() => GameData.main.unreadMsg == 7 && Cells("PopupInbox").Select(c => Text(c, "m_TxtTitle")).FirstOrDefault() == "Welcome, m6nora!");
		Transform welcome = Cells("PopupInbox")[0];
		// The click opens the welcome mail, as the content checked next shows.
		World.Run("click CellInbox(Clone) DoClick");
		Assert.Equal("<size=35>Welcome, m6nora!</size>\n\nEnjoy the games and good luck.", World.Text("PopupMailContent/m_TxtContent"));
		Assert.False(World.Active("PopupMailContent/m_GoBtnTopup"));
		// Opening marks the mail read in three places: the cell's unread marker hides, the server
		// sets status 1, and unreadMsg drops from 7 to 6.
		Assert.False(Shown(welcome, "m_GoMailUnread"));
		World.Until(() => { lock (World.server.gate) return World.server.users["m6nora"].mail[0].status == 1; });
		Assert.Equal(6, GameData.main.unreadMsg);

		// Delete closes the view and moves the gift card mail to the top, and the server then
		// holds six mails.
		World.Run("click PopupMailContent DoClickDelete");
		World.Until(() => !World.Active("PopupMailContent") && Text(Cells("PopupInbox")[0], "m_TxtTitle") == "A gift card for you");
		World.Until(() => { lock (World.server.gate) return World.server.users["m6nora"].mail.Count == 6; });

		World.Run("click CellInbox(Clone) DoClick");
		Assert.True(World.Active("PopupMailContent/m_GoBtnTopup"));
		// The gift card tops up once: the balance becomes START_BALANCE + 50000, and when the mail
		// is reopened it no longer offers the top-up button.
		World.Run("click PopupMailContent DoClickTopup");
		World.Until(() => World.Text("PopupConfirm/m_TxtContent") == "Top-up of 50000 accepted" && !World.Active("PopupMailContent"));
		Assert.Equal(Server.START_BALANCE + 50000, GameData.main.GetBalance());
		World.Run("click PopupConfirm DoClickBtn1");
		World.Run("click CellInbox(Clone) DoClick");
		Assert.False(World.Active("PopupMailContent/m_GoBtnTopup"));
	}

	[Fact]
	public void MissionsShowProgressAndPayAFinishedRewardOnce()
	{
		LoginAs("m6omar");
		World.Run("call PopupMission.Show");
		// There is one cell per entry of Server.missions. The first mission is finished and
		// receivable; the second, at 20%, is not.
		World.Until(() => Cells("PopupMission").Count == Server.missions.Length);
		List<Transform> cells = Cells("PopupMission");
		Assert.Equal("Log in", Text(cells[0], "m_TxtContent"));
		Assert.True(Shown(cells[0], "m_GoBtnReceive"));
		Assert.Equal("20%", Text(cells[1], "m_TxtFill"));
		Assert.True(Shown(cells[1], "m_GoNotReceive"));

		// Receiving the login mission pays 10000 and swaps its button for the received label.
		World.Run("click CellMission(Clone) DoClickReceive");
		World.Until(() => GameData.main.GetBalance() == Server.START_BALANCE + 10000 && Shown(cells[0], "m_GoTxtReceived"));
		Assert.False(Shown(cells[0], "m_GoBtnReceive"));

		// The handler is called on the second cell's component directly; the name-based clicks in
		// this test act on the first cell, as their results show.
		cells[1].GetComponent<CellMission>().DoClickReceive();
		World.Until(() => World.Text("Toast/m_TxtContent") == "The mission is not finished");
		// A second receive on the first mission is refused, and the balance stays at START_BALANCE
		// + 10000.
		World.Run("click CellMission(Clone) DoClickReceive");
		World.Until(() => World.Text("Toast/m_TxtContent") == "The reward was already received");
		Assert.Equal(Server.START_BALANCE + 10000, GameData.main.GetBalance());
	}

	[Fact]
	public void RankListsPlayersByBalanceInPages()
	{
		// Twelve accounts lead the ranking, with m6rich0 at 1,000,000,000,000, m6rich1 one less,
		// and so on down to m6rich11.
		lock (World.server.gate)
			for (int i = 0; i < 12; i++)
				World.server.users["m6rich" + i] = new Account { id = 600 + i, username = "m6rich" + i, balance = 1000000000000L - i };
		World.Guest();
		World.Run("call PopupRank.Show");
		World.Until(() => World.Text("PopupRank/m_TxtPage") == "1" && Cells("PopupRank").Count == Server.RANK_PAGE);
		Transform first = Cells("PopupRank")[0];
		Assert.Equal(new[] { "1", "m6rich0", "1,000,000,000,000" }, new[] { Text(first, "m_TxtRank"), Text(first, "m_TxtAccount"), Text(first, "m_TxtMoney") });
		Assert.False(World.Active("PopupRank/m_GoPrev"));
		Assert.True(World.Active("PopupRank/m_GoNext"));

		World.Run("click PopupRank DoClickNext");
		World.Until(() => World.Text("PopupRank/m_TxtPage") == "2");
		// Page two begins at rank 11 with m6rich10, the eleventh richest, so a rank page holds ten
		// rows.
		Assert.Equal("11", Text(Cells("PopupRank")[0], "m_TxtRank"));
		Assert.Equal("m6rich10", Text(Cells("PopupRank")[0], "m_TxtAccount"));
		Assert.True(World.Active("PopupRank/m_GoPrev"));

		World.Run("click PopupRank DoClickPrev");
		World.Until(() => World.Text("PopupRank/m_TxtPage") == "1");

		// Closed on the first page and opened again: the fresh first page is drawn.
		World.Guest();
		// The +1 is made on the server only, so the new amount can appear only through a fresh
		// request for page one.
		lock (World.server.gate)
			World.server.users["m6rich0"].balance += 1;
		World.Run("call PopupRank.Show");
		World.Until(() => Text(Cells("PopupRank")[0], "m_TxtMoney") == "1,000,000,000,001");
	}
}
