/*
 * Counts a displayed money value up toward a target. SetDelta stores the target and an optional
 * start, and Calulate picks a start below the target when needed. Play is called each frame with
 * the elapsed seconds; it adds a fixed step every countTime interval and passes the new value to
 * the callback.
 */
using UnityEngine;
using System.Linq;

public class MoneyData
{
    public long xRate = 1;
    public string gamecode = "";
    public long money;
    public long lastMoney { get; private set; }
    public float countTime = 0.04f;
    public float runTime;

    // compute
    private long runMoney = 0;
    private long deltaMoney = 0;
    private long currentMoney;

    public MoneyData() { }
    public MoneyData(string gamecode, long money, long xRate)
    {
        this.gamecode = gamecode;
        this.money = money;
        this.xRate = xRate;
    }
    
    public void SetDelta(long money = -1, long lastMoney = -1)
    {
        if (money >= 0)
        {
            this.money = money;
        }
        if (lastMoney >= 0)
        {
            this.lastMoney = lastMoney;
        }
        currentMoney = this.money;
        Calulate();
    }

    void Calulate()
    {
        // A start of zero or less, or one above the target, is replaced so the count only runs
        // upward; for a target of 500 the 9999–19999 draw wins and the start clamps to 0.
        if (lastMoney <= 0 || lastMoney > currentMoney)
        {
            long baseDelta = System.Math.Max(Util.RandomLong(currentMoney / 100, currentMoney * 2 / 100), Util.RandomLong(9999, 19999));
            lastMoney = System.Math.Max(currentMoney - baseDelta, 0);
        }
        runMoney = currentMoney - lastMoney;
        deltaMoney = 3;
    }

    public void Play(float delta, ICallback.CallFunc2<long> callback)
    {
        if (runMoney > 0 && lastMoney < currentMoney)
        {
            runTime -= delta;
            if (runTime <= 0)
            {
                runTime = countTime;
                lastMoney += deltaMoney;
                if (lastMoney >= currentMoney)
                {
                    lastMoney = currentMoney;
                }
                if (callback != null)
                {
                    callback(lastMoney);
                }
            }
        }
    }

    public bool isReadyPlay
    {
        get { return runMoney > 0 && lastMoney < currentMoney; }
    }
}
