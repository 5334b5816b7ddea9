using UnityEngine;

public class GamePrefs
{
	private const string KEY_REMEMBER = "key_remember";

	public const string KEY_LAST_LOGIN_TYPE = "key_last_login_type";

	private const string KEY_USERNAME = "key_username";

	private const string KEY_PASSWORD = "key_password";

	public static bool isLoggedIn;

	public static bool Remember
	{
		get
		{
			return PlayerPrefs.GetInt("key_remember", 1) == 1;
		}
		set
		{
			int value2 = (value ? 1 : 0);
			PlayerPrefs.SetInt("key_remember", value2);
		}
	}

	public static int LastLoginType
	{
		get
		{
			return PlayerPrefs.GetInt("key_last_login_type", 0);
		}
		set
		{
			int value2 = ((value == 1 && !Remember) ? 0 : value);
			PlayerPrefs.SetInt("key_last_login_type", value2);
		}
	}

	public static string Username
	{
		get
		{
			return PlayerPrefs.GetString("key_username", "");
		}
		set
		{
			string value2 = (Remember ? value : "");
			PlayerPrefs.SetString("key_username", value2);
		}
	}

	public static string Password
	{
		get
		{
			return PlayerPrefs.GetString("key_password", "");
		}
		set
		{
			string value2 = (Remember ? value : "");
			PlayerPrefs.SetString("key_password", value2);
		}
	}

	public static void Logout()
	{
		isLoggedIn = false;
		Remember = true;
		LastLoginType = 4;
	}
}
