// The server stand-in's dice game "tai xiu" (high/low): the rounds on a timer for everyone connected
// (320 betting opens, 249 shaking, 247 the result: each player's win and balance), the snapshot, the bets,
// the chat, the histories, the tops, the event and the guides. Plain state in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using bem.proto;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>What the dice paid beyond the stakes, for the top money list.</summary>
		public long diceWon;
	}

	/// <summary>One player's stake on one side of a round (0 low, 1 high); win is what it paid back.</summary>
	public class DiceBet
	{
		public string username;
		public int side;
		public long amount, win, time;
	}

	/// <summary>One round; point holds the three dice as digits (e.g. 345), 0 until the result.</summary>
	public class DiceRound
	{
		public long session, point, time;
		public readonly List<DiceBet> bets = new List<DiceBet>();

		public long Total(int side) => bets.Where(b => b.side == side).Sum(b => b.amount);
		public static long Dice(long point) => point / 100 + point / 10 % 10 + point % 10;
		/// <summary>1 when the dice make 11 or more (high), else 0.</summary>
		public int Side() => Dice(point) >= 11 ? 1 : 0;
	}

	public partial class Server
	{
		const long DAY_MS = 86400000;
		const int DICE_KEEP = 100;
		/// <summary>How long each state lasts, in whole seconds (the client packs the three in one number, so shaking and
		/// the result stay below 1000 s).</summary>
		public TimeSpan diceBetPeriod = TimeSpan.FromSeconds(30);
		public TimeSpan diceShakePeriod = TimeSpan.FromSeconds(5);
		public TimeSpan diceResultPeriod = TimeSpan.FromSeconds(15);
		public long diceBetMin = 1000;
		/// <summary>320 betting, 249 shaking or 247 result, since diceSince.</summary>
		public int diceState = IService.MNTX_DAT_CUA_REQ;
		public DateTime diceSince = DateTime.UtcNow;
		public DiceRound diceRound = new DiceRound { session = 1 };
		/// <summary>The finished rounds, oldest first.</summary>
		public readonly List<DiceRound> diceRounds = new List<DiceRound>();
		/// <summary>(name, message) pairs, oldest first.</summary>
		public readonly List<string[]> diceChat = new List<string[]>();
		/// <summary>Connections that asked for the snapshot since their log-in; they get it again when a round starts and after each bet.</summary>
		readonly HashSet<Connection> diceJoined = new HashSet<Connection>();

		partial void AddDice()
		{
			started += () =>
			{
				diceSince = DateTime.UtcNow;
				Every(() => TimeSpan.FromMilliseconds(100), DiceTick);
			};
			loggedIn += (c, a) => diceJoined.Remove(c);
			handlers[IService.MNTX_GET_STATE] = (c, body) =>
			{
				var a = LoggedIn(c);
				if (a == null)
					return;
				diceJoined.Add(c);
				c.Send(IService.MNTX_GET_STATE, DiceSnapshot(a));
			};
			handlers[IService.MNTX_DAT_CUA] = DiceBetRequest;
			handlers[IService.MNTX_HISTORY] = (c, body) =>
			{
				var m = new CommonVectorValue();
				foreach (var r in diceRounds.Skip(diceRounds.Count - 21))
					m.lstIntValue.AddRange(new[] { r.session, r.point });
				c.Send(IService.MNTX_HISTORY, m);
			};
			handlers[IService.MNTX_CHAT] = (c, body) =>
			{
				var a = LoggedIn(c);
				string text = Parse<CommonVectorValue>(body).lstStringValue.FirstOrDefault()?.Trim();
				if (a == null || string.IsNullOrEmpty(text))
					return;
				diceChat.Add(new[] { a.username, text });
				if (diceChat.Count > DICE_KEEP)
					diceChat.RemoveAt(0);
				PushAll(IService.MNTX_CHAT, new CommonVectorValue { lstStringValue = { a.username, text } });
			};
			handlers[IService.MNTX_CHAT_HISTORY] = (c, body) =>
			{
				var m = new CommonVectorValue();
				foreach (var line in diceChat.Skip(diceChat.Count - 30))
					m.lstStringValue.AddRange(line);
				c.Send(IService.MNTX_CHAT_HISTORY, m);
			};
			handlers[IService.MNTX_MY_HISTORY] = DiceMyHistory;
			handlers[IService.MNTX_SESSION_HISTORY] = DiceSessionHistory;
			handlers[IService.MNTX_TOP_MONEY] = (c, body) =>
			{
				var m = new CommonVectorValue();
				foreach (var a in users.Values.Where(a => a.diceWon > 0).OrderByDescending(a => a.diceWon).Take(10))
				{
					m.lstIntValue.AddRange(new[] { m.lstStringValue.Count + 1, a.diceWon });
					m.lstStringValue.Add(a.username);
				}
				c.Send(IService.MNTX_TOP_MONEY, m);
			};
			handlers[IService.MNTX_TOP_EVENT] = DiceTopEvent;
			handlers[IService.MNTX_TOP_EVENT_GUIDE] = (c, body) => c.Send(IService.MNTX_TOP_EVENT_GUIDE, new CommonString
			{
				value = "Each day from " + Day(DiceEventStart()) + " to " + Day(DiceEventStart() + 6 * DAY_MS) + ", the players with the most winning bets "
					+ "of the dice game lead the win list and those with the most losing bets the lose list; a tie goes to the larger amount."
			});
			handlers[IService.GAME_GUIDE] = (c, body) =>
			{
				if (Parse<CommonVectorValue>(body).lstStringValue.FirstOrDefault() != "taixiusv")
				{
					Error(c, "No guide for this game");
					return;
				}
				c.Send(IService.GAME_GUIDE, new CommonString
				{
					value = "Three dice are shaken each round. Bet on HIGH (a total of 11 to 18) or LOW (3 to 10) during the "
						+ diceBetPeriod.TotalSeconds + " s of betting, from " + diceBetMin + " up to your balance. The dice are shaken for "
						+ diceShakePeriod.TotalSeconds + " s and the result shows for " + diceResultPeriod.TotalSeconds + " s. The winning side pays back twice its bets."
				});
			};
		}

		static long NowMs() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		static string Day(long ms) => DateTimeOffset.FromUnixTimeMilliseconds(ms).ToString("dd/MM/yyyy");
		/// <summary>The event runs over the last seven days, today included (UTC days).</summary>
		static long DiceEventStart() => NowMs() / DAY_MS * DAY_MS - 6 * DAY_MS;

		TimeSpan DicePeriod() => diceState == IService.MNTX_DAT_CUA_REQ ? diceBetPeriod : diceState == IService.MNTX_START ? diceShakePeriod : diceResultPeriod;

		/// <summary>Moves to the next state once the current one has lasted its period.</summary>
		void DiceTick()
		{
			if (DateTime.UtcNow - diceSince < DicePeriod())
				return;
			diceSince = DateTime.UtcNow;
			if (diceState == IService.MNTX_DAT_CUA_REQ)
			{
				diceState = IService.MNTX_START;
				PushAll(IService.MNTX_START, new CommonVectorValue());
			}
			else if (diceState == IService.MNTX_START)
			{
				diceState = IService.MNTX_GET_RESULT;
				DiceResult();
			}
			else
			{
				// The snapshot goes first: the client's 320 takes its countdown from the latest one.
				diceState = IService.MNTX_DAT_CUA_REQ;
				diceRound = new DiceRound { session = diceRound.session + 1 };
				DiceSnapshots();
				PushAll(IService.MNTX_DAT_CUA_REQ, new CommonVectorValue());
			}
		}

		/// <summary>Draws the dice, pays the winning side twice its bets and tells each connection its win and balance.</summary>
		void DiceResult()
		{
			var r = diceRound;
			for (int i = 0; i < 3; i++)
				r.point = r.point * 10 + Random.Shared.Next(1, 7);
			r.time = NowMs();
			foreach (var b in r.bets.Where(b => b.side == r.Side()))
			{
				b.win = 2 * b.amount;
				users[b.username].balance += b.win;
				users[b.username].diceWon += b.amount;
			}
			diceRounds.Add(r);
			if (diceRounds.Count > DICE_KEEP)
				diceRounds.RemoveAt(0);
			foreach (var c in connections)
			{
				var m = new GambPlayerResult { point = r.point };
				if (c.username != null && users.TryGetValue(c.username, out var a))
				{
					m.money = r.bets.Where(b => b.username == a.username).Sum(b => b.win);
					m.balance = a.balance;
				}
				c.Send(IService.MNTX_GET_RESULT, m);
			}
		}

		/// <summary>The layout PopupMNTX reads for 248 (the short one, without the quick bets).</summary>
		CommonVectorValue DiceSnapshot(Account a)
		{
			var r = diceRound;
			long Mine(int side) => r.bets.Where(b => b.side == side && b.username == a.username).Sum(b => b.amount);
			long Users(int side) => r.bets.Count(b => b.side == side);
			long left = (long)Math.Max(0, (DicePeriod() - (DateTime.UtcNow - diceSince)).TotalMilliseconds);
			long times = (long)diceBetPeriod.TotalSeconds * 1000000 + (long)diceShakePeriod.TotalSeconds * 1000 + (long)diceResultPeriod.TotalSeconds;
			return new CommonVectorValue
			{
				lstIntValue = { 1, 1, DiceEventStart(), DiceEventStart() + 6 * DAY_MS, times, r.session, Users(1), Users(0), Mine(1), r.Total(1), Mine(0), r.Total(0),
					diceState, left, a.balance, diceBetMin, diceRounds.Count > 0 ? diceRounds[^1].point : 0 }
			};
		}

		void DiceSnapshots()
		{
			diceJoined.RemoveWhere(c => !connections.Contains(c));
			foreach (var c in diceJoined)
				if (c.username != null && users.TryGetValue(c.username, out var a))
					c.Send(IService.MNTX_GET_STATE, DiceSnapshot(a));
		}

		/// <summary>[side, amount, x, tickets...]: taken from the balance while betting is open.</summary>
		void DiceBetRequest(Connection c, byte[] body)
		{
			var a = LoggedIn(c);
			if (a == null)
				return;
			var m = Parse<CommonVectorValue>(body);
			int side = (int)m.lstIntValue[0];
			long amount = m.lstIntValue[1];
			if (diceState != IService.MNTX_DAT_CUA_REQ)
				Error(c, "Betting is closed, wait for the next round");
			else if ((side != 0 && side != 1) || amount <= 0)
				Error(c, "Choose high or low and an amount");
			else if (amount > a.balance)
				Error(c, "Not enough balance");
			else
			{
				a.balance -= amount;
				var b = diceRound.bets.Find(x => x.username == a.username && x.side == side);
				if (b == null)
					diceRound.bets.Add(b = new DiceBet { username = a.username, side = side });
				b.amount += amount;
				b.time = NowMs();
				c.Send(IService.MNTX_DAT_CUA, new CommonVectorValue { lstIntValue = { side, b.amount, a.balance } });
				DiceSnapshots();
			}
		}

		/// <summary>The player's last 20 bets: 8 ints (id, session, time, bet min, paid back, refund, bet, dice) and
		/// 3 strings (side, result, "") a row.</summary>
		void DiceMyHistory(Connection c, byte[] body)
		{
			var a = LoggedIn(c);
			if (a == null)
				return;
			var m = new CommonVectorValue();
			foreach (var (r, b) in diceRounds.AsEnumerable().Reverse().SelectMany(r => r.bets.Where(b => b.username == a.username).Select(b => (r, b))).Take(20))
			{
				m.lstIntValue.AddRange(new[] { r.session * 2 + b.side, r.session, r.time, diceBetMin, b.win, 0, b.amount, r.point });
				m.lstStringValue.AddRange(new[] { SideName(b.side), SideName(r.Side()) + " " + DiceRound.Dice(r.point), "" });
			}
			c.Send(IService.MNTX_MY_HISTORY, m);
		}

		static string SideName(int side) => side == 1 ? "High" : "Low";

		/// <summary>[session, x]: the dice, then the high bets and the low bets (count, then time, refund, bet, paid back a row;
		/// their names in the strings).</summary>
		void DiceSessionHistory(Connection c, byte[] body)
		{
			long session = Parse<CommonVectorValue>(body).lstIntValue[0];
			var r = diceRounds.Find(x => x.session == session) ?? (diceRound.session == session ? diceRound : null);
			if (r == null)
			{
				Error(c, "No such session");
				return;
			}
			var m = new CommonVectorValue { lstIntValue = { r.point, r.session, r.Total(1), r.Total(0) } };
			foreach (int side in new[] { 1, 0 })
			{
				var bets = r.bets.Where(b => b.side == side).ToList();
				m.lstIntValue.Add(bets.Count);
				foreach (var b in bets)
				{
					m.lstIntValue.AddRange(new[] { b.time, 0, b.amount, b.win });
					m.lstStringValue.Add(b.username);
				}
			}
			c.Send(IService.MNTX_SESSION_HISTORY, m);
		}

		/// <summary>[type, dayMs]: the event's top ten winners and losers by bets won or lost, of that day (type 0) or of the
		/// whole event (type 1): type, then for each list its count and rows (user id, bets, money, last time); names in the strings.</summary>
		void DiceTopEvent(Connection c, byte[] body)
		{
			var q = Parse<CommonVectorValue>(body);
			long type = q.lstIntValue[0], from = type == 1 ? DiceEventStart() : q.lstIntValue[1], to = type == 1 ? from + 7 * DAY_MS : from + DAY_MS;
			var bets = diceRounds.Where(r => r.time >= from && r.time < to).SelectMany(r => r.bets).ToList();
			var m = new CommonVectorValue { lstIntValue = { type } };
			foreach (bool won in new[] { true, false })
			{
				var rows = bets.Where(b => b.win > 0 == won).GroupBy(b => b.username)
					.Select(g => (name: g.Key, count: (long)g.Count(), money: g.Sum(b => won ? b.win - b.amount : b.amount), time: g.Max(b => b.time)))
					.OrderByDescending(x => x.count).ThenByDescending(x => x.money).Take(10).ToList();
				m.lstIntValue.Add(rows.Count);
				foreach (var x in rows)
				{
					m.lstIntValue.AddRange(new[] { users[x.name].id, x.count, x.money, x.time });
					m.lstStringValue.Add(x.name);
				}
			}
			c.Send(IService.MNTX_TOP_EVENT, m);
		}
	}
}
