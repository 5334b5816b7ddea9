/*
 * Holds a slot game's configuration parsed from server CommonVectorValue messages: payout rulers,
 * special rulers with a minigame turn count, per-column integer lists and three bet levels keyed
 * by game code. Each Parse method clears only its own collection before refilling it, while
 * DoReset clears everything. Bet lookups fall back to a zero bet instead of failing.
 */
using System.Collections.Generic;

public class SMConfigData
{
	protected Dictionary<int, List<int>> mapColIdToMatrix = new Dictionary<int, List<int>>();
	protected List<SMBet> lstBet = new List<SMBet>();
	public List<SMRulerData> lstSMRulerData = new List<SMRulerData>();
	public List<SMRulerData> lstSpecialSMRulerData = new List<SMRulerData>();
	public int turnInMinigame = 0;

	public virtual void DoReset()
	{
		mapColIdToMatrix.Clear();
		lstBet.Clear();
		lstSMRulerData.Clear();
		lstSpecialSMRulerData.Clear();
		turnInMinigame = 0;
	}

	public void ParseRuler(bem.proto.CommonVectorValue proto)
    {
		lstSMRulerData.Clear();

		int rulerSize = 5;

		// Each ruler takes five consecutive ints and a remainder is ignored, so 12 values give two
		// rulers; a ruler's index is its group position.
		int count = proto.lstIntValue.Count / rulerSize;	

		for (int i = 0 ; i < count; i++)
		{
			SMRulerData data = new SMRulerData(i, proto.lstIntValue[i * rulerSize], proto.lstIntValue[i * rulerSize + 1], proto.lstIntValue[i *rulerSize + 2], proto.lstIntValue[i * rulerSize + 3], proto.lstIntValue[i * rulerSize + 4]);
			lstSMRulerData.Add(data);
		}
    }

	public void ParseMatrix(int numColumn, bem.proto.CommonVectorValue proto)
	{
		mapColIdToMatrix.Clear();

		// Columns arrive as runs ended by -1: [3,5,-1,2,-1] with numColumn 2 gives column 0 =
		// [3,5] and column 1 = [2]; extra -1 values are skipped.
		int indexRow = 0, indexCol = 0, count = proto.lstIntValue.Count;

		for (; indexRow < count; indexRow++)
		{
			if (proto.lstIntValue[indexRow] == -1)
			{
				continue;
			}

			List<int> matrix = new List<int>();
			// Every run, the last included, must end with -1, since this loop stops only on that
			// value.
			for (; proto.lstIntValue[indexRow] != -1; indexRow++)
			{
				matrix.Add((int)proto.lstIntValue[indexRow]);
			}

			// Runs beyond numColumn are read but discarded; the outer increment then steps past
			// the -1 that ended the run.
			if (indexCol < numColumn)
			{
				SetMatrix(indexCol, matrix);
				indexCol++;
			}
		}
	}

	public void ParseSpecialRuler(bem.proto.CommonVectorValue proto)
	{
		int count = proto.lstIntValue.Count;

		long idSpecialSpin = proto.lstIntValue[0];
		long idEventMiniGame = proto.lstIntValue[count - 1];

		// Layout is one leading int, five ints per ruler, then the turn count and one final int,
		// hence (count - 3) / 5 rulers; 13 values give two.
		turnInMinigame = (int) proto.lstIntValue[count - 2];

		int rulerSize = 5, sizeList = (count - 3) / rulerSize;

		lstSpecialSMRulerData.Clear();

		
		for (int i = 0; i < sizeList; i++)
		{
			int index = 0;

			// The first special ruler is tagged with the scatter symbol id, the second with the
			// bonus id, and any further ones with 0.
			if (i == 0)
			{
				index = GameSlotScene.GetSymbolScatterId(string.Empty);
			}
			else if (i == 1)
			{
				index = GameSlotScene.GetSymbolBonusId(string.Empty);
			}

			SMRulerData data = new SMRulerData(index, proto.lstIntValue[1 + i * rulerSize], proto.lstIntValue[1 + i * rulerSize + 1], proto.lstIntValue[1 + i *rulerSize + 2], proto.lstIntValue[1 + i * rulerSize + 3], proto.lstIntValue[1 + i * rulerSize + 4]);
			lstSpecialSMRulerData.Add(data);

		}
	}

	public void ParseBet(int serviceId, bem.proto.CommonVectorValue proto)
	{
		// All three levels are read before the switch, so three ints are required even for
		// JACKPOT_MINISLOT_SMALL or an unlisted service, which leave lstBet empty.
		long bet1 = proto.lstIntValue[0];
		long bet2 = proto.lstIntValue[1];
		long bet3 = proto.lstIntValue[2];
	
		lstBet.Clear();

		switch (serviceId)
		{
			case (int) GAME_SERVICE_ID.SLOT_MACHINE_1:
				SetBet("slotmachine11", bet1);
				SetBet("slotmachine12", bet2);
				SetBet("slotmachine13", bet3);
				break;

			case (int) GAME_SERVICE_ID.SLOT_MACHINE_2:
				SetBet("slotmachine21", bet1);
				SetBet("slotmachine22", bet2);
				SetBet("slotmachine23", bet3);
				break;

			case (int) GAME_SERVICE_ID.SLOT_MACHINE_3:
				SetBet("slotmachine31", bet1);
				SetBet("slotmachine32", bet2);
				SetBet("slotmachine33", bet3);
				break;

			case (int) GAME_SERVICE_ID.SLOT_MACHINE_4:
				SetBet("slotmachine41", bet1);
				SetBet("slotmachine42", bet2);
				SetBet("slotmachine43", bet3);
				break;

			case (int) GAME_SERVICE_ID.JACKPOT_MINISLOT:
				SetBet("minislot331", bet1);
				SetBet("minislot332", bet2);
				SetBet("minislot333", bet3);
				break;

			case (int) GAME_SERVICE_ID.JACKPOT_MINISLOT_SMALL:
				break;
		}
		
	}

	public void SetMatrix(int colId, List<int> matrix)
	{
		// Replaces an existing column instead of adding a duplicate key.
		if (mapColIdToMatrix.ContainsKey(colId))
		{
			mapColIdToMatrix[colId] = matrix;
		}
		else
		{
			mapColIdToMatrix.Add(colId, matrix);
		}	        
	}

	public List<int> GetMatrixFromColId(int colId)
	{
		// Returns the stored list itself, or null when the column was never set.
		if (mapColIdToMatrix.ContainsKey(colId))
		{
			return mapColIdToMatrix[colId];
		}

		return null;
	}

	public void SetBet(string code, long bet)
	{
		// Appends without checking for an existing code, so GetBet(code) and GetIndexBet find the
		// first of any duplicates.
		SMBet data = bet;
		data.gamecode = code; 
		lstBet.Add(data);
	}

	public SMBet GetBet(string code)
    {
        // Stays a zero bet with empty gamecode when no entry matches.
        SMBet data = 0;

		for (int i = 0; i < CountBet; i++)
        {
            if (lstBet[i].gamecode.Equals(code))
            {
                data = lstBet[i];
                break;
            }
        }
        
        return data;
    }

	public SMBet GetBet(int index)
	{
		SMBet data = 0;

		if (index >= 0 && index < CountBet)
		{
			data = lstBet[index];
		}

		return data;
	}

	public int GetIndexBet(string code)
	{
		for (int i = 0; i < CountBet; i++)
        {
            if (lstBet[i].gamecode.Equals(code))
            {
                return i;
            }
        }

        return -1;
	}
	
	public int CountBet { get { return lstBet.Count; } }
}


public class SMRulerData
{
	public int index;
    public long x1;
    public long x2;
    public long x3;
    public long x4;
    public long x5;

	public SMRulerData(int index, long x1, long x2, long x3, long x4, long x5)
	{
		this.index = index;
		this.x1 = x1;
		this.x2 = x2;
		this.x3 = x3;
		this.x4 = x4;
		this.x5 = x5;
	}

	public bool CheckValid()
    {
        // Invalid only when all five values are zero.
        if (x1 == 0 && x2 == 0 && x3 == 0 && x4 == 0 && x5 == 0)
        {
            return false;
        }

        return true;
    }
}

public class SMPayWinData
{
	public int index;
	public int symbolId;
	public int numSymbol;
	public long money;

	/// <summary>
	/// Money is the second parameter, ahead of symbolId and numSymbol, unlike the field order.
	/// </summary>
	public SMPayWinData(int index, long money, int symbolId, int numSymbol)
	{
		this.index = index;
		this.symbolId = symbolId;
		this.numSymbol = numSymbol;
		this.money = money;
	}
}

public class SMTopJackpotData
{
	public long time;
	public long money;
	public long bet;

	public string username;
	public string screenname;
	public string gamecode;
}

public class SMTopBigwinData
{
	public long time;
	public long line;
	public long lineWin;
	public long bet;
	public long type;
	public long money;

	public string username;
	public string screenname;
	public string gamecode;
}

public class SMHistoryData
{
	public long time;
	public long bet;
	public long line;
	public long lineWin;
	public long type;
	public long money;
}
