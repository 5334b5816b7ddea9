/*
 * Keeps the logged-in player's state in one lazily created shared instance. SetLoginInfo copies a
 * login response into iModel and GamePrefs. SetBalance(value, true) marks the balance so that one
 * UpdateBalanceUI call redraws it. Two dictionaries cache jackpot MoneyData and SMConfigData by
 * game code. DoReset drops the whole instance, so the next read of main starts from defaults.
 */
using System;
using System.Collections.Generic;
using Bem.Core.Utils;
using bem.proto;
using UnityEngine.UI;

public class GameData
{
	private static GameData instance;

	public UserModel iModel = new UserModel();

	public List<string> lstGameDisable = new List<string>();

	public List<SmsSyntax> lstSmsSyntax = new List<SmsSyntax>();

	public List<BasePlayer> lstPlayer = new List<BasePlayer>();

	public MoreConfig moreConfig = new MoreConfig();

	public ShopConfig shopConfig = new ShopConfig();

	public string gamecodeParent = "";

	public string gamecodeChild = "";

	public string tableName = "";

	public string lastHelp = "";

	public long tableBlind;

	public int seedCode;

	public int unreadMsg;

	public bool needUpdateBalanceUI;

	public bool playDemo;

	public bool isKoinOnSale;

	public bool isX2Login;

	public bool isResume;

	public bool isKicked;

	public bool isMNSMClub33Active;

	public bool isMNPKActive;

	public bool isMNTXActive;

	public bool isMNTXJoin;

	public PaymentStatus payment = (PaymentStatus)0L;

	private Dictionary<string, MoneyData> mapCodeToMoneyJackpot = new Dictionary<string, MoneyData>();

	private Dictionary<string, SMConfigData> mapCodeToSMConfigData = new Dictionary<string, SMConfigData>();

	public static GameData main
	{
		get
		{
			if (instance == null)
			{
				instance = new GameData();
			}
			return instance;
		}
	}

	/// <summary>
	/// Code that still holds the old instance keeps reading it; only later reads of main see the
	/// fresh one.
	/// </summary>
	public static void DoReset()
	{
		instance = null;
	}

	public void SetLoginInfo(LoginResponse proto)
	{
		User user = proto.user;
		GamePrefs.isLoggedIn = true;
		// LastLoginType reads back as Normal only if Remember was on when it was saved, so
		// credentials are stored only in that case.
		if (GamePrefs.LastLoginType == (int)Constants.LoginType.Normal)
		{
			GamePrefs.Username = user.username;
			GamePrefs.Password = iModel.password;
		}
		iModel.DoReset();
		iModel.userProto = user;
		iModel.username = user.username;
		iModel.balance = user.balance;
		iModel.gender = user.gender;
		iModel.avatarUrl = user.imgAvatar;
		iModel.screenname = user.screenName;
		iModel.session = user.session;
		iModel.vipLevel = user.god;
		iModel.level = user.level;
		iModel.experience = user.experience;
		unreadMsg = proto.unreadMsg;
		isKoinOnSale = proto.hasKM;
		payment = (PaymentStatus)proto.payment;
		lstSmsSyntax = new List<SmsSyntax>(proto.smsNap);
	}

	public long GetBalance()
	{
		return iModel.balance;
	}

	/// <summary>
	/// Negative values are ignored, so SetBalance(-5) leaves a balance of 100 at 100. The
	/// two-argument overload still sets the redraw flag in that case.
	/// </summary>
	public void SetBalance(long newBalance)
	{
		if (newBalance >= 0)
		{
			iModel.balance = newBalance;
		}
	}

	public void SetBalance(long newBalance, bool updateUI)
	{
		SetBalance(newBalance);
		needUpdateBalanceUI = updateUI;
	}

	public void UpdateBalanceUI(BoxMoney box)
	{
		// The flag is cleared first, so only the first UpdateBalanceUI overload called after a
		// change redraws. Later calls do nothing until the balance is set again with updateUI
		// true.
		if (needUpdateBalanceUI)
		{
			needUpdateBalanceUI = false;
			box.SetMoney(GetBalance());
		}
	}

	public void UpdateBalanceUI(Text text)
	{
		if (needUpdateBalanceUI)
		{
			needUpdateBalanceUI = false;
			text.text = Util.FormatKoinK(GetBalance());
		}
	}

	public bool CheckGameDisable(string gamecode)
	{
		return lstGameDisable.Contains(gamecode);
	}

	public void SetJackpot(string child, MoneyData data)
	{
		if (data == null)
		{
			return;
		}
		if (mapCodeToMoneyJackpot.ContainsKey(child))
		{
			mapCodeToMoneyJackpot[child] = data;
		}
		else
		{
			mapCodeToMoneyJackpot.Add(child, data);
		}
	}

	public MoneyData GetJackpotFromCode(string child)
	{
		if (mapCodeToMoneyJackpot.ContainsKey(child))
		{
			return mapCodeToMoneyJackpot[child];
		}
		return null;
	}

	/// <summary>
	/// Matches keys by substring, not prefix, so any key containing parent anywhere is included. An
	/// empty parent collects every jackpot, and a null one throws.
	/// </summary>
	public List<MoneyData> GetAllJackpotFromCode(string parent)
	{
		List<MoneyData> jackpots = new List<MoneyData>();
		foreach (KeyValuePair<string, MoneyData> item in mapCodeToMoneyJackpot)
		{
			if (item.Key.Contains(parent))
			{
				jackpots.Add(item.Value);
			}
		}
		return jackpots;
	}

	public SMConfigData GetSMConfigDataFromCode(string code)
	{
		if (mapCodeToSMConfigData.ContainsKey(code))
		{
			return mapCodeToSMConfigData[code];
		}
		return null;
	}

	/// <summary>
	/// A null config is stored as given, and GetSMConfigDataFromCode then returns null, just as it
	/// does for a missing code.
	/// </summary>
	public void SetSMConfigData(string code, SMConfigData config)
	{
		if (mapCodeToSMConfigData.ContainsKey(code))
		{
			mapCodeToSMConfigData[code] = config;
		}
		else
		{
			mapCodeToSMConfigData.Add(code, config);
		}
	}

	/// <summary>
	/// True only when no mobile number is known and ISocket.isOnSvTestOrSubmit is false.
	/// </summary>
	public bool CheckOpenUpdatePhone(string mobile)
	{
		if (string.IsNullOrEmpty(mobile) && !ISocket.isOnSvTestOrSubmit)
		{
			return true;
		}
		return false;
	}
}
