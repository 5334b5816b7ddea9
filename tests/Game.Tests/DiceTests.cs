/*
 * Tests the dice popup by pinning the server's round in a chosen state with Go, logging in a fresh
 * player and opening the popup from the mini game port. Each test then checks what the popup shows
 * against the server's rounds, bets, balances and chat, read under server.gate. The constructor
 * saves the three state periods, and Dispose destroys any open popup, runs a frame and writes the
 * periods back. Bet drives the number pad. AssertDots checks the history dots, and Column and
 * LastChat read the shown cells of a list.
 */
using System;
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The dice game (tai xiu). The server's round is held in one state by a long period and moved on by
/// zeroing the periods of the states before the wanted one; each test puts the periods back.
/// </summary>
public class DiceTests : IDisposable
{
	/// <summary>
	/// 99 seconds is long enough that a held state does not end by itself during a test.
	/// </summary>
	static readonly TimeSpan hold = TimeSpan.FromSeconds(99);
	static Server server { get { return World.server; } }
	readonly TimeSpan[] periods;

	public DiceTests()
	{
		lock (server.gate)
			periods = new[] { server.diceBetPeriod, server.diceShakePeriod, server.diceResultPeriod };
	}

	/// <summary>
	/// xUnit builds a new instance for each test and disposes it afterwards, so this runs after
	/// every test.
	/// </summary>
	public void Dispose()
	{
		Transform popup = Game.main.canvasManager.GetTransformMinigame().Find("PopupMNTX");
		if (popup != null)
			popup.GetComponent<PopupMNTX>().DoDestroy();
		// One frame lets the destroyed popup go before the next test opens one.
		World.host.Frame();
		lock (server.gate)
		{
			server.diceBetPeriod = periods[0];
			server.diceShakePeriod = periods[1];
			server.diceResultPeriod = periods[2];
		}
	}

	/// <summary>Moves the server's round on to the state (320 betting, 249 shaking, 247 result) and holds it there.</summary>
	static void Go(int state)
	{
		lock (server.gate)
		{
			// With the other periods at zero, the server passes straight through those states
			// until it reaches the held one.
			server.diceBetPeriod = state == 320 ? hold : TimeSpan.Zero;
			server.diceShakePeriod = state == 249 ? hold : TimeSpan.Zero;
			server.diceResultPeriod = state == 247 ? hold : TimeSpan.Zero;
			if (server.diceState == state)
				server.diceSince = DateTime.UtcNow;
		}
		// The round may have to pass through several states first, so the wait allows up to 60.
		World.Until(() => { lock (server.gate) return server.diceState == state; }, 60f);
	}

	static DiceRound LastRound()
	{
		// The newest round is the last entry, and the list must not be empty here.
		lock (server.gate)
			return server.diceRounds[server.diceRounds.Count - 1];
	}

	/// <summary>A fresh player opens the game from the mini game port.</summary>
	static void Open(string username)
	{
		World.Login(username, "secret1");
		World.Until(() => GamePrefs.isLoggedIn);
		World.Run("click MinigamePort DoCLickMNTX");
		// A session number in the popup shows that the server's first snapshot has arrived.
		World.Until(() => World.Text("PopupMNTX/m_TxtSession") != null && World.Text("PopupMNTX/m_TxtSession") != "");
	}

	/// <summary>Picks the box, adds the quick button's amount and confirms; the server's 246 closes the pad.</summary>
	static void Bet(string box, int quick)
	{
		World.Run("click " + box + " DoClickBet");
		World.Run("click Quick" + quick + " OnPointerClick");
		World.Run("click m_PanelNumber DoClickOK");
		// The pad closes only when the server's reply arrives, so returning here means the bet was
		// taken.
		World.Until(() => !World.Active("m_PanelNumber"));
	}

	static string Sprite(string path)
	{
		return World.host.Find(path).GetComponent<Image>().sprite.name;
	}

	static void AssertDots(int rounds, DiceRound last)
	{
		Transform dots = World.host.Find("PopupMNTX/m_GroupHistory").transform;
		// Only MAX_HISTORY dots are shown, however many rounds the server holds.
		World.Until(() => dots.childCount == Math.Min(rounds, MNTX.MAX_HISTORY));
		Transform dot = dots.GetChild(dots.childCount - 1);
		Assert.True(dot.Find("m_GoFocus").gameObject.activeSelf);
		// The newest dot is focused, and it shows high when the round's Side is 1.
		Assert.Equal(last.Side() == 1, dot.Find("m_GoHigh").gameObject.activeSelf);
		// The oldest dot is not focused unless it is the only dot.
		Assert.True(dots.childCount == 1 || !dots.GetChild(0).Find("m_GoFocus").gameObject.activeSelf);
	}

	[Fact]
	public void OpeningShowsSessionCountdownLastDiceAndHistoryDots()
	{
		// Going through shaking to the result means a finished round is on show when the popup
		// opens.
		Go(249);
		Go(247);
		Open("dice1");
		DiceRound last = LastRound();
		DicePoint dp = last.point;
		Assert.Equal("#" + last.session, World.Text("PopupMNTX/m_TxtSession"));
		Assert.True(World.Active("PopupMNTX/m_GoBoxDice") && World.Active("PopupMNTX/m_GoBoxPoint"));
		Assert.Equal("" + dp.total, World.Text("PopupMNTX/m_TxtPoint"));
		Assert.Equal("dice_" + dp.p1, Sprite("PopupMNTX/Dice1"));
		Assert.Equal("dice_" + dp.p3, Sprite("PopupMNTX/Dice3"));
		// During the 99 second hold, the countdown starts with 9.
		World.Until(() => World.Text("PopupMNTX/m_TxtSmallTime").StartsWith("9"));
		Assert.False(World.Active("PopupMNTX/m_GoBoxBigTime"));
		int rounds;
		lock (server.gate)
			rounds = server.diceRounds.Count;
		AssertDots(rounds, last);
	}

	[Fact]
	public void RoundShakesShowsResultAndPaysTheWinnerWithCoinEffect()
	{
		Go(320);
		Open("dice2");
		// The betting countdown shows 9 in its tens digit under the 99 second hold.
		World.Until(() => World.Text("PopupMNTX/m_TxtBigTimeTens") == "9");
		Bet("m_BoxBetHigh", 0);
		// Quick0 is 1K and Quick1 is 5K, as the next test shows, so 1000 goes on high and 5000 on
		// low, 6000 in all.
		Bet("m_BoxBetLow", 1);

		Go(249);
		World.Until(() => World.Active("PopupMNTX/m_GoBoxCan") && World.Active("PopupMNTX/m_GoBoxSmallTime"));
		Assert.False(World.Active("PopupMNTX/m_GoBoxBigTime"));

		Go(247);
		DiceRound last = LastRound();
		DicePoint dp = last.point;
		World.Until(() => World.Text("PopupMNTX/m_TxtPoint") == "" + dp.total && World.Active("PopupMNTX/m_GoBoxPoint"));
		Assert.Equal("dice_" + dp.p2, Sprite("PopupMNTX/Dice2"));
		// The shake's faster spin is back to normal speed.
		Assert.Equal(1f, World.host.Find("PopupMNTX/m_DiaAnim").GetComponent<SpineHandler>().state.TimeScale);
		int rounds;
		lock (server.gate)
			rounds = server.diceRounds.Count;
		AssertDots(rounds, last);
		// Each box pays double, so high wins 2 × 1000 = 2000 and low wins 2 × 5000 = 10000.
		long win = last.Side() == 1 ? 2000 : 10000;
		World.Until(() => World.Text("m_PanelEffect/KoinEffect(Clone)/m_TxtLight") == "+" + Util.FormatKoinK(win));
		Assert.Equal(Server.START_BALANCE - 6000 + win, GameData.main.GetBalance());

		// Hand mode: the dice wait under the bat and the round ends 10 seconds later.
		World.Run("click PopupMNTX DoClickHand");
		Go(320);
		Go(249);
		Go(247);
		World.Until(() => World.Active("PopupMNTX/m_Bat") && World.Active("PopupMNTX/Dice1"));
		Assert.False(World.Active("PopupMNTX/m_GoBoxPoint"));
		// At 8 seconds the bat still covers the dice, and the point appears within the next 4.
		World.Wait(8);
		Assert.True(World.Active("PopupMNTX/m_Bat"));
		World.Until(() => World.Active("PopupMNTX/m_GoBoxPoint"), 4f);
		Assert.False(World.Active("PopupMNTX/m_Bat"));
		Assert.Equal("" + ((DicePoint)LastRound().point).total, World.Text("PopupMNTX/m_TxtPoint"));
	}

	[Fact]
	public void BetFromQuickAndTypedDigitsIsTakenAndShownInTheBox()
	{
		Go(320);
		Open("dice3");
		World.Run("click m_BoxBetLow DoClickBet");
		Assert.True(World.Active("m_PanelNumber/m_GoBoxQuick"));
		Assert.Equal("5K", World.Text("Quick1"));
		World.Run("click Quick1 OnPointerClick");
		World.Run("click Quick0 OnPointerClick");
		// Quick buttons add up: 5000 then 1000 make 6,000.
		Assert.Equal("6,000", World.Text("m_BoxBetLow/m_TxtBet"));
		// Typing starts the amount again: 1, 2, then 000.
		World.Run("click m_PanelNumber DoClickSelect");
		Assert.True(World.Active("m_PanelNumber/m_GoBoxNumber"));
		foreach (string key in new[] { "Num1", "Num2", "Num3", "NumDel", "Num000" })
			World.Run("click " + key + " OnPointerClick");
		// The 3 is deleted, so the digits 1, 2 and 000 give 12,000.
		Assert.Equal("12,000", World.Text("m_BoxBetLow/m_TxtBet"));
		World.Run("click m_PanelNumber DoClickOK");
		World.Until(() => !World.Active("m_PanelNumber") && World.Text("m_BoxBetLow/m_TxtBetMine") == "12,000");
		// One bettor, this player, is counted in the low box.
		Assert.Equal("1", World.Text("m_BoxBetLow/m_TxtUser"));
		Assert.Equal("BET", World.Text("m_BoxBetLow/m_TxtBet"));
		World.Until(() => GameData.main.GetBalance() == Server.START_BALANCE - 12000);
		lock (server.gate)
			Assert.Equal(12000, server.diceRound.Total(0));

		// Opening again shows my bet from the first snapshot.
		World.Run("click PopupMNTX DoDestroy");
		World.Until(() => !World.Active("PopupMNTX"));
		World.Run("click MinigamePort DoCLickMNTX");
		World.Until(() => World.Text("m_BoxBetLow/m_TxtBetMine") == "12,000");
	}

	[Fact]
	public void CancelClearsTheBoxBetAboveBalanceIsRefusedAndNoBetOutsideBetting()
	{
		Go(320);
		Open("dice4");
		World.Run("click m_BoxBetHigh DoClickBet");
		World.Run("click Quick2 OnPointerClick");
		Assert.Equal("10,000", World.Text("m_BoxBetHigh/m_TxtBet"));
		World.Run("click m_PanelNumber DoClickCancel");
		Assert.False(World.Active("m_PanelNumber"));
		// Cancel clears the amount and shows the box's BET label again.
		Assert.Equal("BET", World.Text("m_BoxBetHigh/m_TxtBet"));

		World.Run("click m_BoxBetHigh DoClickBet");
		World.Run("click Quick7 OnPointerClick");
		World.Run("click Quick6 OnPointerClick");
		World.Run("click m_PanelNumber DoClickOK");
		World.Until(() => World.Text("Toast/m_TxtContent") == "Not enough balance");
		// The refused bet leaves the pad open, so the amount can be changed.
		Assert.True(World.Active("m_PanelNumber"));
		World.Run("click m_PanelNumber DoClickCancel");

		Go(249);
		World.Until(() => World.Active("PopupMNTX/m_GoBoxCan"));
		World.Run("click m_BoxBetLow DoClickBet");
		// While the dice are shaking, the bet button does not open the pad.
		Assert.False(World.Active("m_PanelNumber"));
		// The bet goes straight through the session here, so that the server's own refusal can be
		// checked.
		Game.main.session.MNTXBet(0, 1000, 0, new int[8]);
		World.Until(() => World.Text("Toast/m_TxtContent") == "Betting is closed, wait for the next round");
		lock (server.gate)
			Assert.Equal(Server.START_BALANCE, server.users["dice4"].balance);
	}

	[Fact]
	public void ChatHistoryOnOpeningAndSentMessagesReachTheList()
	{
		Go(320);
		Open("dice5");
		World.Run("type m_PanelChat/m_Field Good luck all");
		World.Run("click m_PanelChat DoClickSend");
		World.Until(() => LastChat().EndsWith("<color=#fff>Good luck all</color>"));
		int count;
		lock (server.gate)
		{
			count = server.diceChat.Count;
			// Each chat entry on the server holds the name, then the text.
			Assert.Equal(new[] { "dice5", "Good luck all" }, server.diceChat[count - 1]);
		}
		Assert.StartsWith("<color=#ff0>dice5: </color>", LastChat());
		// The field is emptied after sending.
		Assert.Equal("", World.host.Find("m_PanelChat/m_Field").GetComponent<InputField>().text);

		World.Run("type m_PanelChat/m_Field");
		World.Run("click m_PanelChat DoClickSend");
		World.Wait(1);
		lock (server.gate)
			Assert.Equal(count, server.diceChat.Count);

		World.Run("click PopupMNTX DoDestroy");
		World.Until(() => !World.Active("PopupMNTX"));
		World.Run("click MinigamePort DoCLickMNTX");
		// Opening the popup again sends the chat history.
		World.Until(() => World.Active("PopupMNTX") && LastChat().Contains("Good luck all"));
	}

	[Fact]
	public void MyHistorySessionHistoryAndStatisticsFollowTheRounds()
	{
		Go(320);
		Open("dice6");
		// This opens the statistics popup before the round, so it is on hand to show the result's
		// totals.
		World.Run("click PopupMNTX DoClickTK");
		Bet("m_BoxBetHigh", 0);
		Go(249);
		Go(247);
		DiceRound last = LastRound();
		DicePoint dp = last.point;
		World.Until(() => World.Active("PopupMNTX/m_GoBoxPoint"));
		// Both sides start with a space so that only a whole number matches: a total of 5 does not
		// match a text ending in 15.
		Assert.EndsWith(" " + dp.total, " " + World.Text("PopupMNTXThongKe/m_TxtTotals"));

		World.Run("click PopupMNTX DoClickMyHistory");
		World.Until(() => World.Active("PopupMNTXMyHistory"));
		Assert.Equal("HISTORY TAI XIU", World.Text("PopupMNTXMyHistory/m_TxtTitle"));
		string cell = "PopupMNTXMyHistory/m_Pool/m_ScrollRect/m_Content/CellMNTXMyHistory(Clone)/";
		Assert.Equal("" + last.session, World.Text(cell + "m_TxtSession"));
		Assert.Equal("High", World.Text(cell + "m_TxtGate"));
		Assert.Equal((last.Side() == 1 ? "High " : "Low ") + dp.total, World.Text(cell + "m_TxtResult"));
		Assert.Equal("1,000", World.Text(cell + "m_TxtBet"));
		// The 1000 bet on high is paid double, 2,000, when high wins, and 0 otherwise.
		Assert.Equal(last.Side() == 1 ? "2,000" : "0", World.Text(cell + "m_TxtReceive"));

		// The first dot is the oldest round shown.
		DiceRound first;
		lock (server.gate)
			first = server.diceRounds[Math.Max(0, server.diceRounds.Count - MNTX.MAX_HISTORY)];
		World.Run("click MNTXDotHistory(Clone) DoClick");
		World.Until(() => World.Text("PopupMNTXSessionHistory/m_TxtSession") == "#" + first.session);
		World.Until(() => World.Active("PopupMNTXSessionHistory/Dice1") && Sprite("PopupMNTXSessionHistory/Dice1") == "dice_" + ((DicePoint)first.point).p1);
		// This shows the last round's bets, where this player's bet sits in the high list.
		World.Run("call PopupMNTXSessionHistory.Show " + last.session);
		string high = "PopupMNTXSessionHistory/m_PoolHigh/m_ScrollRect/m_Content/CellMNTXSessionHistory(Clone)/";
		World.Until(() => World.Text(high + "m_TxtAccount") == "dice6");
		Assert.Equal("1,000", World.Text(high + "m_TxtBet"));
		Assert.Equal(last.Side() == 1 ? "2,000" : "0", World.Text(high + "m_TxtWin"));
	}

	[Fact]
	public void TopMoneyTopEventPagesAndGuidesShowTheServersLists()
	{
		Go(320);
		Open("dice7");
		Bet("m_BoxBetHigh", 0);
		// With 1000 on each side, the player wins on exactly one side, so the win lists hold this
		// player whatever the dice show.
		Bet("m_BoxBetLow", 0);
		Go(249);
		Go(247);
		World.Until(() => World.Active("PopupMNTX/m_GoBoxPoint"));

		World.Run("click PopupMNTX DoClickTop");
		World.Until(() => World.Active("PopupMNTXTopMoney"));
		Assert.Equal("TOP TAI XIU", World.Text("PopupMNTXTopMoney/m_TxtTitle"));
		string top = "PopupMNTXTopMoney/m_Pool/m_ScrollRect/m_Content/CellMNTXTopMoney(Clone)/";
		lock (server.gate)
		{
			Account best = null;
			foreach (Account a in server.users.Values)
				if (best == null || a.diceWon > best.diceWon)
					best = a;
			Assert.Equal(best.username, World.Text(top + "m_TxtAccount"));
			Assert.Equal(Util.FormatKoinK(best.diceWon), World.Text(top + "m_TxtMoneyWin"));
		}
		// The player with the largest diceWon is at the top of the list.
		Assert.Equal("1", World.Text(top + "m_TxtTop"));

		// The event opens on its last day, today, with the win list.
		World.Run("click PopupMNTX DoClickTopEvent");
		// Whole days since the epoch times 86400 give the start of today in UTC, in seconds.
		long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 * 86400;
		Assert.Equal(ITimer.FormatTimeStampToLocalTime(today, "dd/MM/yyy"), World.Text("PopupMNTXTopEvent/m_TxtDate"));
		// Next is hidden on the event's last day.
		Assert.False(World.Active("PopupMNTXTopEvent/m_GoNext"));
		World.Until(() => Column("PopupMNTXTopEvent/m_Pool", "m_TxtAccount").Contains("dice7"));
		World.Run("click PopupMNTXTopEvent DoClickTop 0");
		Assert.Contains("dice7", Column("PopupMNTXTopEvent/m_Pool", "m_TxtAccount"));
		World.Until(() => World.Text("PopupMNTXTopEvent/m_TxtGuide").Contains("win list"));
		World.Run("click PopupMNTXTopEvent DoClickPrev");
		Assert.Equal(ITimer.FormatTimeStampToLocalTime(today - 86400, "dd/MM/yyy"), World.Text("PopupMNTXTopEvent/m_TxtDate"));
		Assert.True(World.Active("PopupMNTXTopEvent/m_GoNext"));
		// The day before shows no rows.
		World.Until(() => Column("PopupMNTXTopEvent/m_Pool", "m_TxtAccount").Count == 0);
		// Shown again on the daily tab: its last day is asked for again.
		World.Run("click PopupMNTX DoClickTopEvent");
		Assert.Equal(ITimer.FormatTimeStampToLocalTime(today, "dd/MM/yyy"), World.Text("PopupMNTXTopEvent/m_TxtDate"));
		World.Until(() => Column("PopupMNTXTopEvent/m_Pool", "m_TxtAccount").Contains("dice7"));
		World.Run("click TabGlobal DoClick");
		// The global tab shows no day paging.
		Assert.False(World.Active("PopupMNTXTopEvent/m_GoBoxPage"));
		World.Until(() => Column("PopupMNTXTopEvent/m_Pool", "m_TxtAccount").Contains("dice7"));
		World.Run("click TabGuide DoClick");
		Assert.True(World.Active("PopupMNTXTopEvent/m_GoBoxGuide") && !World.Active("PopupMNTXTopEvent/m_GoBoxTop"));

		World.Run("click PopupMNTX DoClickGuide");
		World.Until(() => World.Active("PopupGameGuide"));
		Assert.Equal("GAME GUIDE", World.Text("PopupGameGuide/m_TxtTitle"));
		Assert.StartsWith("Three dice", World.Text("PopupGameGuide/m_TxtContent"));
	}

	/// <summary>The field's texts in the pool's shown cells, top to bottom.</summary>
	static List<string> Column(string pool, string field)
	{
		List<string> texts = new List<string>();
		// Inactive cells are skipped, so only the rows on show are counted.
		foreach (Transform cell in World.host.Find(pool + "/m_ScrollRect/m_Content").transform)
			if (cell.gameObject.activeSelf)
				texts.Add(cell.Find(field).GetComponent<Text>().text);
		return texts;
	}

	static string LastChat()
	{
		var texts = Column("m_PanelChat/m_Pool", "m_TxtChat");
		// "" when no chat line is shown, so the callers' EndsWith and Contains calls still work on
		// an empty list.
		return texts.Count > 0 ? texts[texts.Count - 1] : "";
	}
}
