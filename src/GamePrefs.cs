/*
 * Persists login preferences in Unity PlayerPrefs, gated by Remember. When Remember is off,
 * Username and Password save empty strings and a Normal login type is saved as None. Each setter
 * reads Remember at write time, so Remember must be set before the others.
 */
using System;
using System.Security.Cryptography;
using System.Text;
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
			return PlayerPrefs.GetInt(KEY_REMEMBER, 1) == 1;
		}
		set
		{
			int remember = (value ? 1 : 0);
			PlayerPrefs.SetInt(KEY_REMEMBER, remember);
		}
	}

	public static int LastLoginType
	{
		get
		{
			return PlayerPrefs.GetInt(KEY_LAST_LOGIN_TYPE, (int)Constants.LoginType.None);
		}
		set
		{
			int loginType = ((value == (int)Constants.LoginType.Normal && !Remember) ? (int)Constants.LoginType.None : value);
			PlayerPrefs.SetInt(KEY_LAST_LOGIN_TYPE, loginType);
		}
	}

	public static string Username
	{
		get
		{
			return PlayerPrefs.GetString(KEY_USERNAME, "");
		}
		set
		{
			string username = (Remember ? value : "");
			PlayerPrefs.SetString(KEY_USERNAME, username);
		}
	}

	/// <summary>
	/// Stored encrypted (AES under a key from the device id, the IV before the cipher text, in
	/// Base64), so the preferences do not hold the password as plain text.
	/// </summary>
	public static string Password
	{
		get
		{
			return Decrypt(PlayerPrefs.GetString(KEY_PASSWORD, ""));
		}
		set
		{
			string password = (Remember ? value : "");
			PlayerPrefs.SetString(KEY_PASSWORD, Encrypt(password));
		}
	}

	public static void Logout()
	{
		isLoggedIn = false;
		// Turned back on, so the next saved username and password are kept.
		Remember = true;
		LastLoginType = (int)Constants.LoginType.Logout;
	}

	static Aes DeviceAes()
	{
		Aes aes = Aes.Create();
		using (SHA256 sha = SHA256.Create())
			aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
		return aes;
	}

	static string Encrypt(string text)
	{
		if (string.IsNullOrEmpty(text))
			return "";
		using (Aes aes = DeviceAes())
		{
			byte[] plain = Encoding.UTF8.GetBytes(text);
			byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
			// With the default 16-byte IV and PKCS7 padding, a 5-byte password gives 16 cipher
			// bytes, 32 stored bytes and 44 Base64 characters.
			byte[] stored = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(stored, 0);
			cipher.CopyTo(stored, aes.IV.Length);
			return Convert.ToBase64String(stored);
		}
	}

	static string Decrypt(string stored)
	{
		if (string.IsNullOrEmpty(stored))
			return "";
		byte[] bytes = Convert.FromBase64String(stored);
		using (Aes aes = DeviceAes())
		{
			// BlockSize is 128 bits, so the first 16 bytes are read as the IV that Encrypt wrote
			// ahead of the cipher text.
			byte[] iv = new byte[aes.BlockSize / 8];
			Array.Copy(bytes, iv, iv.Length);
			aes.IV = iv;
			byte[] plain = aes.CreateDecryptor().TransformFinalBlock(bytes, iv.Length, bytes.Length - iv.Length);
			return Encoding.UTF8.GetString(plain);
		}
	}
}
