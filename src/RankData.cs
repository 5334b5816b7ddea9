/*
 * Holds one ranking entry: its rank, money amount and account.
 */
using UnityEngine;

public class RankData
{
    public long rank;
    public long money;
    public string account;
}
