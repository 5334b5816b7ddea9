// The server stand-in's mail, missions, rank and profile (see Server.cs): a player's mailbox (delivered at the
// first log-in, some mails with a card gift), missions whose progress comes from what the player did, the
// ranking by balance, and the profile with its password, screen name and gender.
using System;
using System.Collections.Generic;
using System.Linq;
using bem.proto;

namespace GameServer
{
	public partial class Account
	{
		public string screenName = "";
		public int gender;
		/// <summary>The mailbox, first shown first; null until the first log-in delivers it.</summary>
		public List<Message> mail;
		public int logins, mailRead;
		public readonly List<string> feedback = new List<string>();
		public readonly HashSet<long> missionsReceived = new HashSet<long>();
		/// <summary>Where the uploaded picture is served; "" before an upload.</summary>
		public string imgAvatar = "";
	}

	public partial class Server
	{
		public const int MAIL_PAGE = 5;
		public const int RANK_PAGE = 10;
		int lastMailId;

		/// <summary>A mission: its progress is read from the player's state.</summary>
		public class Mission
		{
			public long id, money, target;
			public string content;
			public Func<Account, long> progress;
		}

		public static readonly Mission[] missions =
		{
			new Mission { id = 1, content = "Log in", money = 10000, target = 1, progress = a => a.logins },
			new Mission { id = 2, content = "Log in 5 times", money = 50000, target = 5, progress = a => a.logins },
			new Mission { id = 3, content = "Read 3 mails", money = 20000, target = 3, progress = a => a.mailRead },
			new Mission { id = 4, content = "Send a feedback", money = 5000, target = 1, progress = a => a.feedback.Count },
		};

		static readonly string[] tips =
		{
			"Finish the missions to earn coins.", "The rank lists the richest players.",
			"Change your screen name and avatar in your profile.", "Send us your feedback from the settings.",
		};

		partial void AddMail()
		{
			loggedIn += (c, user) =>
			{
				user.logins++;
				if (user.mail != null)
					return;
				user.mail = new List<Message> { NewMail("Welcome, " + user.username + "!", "Enjoy the games and good luck.", "") };
				user.mail.Add(NewMail("A gift card for you", "Top up with this card from the mail.", "@2@viettel@" + Digits(10) + "@" + Digits(12) + "@50000"));
				for (int i = 0; i < tips.Length; i++)
					user.mail.Add(NewMail("Tip " + (i + 1), tips[i], ""));
				user.mail.Add(NewMail("Another gift card", "Thank you for playing.", "@2@mobifone@" + Digits(10) + "@" + Digits(12) + "@20000"));
				SendUnread(c, user);
			};

			// [page], 1-based: [total pages, page, the page's mails]
			handlers[IService.GET_INBOX] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user == null)
					return;
				var mail = user.mail ?? new List<Message>();
				int total = (mail.Count + MAIL_PAGE - 1) / MAIL_PAGE;
				int page = (int)Math.Clamp(Parse<CommonVectorValue>(body).lstIntValue[0], 1, Math.Max(total, 1));
				var answer = new ListMessageResponse { total = total, page = page };
				answer.lstMessage.AddRange(mail.Skip((page - 1) * MAIL_PAGE).Take(MAIL_PAGE));
				c.Send(IService.GET_INBOX, answer);
			};
			// [id]: answered [id]
			handlers[IService.DELETE_MAIL] = (c, body) =>
			{
				var user = LoggedIn(c);
				var mail = user == null ? null : FindMail(c, user, body);
				if (mail == null)
					return;
				user.mail.Remove(mail);
				c.Send(IService.DELETE_MAIL, new CommonVectorValue { lstIntValue = { mail.id } });
				SendUnread(c, user);
			};
			// [id]: answered with the unread count (23)
			handlers[IService.MARK_MAIL_READ] = (c, body) =>
			{
				var user = LoggedIn(c);
				var mail = user == null ? null : FindMail(c, user, body);
				if (mail == null)
					return;
				if (mail.status != 1)
					user.mailRead++;
				mail.status = 1;
				SendUnread(c, user);
			};

			// 5 ints a mission (id, reward, target, progress, 1 when received), its text in the strings
			handlers[IService.MISSION_GET_ALL] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user == null)
					return;
				var answer = new CommonVectorValue();
				foreach (var m in missions)
				{
					answer.lstIntValue.AddRange(new[] { m.id, m.money, m.target, m.progress(user), user.missionsReceived.Contains(m.id) ? 1L : 0L });
					answer.lstStringValue.Add(m.content);
				}
				c.Send(IService.MISSION_GET_ALL, answer);
			};
			// [id]: a finished mission pays its reward once; answered with the balance (25)
			handlers[IService.MISSION_COMPLETE] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user == null)
					return;
				long id = Parse<CommonVectorValue>(body).lstIntValue[0];
				var m = missions.FirstOrDefault(x => x.id == id);
				if (m == null)
					Error(c, "No such mission");
				else if (user.missionsReceived.Contains(id))
					Error(c, "The reward was already received");
				else if (m.progress(user) < m.target)
					Error(c, "The mission is not finished");
				else
				{
					user.missionsReceived.Add(id);
					user.balance += m.money;
					c.Send(IService.UPDATE_BALANCE, new CommonVectorValue { lstIntValue = { user.balance } });
				}
			};

			// [page], 0-based: [page, 1 when a next page exists, then rank and balance a row], a name a row
			handlers[IService.GET_RANK] = (c, body) =>
			{
				var ranked = users.Values.OrderByDescending(a => a.balance).ThenBy(a => a.id).ToList();
				int page = (int)Math.Clamp(Parse<CommonVectorValue>(body).lstIntValue[0], 0, Math.Max(0, (ranked.Count - 1) / RANK_PAGE));
				var answer = new CommonVectorValue { lstIntValue = { page, ranked.Count > (page + 1) * RANK_PAGE ? 1 : 0 } };
				for (int i = page * RANK_PAGE; i < Math.Min(ranked.Count, (page + 1) * RANK_PAGE); i++)
				{
					answer.lstIntValue.Add(i + 1);
					answer.lstIntValue.Add(ranked[i].balance);
					answer.lstStringValue.Add(ToProto(ranked[i]).screenName);
				}
				c.Send(IService.GET_RANK, answer);
			};

			// [username]: that player's User
			handlers[IService.GET_USER_INFO] = (c, body) =>
			{
				if (users.TryGetValue(Parse<CommonVectorValue>(body).lstStringValue[0], out var user))
					c.Send(IService.GET_USER_INFO, ToProto(user));
				else
					Error(c, "No such user");
			};
			// [EncryptNew(password, seed)]
			handlers[IService.UPDATE_PWD] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user == null)
					return;
				string password = Decrypt(Parse<CommonVectorValue>(body).lstStringValue[0], c.seed);
				if (password.Length < 6)
				{
					Error(c, "Your password must be at least 6 characters long");
					return;
				}
				user.password = password;
				c.Send(IService.UPDATE_PWD, new CommonString { value = "Your password was changed" });
			};
			handlers[IService.UPDATE_SCREENNAME] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user == null)
					return;
				string name = Parse<CommonVectorValue>(body).lstStringValue[0].Trim();
				if (name.Length == 0)
				{
					Error(c, "Provide a screen name");
					return;
				}
				user.screenName = name;
				c.Send(IService.UPDATE_SCREENNAME, new CommonString { value = name });
			};
			handlers[IService.UPDATE_GENDER] = (c, body) =>
			{
				var user = LoggedIn(c);
				if (user == null)
					return;
				user.gender = (int)Parse<CommonVectorValue>(body).lstIntValue[0];
				c.Send(IService.UPDATE_GENDER, new CommonVectorValue { lstIntValue = { user.gender } });
			};
			// [text]: kept; the client thanks the player itself
			handlers[IService.FEED_BACK] = (c, body) => LoggedIn(c)?.feedback.Add(Parse<CommonVectorValue>(body).lstStringValue[0]);
		}

		static User ToProto(Account a)
		{
			long exp = a.logins * 10 + a.missionsReceived.Count * 40;
			return new User
			{
				id = a.id, username = a.username, screenName = a.screenName == "" ? a.username : a.screenName, balance = a.balance, session = a.session,
				gender = a.gender, imgAvatar = a.imgAvatar, level = (int)(1 + exp / 100), experience = (exp % 100).ToString()
			};
		}

		/// <summary>A system mail; extra is appended to the sender ("@2@issuer@serial@code@value" for a card gift).</summary>
		Message NewMail(string title, string text, string extra) => new Message
		{
			id = ++lastMailId, title = title, message = text, date = DateTime.Now.ToString("HH:mm dd/MM/yyyy"),
			sender = "admin@System" + (extra == "" ? "@0" : extra)
		};

		static string Digits(int count) => string.Concat(Enumerable.Range(0, count).Select(_ => Random.Shared.Next(10)));

		/// <summary>The mail of the request's [id], or null after a 64000.</summary>
		Message FindMail(Connection c, Account user, byte[] body)
		{
			long id = Parse<CommonVectorValue>(body).lstIntValue[0];
			var mail = user.mail?.FirstOrDefault(m => m.id == id);
			if (mail == null)
				Error(c, "No such mail");
			return mail;
		}

		void SendUnread(Connection c, Account user)
		{
			user.unread = user.mail.Count(m => m.status != 1);
			c.Send(IService.UPDATE_NOTIFY, new CommonVectorValue { lstIntValue = { user.unread } });
		}
	}
}
