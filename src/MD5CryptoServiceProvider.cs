/*
 * Adds static helpers that hash the UTF-8 bytes of a string with the inherited MD5 implementation.
 */
using System.Text;
using System.Security.Cryptography;
using FlowGroup.Crypto;
public class MD5CryptoServiceProvider : FlowGroup.Crypto.MD5
{
	public MD5CryptoServiceProvider()
	{
	}
	
	public static byte[] GetMd5Bytes(string source)
	{
		MD5CryptoServiceProvider md5Hash = new MD5CryptoServiceProvider();
		byte[] data = new UTF8Encoding().GetBytes(source);
		return md5Hash.ComputeHash(data);
	}

	/// <summary>
	/// With checkNullOrEmpty set, null or empty input returns "" without hashing.
	/// </summary>
	public static string GetMd5String(string source, bool checkNullOrEmpty = false)
	{
		if (checkNullOrEmpty && string.IsNullOrEmpty(source))
		{
			return "";
		}
		var data = GetMd5Bytes(source);
		StringBuilder sBuilder = new StringBuilder();
		foreach (byte t in data)
		{
			// Each byte becomes two lowercase hex digits, for example 10 becomes "0a", so the
			// 16-byte digest gives 32 characters.
			sBuilder.Append(t.ToString("x2"));
		}
		return sBuilder.ToString();
	}
}
