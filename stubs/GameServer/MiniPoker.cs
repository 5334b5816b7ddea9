// Stands in for the game server's mini poker: the status (the three pots' bets), a round (five cards
// from a shuffled deck, paid by the hand they make; a royal flush wins the pot's jackpot, announced
// with 3560) and the player's history.
using System;
using System.Collections.Generic;
using System.Linq;
using bem.proto;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>Mini poker rounds, newest first: session, time (ms), bet, win, the five card ids.</summary>
		public readonly List<long[]> mnpkHistory = new List<long[]>();
	}

	public partial class Server
	{
		/// <summary>The bets of pots minipoker1..3; a pot's jackpot starts again at 5000 bets once won.</summary>
		public readonly long[] mnpkBets = { 100, 1000, 10000 };
		/// <summary>Cards dealt before the shuffled deck's ones (a test's stacked deck).</summary>
		public readonly Queue<int> mnpkDeck = new Queue<int>();
		/// <summary>Bets paid by hand, in PokerHandCheck.Type order; a royal flush wins the jackpot, a pair pays from jacks up.</summary>
		static readonly long[] MNPK_PAY = { 0, 1000, 150, 50, 20, 13, 8, 5, 2 };
		long mnpkSession;

		partial void AddMiniPoker()
		{
			// Ints 0 to 7 are not read by the client; the bets are at 8 to 10.
			handlers[IService.MNPK_STATUS] = (c, body) =>
			{
				if (LoggedIn(c) != null)
					c.Send(IService.MNPK_STATUS, new CommonVectorValue { lstIntValue = new List<long>(new long[8].Concat(mnpkBets)) });
			};
			handlers[IService.MNPK_PLAY] = (c, body) => MNPKPlay(c, Parse<CommonVectorValue>(body).lstIntValue[0]);
			handlers[IService.MNPK_HISTORY] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user != null)
					c.Send(IService.MNPK_HISTORY, new CommonVectorValue { lstIntValue = user.mnpkHistory.SelectMany(row => row).ToList() });
			};
		}

		/// <summary>
		/// [bet] answers [session, balance, bet, the pot's jackpot, hand (-1 none), win, five card ids];
		/// the client reads the balance, the win and the cards (column 0 to 4).
		/// </summary>
		void MNPKPlay(Connection c, long bet)
		{
			var user = LoggedIn(c);
			if (user == null)
				return;
			int pot = Array.IndexOf(mnpkBets, bet);
			if (pot < 0 || user.balance < bet)
			{
				Error(c, pot < 0 ? "Invalid bet" : "You are not enough money to spin");
				return;
			}
			string code = "minipoker" + (pot + 1);
			int jackpot = Array.IndexOf(jackpotCodes, code);
			user.balance -= bet;
			jackpotMoney[jackpot] += bet / 100;

			var cards = new List<int>();
			while (cards.Count < 5 && mnpkDeck.Count > 0)
				cards.Add(mnpkDeck.Dequeue());
			cards.AddRange(Enumerable.Range(0, 52).Except(cards).OrderBy(_ => Random.Shared.Next()).Take(5 - cards.Count));
			PokerHand hand = PokerHandCheck.Check(new List<int>(cards));
			long win = 0;
			if (hand != null && hand.type == PokerHandCheck.Type.RoyalFlush)
			{
				win = jackpotMoney[jackpot];
				jackpotMoney[jackpot] = bet * 5000;
				AddJackpotWin(user.username, code, bet, win);
			}
			else if (hand != null && (hand.type != PokerHandCheck.Type.Pair || hand.lstCardId[0] / 4 == 0 || hand.lstCardId[0] / 4 >= 10))
				win = bet * MNPK_PAY[(int)hand.type];
			user.balance += win;

			long session = ++mnpkSession;
			var reply = new List<long> { session, user.balance, bet, jackpotMoney[jackpot], hand == null ? -1 : (int)hand.type, win };
			reply.AddRange(cards.Select(card => (long)card));
			c.Send(IService.MNPK_PLAY, new CommonVectorValue { lstIntValue = reply });
			user.mnpkHistory.Insert(0, new long[] { session, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), bet, win }.Concat(reply.Skip(6)).ToArray());
			if (hand != null && hand.type == PokerHandCheck.Type.RoyalFlush)
				c.Send(IService.GET_BOOM_AWARD, new CommonVectorValue { lstIntValue = { win, 1, user.balance }, lstStringValue = { code } });
		}
	}
}
