// The shop's part of the game server's stand-in: the shop config and more-config sent after log-in,
// gift codes, cash-outs (cards, items, history, cancel), player search, transfers and their history,
// and the store receipt check (it answers unpaid).
using System;
using System.Collections.Generic;
using System.Linq;
using bem.proto;
using ProtoBuf;

namespace GameServer
{
	/// <summary>One cash-out as CASHOUT_HISTORY lists it; status 0 pending, 1 approved, 2 rejected, 3 cancelled.</summary>
	public class Cashout
	{
		public int type;
		public long coin;
		public int status;
		public long time;
		public string id = "";
		public string content = "";
	}

	public partial class Account
	{
		public readonly HashSet<string> giftcodesUsed = new HashSet<string>();
		public readonly List<Cashout> cashouts = new List<Cashout>();
		/// <summary>Transfers sent and received, as TRANSFER_HISTORY lists them (title: amount, sender: "from@@@to").</summary>
		public readonly List<Message> transfers = new List<Message>();
	}

	public partial class Server
	{
		public const int CASHOUT_TYPE_CARD = 0, CASHOUT_TYPE_ITEM = 1;

		#region Shop state
		/// <summary>LoginResponse.payment: bit 0 SMS, bit 8 card top-up, bit 9 gift codes.</summary>
		public long payment = 0x301;
		public bool cashoutOn = true, transfersOn = true;
		/// <summary>Percent of a transfer the receiver gets.</summary>
		public long transferRate = 98;
		/// <summary>Gift code to coins; each player may use a code once.</summary>
		public readonly Dictionary<string, long> giftcodes = new Dictionary<string, long> { ["WELCOME"] = 20000 };
		/// <summary>Card issuers, (code, name) pairs, for top-up and cash-out.</summary>
		public readonly string[] issuers = { "viettel", "Viettel", "mobifone", "Mobifone" };
		/// <summary>Top-up cards: (value, coin, promo) rows; TOPUP_WITH_CARD adds the value.</summary>
		public readonly long[] topupCards = { 10000, 10000, 0, 50000, 50000, 0, 100000, 100000, 0 };
		/// <summary>Cash-out cards, every issuer: (value, coin) rows.</summary>
		public readonly long[] cashoutCards = { 10000, 12000, 50000, 60000 };
		/// <summary>Cash-out items: key, name and coin.</summary>
		public readonly List<(long key, string name, long coin)> items = new List<(long, string, long)> { (1, "Phone", 500000), (2, "Watch", 2000000) };
		int cashoutCount;
		#endregion

		partial void AddShop()
		{
			loggedIn += (c, user) =>
			{
				c.Send(IService.GET_SHOP_CONFIG, ShopConfig(user));
				c.Send(IService.GET_MORE_CONFIG, new CommonVectorValue { lstIntValue = { cashoutOn ? 1 : 0, transferRate, transfersOn ? 1 : 0 } });
			};
			handlers[IService.GET_GIFTCODE] = (c, body) => Giftcode(c, Parse<CommonVectorValue>(body).lstStringValue[0]);
			handlers[IService.CASHOUT_CARD] = (c, body) =>
			{
				var m = Parse<CommonVectorValue>(body);
				string code = m.lstStringValue[0];
				long value = m.lstIntValue[0], count = m.lstIntValue[1];
				int row = RowOf(cashoutCards, value), issuer = RowOf(issuers, code);
				if (row < 0 || issuer < 0 || count < 1)
					Error(c, "No such card");
				else
					TakeCashout(c, IService.CASHOUT_CARD, CASHOUT_TYPE_CARD, cashoutCards[2 * row + 1] * count, count + " x " + issuers[2 * issuer + 1] + " " + value);
			};
			handlers[IService.CASHOUT_ITEM] = (c, body) =>
			{
				long key = Parse<CommonVectorValue>(body).lstIntValue[0];
				int i = items.FindIndex(x => x.key == key);
				if (i < 0)
					Error(c, "No such item");
				else
					TakeCashout(c, IService.CASHOUT_ITEM, CASHOUT_TYPE_ITEM, items[i].coin, items[i].name);
			};
			handlers[IService.CASHOUT_HISTORY] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user != null)
					c.Send(IService.CASHOUT_HISTORY, CashoutHistory(user));
			};
			handlers[IService.CASHOUT_CANCEL] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user == null)
					return;
				var m = Parse<CommonVectorValue>(body);
				var cashout = user.cashouts.Find(x => x.id == m.lstStringValue[0] && x.type == m.lstIntValue[0]);
				if (cashout == null || cashout.status != 0)
				{
					Error(c, "This cash-out can no longer be cancelled");
					return;
				}
				cashout.status = 3;
				user.balance += cashout.coin;
				c.Send(IService.UPDATE_BALANCE, new CommonVectorValue { lstIntValue = { user.balance } });
				c.Send(IService.CASHOUT_HISTORY, CashoutHistory(user));
			};
			handlers[IService.GET_LIST_USER] = (c, body) =>
			{
				if (LoggedIn(c) == null)
					return;
				string account = Parse<CommonVectorValue>(body).lstStringValue[0];
				var found = new ListUserResponse();
				found.lstUser.AddRange(users.Values.Where(a => a.id.ToString() == account || a.username == account).Select(ToProto));
				c.Send(IService.GET_LIST_USER, found);
			};
			handlers[IService.TRANSFER_COIN] = (c, body) => Transfer(c, Parse<CommonVectorValue>(body));
			handlers[IService.TRANSFER_HISTORY] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user == null)
					return;
				var list = new ListMessageResponse { total = user.transfers.Count };
				list.lstMessage.AddRange(user.transfers);
				c.Send(IService.TRANSFER_HISTORY, list);
			};
			// The store's receipts can't be checked here: every one is unpaid.
			handlers[IService.VERIFY_IAP] = (c, body) => Error(c, "The purchase could not be verified");
		}

		/// <summary>20001: a ListAction of 20003 (SMS), 20005 (card top-up) and 20007 (cash-out cards and items).</summary>
		ListAction ShopConfig(Account user)
		{
			var sms = new CommonVectorValue { lstIntValue = { 1, 10000, 8000, 0 }, lstStringValue = { "TOPUP " + user.id, "8098" } };
			var card = new CommonVectorValue { lstIntValue = { topupCards.Length / 3 } };
			card.lstIntValue.AddRange(topupCards);
			card.lstStringValue.AddRange(issuers);
			var cashoutIssuers = new CommonVectorValue();
			cashoutIssuers.lstStringValue.AddRange(issuers);
			cashoutIssuers.lstIntValue.AddRange(cashoutCards);
			var cashoutItems = new CommonVectorValue();
			foreach (var item in items)
			{
				cashoutItems.lstIntValue.AddRange(new[] { item.key, item.coin });
				cashoutItems.lstStringValue.AddRange(new[] { item.name, "" });
			}
			var cashout = new LstCommonVectorValue { lstCommonVector = { cashoutIssuers, cashoutItems } };
			return new ListAction { aAction = { Packed(IService.SHOP_SMS_CONFIG, sms), Packed(IService.SHOP_CARD_CONFIG, card), Packed(IService.SHOP_CASHOUT_CONFIG, cashout) } };
		}

		/// <summary>The row of a flat list of pairs whose first entry is key, or -1.</summary>
		static int RowOf<T>(T[] pairs, T key) => Enumerable.Range(0, pairs.Length / 2).FirstOrDefault(i => pairs[2 * i].Equals(key), -1);

		static bem.proto.Action Packed(int service, object message)
		{
			var body = new System.IO.MemoryStream();
			Serializer.NonGeneric.Serialize(body, message);
			return new bem.proto.Action { service = service, data = body.ToArray() };
		}

		/// <summary>A known, unused code adds its coins; the answer is a top-up result (38).</summary>
		void Giftcode(Connection c, string code)
		{
			var user = LoggedIn(c);
			if (user == null)
				return;
			if (!giftcodes.TryGetValue(code, out long coin))
				Error(c, "Invalid gift code");
			else if (!user.giftcodesUsed.Add(code))
				Error(c, "This gift code has already been used");
			else
			{
				user.balance += coin;
				c.Send(IService.TOPUP_WITH_CARD, new CommonVectorValue { lstIntValue = { user.balance }, lstStringValue = { "Gift code accepted: +" + coin } });
			}
		}

		/// <summary>Takes the coins and keeps a pending cash-out; the answer is a notice under replyId and the balance (25).</summary>
		void TakeCashout(Connection c, int replyId, int type, long coin, string content)
		{
			var user = LoggedIn(c);
			if (user == null)
				return;
			if (user.balance < coin)
			{
				Error(c, "Not enough balance");
				return;
			}
			user.balance -= coin;
			var cashout = new Cashout { type = type, coin = coin, id = "CO" + ++cashoutCount, content = content, time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
			user.cashouts.Add(cashout);
			c.Send(replyId, new CommonString { value = "Cash-out " + cashout.id + " of " + content + " is pending" });
			c.Send(IService.UPDATE_BALANCE, new CommonVectorValue { lstIntValue = { user.balance } });
		}

		/// <summary>3022: per cash-out, ints (type, coin, status, time) and strings (id, content), newest first.</summary>
		static CommonVectorValue CashoutHistory(Account user)
		{
			var m = new CommonVectorValue();
			foreach (var x in Enumerable.Reverse(user.cashouts))
			{
				m.lstIntValue.AddRange(new[] { x.type, x.coin, x.status, x.time });
				m.lstStringValue.AddRange(new[] { x.id, x.content });
			}
			return m;
		}

		/// <summary>[amount, account id], [message]: the receiver gets transferRate percent; both are told their balance.</summary>
		void Transfer(Connection c, CommonVectorValue m)
		{
			var user = LoggedIn(c);
			if (user == null)
				return;
			long amount = m.lstIntValue[0], id = m.lstIntValue[1];
			var to = users.Values.FirstOrDefault(a => a.id == id);
			if (to == null)
				Error(c, "No such account");
			else if (amount <= 0 || amount > user.balance)
				Error(c, "Not enough balance");
			else
			{
				user.balance -= amount;
				to.balance += amount * transferRate / 100;
				var record = new Message { title = amount.ToString(), message = m.lstStringValue[0], sender = user.username + "@@@" + to.username, date = DateTime.Now.ToString("HH:mm dd/MM/yyyy") };
				user.transfers.Insert(0, record);
				if (to != user)
					to.transfers.Insert(0, record);
				c.Send(IService.MSG_POPUP, new CommonString { value = "Sent " + amount + " to " + to.username });
				c.Send(IService.UPDATE_BALANCE, new CommonVectorValue { lstIntValue = { user.balance } });
				Push(to.username, IService.UPDATE_BALANCE, new CommonVectorValue { lstIntValue = { to.balance } });
			}
		}
	}
}
