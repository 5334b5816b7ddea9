/*
 * Collects client-wide values: login and game enums, server and build identifiers, game code
 * strings, and a few mutable static strings. GamePrefs saves LoginType values as plain ints, so
 * the order of that enum decides what the saved numbers mean.
 */
using UnityEngine;

public class Constants
{
	/// <summary>
	/// Numbered from None = 0 to Logout = 4; reordering them would change the meaning of values
	/// GamePrefs has already saved.
	/// </summary>
	public enum LoginType
	{
		None,
		Normal,
		Quick,
		Facebook,
		Logout
	}

	public enum PhomType
	{
		None,
		_1,
		_2,
		_3
	}

	public enum SMColumnID
	{
		_1,
		_2,
		_3,
		_4,
		_5
	}

	public const string DOMAIN = "https://game-server.example";

	public const string OS_TYPE = "android";

	public const string PLATFORM = "ANDROID";

	public const string PKN = "game.lucky.vicky";

	public const string VERSION = "1.0.3";

	/// <summary>
	/// Child codes extend their parent code. Since GameData.GetAllJackpotFromCode matches by
	/// substring, the parent "slotmachine1" would collect jackpots stored under "slotmachine1",
	/// "slotmachine11", "slotmachine12" and "slotmachine13".
	/// </summary>
	public const string CODE_SLOTMACHINE = "slotmachine";

	public const string CODE_SLOTMACHINE_1 = "slotmachine1";

	public const string CODE_SLOTMACHINE_11 = "slotmachine11";

	public const string CODE_SLOTMACHINE_12 = "slotmachine12";

	public const string CODE_SLOTMACHINE_13 = "slotmachine13";

	public const string CODE_SLOTMACHINE_2 = "slotmachine2";

	public const string CODE_SLOTMACHINE_21 = "slotmachine21";

	public const string CODE_SLOTMACHINE_22 = "slotmachine22";

	public const string CODE_SLOTMACHINE_23 = "slotmachine23";

	public const string CODE_SLOTMACHINE_3 = "slotmachine3";

	public const string CODE_SLOTMACHINE_31 = "slotmachine31";

	public const string CODE_SLOTMACHINE_32 = "slotmachine32";

	public const string CODE_SLOTMACHINE_33 = "slotmachine33";

	public const string CODE_SLOTMACHINE_4 = "slotmachine4";

	public const string CODE_SLOTMACHINE_41 = "slotmachine41";

	public const string CODE_SLOTMACHINE_42 = "slotmachine42";

	public const string CODE_SLOTMACHINE_43 = "slotmachine43";

	public const string CODE_MINISLOT33 = "minislot33";

	public const string CODE_MINISLOT33_1 = "minislot331";

	public const string CODE_MINISLOT33_2 = "minislot332";

	public const string CODE_MINISLOT33_3 = "minislot333";

	public const string CODE_MINIPOKER = "minipoker";

	public const string CODE_MINIPOKER_1 = "minipoker1";

	public const string CODE_MINIPOKER_2 = "minipoker2";

	public const string CODE_MINIPOKER_3 = "minipoker3";

	public const string CODE_TAIXIUSV = "taixiusv";

	public const string CODE_BAUCUASV = "baucuasv";

	public const string CODE_REGISTER = "dangky";

	/// <summary>
	/// Unlike the consts above, these static fields can be reassigned at run time; they start
	/// empty.
	/// </summary>
	public static string DEVICE_ID = "";

	public static string DEVICE_NAME = "";

	public static string CLIENT_IP = "";

	/// <summary>
	/// Starts equal to CPManager.DEFAULT.
	/// </summary>
	public static string CP_CODE = "hq";
}
