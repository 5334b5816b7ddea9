/*
 * Runs a dig minigame with a number of turns. Each play reply digs the chosen bottle; 1.4 seconds
 * later it re-enables opening and refreshes the turn, multiplier and win texts. The result reply
 * sets the balance right away. After two seconds it reveals the remaining bottles, and after two
 * more it passes the total win to the callback. Replies the base class handles never reach the
 * switch.
 */
using UnityEngine;

public class SM3PanelMinigame : SMPanelMinigame
{
    long bonusRate;
    public void SetData(long sumBlind, long bonusRate, int turn)
    {
        InitData(sumBlind, turn);

        this.bonusRate = bonusRate;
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
                bem.proto.CommonVectorValue cv = ISocket.Parse<bem.proto.CommonVectorValue>(data);

                // Play layout: [0] bottle id, [1] result type for the bottle (0 gold, 1 key, 2
                // gift), [2] money won, [3] turns left.
                int id = (int)cv.lstIntValue[0];
                int type = (int)cv.lstIntValue[1];
                int win = (int)cv.lstIntValue[2];
                int remainTurn = (int)cv.lstIntValue[3];

                ResetTimeAuto(id, 10);

                // The decremented count is shown at once, clamped at zero, then replaced by the
                // server's remaining turns, which the delayed update shows; e.g. turn 3 shows 2
                // now, and remainTurn 4 shows 4 later.
                turn--;
                if (turn <= 0)
                {
                    turn = 0;
                }
                m_TxtTurn.text = turn + "";
                turn = remainTurn;

                // The bottle gets empty money text when win is zero.
                this.win += win;

                foreach (SMMinigameBottle bottle in lstBottle)
                {
                    SM3MinigameBottle bt = bottle as SM3MinigameBottle;
                    if (bt.id == id)
                    {
                        bt.DigThenOpen(type, win > 0 ? Util.FormatKoinK(win) : "");
                    }
                }
                
                // 1.4 s matches the bottle's 1.2 s dig plus its 0.2 s text delay, so opening
                // resumes once the reveal has finished.
                StartCoroutine(Util.Delay(delegate ()
                {
                    canOpen = true;

                    m_TxtTurn.text = turn + "";
                    m_TxtX.text = "X" + this.xx;
                    m_TxtWin.text = Util.FormatKoinK(this.win);
                }, 1.4f));
                break;
            case IService.SM_MINIGAME_RESULT:
                bem.proto.CommonVectorValue cv2 = ISocket.Parse<bem.proto.CommonVectorValue>(data);

                // Result layout: [1] total money won, [2] new balance, then from [3] one value per
                // bottle in list order.
                long moneyWin = cv2.lstIntValue[1];
                long moneyBalance = cv2.lstIntValue[2];

                GameData.main.SetBalance(moneyBalance);

                // The first two-second wait lets the last dig finish before the unopened bottles
                // are revealed.
                StartCoroutine(Util.Delay(delegate ()
                {
                    for(int i = 3; i < cv2.lstIntValue.Count; i++)
                    {
                        int type_ = (int)cv2.lstIntValue[i];

                        int index = (i - 3);
                        if (index < lstBottle.Count)
                        {
                            SM3MinigameBottle bottle = lstBottle[index] as SM3MinigameBottle;
                            int rate = 0;
                            // Server values -2 and -3 become key (1) and gift (2); any other value
                            // shows as gold (0).
                            if(type_ == -2)
                            {
                                rate = 1;
                            }
                            else if(type_ == -3)
                            {
                                rate = 2;
                            }
                            if (!bottle.CheckOpened())
                            {
                                bottle.Open(rate, "");
                            }
                        }
                    }
                    canOpen = false;

                    // A further two seconds keeps the reveal on screen before moneyWin goes to the
                    // callback.
                    StartCoroutine(Util.Delay(delegate ()
                    {
                        if (this.callback != null)
                        {
                            this.callback(moneyWin);
                        }
                    }, 2f));
                }, 2f));
                break;
        }
        return false;
    }
}
