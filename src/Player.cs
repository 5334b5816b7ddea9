/*
 * Client-side models built from server values. BasePlayer copies seat and profile fields from a
 * GambPlayer, while the structs convert implicitly from a CommonVectorValue, a long or a string,
 * so a raw server value can be assigned straight to them.
 */
using time = UnityEngine.Time;
using UnityEngine;
using bem.proto;


public class BasePlayer
{
    public string username, screenname, avatarUrl;
    public long balance;
    public int vipLevel, gender;
    public bool isPlaying, isReady;
	public bool isHost;
	public string desc = "";

	public int clientPos = -1, serverPos = -1;

	public BasePlayer(GambPlayer proto)
	{
		username = proto.username;
		screenname = proto.screenName;
		avatarUrl = proto.imgAvatar;
		serverPos = proto.seatPosition;
		balance = proto.balance;
		vipLevel = proto.quiter;
		// Proto flags count as true only when equal to 1; clientPos is not set here and stays -1.
		isPlaying = proto.isPlaying == 1;
		gender = proto.gender;
		isHost = proto.isHost == 1;
	}
}

public struct JackpotAward
{
    public long money, balance;
    public string gamecode, msg;

    public static implicit operator JackpotAward(CommonVectorValue proto)
    {
        JackpotAward output = new JackpotAward();

        if (proto != null)
        {
            // Needs at least three ints and one string; lstIntValue[1] is not read. A null proto
            // gives zero money and null strings.
            output.money = proto.lstIntValue[0];
            output.balance = proto.lstIntValue[2];
            output.gamecode = proto.lstStringValue[0];
            output.msg = proto.lstStringValue.Count > 1 ? proto.lstStringValue[1] : "";
        }

        return output;
    }
}

public struct DicePoint
{
	public long p1, p2, p3;
	public long total { get { return p1 + p2 + p3; } }

	public static implicit operator DicePoint(long point)
	{
		var output = new DicePoint();
        output.p1 = output.p2 = output.p3 = 0;

		if (point > 0)
		{
			// Digits are read from the right: 356 gives p1 6, p2 5, p3 3, total 14; p3 keeps all
			// remaining digits, so 1234 gives p3 12.
			output.p1 = point % 10;
			point /= 10;
			output.p2 = point % 10;
			output.p3 = point / 10;
		}

		return output;
	}
}

public struct PaymentStatus
{
	public bool smsOn { get; private set; }
	public bool cardOn { get; private set; }
	public bool giftcodeOn { get; private set; }

	public static implicit operator PaymentStatus(long status)
	{
		// Bits 0, 8 and 9 map to SMS, card and gift code: 0x301 turns all three on, 0x100 only
		// card.
		return new PaymentStatus
		{
			smsOn = (status & 0x00000001) == 0x00000001,
			cardOn = (status & 0x00000100) == 0x00000100,
			giftcodeOn = (status & 0x00000200) == 0x00000200
		};
	}
}

public struct TelecomIssuer
{
	public string code;
	public string name;

	public static implicit operator TelecomIssuer(string s)
	{
		var output = new TelecomIssuer();
		if (string.IsNullOrEmpty(s))
		{
			output.code = output.name = "";
		}
		else
		{
			// Expects code@name; text without @ makes arr[1] fail.
			var arr = s.Split('@');
			output.code = arr[0];
			output.name = arr[1];
		}
		
		return output;
	}
}
