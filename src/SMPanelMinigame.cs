/*
 * Runs a bottle-picking minigame panel with a countdown autoplay. Awake numbers the child bottles
 * and routes their clicks to DoOpenBottle, which sends at most one play request to the session
 * until canOpen is set again. InitData resets the round state, labels and the countdown. Update
 * counts the timer down and picks an unopened bottle when it expires. A minigame result from the
 * socket stops the countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class SMPanelMinigame : GameListener
{
    [SerializeField] protected Transform m_GroupBottle;
    [SerializeField] protected Text m_TxtX;
    [SerializeField] protected Text m_TxtWin;
    [SerializeField] protected Text m_TxtTotalBet;
    [SerializeField] protected Text m_TxtTurn;
    [SerializeField] protected Text m_TxtAuto;

    protected List<SMMinigameBottle> lstBottle = new List<SMMinigameBottle>();
    /// <summary>
    /// Holds the wrapped form built by SetCallback, not the caller's function itself.
    /// </summary>
    protected ICallback.CallFunc2<long> callback;

    protected bool canOpen;
    protected int turn;
    protected long sumBlind;

    protected long xx;
    protected long win;

    private ITimerData timeAuto;
    private List<int> lstBottleIdOpened = new List<int>();

    public void SetCallback(ICallback.CallFunc2<long> func)
    {
        // Bottles are always reset before the caller's function runs, and a null function is
        // allowed.
        this.callback = (money) => {
            this.DoResetBottle();
            if(func != null)
            {
                func(money);
            }
        };
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public virtual void DoOpenBottle(int index)
    {
        // Clearing canOpen blocks repeat clicks while a request is in flight.
        if (canOpen)
        {
            canOpen = false;
            Game.main.session.SMMinigamePlay(index);
        }
    }

    protected void DoOpenBottleAuto()
    {
        // With the base DoOpenBottle, only the first unopened bottle sends a request, because that
        // call clears canOpen.
        foreach(SMMinigameBottle e in lstBottle)
        {
            if (!lstBottleIdOpened.Contains(e.id))
            {
                DoOpenBottle(e.id);
            }
        }
    }

    /// <summary>
    /// A negative index starts a new round by forgetting opened bottles. Otherwise the index is
    /// recorded, so after adding 2, autoplay skips bottle id 2. Either way the countdown restarts
    /// at delta, 10 by default.
    /// </summary>
    protected void ResetTimeAuto(int index = -1, long delta = 10)
    {
        if(index < 0)
        {
            lstBottleIdOpened.Clear();
        }
        else
        {
            lstBottleIdOpened.Add(index);
        }

        timeAuto = delta;
    }

    protected void InitData(long sumBlind, int turn)
    {
        this.sumBlind = sumBlind;
        this.turn = turn;

        this.canOpen = true;
        this.win = this.xx = 0;

        ResetTimeAuto(-1, 10);

        if(m_TxtX != null)
        {
            this.m_TxtX.text = "X"+xx;
        }
        // Only m_TxtX is optional here. The other labels must be assigned.
        this.m_TxtTurn.text = ""+turn;
        this.m_TxtWin.text = ""+win;
        this.m_TxtTotalBet.text = Util.FormatKoinK(sumBlind);

        DoResetBottle();
    }

    protected void DoResetBottle()
    {
        foreach (SMMinigameBottle e in lstBottle)
        {
            e.DoReset();
        }
    }

    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        if (base.ProcessSocketData(serviceId, data))
        {
            return true;
        }
        if(serviceId == IService.SM_MINIGAME_RESULT)
        {
            // A result stops autoplay. Returning false still leaves the data reported as
            // unhandled.
            timeAuto = 0;
            if(m_TxtAuto != null)
            {
                m_TxtAuto.text = "";
            }
        }
        return false;
    }

    protected override void Awake()
    {
        base.Awake();

        lstBottle.Clear();
        int i = 0;
        foreach(Transform e in m_GroupBottle)
        {
            SMMinigameBottle bottle = e.GetComponent<SMMinigameBottle>();
            bottle.SetCallback((id) => {
                DoOpenBottle(id);
            });
            // Ids follow child order from 0, so they match the bottle's position in lstBottle.
            bottle.id = i;
            i++;

            lstBottle.Add(bottle);
        }
    }

    protected override void Update()
    {
        // A zero timer means autoplay is off.
        if(timeAuto > 0)
        {
            long delta = ITimer.GetTimePassInSeconds(timeAuto.lastTicks);
            if(delta > 0)
            {
                this.timeAuto -= delta;
                if(timeAuto <= 0)
                {
                    this.timeAuto = 0;
                    DoOpenBottleAuto();
                }
            }
            if (m_TxtAuto != null)
            {
                this.m_TxtAuto.text = "Autoplay in " + ITimer.GetTimeDisplay(timeAuto.time, "ss", "", "", "");
            }
        }
    }
}
