/*
 * Plain data records for inbox messages, shop transfer and cashout history, and chat lines. The
 * TYPE_ constants give the values for an inbox message's type, with TYPE_NONE as -1. Amounts and
 * card details are kept as strings in InboxData, whereas both history records hold money as longs.
 * The parameterless ChatData constructor leaves sender and message as empty strings.
 */
using UnityEngine;

public class InboxData
{
	public const int TYPE_NONE = -1;
	public const int TYPE_CASHOUT_CANCEL = 1;
	public const int TYPE_CASHOUT_OK = 2;
	public const int TYPE_RECEIVE_GIFT = 3;

    public string title;
    public string time;
    public string content;
    public string fromUsername;
    public string fromScreenname;
    public string link;
    public string money;
    public string issuer;
    public string cardCode;
    public string cardSerial;
    public string cardValue;
    public string giftId;

	public int id;
	public int status;
	public int type;
}

public class ShopTransferHistoryData
{
    public int no = 0;
    public long money = 0;
	public string from;
	public string to;
	public string time;
}

public class ShopCashoutHistoryData
{
    public int no = 0;
    public int type = 0;
    public int status = 0;
    public long time = 0;
    public long value = 0;
    public string transactionId;
    public string content;
}

public class ChatData
{
	public string sender = "";
	public string message = "";

	public ChatData(){}

	public ChatData(string sender, string message)
	{
		this.sender = sender;
		this.message = message;
	}
}
