// Stands in for the game server's mini slot club33: the status (the ruler, the three reel strips and
// the three pots' bets), a spin (bet × lines taken, the reels' stops drawn, the chosen lines paid by
// the ruler; three wilds on a line win the pot's jackpot, announced with 3560), the player's history
// and the top big wins.
using System;
using System.Collections.Generic;
using System.Linq;
using bem.proto;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>Club33 spins, oldest first (type 0 spin, 2 jackpot).</summary>
		public readonly List<SlotWin> club33History = new List<SlotWin>();
	}

	public partial class Server
	{
		/// <summary>The bets a line of pots minislot331..333; a pot's jackpot starts again at 2000 bets once won.</summary>
		public readonly long[] club33Bets = { 100, 1000, 10000 };
		/// <summary>The symbol ids of each reel's strip; symbol 1 is the wild.</summary>
		public readonly int[][] club33Reels =
		{
			new[] { 4, 0, 5, 6, 1, 4, 2, 5, 3, 6, 4, 5 },
			new[] { 5, 6, 0, 4, 2, 5, 1, 6, 4, 3, 5, 6 },
			new[] { 6, 4, 5, 0, 3, 6, 4, 2, 1, 5, 6, 4 },
		};
		/// <summary>Stops drawn before the random ones (a test's stacked results), one index a reel.</summary>
		public readonly Queue<int[]> club33Stops = new Queue<int[]>();
		/// <summary>Each symbol's pay in tenths of the bet for 1 to 5 of a kind; the wild pays nothing, three win the jackpot.</summary>
		static readonly long[][] CLUB33_RULER =
		{
			new long[] { 0, 20, 500, 0, 0 }, new long[] { 0, 0, 0, 0, 0 }, new long[] { 0, 10, 250, 0, 0 },
			new long[] { 0, 5, 150, 0, 0 }, new long[] { 0, 0, 100, 0, 0 }, new long[] { 0, 0, 50, 0, 0 }, new long[] { 0, 0, 30, 0, 0 },
		};
		/// <summary>Each pay line's row on the three reels (-1 above the stop, 0 the stop, 1 below), as the client draws them.</summary>
		static readonly int[][] CLUB33_LINES =
		{
			new[] { -1, -1, -1 }, new[] { 0, 0, 0 }, new[] { 1, 1, 1 }, new[] { -1, 1, -1 }, new[] { 1, -1, 1 }, new[] { -1, 0, -1 },
			new[] { -1, 0, 1 }, new[] { 1, 0, -1 }, new[] { 0, 1, 0 }, new[] { 0, -1, 0 }, new[] { 1, 0, 1 }, new[] { -1, -1, 0 },
			new[] { 0, 0, 1 }, new[] { 0, 0, -1 }, new[] { 1, 1, 0 }, new[] { 0, -1, -1 }, new[] { 1, 0, 0 }, new[] { -1, 0, 0 },
			new[] { 0, 1, 1 }, new[] { -1, 1, 0 },
		};
		const int CLUB33_WILD = 1;

		partial void AddClub33()
		{
			handlers[IService.MNSM_CLUB33_STATUS] = (c, body) =>
			{
				if (LoggedIn(c) == null)
					return;
				var matrix = new CommonVectorValue();
				foreach (int[] reel in club33Reels)
					matrix.lstIntValue.AddRange(reel.Select(s => (long)s).Append(-1));
				var ruler = new CommonVectorValue { lstIntValue = CLUB33_RULER.SelectMany(r => r).ToList() };
				var bets = new CommonVectorValue { lstIntValue = club33Bets.ToList() };
				int id = IService.MNSM_CLUB33_STATUS;
				c.Send(id, new ListAction { aAction = { Packed(id, ruler), Packed(id, matrix), Packed(id, bets) } });
			};
			handlers[IService.MNSM_CLUB33_PLAY] = (c, body) => Club33Play(c, Parse<CommonVectorValue>(body).lstIntValue);
			// [page]: the player's spins, newest first, as SM_HISTORY's rows
			handlers[IService.MNSM_CLUB33_HISTORY] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user != null)
					SendPage(c, IService.MNSM_CLUB33_HISTORY, body, Enumerable.Reverse(user.club33History), (w, m) => m.lstIntValue.AddRange(new[] { w.time, w.bet, w.line, w.lineWin, w.type, w.money }));
			};
			// [page]: every player's winning spins, biggest first, as SM_TOP_BIGWIN's rows
			handlers[IService.MNSM_CLUB33_BIGWIN] = (c, body) => SendPage(c, IService.MNSM_CLUB33_BIGWIN, body,
				users.Values.SelectMany(a => a.club33History).Where(w => w.money > 0).OrderByDescending(w => w.money), (w, m) =>
				{
					m.lstIntValue.AddRange(new[] { w.time, w.bet, w.line, w.lineWin, w.money });
					AddNames(m, w);
				});
		}

		/// <summary>
		/// [bet, lines...] answers [pot, bet, the three stops, then for each winning line (line, win,
		/// symbols counted from the left, symbol id), balance]. A line pays its first symbol that is not
		/// the wild, the wilds standing in for it.
		/// </summary>
		void Club33Play(Connection c, List<long> args)
		{
			var user = LoggedIn(c);
			if (user == null)
				return;
			long bet = args[0];
			var lines = args.Skip(1).Select(l => (int)l).Distinct().OrderBy(l => l).ToList();
			int pot = Array.IndexOf(club33Bets, bet);
			if (pot < 0 || lines.Count == 0 || lines.Any(l => l < 0 || l >= CLUB33_LINES.Length))
			{
				Error(c, "Invalid bet");
				return;
			}
			if (user.balance < bet * lines.Count)
			{
				Error(c, "You are not enough money to spin");
				return;
			}
			string code = "minislot33" + (pot + 1);
			int jackpot = Array.IndexOf(jackpotCodes, code);
			user.balance -= bet * lines.Count;
			jackpotMoney[jackpot] += bet * lines.Count / 100;

			int[] stops = club33Stops.Count > 0 ? club33Stops.Dequeue() : club33Reels.Select(r => Random.Shared.Next(r.Length)).ToArray();
			var reply = new List<long> { pot + 1, bet, stops[0], stops[1], stops[2] };
			long win = 0, jackpotWin = 0;
			int lineWin = 0;
			foreach (int line in lines)
			{
				int[] symbols = Enumerable.Range(0, 3).Select(r => club33Reels[r][(stops[r] + CLUB33_LINES[line][r] + club33Reels[r].Length) % club33Reels[r].Length]).ToArray();
				int symbol = symbols.FirstOrDefault(s => s != CLUB33_WILD, CLUB33_WILD);
				int count = symbols.TakeWhile(s => s == symbol || s == CLUB33_WILD).Count();
				long money = bet * CLUB33_RULER[symbol][count - 1] / 10;
				if (symbol == CLUB33_WILD)
				{
					money = jackpotWin = jackpotMoney[jackpot];
					jackpotMoney[jackpot] = bet * 2000;
					AddJackpotWin(user.username, code, bet, money);
				}
				if (money <= 0)
					continue;
				reply.AddRange(new long[] { line, money, count, symbol });
				win += money;
				lineWin++;
			}
			user.balance += win;
			reply.Add(user.balance);
			c.Send(IService.MNSM_CLUB33_PLAY, new CommonVectorValue { lstIntValue = reply });

			user.club33History.Add(new SlotWin { time = Now(), username = user.username, gamecode = code, bet = bet, line = lines.Count, lineWin = lineWin, type = jackpotWin > 0 ? 2 : 0, money = win });
			if (jackpotWin > 0)
				c.Send(IService.GET_BOOM_AWARD, new CommonVectorValue { lstIntValue = { jackpotWin, 1, user.balance }, lstStringValue = { code } });
		}
	}
}
