/*
 * Plain data records for home-screen event banners and top jackpot entries; an event's type starts
 * as TYPE_DONOTHING, with TYPE_GAMECODE and TYPE_LINK as the other defined values.
 */
using UnityEngine;

public class HomeEventData
{
	public const int TYPE_DONOTHING = 0;
	public const int TYPE_GAMECODE = 1;
	public const int TYPE_LINK = 2;

	public int type = TYPE_DONOTHING;
	public int id;
	public long dateStart;
	public long dateEnd;
	public long percent;
	public long remainTime;
	public string gamecode;
	public string imageUrl;
	public string webUrl;
	public ITimerData timeCD;
}

public class HomeTopJackpotData
{
	public long blind;
	public long money;
	public long time;
	public int vip = 0;
	public int gender = 0;
	public string username;
	public string screenname;
	public string gamecode;
	public string avatarUrl;
	public Sprite spriteUrl;
}
