/// <summary>
/// MNTX groups a history size limit of 21 with enums for a two-sided bet and a five-step round
/// state; the other classes are plain records for results, personal history, session history and
/// rankings.
/// </summary>
public class MNTX
{
    public static int MAX_HISTORY = 21;
	public enum BetType
	{
		None = -1,
		Low = 0,
		High = 1,
	}

    public enum State
    {
        Bet = 0,
        PreBet,
        Shake,
        SetResult,
        GetResult
    }
}

public class MNTXHistory
{
    public long session;
    public int type;
    /// <summary>
    /// Assigning 0 goes through DicePoint's implicit conversion from long, which leaves all three
    /// dice at zero.
    /// </summary>
    public DicePoint dicePoint = 0;
}

public class MNTXMyHistory
{
    public long id;
    public long session;
    public long time;
    public long blindMin;
    public long diffMoney;
    public long betMoney;
    public long refund;
    public string gateBet;
    public string gateResult;
}

public class MNTXSessionHistory
{
    public long time;
    public long win;
    public long bet;
    public long refund;
    public string account;
}

public class MNTXTopMoney
{
    public long rank;
    public long money;
    public string account;
}

public class MNTXTopEvent
{
    public long rank;
	public long userId;
	public long countSession;
	public long money;
	public long dateCreated;
	public string account;
}
