/// <summary>
/// Bet amount plus game code; a long converts implicitly with empty code.
/// </summary>
public struct SMBet
{
	public long money;
	public string gamecode;

	public static implicit operator SMBet(long l)
	{
		SMBet output = new SMBet();
		output.money = l;
		output.gamecode = "";
		return output;
	}
}
