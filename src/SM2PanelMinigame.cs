/*
 * Runs a bonus round in which the player opens bottles across gated levels, on top of the shared
 * minigame panel base. SetData clears the per-level totals and opens the first gate. Each play
 * reply adds the won multiplier and money to the current level. When the reply's status passes the
 * current level, the map opens the next gate a second later and every bottle is reset. The result
 * reply reveals the unopened bottles, updates the balance and, two seconds later, hands the total
 * win to the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class SM2PanelMinigame : SMPanelMinigame
{
    [SerializeField]
    private BoxMoney m_BoxMoney;
    [SerializeField]
    private SM2MinigameMap m_PanelMap;

    /// <summary>
    /// Levels passed to the map as open; DoOpenGate rebuilds it as 1..nextLvl, e.g. nextLvl 3 gives
    /// {1, 2, 3}.
    /// </summary>
    List<int> lstLevelOpen = new List<int>();
    /// <summary>
    /// Money won per level, indexed by statusNow; it has four slots, so statusNow has to stay
    /// within 0..3 for the += in the play handler to hit a slot.
    /// </summary>
    List<long> lstLevelXX = new List<long>() { 0, 0, 0, 0 };

    /// <summary>
    /// Zero-based index of the current level, set to nextLvl - 1 by DoOpenGate.
    /// </summary>
    int statusNow;
    /// <summary>
    /// Factor that scales each server rate before it is added to xx and the win.
    /// </summary>
    long bonusRate;
    public void SetData(long sumBlind, long bonusRate)
    {
        InitData(sumBlind, 1);

        this.bonusRate = bonusRate;
        m_BoxMoney.SetMoney(GameData.main.GetBalance());

        // Cleared before the first gate so totals from an earlier round do not show on the map.
        lstLevelXX = new List<long>() { 0, 0, 0, 0 };
        DoOpenGate(1);
    }

    void DoOpenGate(int nextLvl)
    {
        this.statusNow = nextLvl - 1;
        lstLevelOpen.Clear();
        for (int i = 1; i <= nextLvl; i++)
        {
            lstLevelOpen.Add(i);
        }
        // Every bottle is closed again so the new level starts with a fresh set.
        foreach (SMMinigameBottle bottle in lstBottle)
        {
            bottle.DoReset();
        }
        m_PanelMap.DoOpenGate(lstLevelOpen, lstLevelXX);
        // Passes -1 where the play handler passes the opened bottle id.
        ResetTimeAuto(-1, 13);
    }

    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        // Replies the base class handles stop here with true; every other reply falls through, and
        // the method then returns false even when a case below handled it.
        if (base.ProcessSocketData(serviceId, data))
        {
            return true;
        }

        switch (serviceId)
        {
            case IService.SM_MINIGAME_PLAY:
                bem.proto.CommonVectorValue cv1 = ISocket.Parse<bem.proto.CommonVectorValue>(data);

                turn++;
                m_TxtTurn.text = turn + "";

                // Play reply layout: [0] bottle id, [1] rate, [2] balance, [3] status, the level
                // reached.
                int id = (int)cv1.lstIntValue[0];
                int rate = (int)cv1.lstIntValue[1];
                int balance = (int)cv1.lstIntValue[2];
                int status = (int)cv1.lstIntValue[3];

                ResetTimeAuto(id, 10);

                // Example: rate 2, bonusRate 3 and sumBlind 1000 give xxBonus 6 and moneyBonus
                // 6000; the product is a long because bonusRate is long.
                long xxBonus = rate * bonusRate;
                long moneyBonus = this.sumBlind * xxBonus;

                // A zero rate adds nothing and leaves canOpen as it was.
                if (rate > 0)
                {
                    this.xx += xxBonus;
                    this.lstLevelXX[statusNow] += moneyBonus;
                    this.win += moneyBonus;
                    m_TxtWin.text = Util.FormatKoinK(win);
                    m_TxtX.text = "X" + this.xx;

                    // Opening stays allowed while the player remains on the same level; a higher
                    // status blocks it until the map's callback, set in Awake, re-enables it after
                    // the gate opens.
                    canOpen = status <= statusNow;

                    // The one-second delay lets the bottle's open animation show before the gate
                    // change resets all bottles.
                    StartCoroutine(Util.Delay(delegate ()
                    {
                        // Example: with statusNow 0 and status 1, DoOpenGate(2) opens levels 1 and
                        // 2 and moves statusNow to 1.
                        if (status > statusNow)
                        {
                            DoOpenGate(status + 1);
                        }
                    }, 1f));
                }

                // The matching bottle shows its rate and formatted money even when the rate is
                // zero.
                foreach (SMMinigameBottle bottle in lstBottle)
                {
                    SM2MinigameBottle bt = bottle as SM2MinigameBottle;
                    if (bt.id == id)
                    {
                        bt.Open(rate, Util.FormatKoinK(moneyBonus));
                    }
                }
                break;
            case IService.SM_MINIGAME_RESULT:
                bem.proto.CommonVectorValue cv2 = ISocket.Parse<bem.proto.CommonVectorValue>(data);

                // Result layout: [1] total money won, [2] new balance, then from [3] one rate per
                // bottle in list order.
                long moneyWin = cv2.lstIntValue[1];
                long moneyBalance = cv2.lstIntValue[2];

                // Rates beyond the bottle count are ignored; bottles already opened keep their
                // values, and the rest are shown with empty money text.
                for (int i = 3; i < cv2.lstIntValue.Count; i++)
                {
                    int rate_ = (int)cv2.lstIntValue[i];

                    int index = (i - 3);
                    if (index < lstBottle.Count)
                    {
                        SM2MinigameBottle bottle = lstBottle[index] as SM2MinigameBottle;
                        if (!bottle.CheckOpened())
                        {
                            bottle.Open(rate_, "");
                        }
                    }
                }
                canOpen = false;

                GameData.main.SetBalance(moneyBalance);
                m_BoxMoney.SetMoney(moneyBalance);

                // The two-second wait leaves the revealed bottles on screen before the callback
                // receives moneyWin.
                StartCoroutine(Util.Delay(delegate ()
                {
                    if (this.callback != null)
                    {
                        this.callback(moneyWin);
                    }
                }, 2f));
                break;
        }
        return false;
    }

    protected override void Awake()
    {
        base.Awake();
        // The map calls this when its gate animation is done, which re-enables opening after a
        // level change.
        m_PanelMap.SetCallback(delegate ()
        {
            canOpen = true;
        });
    }
}
