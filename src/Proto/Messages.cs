/*
 * These are protobuf-net contracts: plain classes whose public fields carry ProtoMember tags that
 * fix the wire field numbers. List and string fields start non-null, so a message decoded without
 * them still holds empty lists and empty strings. Nested messages such as LoginResponse.user have
 * no initial value and stay null when absent. Action wraps another already serialized message as a
 * service number plus raw bytes, and ListAction batches several of them.
 */
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The game's protobuf messages (package bem.proto), read with ISocket.Parse and written by
/// ISocket and the server stand-in. Field numbers follow the order of the members.
/// </summary>
namespace bem.proto
{
	/// <summary>
	/// Numbers and strings go in two separate lists; nothing ties their lengths or orders together.
	/// </summary>
	[ProtoContract]
	public class CommonVectorValue
	{
		[ProtoMember(1)] public List<long> lstIntValue = new List<long>();
		[ProtoMember(2)] public List<string> lstStringValue = new List<string>();
	}

	[ProtoContract]
	public class LstCommonVectorValue
	{
		[ProtoMember(1)] public List<CommonVectorValue> lstCommonVector = new List<CommonVectorValue>();
	}

	[ProtoContract]
	public class CommonString
	{
		[ProtoMember(1)] public string value = "";
	}

	[ProtoContract]
	public class Action
	{
		/// <summary>
		/// The same pair that ProcessSocketData takes as serviceId and data. The bytes are decoded
		/// only by whoever handles that service.
		/// </summary>
		[ProtoMember(1)] public int service;
		[ProtoMember(2)] public byte[] data;
	}

	[ProtoContract]
	public class ListAction
	{
		[ProtoMember(1)] public List<Action> aAction = new List<Action>();
	}

	[ProtoContract]
	public class User
	{
		[ProtoMember(1)] public long id;
		[ProtoMember(2)] public string username = "";
		[ProtoMember(3)] public string screenName = "";
		[ProtoMember(4)] public long balance;
		[ProtoMember(5)] public int gender;
		[ProtoMember(6)] public string imgAvatar = "";
		[ProtoMember(7)] public string session = "";
		[ProtoMember(8)] public int god;
		[ProtoMember(9)] public int level;
		[ProtoMember(10)] public string experience = "";
		[ProtoMember(11)] public string mobile = "";
	}

	/// <summary>
	/// With no members it writes no bytes, and any fields a sender includes are skipped when
	/// reading.
	/// </summary>
	[ProtoContract]
	public class SmsSyntax
	{
	}

	[ProtoContract]
	public class LoginResponse
	{
		[ProtoMember(1)] public User user;
		[ProtoMember(2)] public int unreadMsg;
		[ProtoMember(3)] public bool hasKM;
		[ProtoMember(4)] public long payment;
		/// <summary>
		/// Its entries carry no data, so only how many there are survives decoding.
		/// </summary>
		[ProtoMember(5)] public List<SmsSyntax> smsNap = new List<SmsSyntax>();
		[ProtoMember(6)] public bool genSeed;
		[ProtoMember(7)] public int seedCode;
		[ProtoMember(8)] public List<string> lstDisableGame = new List<string>();
	}

	[ProtoContract]
	public class ListUserResponse
	{
		[ProtoMember(1)] public List<User> lstUser = new List<User>();
	}

	[ProtoContract]
	public class GambPlayer
	{
		[ProtoMember(1)] public string username = "";
		[ProtoMember(2)] public string screenName = "";
		[ProtoMember(3)] public string imgAvatar = "";
		[ProtoMember(4)] public int seatPosition;
		[ProtoMember(5)] public long balance;
		[ProtoMember(6)] public int quiter;
		[ProtoMember(7)] public int isPlaying;
		[ProtoMember(8)] public int gender;
		[ProtoMember(9)] public int isHost;
	}

	[ProtoContract]
	public class GambPlayerResult
	{
		[ProtoMember(1)] public long point;
		[ProtoMember(2)] public long money;
		[ProtoMember(3)] public long balance;
	}

	[ProtoContract]
	public class JoinTableResponse
	{
	}

	[ProtoContract]
	public class Message
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string title = "";
		[ProtoMember(3)] public string message = "";
		[ProtoMember(4)] public string date = "";
		[ProtoMember(5)] public int status;
		[ProtoMember(6)] public string sender = "";
	}

	[ProtoContract]
	public class ListMessageResponse
	{
		[ProtoMember(1)] public int total;
		[ProtoMember(2)] public int page;
		[ProtoMember(3)] public List<Message> lstMessage = new List<Message>();
	}
}
