// The server stand-in's slot machines and home panels (see Server.cs): each machine's config (pay rulers, reel
// strips, special rulers, bets), the table join and leave, the bonus mini games of machines 2 to 4 with their
// payout, the players' slot history, the top big wins and jackpot wins, and the home banners and top jackpots
// sent after log-in.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using bem.proto;
using ProtoBuf;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>The slot machine whose config or table was asked for last; "" outside the machines.</summary>
		public string slotMachine = "";
		/// <summary>The bonus mini game under way, or null.</summary>
		public MiniGame miniGame;
		/// <summary>Slot rounds, oldest first.</summary>
		public readonly List<SlotWin> slotHistory = new List<SlotWin>();
	}

	/// <summary>One slot round or jackpot win (type 0 spin, 1 mini game, 2 jackpot; time in ms).</summary>
	public class SlotWin
	{
		public long time, bet, line, lineWin, type, money;
		public string username = "", gamecode = "";
	}

	/// <summary>A bonus mini game: the values behind the bottles of its stage (the cards once they are dealt).</summary>
	public class MiniGame
	{
		public string machine;
		public long stake, xx, win;
		public int stage, turns;
		public long[] values;
		public readonly HashSet<int> opened = new HashSet<int>();
		public bool cards;
	}

	/// <summary>A home banner: type 1 joins gamecode, type 2 opens url.</summary>
	public class HomeEvent
	{
		public int type, id;
		public long start, end;
		public string gamecode = "", url = "";
	}

	public partial class Server
	{
		public const int SLOT_PAGE = 5;
		public const int SYMBOLS = 8;
		/// <summary>The mini games: SM2 stages of 5 bottles (0 poisons), SM3 30 plots (coins by value, -2 key, -3 treasure)
		/// and 5 turns, SM4 15 bottles (0 vipers) then 3 cards.</summary>
		public const int SM2_STAGES = 4, SM3_TURNS = 5, KEY = -2, TREASURE = -3;
		static readonly long[] SM2_BOTTLES = { 0, 1, 1, 2, 3 };
		static readonly long[] SM3_PLOTS = Enumerable.Range(0, 23).Select(i => (long)(1 + i % 3)).Concat(new long[] { KEY, KEY, KEY, TREASURE, TREASURE, TREASURE, TREASURE }).ToArray();
		static readonly long[] SM4_BOTTLES = { 0, 0, 0, 1, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3 };
		static readonly long[] SM4_CARDS = { 1, 2, 3 };
		static readonly long[] SLOT_BETS = { 100, 1000, 10000 };

		public readonly Dictionary<int, string> slotMachines = new Dictionary<int, string>
		{
			{ IService.SM1_GETCONFIG, "slotmachine1" }, { IService.SM2_GETCONFIG, "slotmachine2" },
			{ IService.SM3_GETCONFIG, "slotmachine3" }, { IService.SM4_GETCONFIG, "slotmachine4" },
		};
		/// <summary>Games the log-in reply lists as disabled.</summary>
		public readonly List<string> disabledGames = new List<string>();
		/// <summary>Every game's jackpot wins, oldest first; other areas add theirs with AddJackpotWin.</summary>
		public readonly List<SlotWin> jackpotWins = new List<SlotWin>();
		/// <summary>Values a test may queue for the next deals of bottles or cards, in place of a shuffle.</summary>
		public readonly Queue<long[]> slotDeals = new Queue<long[]>();
		public readonly List<HomeEvent> homeEvents = new List<HomeEvent>
		{
			new HomeEvent { type = 1, id = 1, gamecode = "slotmachine2", start = Now(), end = Now() + 7 * 86400000L },
			new HomeEvent { type = 2, id = 2, url = "https://game-server.example/events/2", start = Now(), end = Now() + 3 * 86400000L },
		};

		static long Now() => System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		public void AddJackpotWin(string username, string gamecode, long bet, long money)
		{
			lock (gate)
				jackpotWins.Add(new SlotWin { time = Now(), username = username, gamecode = gamecode, bet = bet, money = money, type = 2 });
		}

		/// <summary>The home banners, sent after a log-in; under gate.</summary>
		public CommonVectorValue HomeEvents()
		{
			var events = new CommonVectorValue();
			foreach (var e in homeEvents)
			{
				events.lstIntValue.AddRange(new[] { e.type, e.id, e.end, e.start });
				events.lstStringValue.AddRange(new[] { e.gamecode, "https://game-server.example/banner/" + e.id + ".png", e.url });
			}
			return events;
		}

		/// <summary>The home top jackpots, sent after a log-in; under gate.</summary>
		public CommonVectorValue HomeTopJackpots()
		{
			// [sum of the wins, rows, then blind, money, time, vip, gender a row], name, screen name, game and avatar a row
			var top = jackpotWins.OrderByDescending(w => w.money).Take(SLOT_PAGE).ToList();
			var answer = new CommonVectorValue { lstIntValue = { jackpotWins.Sum(w => w.money), top.Count } };
			foreach (var w in top)
			{
				var p = users.TryGetValue(w.username, out var a) ? ToProto(a) : new User { username = w.username, screenName = w.username };
				answer.lstIntValue.AddRange(new[] { w.bet, w.money, w.time, p.god, p.gender });
				answer.lstStringValue.AddRange(new[] { w.username, p.screenName, w.gamecode, p.imgAvatar });
			}
			return answer;
		}

		partial void AddSlots()
		{
			loggedIn += (c, user) =>
			{
				c.Send(IService.GET_HOME_EVENT, HomeEvents());
				c.Send(IService.GET_HOME_TOP_JACKPOT, HomeTopJackpots());
			};

			// [gamecode], a guest's too: the ruler (5 pays a symbol), 5 reel strips each ended by -1, the special ruler
			// [scatter id, scatter's 5 free spins, bonus's 5 mini game rates, mini game turns, bonus id], the 3 bets
			foreach (var machine in slotMachines)
				handlers[machine.Key] = (c, body) =>
				{
					var user = Player(c);
					if (user != null)
						user.slotMachine = machine.Value;
					var ruler = new CommonVectorValue();
					for (int s = 0; s < SYMBOLS; s++)
						ruler.lstIntValue.AddRange(s == 2 || s == 3 ? new long[5] : new long[] { 0, s == 1 ? 2 : 0, 2 * (SYMBOLS - s), 10 * (SYMBOLS - s), s == 0 ? 0 : 40 * (SYMBOLS - s) });
					var strips = new CommonVectorValue();
					for (int col = 0; col < 5; col++)
					{
						for (int i = 0; i < 3 * SYMBOLS; i++)
							strips.lstIntValue.Add((i * (2 * col + 3) + col) % SYMBOLS);
						strips.lstIntValue.Add(-1);
					}
					var special = new CommonVectorValue { lstIntValue = { 2, 0, 0, 5, 10, 15, 0, 0, 1, 2, 3, SM3_TURNS, 3 } };
					var bets = new CommonVectorValue();
					bets.lstIntValue.AddRange(SLOT_BETS);
					var config = new ListAction();
					foreach (var part in new[] { ruler, strips, special, bets })
						config.aAction.Add(new Action { service = machine.Key, data = Bytes(part) });
					c.Send(machine.Key, config);
				};
			// [gamecode(, password)]: the player sits at the machine's table (a guest too, for the trial gates)
			handlers[IService.JOIN_TABLE] = (c, body) =>
			{
				var user = Player(c);
				string code = Parse<CommonVectorValue>(body).lstStringValue[0];
				if (!slotMachines.ContainsValue(code))
				{
					Error(c, "No such table");
					return;
				}
				if (user != null)
				{
					user.slotMachine = code;
					user.miniGame = null;
				}
				c.Send(IService.JOIN_TABLE, new JoinTableResponse());
			};
			// answered with nothing
			handlers[IService.LEAVE_ROOM] = (c, body) =>
			{
				var user = Player(c);
				if (user != null)
				{
					user.slotMachine = "";
					user.miniGame = null;
				}
			};
			handlers[IService.SM_MINIGAME_PLAY] = (c, body) => MiniGamePick(c, (int)Parse<CommonVectorValue>(body).lstIntValue[0]);
			// [card]: [card, total rate, win, balance, the cards' rates]
			handlers[IService.SM_25LINE_SELECT_RATE] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user == null)
					return;
				var g = user.miniGame;
				int id = (int)Parse<CommonVectorValue>(body).lstIntValue[0];
				if (g == null || !g.cards || id < 0 || id >= g.values.Length)
				{
					Error(c, "No card to pick");
					return;
				}
				long rate = g.xx * g.values[id];
				g.win = g.stake * rate;
				Pay(user, g);
				var answer = new CommonVectorValue { lstIntValue = { id, rate, g.win, user.balance } };
				answer.lstIntValue.AddRange(g.values);
				c.Send(IService.SM_25LINE_SELECT_RATE, answer);
			};

			// [page], 0-based: [page, rows after it, then time, bet, line, lineWin, type, money a row], the machine's rounds newest first
			handlers[IService.SM_HISTORY] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user != null)
					SendPage(c, IService.SM_HISTORY, body, user.slotHistory.Where(w => user.slotMachine == "" || w.gamecode == user.slotMachine).Reverse(),
						(w, m) => m.lstIntValue.AddRange(new[] { w.time, w.bet, w.line, w.lineWin, w.type, w.money }));
			};
			// [page]: [page, rows after it, then time, bet, line, lineWin, money a row], name, screen name and game a row; every player's, biggest first
			handlers[IService.SM_TOP_BIGWIN] = (c, body) => SendPage(c, IService.SM_TOP_BIGWIN, body,
				users.Values.SelectMany(a => a.slotHistory).Where(w => w.money > 0).OrderByDescending(w => w.money),
				(w, m) =>
				{
					m.lstIntValue.AddRange(new[] { w.time, w.bet, w.line, w.lineWin, w.money });
					AddNames(m, w);
				});
			// [page][gamecode]: [page, rows after it, then bet, money, time a row], name, screen name and game a row; the wins of
			// the code (a parent code takes its children's), newest first
			handlers[IService.SM_TOP_JACKPOT] = (c, body) =>
			{
				string code = Parse<CommonVectorValue>(body).lstStringValue[0];
				SendPage(c, IService.SM_TOP_JACKPOT, body, Enumerable.Reverse(jackpotWins).Where(w => w.gamecode.StartsWith(code)), (w, m) =>
				{
					m.lstIntValue.AddRange(new[] { w.bet, w.money, w.time });
					AddNames(m, w);
				});
			};
		}

		/// <summary>The account of a logged-in connection, else null (a guest).</summary>
		Account Player(Connection c) => c.username != null && users.TryGetValue(c.username, out var user) ? user : null;

		void AddNames(CommonVectorValue m, SlotWin w)
		{
			m.lstStringValue.AddRange(new[] { w.username, users.TryGetValue(w.username, out var a) ? ToProto(a).screenName : w.username, w.gamecode });
		}

		/// <summary>One page of rows: [page, rows after it, the rows' ints], the page kept within the rows.</summary>
		void SendPage(Connection c, int id, byte[] body, IEnumerable<SlotWin> rows, System.Action<SlotWin, CommonVectorValue> add)
		{
			var all = rows.ToList();
			int page = (int)System.Math.Clamp(Parse<CommonVectorValue>(body).lstIntValue[0], 0, System.Math.Max(0, (all.Count - 1) / SLOT_PAGE));
			var answer = new CommonVectorValue { lstIntValue = { page, System.Math.Max(0, all.Count - (page + 1) * SLOT_PAGE) } };
			foreach (var w in all.Skip(page * SLOT_PAGE).Take(SLOT_PAGE))
				add(w, answer);
			c.Send(id, answer);
		}

		/// <summary>A pick in the mini game of the player's machine, which starts one when none is under way. Answered
		/// 10015 [bottle, rate (SM3: 0 coin, 1 key, 2 treasure), balance (SM3: its win), stage (SM3: turns left)], then at
		/// the end 10016 [flag, win, balance, the stage's values] (SM4: [1 when the cards follow, the values]).</summary>
		void MiniGamePick(Connection c, int id)
		{
			var user = LoggedIn(c);
			if (user == null)
				return;
			int machine = user.slotMachine.Length > 0 ? user.slotMachine.Last() - '0' : 0;
			if (machine < 2)
			{
				Error(c, "No mini game here");
				return;
			}
			var g = user.miniGame ??= new MiniGame
			{
				machine = user.slotMachine, stake = SLOT_BETS[0], turns = SM3_TURNS,
				values = Deal(machine == 2 ? SM2_BOTTLES : machine == 3 ? SM3_PLOTS : SM4_BOTTLES)
			};
			if (g.cards || id < 0 || id >= g.values.Length || !g.opened.Add(id))
			{
				Error(c, "This one is open");
				return;
			}
			long v = g.values[id];
			bool end;
			if (machine == 3)
			{
				long win = v == TREASURE ? 10 * g.stake : v > 0 ? v * g.stake : 0;
				g.turns += v == KEY ? 0 : -1;
				g.win += win;
				end = g.turns == 0 || g.opened.Count == g.values.Length;
				c.Send(IService.SM_MINIGAME_PLAY, new CommonVectorValue { lstIntValue = { id, v == KEY ? 1 : v == TREASURE ? 2 : 0, win, g.turns } });
			}
			else
			{
				g.xx += v;
				g.win += v * g.stake;
				end = v == 0 || (machine == 2 ? g.stage == SM2_STAGES - 1 : g.opened.Count(i => g.values[i] > 0) == g.values.Count(x => x > 0));
				if (machine == 2 && !end)
				{
					g.stage++;
					g.values = Deal(SM2_BOTTLES);
					g.opened.Clear();
				}
				c.Send(IService.SM_MINIGAME_PLAY, new CommonVectorValue { lstIntValue = { id, v, user.balance, g.stage } });
			}
			if (!end)
				return;
			var result = new CommonVectorValue();
			if (machine == 4)
			{
				g.cards = g.xx > 0;
				result.lstIntValue.Add(g.cards ? 1 : 0);
				result.lstIntValue.AddRange(g.values);
				if (g.cards)
					g.values = Deal(SM4_CARDS);
				else
					Pay(user, g);
			}
			else
			{
				Pay(user, g);
				result.lstIntValue.AddRange(new[] { 0, g.win, user.balance });
				result.lstIntValue.AddRange(g.values);
			}
			c.Send(IService.SM_MINIGAME_RESULT, result);
		}

		/// <summary>Ends the mini game: its win is paid and kept in the history.</summary>
		static void Pay(Account user, MiniGame g)
		{
			user.balance += g.win;
			user.slotHistory.Add(new SlotWin { time = Now(), username = user.username, gamecode = g.machine, bet = g.stake, type = 1, money = g.win });
			user.miniGame = null;
		}

		long[] Deal(long[] values) => slotDeals.Count > 0 ? slotDeals.Dequeue() : values.OrderBy(_ => System.Random.Shared.Next()).ToArray();

		static byte[] Bytes(object message)
		{
			using var stream = new MemoryStream();
			Serializer.NonGeneric.Serialize(stream, message);
			return stream.ToArray();
		}
	}
}
