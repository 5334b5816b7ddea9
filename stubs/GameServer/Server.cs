// Stands in for the game's server: the config over HTTP, the avatar upload and the packet web socket
// (see shared/DESIGN.md "The server stand-in"), with plain state in memory, on 127.0.0.1.
//
// What the client is sent unasked, and where it comes from:
//   64000  toast              wrong password, bad requests
//   63995  slider notice      timer (sliderPeriod), to logged-in connections
//   63994  popup notice       Push; after a successful log-in when motd is set; after a transfer
//   3021/3024 cash-out reply  CASHOUT_CARD / CASHOUT_ITEM (Shop.cs)
//   23     unread count       after log-in
//   25     balance            Push; after cash-outs, their cancel and transfers (Shop.cs)
//   38     top-up reply       TOPUP_WITH_CARD, GET_GIFTCODE
//   3561   jackpot amounts    timer (jackpotPeriod)
//   3600/3564 home banners and top jackpots  after log-in (Slots.cs)
//   3560   jackpot win        Push; later rounds on a jackpot win
//   8      duplicate log-in   to the old connection when the same user logs in again
//   253    ping               timer (pingPeriod)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using bem.proto;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using ProtoBuf;

namespace GameServer
{
	/// <summary>One player's state.</summary>
	public partial class Account
	{
		public long id;
		public string username = "";
		public string password = "";
		public long balance = Server.START_BALANCE;
		public int unread;
		public string session = "";
		public byte[] avatar;
	}

	/// <summary>One live web socket; username is set once its log-in succeeds.</summary>
	public class Connection
	{
		public readonly WebSocket socket;
		public string username;
		public int seed;
		public DateTime lastPong;
		readonly Channel<byte[]> outbox = Channel.CreateUnbounded<byte[]>();

		public Connection(WebSocket socket) { this.socket = socket; }

		/// <summary>Queues one packet; the pump sends them in order.</summary>
		public void Send(int serviceId, object message) => outbox.Writer.TryWrite(Server.Pack(serviceId, message));

		internal async Task Pump()
		{
			try
			{
				await foreach (var packet in outbox.Reader.ReadAllAsync())
					await socket.SendAsync(packet, WebSocketMessageType.Binary, true, CancellationToken.None);
			}
			catch (Exception) { }
		}

		internal void Close() => outbox.Writer.TryComplete();
	}

	public partial class Server
	{
		public const long START_BALANCE = 1000000;
		public const int HEAD_SIZE = 10;

		#region State
		/// <summary>Held while a packet is handled and while the timers push; lock it to change the state from outside.</summary>
		public readonly object gate = new object();
		public readonly Dictionary<string, Account> users = new Dictionary<string, Account>();
		public readonly List<Connection> connections = new List<Connection>();
		public string motd = "";
		public string sliderText = "Welcome! The jackpots are growing, try your luck.";
		public TimeSpan pingPeriod = TimeSpan.FromSeconds(10);
		public TimeSpan jackpotPeriod = TimeSpan.FromSeconds(5);
		public TimeSpan sliderPeriod = TimeSpan.FromSeconds(60);
		public readonly string[] jackpotCodes = { "minipoker1", "minipoker2", "minipoker3", "minislot331", "minislot332", "minislot333",
			"slotmachine11", "slotmachine12", "slotmachine13", "slotmachine21", "slotmachine22", "slotmachine23",
			"slotmachine31", "slotmachine32", "slotmachine33", "slotmachine41", "slotmachine42", "slotmachine43" };
		public readonly long[] jackpotMoney = { 500000, 5000000, 50000000, 200000, 2000000, 20000000,
			1000000, 10000000, 100000000, 1200000, 12000000, 120000000, 1500000, 15000000, 150000000, 2000000, 20000000, 200000000 };
		public int port { get; private set; }

		/// <summary>The areas' requests by service id; each area's file of this class fills it in its Add* method.</summary>
		readonly Dictionary<int, System.Action<Connection, byte[]>> handlers = new Dictionary<int, System.Action<Connection, byte[]>>();
		/// <summary>Raised after a successful log-in, with the packet lock held.</summary>
		event System.Action<Connection, Account> loggedIn;
		/// <summary>Raised once Start has bound the port, for the areas' timers (see Every).</summary>
		event System.Action started;
		#endregion

		public Server()
		{
			AddShop();
			AddMail();
			AddMiniPoker();
			AddClub33();
			AddDice();
			AddSlots();
		}

		partial void AddShop();
		partial void AddMail();
		partial void AddMiniPoker();
		partial void AddClub33();
		partial void AddDice();
		partial void AddSlots();

		WebApplication app;
		CancellationTokenSource stop;

		#region Start and stop
		/// <summary>Listens on 127.0.0.1 (0 picks a free port) and starts the timers; returns the bound port.</summary>
		public int Start(int port = 0)
		{
			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
			app = builder.Build();
			app.UseWebSockets();
			app.MapGet("/api/server", (HttpContext ctx) => Results.Text(
				"{\"facebook\":\"\",\"server\":[{\"id\":1,\"domain\":\"ws://" + ctx.Request.Host.Host + "@" + ctx.Connection.LocalPort +
				"\",\"resource\":\"http://" + ctx.Request.Host.Host + ":" + ctx.Connection.LocalPort + "/\"}]}", "application/json"));
			app.MapPost("/API/uploadAvatar.php", UploadAvatar);
			app.MapGet("/avatar/{username}", (string username) => { lock (gate) return users.TryGetValue(username, out var u) && u.avatar != null ? Results.Bytes(u.avatar, "image/png") : Results.NotFound(); });
			app.Map("/websocket", Serve);
			app.StartAsync().GetAwaiter().GetResult();
			this.port = new Uri(app.Urls.First()).Port;

			stop = new CancellationTokenSource();
			Every(() => pingPeriod, () => PushAll(IService.PONG, new CommonVectorValue()));
			Every(() => jackpotPeriod, PushJackpots);
			Every(() => sliderPeriod, () => PushLoggedIn(IService.MSG_SLIDER, new CommonString { value = sliderText }));
			started?.Invoke();
			return this.port;
		}

		public void Stop()
		{
			stop.Cancel();
			lock (gate)
				foreach (var c in connections)
					c.Close();
			app.StopAsync().GetAwaiter().GetResult();
			app.DisposeAsync().AsTask().GetAwaiter().GetResult();
		}

		/// <summary>Runs action every period (read again before each wait) until Stop.</summary>
		void Every(Func<TimeSpan> period, System.Action action)
		{
			var token = stop.Token;
			Task.Run(async () =>
			{
				while (!token.IsCancellationRequested)
				{
					try { await Task.Delay(period(), token); }
					catch (OperationCanceledException) { return; }
					lock (gate)
						action();
				}
			});
		}
		#endregion

		#region Push
		/// <summary>Sends message under serviceId to every live connection logged in as username.</summary>
		public void Push(string username, int serviceId, object message)
		{
			lock (gate)
				foreach (var c in connections.Where(c => c.username == username))
					c.Send(serviceId, message);
		}

		public void PushAll(int serviceId, object message)
		{
			lock (gate)
				foreach (var c in connections)
					c.Send(serviceId, message);
		}

		void PushLoggedIn(int serviceId, object message)
		{
			foreach (var c in connections.Where(c => c.username != null))
				c.Send(serviceId, message);
		}

		void PushJackpots()
		{
			var m = new CommonVectorValue();
			for (int i = 0; i < jackpotCodes.Length; i++)
			{
				jackpotMoney[i] += Random.Shared.NextInt64(1, jackpotMoney[i] / 1000 + 2);
				m.lstStringValue.Add(jackpotCodes[i]);
				m.lstIntValue.Add(jackpotMoney[i]);
				m.lstIntValue.Add(1);
			}
			PushAll(IService.GET_BOOM_EVENT, m);
		}
		#endregion

		#region HTTP
		async Task<IResult> UploadAvatar(HttpRequest request)
		{
			string link = null;
			if (request.HasFormContentType)
			{
				var form = await request.ReadFormAsync();
				string username = form["username"];
				if (username != null && form.Files.Count > 0)
				{
					using var data = new MemoryStream();
					await form.Files[0].CopyToAsync(data);
					lock (gate)
						if (users.TryGetValue(username, out var user))
						{
							user.avatar = data.ToArray();
							user.imgAvatar = link = "http://" + request.Host + "/avatar/" + Uri.EscapeDataString(username);
						}
				}
			}
			if (link == null)
				return Results.Text("{\"status\":0,\"message\":\"No picture or no such user\"}", "application/json");
			return Results.Text("{\"status\":1,\"message\":\"Avatar updated\",\"link\":\"" + link + "\"}", "application/json");
		}
		#endregion

		#region Web socket
		async Task Serve(HttpContext ctx)
		{
			if (!ctx.WebSockets.IsWebSocketRequest)
			{
				ctx.Response.StatusCode = 400;
				return;
			}
			using var socket = await ctx.WebSockets.AcceptWebSocketAsync();
			var c = new Connection(socket) { lastPong = DateTime.UtcNow };
			lock (gate)
				connections.Add(c);
			var pump = c.Pump();
			// Packets may be split across frames or share one: bytes gather in buf until a whole packet is there.
			var buf = new byte[64 * 1024];
			int count = 0;
			try
			{
				while (socket.State == WebSocketState.Open && !stop.IsCancellationRequested)
				{
					if (count == buf.Length)
						Array.Resize(ref buf, buf.Length * 2);
					var r = await socket.ReceiveAsync(new ArraySegment<byte>(buf, count, buf.Length - count), stop.Token);
					if (r.MessageType == WebSocketMessageType.Close)
						break;
					count += r.Count;
					int at = 0;
					while (count - at >= HEAD_SIZE)
					{
						if (buf[at] != 'B' || buf[at + 1] != 'M')
							throw new InvalidDataException("bad magic");
						int id = ReadInt(buf, at + 2), length = ReadInt(buf, at + 6);
						if (length < 0)
							throw new InvalidDataException("bad length");
						if (count - at - HEAD_SIZE < length)
						{
							if (HEAD_SIZE + length > buf.Length)
								Array.Resize(ref buf, HEAD_SIZE + length);
							break;
						}
						var body = buf.AsSpan(at + HEAD_SIZE, length).ToArray();
						at += HEAD_SIZE + length;
						lock (gate)
							Dispatch(c, id, body);
					}
					Buffer.BlockCopy(buf, at, buf, 0, count - at);
					count -= at;
				}
			}
			catch (Exception) { }
			lock (gate)
				connections.Remove(c);
			c.Close();
			await pump;
			if (socket.State == WebSocketState.Open)
				await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
		}

		static int ReadInt(byte[] b, int at) => (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];

		/// <summary>A packet: "BM", the service id and the body length (both big-endian Int32), the protobuf body.</summary>
		public static byte[] Pack(int serviceId, object message)
		{
			using var body = new MemoryStream();
			Serializer.NonGeneric.Serialize(body, message);
			var packet = new byte[HEAD_SIZE + body.Length];
			packet[0] = (byte)'B';
			packet[1] = (byte)'M';
			for (int i = 0; i < 4; i++)
			{
				packet[2 + i] = (byte)(serviceId >> (24 - 8 * i));
				packet[6 + i] = (byte)(body.Length >> (24 - 8 * i));
			}
			body.ToArray().CopyTo(packet, HEAD_SIZE);
			return packet;
		}

		static T Parse<T>(byte[] body) => Serializer.Deserialize<T>(new MemoryStream(body));
		#endregion

		#region Requests
		/// <summary>One request; ids with neither a case nor a handler get no answer.</summary>
		void Dispatch(Connection c, int id, byte[] body)
		{
			try
			{
				switch (id)
				{
					case IService.LOGIN: Login(c, Parse<CommonVectorValue>(body)); break;
					case IService.PONG: c.lastPong = DateTime.UtcNow; break;
					case IService.TOPUP_WITH_CARD: TopupWithCard(c, Parse<CommonVectorValue>(body)); break;
					default:
						if (handlers.TryGetValue(id, out var handle))
							handle(c, body);
						break;
				}
			}
			catch (Exception)
			{
				Error(c, "Bad request");
			}
		}

		static void Error(Connection c, string text) => c.Send(IService.ERROR, new CommonString { value = text });

		/// <summary>The account of a logged-in connection, or null after a 64000 "Please log in first".</summary>
		Account LoggedIn(Connection c)
		{
			if (c.username != null && users.TryGetValue(c.username, out var user))
				return user;
			Error(c, "Please log in first");
			return null;
		}

		/// <summary>[username] asks for a seed; [username, EncryptNew(password, seed)] logs in.</summary>
		void Login(Connection c, CommonVectorValue m)
		{
			string username = m.lstStringValue[0];
			if (m.lstStringValue.Count == 1)
			{
				c.seed = Random.Shared.Next(1, int.MaxValue);
				c.Send(IService.LOGIN, new LoginResponse { genSeed = true, seedCode = c.seed });
				return;
			}
			string password = Decrypt(m.lstStringValue[1], c.seed);
			if (!users.TryGetValue(username, out var user))
			{
				user = new Account { id = users.Count + 1, username = username, password = password };
				users[username] = user;
			}
			else if (user.password != password)
			{
				Error(c, "Wrong user name or password");
				return;
			}
			foreach (var old in connections.Where(o => o != c && o.username == username))
			{
				old.Send(IService.DUPLICATE_LOGIN, new CommonVectorValue());
				old.username = null;
			}
			c.username = username;
			user.session = Guid.NewGuid().ToString("N");
			c.Send(IService.LOGIN, new LoginResponse { user = ToProto(user), unreadMsg = user.unread, payment = payment, lstDisableGame = new List<string>(disabledGames) });
			c.Send(IService.UPDATE_NOTIFY, new CommonVectorValue { lstIntValue = { user.unread } });
			if (!string.IsNullOrEmpty(motd))
				c.Send(IService.MSG_POPUP, new CommonString { value = motd });
			loggedIn?.Invoke(c, user);
		}

		/// <summary>Undoes Util.EncryptNew: Base64, then each byte XORed with MD5(seed)[i % 16].</summary>
		static string Decrypt(string cipher, int seed)
		{
			var key = MD5.HashData(Encoding.UTF8.GetBytes(seed.ToString()));
			var data = Convert.FromBase64String(cipher);
			for (int i = 0; i < data.Length; i++)
				data[i] ^= key[i % 16];
			return Encoding.UTF8.GetString(data);
		}

		/// <summary>[issuer, code, serial, value]: the value is added to the balance.</summary>
		void TopupWithCard(Connection c, CommonVectorValue m)
		{
			var user = LoggedIn(c);
			if (user == null)
				return;
			if (!long.TryParse(m.lstStringValue[3], System.Globalization.NumberStyles.None, null, out long value))
			{
				Error(c, "Invalid card value");
				return;
			}
			user.balance += value;
			c.Send(IService.TOPUP_WITH_CARD, new CommonVectorValue
			{
				lstIntValue = { user.balance },
				lstStringValue = { "{\"message\":\"Top-up of " + value + " accepted\"}" }
			});
		}
		#endregion
	}
}
