/*
 * Drives the club33 slot popup through the client UI against the in-process server. Each test logs
 * in a new player and opens the popup with Open. It queues reel stops on the server with Stack so
 * the spin's outcome is set before DoClickSpin is clicked. It then checks the reels, lines,
 * balance, award popups, history and top lists against what the server recorded. Server fields are
 * read and written only under server.gate. Every test ends by destroying the popup, and the bet
 * test puts club33Bets back in a finally block.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Club33Tests
{
	// Stops of the three reels (Server.club33Reels): 0 0 0 across the middle; three wilds across the
	// middle; no line paying.
	static readonly int[] ZerosInMiddle = { 1, 2, 3 };
	/// <summary>
	/// Queued by WinJackpot: three wilds on the middle line win the pot's jackpot on top of 5400 in
	/// line wins at a bet of 100 on 20 lines.
	/// </summary>
	static readonly int[] WildsInMiddle = { 4, 6, 8 };
	/// <summary>
	/// Used where no spin may pay, so no win effect or award popup holds up the next auto or quick
	/// spin.
	/// </summary>
	static readonly int[] Nothing = { 0, 0, 0 };

	/// <summary>Logged in as a new player, the club33 popup open from the mini game port.</summary>
	static void Open(string username)
	{
		World.Login(username, "secret1");
		World.Until(() => GamePrefs.isLoggedIn);
		World.Run("click MinigamePort DoClickMNSMClub33");
		// The first bet button reading 100 shows that the config reply has arrived and the popup
		// is built, so the UI is read only after it.
		World.Until(() => World.Text("minislot331/m_TextUI") == "100");
	}

	/// <summary>
	/// Counts the rounds the server has stored, so a test can wait until a spin has really reached
	/// the server.
	/// </summary>
	static int Spins(string username)
	{
		lock (World.server.gate)
			return World.User(username).club33History.Count;
	}

	/// <summary>
	/// Each array is one spin's stops, and they are queued in order, so passing three arrays fixes
	/// the next three spins.
	/// </summary>
	static void Stack(params int[][] stops)
	{
		lock (World.server.gate)
			foreach (int[] one in stops)
				World.server.club33Stops.Enqueue(one);
	}

	/// <summary>The symbol a column shows at y (120 top row, 0 middle, -120 bottom), or null while it moves.</summary>
	static Transform Row(int column, float y)
	{
		// Matches on the exact y, so a symbol passing between rows while its reel turns matches no
		// row and the caller gets null.
		foreach (Transform row in World.host.Find("Column" + column).transform)
			if (row.GetComponent<SMSymbol>() != null && row.GetComponent<SMSymbol>().anchoredPosition.y == y)
				return row;
		return null;
	}

	static string Shown(int column, float y)
	{
		Transform row = Row(column, y);
		if (row == null)
			return null;
		// An active wild spine reads as "wild"; any other symbol reads as its sprite's name, such
		// as symbol_0.
		return row.Find("m_SpineWild").gameObject.activeSelf ? "wild" : row.Find("m_ImgSymbol").GetComponent<Image>().sprite.name;
	}

	/// <summary>Spins three wilds on pot minislot331, its jackpot set to pot; returns the spin's win.</summary>
	static long WinJackpot(string username, long pot)
	{
		// Cleared first so that the wait below can only be ended by this spin's jackpot reply, not
		// by one left over from before.
		PopupMNSMClub33.JACKPOT_PROTO = null;
		lock (World.server.gate)
			World.server.jackpotMoney[3] = pot;
		Stack(WildsInMiddle);
		World.Run("click PopupMNSMClub33 DoClickSpin");
		World.Until(() => PopupMNSMClub33.JACKPOT_PROTO != null);
		// This is the spin's whole win; callers subtract the 5400 line win to get the jackpot
		// part.
		return World.User(username).club33History.Last().money;
	}

	static bool On(string button)
	{
		// A bet or mode button counts as on when its m_GoOn child is active.
		return World.Active(button + "/m_GoOn");
	}

	[Fact]
	public void PortOpensClub33OnFirstPotAndAnotherStatusWhileOpenIsIgnored()
	{
		Open("c33open");
		Assert.Equal(new[] { "100", "1K", "10K" }, new[] { World.Text("minislot331/m_TextUI"), World.Text("minislot332/m_TextUI"), World.Text("minislot333/m_TextUI") });
		Assert.True(On("minislot331") && !On("minislot332"));
		Assert.Equal("20 LINES", World.Text("PopupMNSMClub33/m_TxtLine"));
		Assert.Equal(new[] { "symbol_4", "symbol_0", "symbol_5" }, new[] { Shown(0, 120), Shown(0, 0), Shown(0, -120) });
		// The jackpot amount can come later than the bets, so this wait allows up to 60.
		World.Until(() => World.Text("PopupMNSMClub33/m_Jackpot/m_TxtMoney") != "", 60);
		World.Run("click minislot332 DoClick");
		Assert.True(On("minislot332") && !On("minislot331"));
		// After the second bet button is picked, the jackpot shows that button's pot, which is
		// well above the first one's.
		Assert.True(long.Parse(World.Text("PopupMNSMClub33/m_Jackpot/m_TxtMoney").Replace(",", "")) > 1900000);

		SMConfigData config = GameData.main.GetSMConfigDataFromCode("minislot33");
		try
		{
			lock (World.server.gate)
				World.server.club33Bets[0] = 200;
			World.Run("click MinigamePort DoClickMNSMClub33");
			// The second port click comes while the popup is open, so its reply is ignored and the
			// bet stays at 100 despite the server's 200.
			World.Wait(2);
			Assert.Equal(100, config.GetBet("minislot331").money);
			World.Run("click PopupMNSMClub33 DoDestroy");
			// Gone at the frame's end, as in Unity; a reply before it would be ignored.
			World.Until(() => !World.Active("PopupMNSMClub33"));
			World.Run("click MinigamePort DoClickMNSMClub33");
			World.Until(() => World.Text("minislot331/m_TextUI") == "200");
			Assert.Equal(200, config.GetBet("minislot331").money);
		}
		finally
		{
			// This is restored even when an assert fails, because Open in every other test waits
			// for the label 100.
			lock (World.server.gate)
				World.server.club33Bets[0] = 100;
		}
		World.Run("click PopupMNSMClub33 DoDestroy");
	}

	[Fact]
	public void SelectedLinesSetTheCountAndAreWhatIsPlayedAndCannotChangeWhileSpinning()
	{
		Open("c33lines");
		World.Run("click PopupMNSMClub33 DoClickSelectLine");
		World.Run("click PopupMNSMClub33SelectPayLine DoClickOdd");
		Assert.Equal("10 LINES", World.Text("PopupMNSMClub33/m_TxtLine"));
		Assert.True(On("Select1") && !On("Select2"));
		World.Run("click PopupMNSMClub33SelectPayLine DoClickCancel");
		Assert.Equal("0 LINES", World.Text("PopupMNSMClub33/m_TxtLine"));
		World.Run("click PopupMNSMClub33 DoClickSpin");
		Assert.Equal("Select at least one pay line before spin", World.Text("Toast/m_TxtContent"));
		World.Run("click PopupMNSMClub33SelectPayLine DoClickAll");
		Assert.Equal("20 LINES", World.Text("PopupMNSMClub33/m_TxtLine"));

		World.Run("click PopupMNSMClub33SelectPayLine DoClickEven");
		Assert.Equal("10 LINES", World.Text("PopupMNSMClub33/m_TxtLine"));
		Stack(ZerosInMiddle);
		World.Run("click PopupMNSMClub33 DoClickSpin");
		// The bet is taken on the client at once: 100 a line times the 10 even lines is 1000.
		Assert.Equal(Server.START_BALANCE - 1000, GameData.main.GetBalance());
		World.Until(() => Spins("c33lines") == 1);
		// The wait until reel 0 shows no symbol means the reels are turning, and a change of lines
		// is refused during that time.
		World.Until(() => Shown(0, 0) == null);
		World.Run("click PopupMNSMClub33SelectPayLine DoClickAll");
		Assert.Equal("You cannot change your pay line while playing", World.Text("Toast/m_TxtContent"));
		Assert.Equal("10 LINES", World.Text("PopupMNSMClub33/m_TxtLine"));
		World.Run("click Select1 DoClick");
		Assert.Equal("10 LINES", World.Text("PopupMNSMClub33/m_TxtLine"));
		Assert.False(On("Select1"));
		// Even ids are lines 1, 3, ..., 19: of the winning 1, 12 and 13, line 12 is not played.
		SlotWin spin = World.User("c33lines").club33History[0];
		Assert.Equal(new long[] { 100, 10, 2, 0, 5200 }, new[] { spin.bet, spin.line, spin.lineWin, spin.type, spin.money });
		World.Until(() => World.Active("Line2/m_Image"));
		Assert.True(World.Active("Line14/m_Image") && !World.Active("Line13/m_Image"));
		World.Run("click PopupMNSMClub33SelectPayLine DoRecycle");
		World.Run("click PopupMNSMClub33 DoDestroy");
	}

	[Fact]
	public void SpinTakesBetStopsReelsOnResultAndShowsWinningLinesSymbolsAndSum()
	{
		Open("c33spin");
		Stack(ZerosInMiddle);
		World.Run("click PopupMNSMClub33 DoClickSpin");
		// 100 a line times the default 20 lines is 2000.
		Assert.Equal(Server.START_BALANCE - 2000, GameData.main.GetBalance());

		World.Until(() => Shown(2, 0) == null);
		World.Until(() => Shown(0, 0) == "symbol_0");
		// Reel 0 has stopped on its result while reel 2 is still turning.
		Assert.Null(Shown(2, 0));
		World.Run("click minislot332 DoClick");
		// Picking another bet during the spin is ignored.
		Assert.True(On("minislot331") && !On("minislot332"));

		World.Until(() => World.Text("KoinEffect(Clone)/m_TxtLight") == "+5,400");
		Assert.Equal(new[] { "symbol_4", "symbol_0", "symbol_5" }, new[] { Shown(0, 120), Shown(0, 0), Shown(0, -120) });
		Assert.Equal(new[] { "symbol_6", "symbol_0", "symbol_4" }, new[] { Shown(1, 120), Shown(1, 0), Shown(1, -120) });
		Assert.Equal(new[] { "symbol_5", "symbol_0", "symbol_3" }, new[] { Shown(2, 120), Shown(2, 0), Shown(2, -120) });
		Assert.Equal(new[] { 2, 13, 14 }, Enumerable.Range(1, 20).Where(i => World.Active("Line" + i + "/m_Image")));
		for (int col = 0; col < 3; col++)
		{
			Assert.True(Row(col, 0).Find("m_FrameWin").gameObject.activeSelf);
			Assert.False(Row(col, 120).Find("m_FrameWin").gameObject.activeSelf || Row(col, -120).Find("m_FrameWin").gameObject.activeSelf);
		}
		// The 2000 bet less the 5400 win gives a net gain of 3400.
		Assert.Equal(Server.START_BALANCE + 3400, World.User("c33spin").balance);
		Assert.Equal(World.User("c33spin").balance, GameData.main.GetBalance());
		// A win of this size brings no big win popup.
		Assert.False(World.Active("PopupSMAwardBigwinCLUB 33"));
		World.Run("click PopupMNSMClub33 DoDestroy");
	}

	[Fact]
	public void ThreeWildsWinThePotsJackpotWithBigWinAndAwardBeforeTheNextSpin()
	{
		Open("c33jackpot");
		long win = WinJackpot("c33jackpot", 5000000), jackpot = win - 5400;
		// Auto spin is turned on right after the jackpot to show that the award popups keep the
		// next spin waiting.
		World.Run("click PopupMNSMClub33 DoClickAutoSpin");
		Assert.True(jackpot >= 5000000);
		lock (World.server.gate)
			Assert.InRange(World.server.jackpotMoney[3], 200000, 300000);

		World.Until(() => World.Text("PopupSMAwardBigwinCLUB 33/m_TxtBigwin") == Util.FormatKoinK(win));
		Assert.Equal("CLUB 33", World.Text("PopupSMAwardBigwinCLUB 33/m_TxtBigwinTitle"));
		Assert.True(World.Active("PopupSMAwardBigwinCLUB 33/m_BoxBigwinAward"));
		World.Until(() => World.Text("PopupSMAward(Clone)/m_TxtJackpot") == Util.FormatKoinK(jackpot));
		Assert.Equal("CLUB 33", World.Text("PopupSMAward(Clone)/m_TxtJackpotTitle"));
		World.Wait(5);
		// Five seconds later the award is still open, and the auto spin has not started a second
		// round.
		Assert.Equal(1, Spins("c33jackpot"));
		Assert.Equal(Server.START_BALANCE - 2000 + win, GameData.main.GetBalance());

		// Playing the award's fade closes it, and only then does the held auto spin run.
		World.Run("click PopupSMAward(Clone)/m_TweenFade Play 0");
		World.Until(() => Spins("c33jackpot") == 2);
		World.Run("click PopupMNSMClub33 DoClickAutoSpin");
		World.Run("click PopupMNSMClub33 DoDestroy");
	}

	[Fact]
	public void HistoryPagesThePlayersSpinsAndTopListsTheJackpotAndBigWin()
	{
		Open("c33history");
		lock (World.server.gate)
			for (int i = 0; i < Server.SLOT_PAGE; i++)
				World.User("c33history").club33History.Add(new SlotWin { bet = 1000, line = 5 });
		long win = WinJackpot("c33history", 90000000);

		World.Run("click PopupMNSMClub33 DoClickHistory");
		World.Until(() => World.Text("CellSMHistory(Clone)/m_TxtMoney") == Util.FormatKoinK(win));
		// The page text counts from 1, and the jackpot spin shows its type, bet, 20 lines and 8
		// winning lines.
		Assert.Equal(new[] { "1", "Jackpot", "100", "20", "8" }, new[] { World.Text("PopupSMHistory/m_TxtPage"), World.Text("CellSMHistory(Clone)/m_TxtType"),
			World.Text("CellSMHistory(Clone)/m_TxtBet"), World.Text("CellSMHistory(Clone)/m_TxtLine"), World.Text("CellSMHistory(Clone)/m_TxtLineWin") });
		Assert.True(World.Active("PopupSMHistory/m_GoNext") && !World.Active("PopupSMHistory/m_GoPrev"));
		World.Run("click PopupSMHistory DoClickNext");
		World.Until(() => World.Text("PopupSMHistory/m_TxtPage") == "2");
		Assert.Equal(new[] { "Spin", "1,000", "0" }, new[] { World.Text("CellSMHistory(Clone)/m_TxtType"), World.Text("CellSMHistory(Clone)/m_TxtBet"), World.Text("CellSMHistory(Clone)/m_TxtMoney") });
		Assert.True(!World.Active("PopupSMHistory/m_GoNext") && World.Active("PopupSMHistory/m_GoPrev"));
		World.Run("click PopupSMHistory DoRecycle");

		World.Run("click PopupMNSMClub33 DoClickTop");
		// The top jackpot list shows only the jackpot part, while the top big win below shows the
		// whole win.
		World.Until(() => World.Text("CellSMTopJackpot(Clone)/m_TxtMoney") == Util.FormatKoinK(win - 5400));
		Assert.Equal(new[] { "TOP JACKPOT", "Club 33", "c33history" }, new[] { World.Text("PopupSMTop/m_TxtTitle"),
			World.Text("CellSMTopJackpot(Clone)/m_TxtJackpot"), World.Text("CellSMTopJackpot(Clone)/m_TxtAccount") });
		World.Run("click TabBigwin DoClick");
		World.Until(() => World.Text("CellSMTopBigwin(Clone)/m_TxtMoney") == Util.FormatKoinK(win));
		Assert.Equal(new[] { "TOP BIGWIN", "Club 33", "c33history", "8" }, new[] { World.Text("PopupSMTop/m_TxtTitle"),
			World.Text("CellSMTopBigwin(Clone)/m_TxtRoom"), World.Text("CellSMTopBigwin(Clone)/m_TxtAccount"), World.Text("CellSMTopBigwin(Clone)/m_TxtLineWin") });
		World.Run("click PopupSMTop DoRecycle");
		// The jackpot award popup is waited for, then closed with its fade, before the popup is
		// destroyed.
		World.Until(() => World.Active("PopupSMAward(Clone)"));
		World.Run("click PopupSMAward(Clone)/m_TweenFade Play 0");
		World.Run("click PopupMNSMClub33 DoDestroy");
	}

	[Fact]
	public void AutoSpinsUntilSwitchedOffAndQuickUntilBalanceRunsOut()
	{
		Open("c33auto");
		// No spin pays, so no award holds the next one.
		Stack(Nothing, Nothing, Nothing);
		World.Run("click PopupMNSMClub33 DoClickAutoSpin");
		Assert.True(On("m_BtnAuto"));
		// Auto spin keeps spinning without more clicks, so two spins are waited for within 20.
		World.Until(() => Spins("c33auto") >= 2, 20);
		World.Run("click PopupMNSMClub33 DoClickAutoSpin");
		Assert.False(On("m_BtnAuto"));
		World.Wait(5);
		int spins = Spins("c33auto");
		World.Wait(5);
		// The count does not change over a further five seconds, which shows that auto spin has
		// really stopped.
		Assert.Equal(spins, Spins("c33auto"));

		lock (World.server.gate)
		{
			World.server.club33Stops.Clear();
			// 4500 covers two spins of 2000 and leaves 500, which is too little for a third.
			World.User("c33auto").balance = 4500;
		}
		// The push brings the client's balance in line with the server's, because the client
		// checks its own balance before it spins.
		World.server.Push("c33auto", IService.UPDATE_BALANCE, new bem.proto.CommonVectorValue { lstIntValue = { 4500 } });
		World.Until(() => GameData.main.GetBalance() == 4500);
		Stack(Nothing, Nothing);
		World.Run("click PopupMNSMClub33 DoClickQuickSpin");
		// Quick spin also switches auto on, and both go off together once the money runs out.
		Assert.True(On("m_BtnQuick") && On("m_BtnAuto"));
		World.Until(() => World.Text("Toast/m_TxtContent") == "You are not enough money to spin", 20);
		// Exactly two more rounds reach the server before the refusal.
		Assert.Equal(spins + 2, Spins("c33auto"));
		Assert.Equal(500, GameData.main.GetBalance());
		Assert.False(On("m_BtnQuick") || On("m_BtnAuto"));
		World.Run("click PopupMNSMClub33 DoDestroy");
	}

	[Fact]
	public void GuidePagesShowThePayRulesFromTheConfig()
	{
		Open("c33guide");
		World.Run("click PopupMNSMClub33 DoClickGuide");
		World.Until(() => World.Text("Pay0/m_TxtX3") == "3 <color=#ff0>x50</color>");
		Assert.Equal("2 <color=#ff0>x2</color>", World.Text("Pay0/m_TxtX2"));
		Assert.Equal("3 <color=#ff0>JACKPOT</color>", World.Text("Pay1/m_TxtX3"));
		Assert.False(World.Active("Pay1/m_TxtX2") || World.Active("Pay4/m_TxtX2") || World.Active("Pay0/m_TxtX5"));
		Assert.Equal("\nAll Wild symbols substitute for all symbols.", World.Text("PopupMNSMClub33Guide/m_TxtPlay"));

		Transform pages = World.host.Find("PopupMNSMClub33Guide/m_ScrollHelper/m_Content").transform;
		World.Run("click PopupMNSMClub33Guide DoClickNext");
		// Each guide page is 800 wide, and Next from the second page wraps back to the first, at
		// 0.
		Assert.Equal(-800, ((RectTransform)pages).anchoredPosition.x);
		World.Run("click PopupMNSMClub33Guide DoClickNext");
		Assert.Equal(0, ((RectTransform)pages).anchoredPosition.x);
		World.Run("click PopupMNSMClub33Guide DoClickPrev");
		// Prev from the first page wraps to the second.
		Assert.Equal(-800, ((RectTransform)pages).anchoredPosition.x);
		World.Run("click PopupMNSMClub33Guide DoRecycle");
		World.Run("click PopupMNSMClub33 DoDestroy");
	}
}
