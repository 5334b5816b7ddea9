/*
 * Plays Mini Poker through the client against World.server. Stack fills the server's mnpkDeck
 * queue, so a spin deals known cards. Open logs a new player in and opens the game from the mini
 * game port, waiting for the first bet button's label. Rounds counts the rounds the server stored
 * for a user, Shown reads the card a reel column has stopped on, and On reads a button's on
 * marker. Together they check bet choice, reel order, payouts, auto and quick play, history and
 * the jackpot award.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MiniPokerTests
{
	// Hands by card id (rank id / 4 from the ace, suit id % 4).
	static readonly int[] TwoPair = { 40, 17, 41, 16, 34 };        // J J 5 5 9
	/// <summary>
	/// The ten cards deal two losing hands, one for each quick spin made before the balance runs
	/// out.
	/// </summary>
	static readonly int[] Nothing = { 4, 17, 30, 43, 48, 9, 22, 35, 44, 1 };   // two hands without a pair
	static readonly int[] RoyalFlush = { 0, 48, 44, 40, 36 };      // A K Q J 10 of spades

	/// <summary>Logged in as a new player, the poker popup open from the mini game port.</summary>
	static void Open(string username)
	{
		World.Login(username, "secret1");
		World.Until(() => GamePrefs.isLoggedIn);
		World.Run("click MinigamePort DoClickMNPK");
		World.Until(() => World.Text("minipoker1/m_TextUI") == "100");
	}

	static int Rounds(string username)
	{
		lock (World.server.gate)
			return World.User(username).mnpkHistory.Count;
	}

	static void Stack(params int[] cards)
	{
		// Queued cards are dealt to the next spins in order, five per spin.
		lock (World.server.gate)
			foreach (int card in cards)
				World.server.mnpkDeck.Enqueue(card);
	}

	/// <summary>The card a column shows in its window (at y 0), or null while it moves.</summary>
	static string Shown(int column)
	{
		// A column's rows scroll through its window; the row at y 0 is the card shown, and no row
		// there means the reel still moves.
		foreach (Transform row in World.host.Find("Column" + column).transform)
			if (row.GetComponent<SMSymbol>().anchoredPosition.y == 0)
				return row.Find("m_ImgSymbol").GetComponent<Image>().sprite.name;
		return null;
	}

	static bool On(string button)
	{
		return World.Active(button + "/m_GoOn");
	}

	[Fact]
	public void PortOpensPokerForLoggedInPlayerWithShuffledReelsAndFirstPot()
	{
		// A guest gets PopupLogin from the port instead of its game buttons (LoginTests).
		World.Login("pkopen", "secret1");
		World.Until(() => GamePrefs.isLoggedIn);
		// Listing the game in lstGameDisable makes the port refuse it with a maintenance toast and
		// no popup; the entry is removed before the real open.
		GameData.main.lstGameDisable.Add("minipoker");
		World.Run("click MinigamePort DoClickMNPK");
		Assert.Equal("Mini Poker is under maintenance.", World.Text("Toast/m_TxtContent"));
		World.Wait(1);
		Assert.False(World.Active("PopupMNPoker"));
		GameData.main.lstGameDisable.Remove("minipoker");

		Open("pkopen");
		Assert.Equal(new[] { "100", "1K", "10K" }, new[] { World.Text("minipoker1/m_TextUI"), World.Text("minipoker2/m_TextUI"), World.Text("minipoker3/m_TextUI") });
		// The first bet, 100, is selected on open.
		Assert.True(On("minipoker1") && !On("minipoker2"));
		SMConfigData config = GameData.main.GetSMConfigDataFromCode("minipoker");
		// Each column's strip must be a full 52-card permutation whose first card differs from the
		// column before; column 0 is compared with -1, which no card id equals.
		for (int col = 0; col < 5; col++)
		{
			List<int> strip = new List<int>(config.GetMatrixFromColId(col));
			Assert.NotEqual(strip[0], col > 0 ? config.GetMatrixFromColId(col - 1)[0] : -1);
			strip.Sort();
			Assert.Equal(Enumerable.Range(0, 52), strip);
		}

		// The jackpot label fills in after opening and keeps changing, so two reads a second apart
		// differ; for the first bet its value lies between 1 and 5,000,000.
		World.Until(() => World.Text("PopupMNPoker/m_Jackpot/m_TxtMoney") != "", 60);
		string before = World.Text("PopupMNPoker/m_Jackpot/m_TxtMoney");
		World.Wait(1);
		long counted = long.Parse(World.Text("PopupMNPoker/m_Jackpot/m_TxtMoney").Replace(",", ""));
		Assert.NotEqual(before, World.Text("PopupMNPoker/m_Jackpot/m_TxtMoney"));
		Assert.InRange(counted, 1, 5000000);

		// Switching to the second bet moves the on marker and shows a larger pot, above 4,000,000.
		World.Run("click minipoker2 DoClick");
		Assert.True(On("minipoker2") && !On("minipoker1"));
		Assert.True(long.Parse(World.Text("PopupMNPoker/m_Jackpot/m_TxtMoney").Replace(",", "")) > 4000000);
		World.Run("click PopupMNPoker DoDestroy");
	}

	[Fact]
	public void SpinTakesBetStopsReelsLeftToRightOnDealtCardsAndShowsHandAndWin()
	{
		Open("pkspin");
		Stack(TwoPair);
		World.Run("click PopupMNPoker DoClickSpin");
		// The bet is taken from the client balance as soon as the spin is sent.
		Assert.Equal(Server.START_BALANCE - 100, GameData.main.GetBalance());

		// Column 4 is first seen moving, and then column 0 is seen stopped while column 4 still
		// moves, so the reels stop left to right.
		World.Until(() => Shown(4) == null);
		World.Until(() => Shown(0) == "card_j_s");
		Assert.Null(Shown(4));
		// A bet change during the spin is ignored, and minipoker1 stays selected.
		World.Run("click minipoker2 DoClick");
		Assert.True(On("minipoker1") && !On("minipoker2"));

		World.Until(() => World.Text("LabelEffect(Clone)/m_TxtLight") == "Two Pair");
		// Two pair pays 500 on a 100 bet, so the server balance ends at START_BALANCE - 100 + 500
		// = START_BALANCE + 400, and the client shows the same.
		World.Until(() => World.Text("KoinEffect(Clone)/m_TxtLight") == "+500");
		Assert.Equal(new[] { "card_j_s", "card_5_c", "card_j_c", "card_5_s", "card_9_h" }, new[] { Shown(0), Shown(1), Shown(2), Shown(3), Shown(4) });
		Assert.Equal(Server.START_BALANCE + 400, World.User("pkspin").balance);
		Assert.Equal(World.User("pkspin").balance, GameData.main.GetBalance());
		World.Run("click PopupMNPoker DoDestroy");
	}

	[Fact]
	public void AutoPullsUntilSwitchedOffAndQuickUntilBalanceRunsOut()
	{
		Open("pkauto");
		// Auto keeps spinning until it is switched off; after that, no new round appears over five
		// seconds.
		World.Run("click PopupMNPoker DoClickAutoSpin");
		Assert.True(On("m_BtnAuto"));
		World.Until(() => Rounds("pkauto") >= 2, 20);
		World.Run("click PopupMNPoker DoClickAutoSpin");
		Assert.False(On("m_BtnAuto"));
		World.Wait(5);
		int rounds = Rounds("pkauto");
		World.Wait(5);
		Assert.Equal(rounds, Rounds("pkauto"));

		// The balance of 250 is set on the server and pushed to the client, so both agree before
		// the quick spins.
		lock (World.server.gate)
			World.User("pkauto").balance = 250;
		World.server.Push("pkauto", IService.UPDATE_BALANCE, new bem.proto.CommonVectorValue { lstIntValue = { 250 } });
		World.Until(() => GameData.main.GetBalance() == 250);
		Stack(Nothing);
		// Quick spin also turns auto on. With 250 and a bet of 100, two spins leave 50, and the
		// third is refused with a toast. Both switches then go off.
		World.Run("click PopupMNPoker DoClickQuickSpin");
		Assert.True(On("m_BtnQuick") && On("m_BtnAuto"));
		World.Until(() => World.Text("Toast/m_TxtContent") == "You are not enough money to spin", 20);
		Assert.Equal(rounds + 2, Rounds("pkauto"));
		Assert.Equal(50, GameData.main.GetBalance());
		Assert.False(On("m_BtnQuick") || On("m_BtnAuto"));
		World.Run("click PopupMNPoker DoDestroy");
	}

	[Fact]
	public void HistoryListsRoundsWithCardsBetAndWinAndGuideOpens()
	{
		Open("pkhistory");
		Stack(TwoPair);
		World.Run("click PopupMNPoker DoClickSpin");
		World.Until(() => Rounds("pkhistory") == 1);
		World.Run("click PopupMNPoker DoClickHistory");
		World.Until(() => World.Active("PopupMNPKHistory"));

		// This is the path to the first history row, which holds the single round just played.
		string cell = "PopupMNPKHistory/m_Pool/m_ScrollRect/m_Content/CellMNPKHistory(Clone)/";
		Assert.Equal("HISTORY MINI POKER", World.Text("PopupMNPKHistory/m_TxtTitle"));
		// The session label shows the first value of the stored round; the bet is 100, the win is
		// 500, and the first and last cards match the stacked two pair.
		Assert.Equal(World.User("pkhistory").mnpkHistory[0][0].ToString(), World.Text(cell + "m_TxtSession"));
		Assert.Equal("100", World.Text(cell + "m_TxtBet"));
		Assert.Equal("500", World.Text(cell + "m_TxtMoney"));
		Transform cards = World.host.Find(cell + "m_GroupCard").transform;
		Assert.Equal("card_j_s", cards.GetChild(0).GetComponent<Image>().sprite.name);
		Assert.Equal("card_9_h", cards.GetChild(4).GetComponent<Image>().sprite.name);
		World.Run("click PopupMNPKHistory DoRecycle");

		World.Run("click PopupMNPoker DoClickGuide");
		Assert.True(World.Active("PopupMNPKGuide"));
		World.Run("click PopupMNPoker DoDestroy");
	}

	[Fact]
	public void RoyalFlushJackpotHoldsDisplayAndAwardShowsBeforeNextPull()
	{
		Open("pkjackpot");
		// It is cleared first, so the wait below sees only the award from this test's spin.
		PopupMNPoker.JACKPOT_PROTO = null;
		long before, jackpot;
		// The pot is read before the spin so the award can be checked as larger.
		lock (World.server.gate)
			before = World.server.jackpotMoney[0];
		Stack(RoyalFlush);
		World.Run("click PopupMNPoker DoClickAutoSpin");
		World.Until(() => PopupMNPoker.JACKPOT_PROTO != null);
		lock (World.server.gate)
			jackpot = World.User("pkjackpot").mnpkHistory[0][3];
		Assert.True(jackpot > before);
		lock (World.server.gate)
			Assert.Contains(World.server.jackpotWins, w => w.username == "pkjackpot" && w.gamecode == "minipoker1" && w.money == jackpot);
		JackpotHandler display = World.host.Find("PopupMNPoker/m_Jackpot").GetComponent<JackpotHandler>();
		// While the award is pending, the jackpot display stops updating.
		World.Until(() => display.preventUpdate);

		// The hand label and the award popup, with the formatted amount and the MINI POKER title,
		// appear while auto play holds. Five seconds later there is still one round, and both
		// sides show START_BALANCE - 100 + jackpot.
		World.Until(() => World.Text("LabelEffect(Clone)/m_TxtLight") == "Royal Flush (Jackpot)");
		World.Until(() => World.Text("PopupSMAward(Clone)/m_TxtJackpot") == Util.FormatKoinK(jackpot));
		Assert.Equal("MINI POKER", World.Text("PopupSMAward(Clone)/m_TxtJackpotTitle"));
		Assert.True(World.Active("PopupSMAward(Clone)/m_BoxJackpotAward"));
		World.Wait(5);
		Assert.Equal(1, Rounds("pkjackpot"));
		Assert.Equal(Server.START_BALANCE - 100 + jackpot, GameData.main.GetBalance());
		Assert.Equal(GameData.main.GetBalance(), World.User("pkjackpot").balance);

		// Playing the award's fade tween closes it; auto play then resumes with a second round,
		// and the display updates again.
		World.Run("click PopupSMAward(Clone)/m_TweenFade Play 0");
		World.Until(() => Rounds("pkjackpot") == 2);
		Assert.False(World.Active("PopupSMAward(Clone)"));
		Assert.False(display.preventUpdate);
		World.Run("click PopupMNPoker DoClickAutoSpin");
		World.Run("click PopupMNPoker DoDestroy");
	}
}
