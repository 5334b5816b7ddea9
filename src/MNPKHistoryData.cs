/*
 * Plain record of one past round, including its list of card ids.
 */
using System.Collections.Generic;
using UnityEngine;
using bem.proto;


public class MNPKHistoryData
{
	public long session;
	public long count;
	public long bet;
	public long time;
	public long money;
	public List<int> lstCardId = new List<int>();
}
