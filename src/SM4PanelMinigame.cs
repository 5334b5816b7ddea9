/*
 * Runs a two-stage bonus. First the player opens bottles, and each play reply adds rate times
 * sumBlind to the win and allows the next pick. The result reply reveals the remaining bottles. If
 * its first value is 1, the card map opens two seconds later; otherwise the callback gets 0. The
 * SM_25LINE_SELECT_RATE reply sets the final multiplier, win and balance and flips all cards; two
 * seconds after the flips finish, the win goes to the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class SM4PanelMinigame : SMPanelMinigame
{
    [SerializeField]
    private SM4MinigameMap m_PanelMap;

    public void SetData(long sumBlind)
    {
        InitData(sumBlind, 1);

        // Hides the card map so it starts each round out of view.
        m_PanelMap.DoReset();
    }

    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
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

                // Play layout: [0] bottle id, [1] rate, [2] balance, [3] status.
                int id = (int)cv1.lstIntValue[0];
                int rate = (int)cv1.lstIntValue[1];
                int balance = (int)cv1.lstIntValue[2];
                int status = (int)cv1.lstIntValue[3];

                ResetTimeAuto(id, 10);
                long xxBonus = rate;
                // Example: rate 3 and sumBlind 500 give moneyBonus 1500 and add 3 to xx; a zero
                // rate adds nothing.
                long moneyBonus = this.sumBlind * xxBonus;

                if (rate > 0)
                {
                    this.xx += xxBonus;
                    this.win += moneyBonus;
                    m_TxtWin.text = Util.FormatKoinK(win);
                    m_TxtX.text = "X" + this.xx;
                }
                // Opening is re-enabled at once after each reply, whatever the rate.
                canOpen = true;
                
                foreach (SMMinigameBottle bottle in lstBottle)
                {
                    SM4MinigameBottle bt = bottle as SM4MinigameBottle;
                    if (bt.id == id)
                    {
                        bt.Open(rate, Util.FormatKoinK(moneyBonus));
                    }
                }
                break;
            case IService.SM_MINIGAME_RESULT:
                bem.proto.CommonVectorValue cv2 = ISocket.Parse<bem.proto.CommonVectorValue>(data);

                // Result layout: [0] is 1 when the card stage follows, then from [1] one rate per
                // bottle in list order.
                bool open = cv2.lstIntValue[0] == 1;

                for (int i = 1; i < cv2.lstIntValue.Count; i++)
                {
                    int rate_ = (int)cv2.lstIntValue[i];

                    int index = (i - 1);
                    if (index < lstBottle.Count)
                    {
                        SM4MinigameBottle bottle = lstBottle[index] as SM4MinigameBottle;
                        if (!bottle.CheckOpened())
                        {
                            bottle.Open(rate_, "");
                        }
                    }
                }
                canOpen = false;

                // Both branches wait two seconds so the revealed bottles stay visible first.
                if (open)
                {
                    StartCoroutine(Util.Delay(delegate ()
                    {
                        m_PanelMap.DoOpen();
                    }, 2f));
                }
                else
                {
                    StartCoroutine(Util.Delay(delegate ()
                    {
                        if (callback != null)
                        {
                            callback(0);
                        }
                    }, 2f));
                }
                break;
            case IService.SM_25LINE_SELECT_RATE:
                bem.proto.CommonVectorValue cv3 = ISocket.Parse<bem.proto.CommonVectorValue>(data);

                // Select-rate layout: [0] chosen card id, [1] total multiplier, [2] money won, [3]
                // new balance, then from [4] one rate per card in card order.
                int finalId = (int)cv3.lstIntValue[0];
                long xxTotal = cv3.lstIntValue[1];
                long moneyWin = cv3.lstIntValue[2];
                long balance2 = cv3.lstIntValue[3];
                
                List<int> lstRate = new List<int>();

                for (int i = 4; i < cv3.lstIntValue.Count; i++)
                {
                    int rate_3 = (int)cv3.lstIntValue[i];

                    lstRate.Add(rate_3);
                }

                // The shown totals come from the server here, not from the running xx and win.
                this.m_TxtX.text = "X" + xxTotal;
                this.m_TxtWin.text = Util.FormatKoinK(moneyWin);

                GameData.main.SetBalance(balance2);

                // The callback fires only after FlipAll reports every card flipped, which needs at
                // least as many rates as cards.
                m_PanelMap.FlipAll(lstRate, delegate ()
                {
                    StartCoroutine(Util.Delay(delegate ()
                    {
                        if (this.callback != null)
                        {
                            this.callback(moneyWin);
                        }
                    }, 2f));
                });
                break;
        }
        return false;
    }
}
