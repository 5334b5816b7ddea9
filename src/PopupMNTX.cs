/*
 * Runs a dice-betting minigame popup whose round flow is driven entirely by server messages
 * handled in ProcessSocketData. A state snapshot stores the phase durations, pot figures and last
 * result. Later round messages (start, result, bet request) switch mState, reset the bet boxes and
 * restart the big or small countdown, which Update ticks down while picking the dealer animation
 * speed. Bets are typed on a number pad whose callbacks edit the selected box and send the bet; a
 * confirmed bet sets betSuccess so the next snapshot applies the balance. A result either plays
 * the dice animation, whose completion calls ShowGameResult, or in hand mode shows the dice under
 * a draggable cover and calls it after a delay.
 */
using Spine;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.Events;
using UIEngine;
using UIEngine.UIPool;
using UIEngine.Extensions;
using bem.proto;

public class PopupMNTX : GameListener
{
    [SerializeField]
    MNTXPanelChat m_PanelChat;
    [SerializeField]
    MNTXPanelNumber m_PanelNumber;

    [SerializeField]
    MNTXBoxBet m_BoxBetHigh;
    [SerializeField]
    MNTXBoxBet m_BoxBetLow;
    [SerializeField]
    GameObject m_GoBoxPoint;
    [SerializeField]
    GameObject m_GoBoxDice;
    [SerializeField]
    GameObject m_GoBoxCan;
    [SerializeField]
    GameObject m_GoBoxSmallTime;
    [SerializeField]
    GameObject m_GoBoxBigTime;
    [SerializeField]
    GameObject m_GoEvent;

    [SerializeField]
    Transform m_GroupHistory;
    [SerializeField]
    Transform m_PanelEffect;

    [SerializeField]
    SpineHandler m_DiaAnim;
    [SerializeField]
    FrameByFrame m_DiceAnim;
    [SerializeField]
    FrameByFrame m_CanAnim;

    [SerializeField]
    ButtonOnOff m_BtnHand;
    /// <summary>
    /// Draggable cover shown over the dice in hand mode; ShowGameResult hides it and moves it back
    /// to (5, -12).
    /// </summary>
    [SerializeField]
    UIDragDrop m_Bat;

    [SerializeField]
    Text m_TxtPoint;
    [SerializeField]
    Text m_TxtBigTimeTens;
    [SerializeField]
    Text m_TxtBigTimeUnits;
    [SerializeField]
    Text m_TxtSmallTime;
    [SerializeField]
    Text m_TxtSession;
    /// <summary>
    /// Three dice images. SetDiceResult fills indices 0 to 2, and HideAllDiaContent hides every one
    /// of them.
    /// </summary>
    [SerializeField]
    Image[] m_ArrayDice;

    //Biến game
    bool drivenByHand;
    bool betSuccess;
    bool inEvent;
    /// <summary>
    /// Snapshot flag that alone decides whether the event box is visible.
    /// </summary>
    bool inTop;
    /// <summary>
    /// Current round phase. DoClickBet acts only in Bet, and DoClickHand only reacts during
    /// GetResult.
    /// </summary>
    MNTX.State mState;
    /// <summary>
    /// Selects which box the number pad edits; it is reset to None on cancel and on a confirmed
    /// bet.
    /// </summary>
    MNTX.BetType mType;
    /// <summary>
    /// Result history, oldest first, capped at MNTX.MAX_HISTORY by AddHistoryData.
    /// </summary>
    List<MNTXHistory> lstHistory = new List<MNTXHistory>();
    /// <summary>
    /// Chat messages accumulate here while the popup lives; each chat message appends to it and
    /// re-sets the whole list on the panel.
    /// </summary>
    List<ChatData> chatAdapter = new List<ChatData>();
    /// <summary>
    /// Eight-slot array passed with every bet request.
    /// </summary>
    int[] arrayTicketXUsed = new int[8];

    //Biến lúc thay đổi trạng thái
    bool onFirstOpen = true;
    long betMin = 0;
    long lastSession = 0;
    /// <summary>
    /// Phase lengths in seconds, unpacked from one packed snapshot value. Later round messages copy
    /// them into the countdowns.
    /// </summary>
    long timeBet = 0;
    long timeQuyvi = 0;
    long timeWait = 0;
    long balance = 0;
    long secondsStart = 0;
    long secondsEnd = 0;
    /// <summary>
    /// Last dice result as a packed value, converted to DicePoint wherever it is read.
    /// </summary>
    long lastPoint = 0;
    /// <summary>
    /// Money from the last result. Only a positive amount triggers the balance refresh and the coin
    /// effect.
    /// </summary>
    long diffMoney = 0;
    /// <summary>
    /// The bet-phase countdown is shown as two digits and drives the dealer animation speed. The
    /// other countdown covers the shake and result phases.
    /// </summary>
    ITimerData runTimeBig = 0;
    ITimerData runTimeSmall = 0;

    /// <summary>
    /// Cached statistics popup. It is cleared through its destroy callback so a destroyed instance
    /// is not reused, and SetHistoryUI feeds it each result total.
    /// </summary>
    PopupMNTXThongKe pTXTK;

    public void DoDestroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Reuses the statistics popup while it exists; otherwise it creates one and registers a
    /// callback that drops the reference on destroy.
    /// </summary>
    public void DoClickTK()
    {
        if (pTXTK != null)
        {
            pTXTK.SetActive(true);
        }
        else
        {
            var tf = PopupMNTXThongKe.Show();
            pTXTK = tf.GetComponent<PopupMNTXThongKe>();
            pTXTK.SetOnDestroyCallback(() => { pTXTK = null; });
        }
    }

    public void DoClickMyHistory()
    {
        Game.main.session.MNTXMyHistory();
    }

    public void DoClickTop()
    {
        Game.main.session.MNTXTopMoney();
    }

    public void DoClickTopEvent()
    {
        PopupMNTXTopEvent.Show(secondsStart, secondsEnd);
    }

    public void DoClickGuide()
    {
        // The reply arrives as GAME_GUIDE and is shown only if the last requested guide carries
        // this same code.
        Game.main.session.GetGameGuide("taixiusv");
    }

    /// <summary>
    /// Toggles hand mode. Turning it on during GetResult stops the dice animation on its last
    /// frame, shows the final dice under the cover and runs ShowGameResult after a delay of 10.
    /// </summary>
    public void DoClickHand()
    {
        drivenByHand = !drivenByHand;
        m_BtnHand.Turn(drivenByHand);

        if (drivenByHand && mState == MNTX.State.GetResult)
        {
            m_DiceAnim.Stop();
            m_DiceAnim.GotoLastFrame();
            m_Bat.SetActive(true);
            SetDiceResult(lastPoint);
            StartCoroutine(Util.Delay(() =>
            {
                ShowGameResult();
            }, 10));
        }
    }

    public void DoClickChat()
    {
        m_PanelChat.OnOff();
    }

    /// <summary>
    /// Opens the number pad only while mState is Bet. Clicks in any other state are ignored.
    /// </summary>
    void DoClickBet(MNTX.BetType type)
    {
        if (mState == MNTX.State.Bet)
        {
            mType = type;
            if (!m_PanelNumber.activeSelf)
            {
                m_PanelNumber.SetActive(true);
            }
        }
    }

    void DoClickDotHistory(MNTXHistory data)
    {
        PopupMNTXSessionHistory.Show(data.session);
    }

    /// <summary>
    /// The total decides the side: 11 or more is high, so a total of 11 is high and 10 is low.
    /// </summary>
    bool CheckHigh(long point)
    {
        DicePoint dp = point;
        return dp.total >= 11;
    }

    /// <summary>
    /// Ends the result phase. It moves to PreBet, redraws history, shows dice and total, hides and
    /// repositions the cover and animates the winning box title. The box refresh and win effect
    /// follow after 5, or at once in hand mode.
    /// </summary>
    void ShowGameResult()
    {
        mState = MNTX.State.PreBet;

        SetHistoryUI();

        DicePoint dp = lastPoint;
        SetDiceResult(lastPoint);
        SetBoxPointResult(dp.total);

        m_Bat.SetActive(false);
        m_Bat.anchoredPosition = new Vector2(5, -12);

        if (CheckHigh(lastPoint))
        {
            m_BoxBetHigh.PlayTweenTitle();
        }
        else
        {
            m_BoxBetLow.PlayTweenTitle();
        }

        float delay = drivenByHand ? 0 : 5;
        StartCoroutine(Util.Delay(() =>
        {
            SetUIBoxBet();
            if (diffMoney > 0)
            {
                GameData.main.needUpdateBalanceUI = true;
                AddMoneyEffect(diffMoney);
            }
        }, delay));
    }

    /// <summary>
    /// A negative session falls back to lastSession, and type -1 is derived from CheckHigh (1 high,
    /// 0 low). Once the list exceeds the cap the oldest entry is dropped.
    /// </summary>
    void AddHistoryData(long point, long session = -1, int type = -1)
    {
        MNTXHistory data = new MNTXHistory();
        data.dicePoint = point;
        data.session = session < 0 ? lastSession : session;
        data.type = type != -1 ? type : CheckHigh(point) ? 1 : 0;
        lstHistory.Add(data);

        if (lstHistory.Count > MNTX.MAX_HISTORY)
        {
            lstHistory.RemoveAt(0);
        }
    }

    /// <summary>
    /// Syncs history dots with lstHistory. With fewer dots than entries, existing dots are
    /// unfocused and new dots are created for the extra entries. With equal counts, as happens once
    /// the capped list shifts, every dot is rebound to its entry. Only the last entry's dot is
    /// focused, and with more dots than entries the dots are left unchanged.
    /// </summary>
    void SetHistoryUI()
    {
        int group = m_GroupHistory.childCount;
        int his = lstHistory.Count;

        if (group < his)
        {
            for (int i = 0; i < group; i++)
            {
                m_GroupHistory.GetChild(i).GetComponent<MNTXDotHistory>().SetFocus(false);
            }

            for (int i = group; i < his; i++)
            {
                var d = lstHistory[i];
                var dot = MNTXDotHistory.Load(m_GroupHistory).GetComponent<MNTXDotHistory>();
                dot.SetType(d.type);
                dot.SetOnClickCallback(() => { DoClickDotHistory(d); });

                bool focus = i == (his - 1);
                dot.SetFocus(focus);
            }
        }
        else if (group == his)
        {
            for (int i = 0; i < group; i++)
            {
                var d = lstHistory[i];
                var dot = m_GroupHistory.GetChild(i).GetComponent<MNTXDotHistory>();
                dot.SetType(d.type);
                dot.SetOnClickCallback(() => { DoClickDotHistory(d); });

                bool focus = i == (his - 1);
                dot.SetFocus(focus);
            }
        }

        // The open statistics popup receives lastPoint's total on every call.
        if (pTXTK != null)
        {
            DicePoint dp = lastPoint;
            pTXTK.AddResult(dp.total);
        }
    }

    /// <summary>
    /// Returns with nothing shown when the total is zero or less; showTotal also fills the point
    /// box.
    /// </summary>
    void SetDiceResult(long point, bool showTotal = false)
    {
        DicePoint dp = point;
        if (dp.total <= 0)
        {
            return;
        }

        // Puts the dice animation on its final frame before showing the three static dice sprites.
        m_DiceAnim.GotoLastFrame();

        m_ArrayDice[0].sprite = Util.LoadSpriteHighLow("dice_" + dp.p1);
        m_ArrayDice[0].gameObject.SetActive(true);

        m_ArrayDice[1].sprite = Util.LoadSpriteHighLow("dice_" + dp.p2);
        m_ArrayDice[1].gameObject.SetActive(true);

        m_ArrayDice[2].sprite = Util.LoadSpriteHighLow("dice_" + dp.p3);
        m_ArrayDice[2].gameObject.SetActive(true);

        if (showTotal)
        {
            SetBoxPointResult(dp.total);
        }
    }

    void SetBoxPointResult(long total)
    {
        m_TxtPoint.text = "" + total;
        m_GoBoxPoint.SetActive(true);
    }

    void SetEventInfo()
    {
        m_GoEvent.SetActive(false);
        if (inTop)
        {
            m_GoEvent.SetActive(true);
        }
    }

    /// <summary>
    /// Hides every element of the central area; each phase handler calls this first and then
    /// enables only its own boxes.
    /// </summary>
    void HideAllDiaContent()
    {
        m_Bat.SetActive(false);
        m_GoBoxBigTime.SetActive(false);
        m_GoBoxSmallTime.SetActive(false);
        m_GoBoxPoint.SetActive(false);
        m_GoBoxCan.SetActive(false);
        m_GoBoxDice.SetActive(false);
        foreach (var dice in m_ArrayDice)
        {
            dice.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets both boxes through DoReset, whereas ResetBoxBet only clears the typed amount of the
    /// box chosen by mType.
    /// </summary>
    void ResetBoxBetForResult()
    {
        m_BoxBetHigh.DoReset();
        m_BoxBetLow.DoReset();
    }

    void ResetBoxBet()
    {
        if (mType == MNTX.BetType.High)
        {
            m_BoxBetHigh.bet = 0;
            m_BoxBetHigh.SetTextBet("BET");
        }
        else if (mType == MNTX.BetType.Low)
        {
            m_BoxBetLow.bet = 0;
            m_BoxBetLow.SetTextBet("BET");
        }
    }

    void SetUIBoxBet()
    {
        m_BoxBetHigh.SetUI();
        m_BoxBetLow.SetUI();
    }

    /// <summary>
    /// Sets the looping animation on track 0 and its speed. The animation restarts only when the
    /// name differs, so repeated calls from Update with the same name leave the loop running. With
    /// no current track, both are simply set.
    /// </summary>
    void SetDiaAnim(string animationName, float timeScale)
    {
        TrackEntry current = m_DiaAnim.state.GetCurrent(0);
        if (current == null)
        {
            m_DiaAnim.state.SetAnimation(0, animationName, true);
            m_DiaAnim.state.TimeScale = timeScale;
            return;
        }

        string currentAnimation = current.Animation.Name;
        float currentSpeed = m_DiaAnim.state.TimeScale;

        if (!currentAnimation.Equals(animationName))
        {
            m_DiaAnim.state.SetAnimation(0, animationName, true);
        }

        if (currentSpeed != timeScale)
        {
            m_DiaAnim.state.TimeScale = timeScale;
        }
    }

    /// <summary>
    /// Speed presets: X0 plays "run 1" at 1, X1 plays "run 1" at 2, and X2 plays "run 2" at 3.
    /// </summary>
    void SetDiaAnimX0()
    {
        SetDiaAnim("run 1", 1);
    }

    void SetDiaAnimX1()
    {
        SetDiaAnim("run 1", 2);
    }

    void SetDiaAnimX2()
    {
        SetDiaAnim("run 2", 3);
    }

    /// <summary>
    /// Called from Awake. It wires the number pad, makes dice animation completion call
    /// ShowGameResult, loads both frame sheets, starts the can animation and hooks both boxes' bet
    /// buttons to DoClickBet.
    /// </summary>
    void InitData()
    {
        InitPanelNumber();

        m_DiceAnim.AddCompleteListener(() =>
        {
            ShowGameResult();
        });
        m_DiceAnim.SetFrames(Util.LoadSpriteFrames("sheet_taixiu_dice"));

        m_CanAnim.SetFrames(Util.LoadSpriteFrames("sheet_taixiu_can"));
        m_CanAnim.Play(-1, 0);

        m_BtnHand.Turn(drivenByHand);

        m_BoxBetHigh.SetOnBetClickCallback((MNTX.BetType bt) => { DoClickBet(bt); });
        m_BoxBetLow.SetOnBetClickCallback((MNTX.BetType bt) => { DoClickBet(bt); });
    }

    void InitPanelNumber()
    {
        // Cancel clears the typed amount, deselects the box and hides the pad.
        m_PanelNumber.SetOnCancelClickCallback(() =>
        {
            ResetBoxBet();
            mType = MNTX.BetType.None;
            m_PanelNumber.SetActive(false);
        });

        // Sends the selected box's amount with mType as an int. The pad stays open until
        // MNTX_DAT_CUA confirms the bet.
        m_PanelNumber.SetOnOKClickCallback(() =>
        {
            long bet = mType == MNTX.BetType.High ? m_BoxBetHigh.bet : m_BoxBetLow.bet;
            Game.main.session.MNTXBet((int)mType, bet, 0, arrayTicketXUsed);
        });

        m_PanelNumber.SetOnSelectClickCallback(() =>
        {
            ResetBoxBet();
        });

        m_PanelNumber.SetOnQuickClickCallback((long money) =>
        {
            if (mType == MNTX.BetType.High)
            {
                m_BoxBetHigh.AddBet(money);
            }
            else if (mType == MNTX.BetType.Low)
            {
                m_BoxBetLow.AddBet(money);
            }
        });

        // Digit entry works as follows. With part 0 or more, the amount becomes money * bet +
        // part, so bet 12 with money 10 and part 3 gives 123. A negative part divides by 10, so
        // 123 becomes 12. Input with no box selected is ignored.
        m_PanelNumber.SetOnNumberClickCallback((long money, long part) =>
        {
            if (mType == MNTX.BetType.High)
            {
                long bet = part >= 0 ? money * m_BoxBetHigh.bet + part : m_BoxBetHigh.bet / 10;
                m_BoxBetHigh.SetBet(bet);
            }
            else if (mType == MNTX.BetType.Low)
            {
                long bet = part >= 0 ? money * m_BoxBetLow.bet + part : m_BoxBetLow.bet / 10;
                m_BoxBetLow.SetBet(bet);
            }
        });

        // The pad stays hidden until DoClickBet opens it.
        m_PanelNumber.SetActive(false);
    }

    /// <summary>
    /// Only a positive amount shows a floating "+amount" coin label. It plays a sound, spawns the
    /// label 100 units below the effect panel anchor, slides it up over duration, waits lifeTime,
    /// fades it over 0.5 and destroys it.
    /// </summary>
    void AddMoneyEffect(long money, float duration = 1, float lifeTime = 0.5f)
    {
        if (money <= 0)
        {
            return;
        }

        //Hiệu ứng cộng tiền
        SoundHandler.main.PlaySFX("money");
        GameObject koin = Util.LoadPrefabWithParent("Prefabs/Game/KoinEffect", m_PanelEffect);
        KoinEffect script = koin.GetComponent<KoinEffect>();
        script.SetText("+" + Util.FormatKoinK(money), true);
        script.anchoredPosition = new Vector2(0, -100);
        script.rectTransform.DOAnchorPosY(0, duration).OnComplete(() =>
        {
            StartCoroutine(Util.Delay(() =>
            {
                script.canvasGroup.DOFade(0, 0.5f).OnComplete(() =>
                {
                    script.DoDestroy();
                });
            }, lifeTime));
        });
    }

    /// <summary>
    /// Runs after the base listener. A message the base claims returns true; every case here ends
    /// by returning false.
    /// </summary>
    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        if (base.ProcessSocketData(serviceId, data))
        {
            return true;
        }

        switch (serviceId)
        {
            // Snapshot with fixed indices: event flags and times at 0 to 3, packed durations at 4,
            // session at 5, box user counts and bets at 6 to 11, phase and its end time at 12 and
            // 13, balance, minimum bet and last point at 14 to 16, and optional player bet pairs
            // from 17.
            case IService.MNTX_GET_STATE:
                var resCS = ISocket.Parse<CommonVectorValue>(data);

                inEvent = resCS.lstIntValue[0] == 1;
                inTop = resCS.lstIntValue[1] == 1;
                // Millisecond values are divided by 1000 into seconds.
                secondsStart = resCS.lstIntValue[2] / 1000;
                secondsEnd = resCS.lstIntValue[3] / 1000;
                SetEventInfo();

                // Durations are packed as bet * 1000000 + quyvi * 1000 + wait. For example,
                // 30015005 gives timeBet 30, timeQuyvi 15 and timeWait 5.
                long times = resCS.lstIntValue[4];
                timeBet = times / 1000000;
                times = times % 1000000;
                timeQuyvi = times / 1000;
                timeWait = times % 1000;

                lastSession = resCS.lstIntValue[5];
                m_BoxBetHigh.countUser = resCS.lstIntValue[6];
                m_BoxBetLow.countUser = resCS.lstIntValue[7];
                m_BoxBetHigh.betMine = resCS.lstIntValue[8];
                m_BoxBetHigh.betTotal = resCS.lstIntValue[9];
                m_BoxBetLow.betMine = resCS.lstIntValue[10];
                m_BoxBetLow.betTotal = resCS.lstIntValue[11];

                int gameState = (int)resCS.lstIntValue[12];
                long endTimeState = resCS.lstIntValue[13] / 1000;

                balance = resCS.lstIntValue[14];

                betMin = resCS.lstIntValue[15];

                lastPoint = resCS.lstIntValue[16];

                // Eight bet/ticket pairs start at index 17 and end at indices 31 and 32; only the
                // bet values reach the number pad.
                List<long> playerBets = new List<long>();
                List<long> playerTicketX = new List<long>();
                if (resCS.lstIntValue.Count > 31)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        playerBets.Add(resCS.lstIntValue[17 + i * 2]);
                        playerTicketX.Add(resCS.lstIntValue[17 + i * 2 + 1]);
                    }
                }
                m_PanelNumber.InitData(betMin, playerBets);

                // Maps the server phase to mState; a phase matching none keeps the previous state.
                SetDiaAnimX0();
                if (gameState == IService.MNTX_DAT_CUA_REQ)
                {
                    mState = MNTX.State.Bet;
                }
                else if (gameState == IService.MNTX_GET_RESULT)
                {
                    mState = MNTX.State.SetResult;
                }
                else if (gameState == IService.MNTX_START)
                {
                    mState = MNTX.State.Shake;
                }

                // The stored balance is pushed only after a confirmed bet (246) and once the round
                // is in Bet.
                if (mState == MNTX.State.Bet && betSuccess)
                {
                    betSuccess = false;
                    GameData.main.SetBalance(balance);
                }
                else if (mState == MNTX.State.SetResult)
                {
                    ResetBoxBetForResult();
                }
                SetUIBoxBet();

                m_TxtSession.text = "#" + lastSession;

                // Only the first snapshot rebuilds the central area and starts a countdown from
                // the phase end time. Later snapshots update figures only, leaving the visible
                // phase to the round messages.
                if (onFirstOpen)
                {
                    HideAllDiaContent();

                    if (mState == MNTX.State.Bet)
                    {
                        runTimeBig = endTimeState;
                        m_GoBoxBigTime.SetActive(true);
                    }
                    else if (mState == MNTX.State.Shake)
                    {
                        runTimeSmall = endTimeState;
                        m_GoBoxSmallTime.SetActive(true);
                        m_GoBoxCan.SetActive(true);
                    }
                    else if (mState == MNTX.State.SetResult)
                    {
                        runTimeSmall = endTimeState;
                        m_GoBoxSmallTime.SetActive(true);
                        m_GoBoxDice.SetActive(true);
                        SetDiceResult(lastPoint, true);
                    }
                }
                onFirstOpen = false;
                break;
            case IService.MNTX_START:
                {
                    // Shake phase, timed with timeQuyvi from the last snapshot, so the countdown
                    // is 0 if no snapshot has arrived yet.
                    runTimeSmall = timeQuyvi;
                    HideAllDiaContent();
                    m_GoBoxSmallTime.SetActive(true);
                    m_GoBoxCan.SetActive(true);
                    SetDiaAnimX1();
                    mState = MNTX.State.Shake;
                }
                break;
            case IService.MNTX_GET_RESULT:
                {
                    // Result phase, timed with timeWait. The history entry is added here but drawn
                    // by ShowGameResult. Hand mode shows the dice under the cover and delays
                    // ShowGameResult by 10; otherwise the dice animation plays and its completion
                    // calls it.
                    var res = ISocket.Parse<GambPlayerResult>(data);

                    runTimeSmall = timeWait;
                    lastPoint = res.point;
                    diffMoney = res.money;
                    balance = res.balance;
                    GameData.main.SetBalance(balance, false);

                    AddHistoryData(lastPoint);
                    ResetBoxBetForResult();

                    HideAllDiaContent();
                    m_GoBoxSmallTime.SetActive(true);
                    m_GoBoxDice.SetActive(true);
                    if (drivenByHand)
                    {
                        m_Bat.SetActive(true);
                        SetDiceResult(lastPoint);
                        StartCoroutine(Util.Delay(() =>
                        {
                            ShowGameResult();
                        }, 10));
                    }
                    else
                    {
                        m_DiceAnim.Play(0, 0);
                    }
                    SetDiaAnimX0();
                    mState = MNTX.State.GetResult;
                }
                break;
            case IService.MNTX_DAT_CUA_REQ:
                {
                    // New bet phase: the timeBet countdown starts, both boxes are cleared and
                    // redrawn, title tweens reset, and only the big timer shows.
                    runTimeBig = timeBet;
                    ResetBoxBetForResult();
                    SetUIBoxBet();
                    HideAllDiaContent();
                    m_GoBoxBigTime.SetActive(true);
                    m_BoxBetHigh.ResetTweenTitle();
                    m_BoxBetLow.ResetTweenTitle();
                    mState = MNTX.State.Bet;
                }
                break;
            // Bet accepted. betSuccess makes the next Bet snapshot apply the balance.
            case IService.MNTX_DAT_CUA:
                {
                    ResetBoxBet();
                    mType = MNTX.BetType.None;
                    betSuccess = true;
                    m_PanelNumber.SetActive(false);
                }
                break;
            // (session, point) pairs; for example [101, p1, 102, p2] adds two entries in that
            // order before the dots are redrawn.
            case IService.MNTX_HISTORY:
                {
                    var res = ISocket.Parse<CommonVectorValue>(data);

                    int historyCount = res.lstIntValue.Count / 2;
                    for (int i = 0; i < historyCount; i++)
                    {
                        AddHistoryData(res.lstIntValue[i * 2 + 1], res.lstIntValue[i * 2]);
                    }

                    SetHistoryUI();
                }
                break;
            // Row count comes from the strings, three per row. Ints use a stride of eight per row,
            // of which the first seven are read, and the first two strings of each row are read.
            case IService.MNTX_MY_HISTORY:
                {
                    var res = ISocket.Parse<CommonVectorValue>(data);

                    int rowData = 3;
                    int rowInt = 8;
                    int count = res.lstStringValue.Count / rowData;
                    List<MNTXMyHistory> adapter = new List<MNTXMyHistory>();
                    for (int i = 0; i < count; i++)
                    {
                        MNTXMyHistory mh = new MNTXMyHistory();
                        mh.id = res.lstIntValue[i * rowInt];
                        mh.session = res.lstIntValue[i * rowInt + 1];
                        mh.time = res.lstIntValue[i * rowInt + 2];
                        mh.blindMin = res.lstIntValue[i * rowInt + 3];
                        mh.diffMoney = res.lstIntValue[i * rowInt + 4];
                        mh.refund = res.lstIntValue[i * rowInt + 5];
                        mh.betMoney = res.lstIntValue[i * rowInt + 6];
                        mh.gateBet = res.lstStringValue[i * rowData];
                        mh.gateResult = res.lstStringValue[i * rowData + 1];

                        adapter.Add(mh);
                    }
                    PopupMNTXMyHistory.Show(adapter);
                }
                break;
            case IService.MNTX_CHAT:
            case IService.MNTX_CHAT_HISTORY:
                {
                    // Strings come in pairs, one ChatData per pair, appended to the growing
                    // chatAdapter.
                    var res = ISocket.Parse<CommonVectorValue>(data);

                    int count = res.lstStringValue.Count / 2;
                    for (int i = 0; i < count; i++)
                    {
                        ChatData cd = new ChatData(res.lstStringValue[i * 2], res.lstStringValue[i * 2 + 1]);
                        chatAdapter.Add(cd);
                    }
                    m_PanelChat.SetAdapter(chatAdapter, true, 0.2f);
                }
                break;
            case IService.MNTX_TOP_MONEY:
                {
                    // Row count equals the string count; row i reads rank and money from ints i*2
                    // and i*2+1.
                    var res = ISocket.Parse<CommonVectorValue>(data);

                    int count = res.lstStringValue.Count;
                    List<MNTXTopMoney> adapter = new List<MNTXTopMoney>();
                    for (int i = 0; i < count; i++)
                    {
                        MNTXTopMoney m = new MNTXTopMoney();
                        m.rank = res.lstIntValue[i * 2];
                        m.money = res.lstIntValue[i * 2 + 1];
                        m.account = res.lstStringValue[i];
                        adapter.Add(m);
                    }

                    PopupMNTXTopMoney.Show(adapter, "taixiusv");
                }
                break;
            case IService.GAME_GUIDE:
                {
                    if (GameData.main.lastHelp.Equals("taixiusv"))
                    {
                        var resConf = ISocket.Parse<CommonString>(data);
                        PopupGameGuide.Show(resConf.value, "GAME GUIDE");
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Wiring happens in Awake, so callbacks exist before Start requests the result history.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        InitData();
    }

    protected override void Start()
    {
        Game.main.session.MNTXHistory();
    }

    /// <summary>
    /// Each frame, both countdowns lose the whole seconds elapsed. The big one also picks the
    /// dealer speed: above 10 gives X0, 1 to 5 gives X2, and anything else gives X1, so 8 remaining
    /// gives X1.
    /// </summary>
    protected override void Update()
    {
        if (runTimeBig > 0)
        {
            long tp = ITimer.GetTimePassInSeconds(runTimeBig.lastTicks);
            if (tp > 0)
            {
                runTimeBig -= tp;
                if (runTimeBig > 10)
                {
                    SetDiaAnimX0();
                }
                else if (runTimeBig > 0 && runTimeBig <= 5)
                {
                    SetDiaAnimX2();
                }
                else
                {
                    SetDiaAnimX1();
                }
            }
            // Splits the "ss" display into tens and units; a shorter string leaves both texts
            // unchanged.
            char[] ca = ITimer.GetTimeDisplay(runTimeBig.time, "ss").ToCharArray();
            if (ca.Length > 1)
            {
                m_TxtBigTimeTens.text = ca[0] + "";
                m_TxtBigTimeUnits.text = ca[1] + "";
            }
        }
        if (runTimeSmall > 0)
        {
            long tp = ITimer.GetTimePassInSeconds(runTimeSmall.lastTicks);
            if (tp > 0)
            {
                runTimeSmall -= tp;
            }
            m_TxtSmallTime.text = ITimer.GetTimeDisplay(runTimeSmall.time, "ss");
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the flag that Show sets.
        GameData.main.isMNTXActive = false;
    }

    /// <summary>
    /// Marks the game active and reuses a child named "PopupMNTX" under the minigame canvas.
    /// Failing that, it loads the prefab and names it so later lookups find it.
    /// </summary>
    public static PopupMNTX Show()
    {
        GameData.main.isMNTXActive = true;
        string popupName = "PopupMNTX";
        Transform canvas = Game.main.canvasManager.GetTransformMinigame();
        Transform transform = canvas.Find(popupName);
        if (transform == null)
        {
            GameObject go = Util.LoadPrefabWithParent("Prefabs/Game/" + popupName, canvas);
            go.name = popupName;
            transform = go.transform;
        }
        return transform.GetComponent<PopupMNTX>();
    }
}
