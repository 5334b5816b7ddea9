/*
 * Reads server settings by position: a nonzero index 0 turns cash-out on, index 1 is the
 * transaction rate, and a nonzero index 2 turns transfers on; later entries are ignored.
 */
using bem.proto;
using System.Collections.Generic;
using UnityEngine;

public class MoreConfig
{
    public bool isCashoutOn { get; private set; }
    public bool isTransfersOn { get; private set; }
    public long transactionRate { get; private set; }
    
	public void SetConfig(List<long> lst)
    {
        for(int i=0;i<lst.Count;i++)
        {
            long value = lst[i];
            if (i == 0) isCashoutOn = value != 0;
            if (i == 1) transactionRate = value;
            if (i == 2) isTransfersOn = value != 0;
        }
    }
}
