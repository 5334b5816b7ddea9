/*
 * Runs a three-column slot minigame popup with selectable pay lines and several bet pots.
 * PullHandle checks the lines and the balance and sends a spin request. The server reply fills the
 * reel results and win records and sets onSpin. Update then drives the reel panel each frame until
 * the panel calls back into ShowGameResult. onSpin and onResult together block user actions
 * through CheckWorking, and ResetGame clears the round and starts the next spin when auto or quick
 * play is on.
 */
using System.Collections.Generic;
using bem.proto;
using DG.Tweening;
using UIEngine.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class PopupMNSMClub33 : GameListener
{
    /// <summary>
    /// Holds a pending jackpot payload. While it is non-null the jackpot display stops updating,
    /// big-win awards can show, and the end of a round goes through GameScene.CheckJackpot, whose
    /// return value replaces it.
    /// </summary>
    public static CommonVectorValue JACKPOT_PROTO;
    [SerializeField] private Transform m_PanelEffect;

    [SerializeField] private SMPanelMain m_SMPanelMain;

    [SerializeField] private JackpotHandler m_Jackpot;
    [SerializeField] private Text m_TxtLine;

    [SerializeField] private ButtonOnOff m_BtnSpin;
    [SerializeField] private ButtonOnOff m_BtnQuick;
    [SerializeField] private ButtonOnOff m_BtnAuto;
    [SerializeField] private ButtonOnOff[] m_ArrayPot;


    /// <summary>
    /// Zero-based pay line indices sent with each play request. Its count multiplies the bet, so 20
    /// lines at a bet of 100 cost 2000.
    /// </summary>
    private readonly List<int> lstIndexSelectLine = new List<int>();
    private readonly List<SMPayWinData> lstSMPayWinData = new List<SMPayWinData>();
    private SMConfigData smConfigData;
    private int[,] DIRECT_LINE;
    private string gamecodeChild = "";
    private string gamecodeParent = "";
    private bool onAuto;
    private bool onQuick;
    private bool onResult;
    private bool onSpin;

    public void DoDestroy()
    {
        Destroy(gameObject);
    }

    public void DoClickGuide()
    {
        PopupMNSMClub33Guide.Show();
    }

    public void DoClickTop()
    {
        PopupSMTop.Show(gamecodeChild);
    }

    public void DoClickHistory()
    {
        PopupSMHistory.Show(gamecodeParent);
    }

    public void DoClickSpin()
    {
        PullHandle();
    }

    public void DoClickAutoSpin()
    {
        var auto = !onAuto;
        // Set before the pull, so a pull that fails turns it off again.
        SetAutoPlay(auto);
        // Turning auto off also ends quick play; turning it on starts a spin at once.
        if (!auto)
            SetQuickPlay(false);
        else
            PullHandle();
    }

    public void DoClickQuickSpin()
    {
        // Turning quick on also forces auto on, so ResetGame keeps spinning; turning it off leaves
        // auto as it is.
        var quick = !onQuick;
        SetQuickPlay(quick);
        if (quick)
        {
            SetAutoPlay(true);
            PullHandle();
        }
    }

    public void DoClickSelectLine()
    {
        // Reuses the pay line popup if it already exists under the popup root, otherwise loads it,
        // then hands it the current selection. The change callback replaces the whole list and
        // refreshes the line count label.
        const string name = "PopupMNSMClub33SelectPayLine";
        var parentPopup = Game.main.canvasManager.transformPopup;
        var trans = parentPopup.Find(name);
        if (trans == null)
        {
            var popup = Util.LoadPrefabWithParent("Prefabs/Game/" + name, parentPopup);
            popup.name = name;
            trans = popup.transform;
        }

        trans.gameObject.SetActive(true);
        var script = trans.GetComponent<PopupSMSelectPayLine>();
        script.SetCheckWorkingCallback(() => { return CheckWorking(); });
        script.SetOnValueChanged(data =>
        {
            lstIndexSelectLine.Clear();
            lstIndexSelectLine.AddRange(data);
            m_TxtLine.text = lstIndexSelectLine.Count + " LINES";
        });
        script.SetListIndexSelected(lstIndexSelectLine);
    }

    /// <summary>
    /// Per-line bet of the selected pot, read from the config when a pot is chosen.
    /// </summary>
    private long betNow;

    private void DoPotClick(string id)
    {
        // Ignored during a spin or result and when the pot is already selected. Otherwise the bet,
        // jackpot display and button highlight all follow the new id.
        if (CheckWorking() || gamecodeChild.Equals(id))
            return;
        gamecodeChild = id;
        betNow = smConfigData.GetBet(id).money;
        m_Jackpot.CopyMoneyData(GameData.main.GetJackpotFromCode(id), "X");
        // Only the button whose id matches is turned on and outlined; every other one is turned
        // off.
        foreach (var item in m_ArrayPot)
            if (item.id.Equals(id))
            {
                item.TurnOn();
                item.textUI.GetComponent<Outline>().enabled = true;
            }
            else
            {
                item.TurnOff();
                item.textUI.GetComponent<Outline>().enabled = false;
            }
    }

    private void InitData()
    {
        InitSelectLine();
        InitDirectLine();
        foreach (var item in m_ArrayPot)
        {
            var money = smConfigData.GetBet(item.id).money;
            item.textUI.text = Util.FormatKoinAndRoundUp(money);
        }

        // Picks the default pot. Nothing is spinning yet and gamecodeChild is still empty, so the
        // guard in DoPotClick lets this call through.
        DoPotClick("minislot331");
        m_SMPanelMain.SetMatrix(smConfigData);
        m_TxtLine.text = lstIndexSelectLine.Count + " LINES";
    }

    private void InitSelectLine()
    {
        lstIndexSelectLine.Clear();
        // Selects all 20 lines by default, one per row of DIRECT_LINE.
        for (var i = 0; i < 20; i++)
            lstIndexSelectLine.Add(i);
    }

    private void InitDirectLine()
    {
        // One row per pay line index and one entry per column. During the result each entry is
        // passed as the second argument of SetWinAnim for that column; every value here is -1, 0
        // or 1.
        DIRECT_LINE = new[,]
        {
            {-1, -1, -1}, {0, 0, 0}, {1, 1, 1}, {-1, 1, -1}, {1, -1, 1}, {-1, 0, -1},
            {-1, 0, 1}, {1, 0, -1}, {0, 1, 0}, {0, -1, 0}, {1, 0, 1}, {-1, -1, 0},
            {0, 0, 1}, {0, 0, -1}, {1, 1, 0}, {0, -1, -1}, {1, 0, 0}, {-1, 0, 0},
            {0, 1, 1}, {-1, 1, 0}
        };
    }

    private void PullHandle()
    {
        if (CheckWorking())
            return;
        // The spin button is shown pressed and locked for 0.2 seconds whatever the outcome of the
        // checks below.
        m_BtnSpin.SetInteractable(false);
        m_BtnSpin.TurnOn();
        StartCoroutine(Util.Delay(() =>
        {
            m_BtnSpin.SetInteractable(true);
            m_BtnSpin.TurnOff();
        }, 0.2f));
        if (lstIndexSelectLine.Count <= 0)
        {
            Toast.Show("Select at least one pay line before spin");
            // ResetAction turns off auto and quick, so a failed check ends any automatic loop
            // instead of retrying.
            ResetAction();
            return;
        }

        var sum = GetSumBlind();
        var result = GameData.main.GetBalance() - sum;
        if (result < 0)
        {
            Toast.Show("You are not enough money to spin");
            ResetAction();
            return;
        }

        // The cost is taken from the local balance before the request; the server reply later
        // overwrites it with the end balance it sends.
        GameData.main.SetBalance(result);
        Game.main.session.MNSMClub33Play(betNow, lstIndexSelectLine);
    }

    private void CheckResultThenSpin()
    {
        // Quick play passes different spin parameters to the panel. Setting onSpin here is what
        // lets Update start calling DoSpin.
        if (onQuick)
            m_SMPanelMain.PrepareToSpin(2500, -700, 2400, 2400);
        else
            m_SMPanelMain.PrepareToSpin(2500, -250, 2300, 2300);
        onSpin = true;
        onResult = false;
    }

    private void ShowGameResult()
    {
        // Stops the panel from reporting the end more than once. onResult stays set, keeping
        // CheckWorking true, until ResetGame.
        if (onResult) return;
        onSpin = false;
        onResult = true;
        StartCoroutine(Util.Delay(() =>
        {
            GameData.main.needUpdateBalanceUI = true;
            long sumResult = 0;
            foreach (var item in lstSMPayWinData)
                sumResult += item.money;
            if (sumResult > 0)
                AddMoneyEffect(sumResult);
            // A big win needs at least 100 times the per-line bet, e.g. 10000 at a bet of 100, and
            // shows only while a jackpot payload is pending.
            if (sumResult >= betNow * 100)
                if (JACKPOT_PROTO != null)
                    PopupSMAward.ShowAwardBigwin(Util.GetNameFromCode(gamecodeParent), sumResult);
            foreach (var item in lstSMPayWinData)
            {
                m_SMPanelMain.SetLineData(item.index, true);
                // The win animation plays on the first numSymbol columns of the line's row.
                // Records with more symbols than the panel has columns get only the line
                // highlight.
                if (item.numSymbol <= m_SMPanelMain.GetNumColumn())
                    for (var i = 0; i < item.numSymbol; i++)
                    {
                        var direct = DIRECT_LINE[item.index, i];
                        m_SMPanelMain.SetWinAnim(i, direct, -1);
                    }
            }

            // One second after the win display the round ends. When a payload is pending it goes
            // through the jackpot check, so ResetGame waits for it.
            StartCoroutine(Util.Delay(() =>
            {
                if (JACKPOT_PROTO != null)
                    JACKPOT_PROTO = GameScene.CheckJackpot(JACKPOT_PROTO, () =>
                    {
                        ResetGame();
                    });
                else
                    ResetGame();
            }, 1f));
        }, 0.5f));
    }

    private void ResetGame()
    {
        onResult = false;
        // Chains the next spin; PullHandle runs its own line and balance checks and may stop the
        // loop.
        if (CheckAutoPlay() || onQuick)
            PullHandle();
    }

    private void SetAutoPlay(bool on)
    {
        onAuto = on;
        m_BtnAuto.Turn(on);
    }

    private void SetQuickPlay(bool on)
    {
        onQuick = on;
        m_BtnQuick.Turn(on);
    }

    private void ResetAction()
    {
        SetAutoPlay(false);
        SetQuickPlay(false);
    }

    private long GetSumBlind()
    {
        return betNow * lstIndexSelectLine.Count;
    }

    private bool CheckAutoPlay()
    {
        return onAuto;
    }

    private bool CheckWorking()
    {
        return onSpin || onResult;
    }

    private bool PreventUpdateSpin()
    {
        // True when the reels must not move: before the server reply, or once the result is
        // showing.
        return onResult || !onSpin;
    }

    private void AddMoneyEffect(long money, float duration = 1, float lifeTime = 0.5f)
    {
        // Spawns a floating coin label that rises from y -100 to 0 over duration, waits lifeTime,
        // fades for half a second and destroys itself.
        if (money <= 0)
            return;
        SoundHandler.main.PlaySFX("money");
        var item = Util.LoadPrefabWithParent("Prefabs/Game/KoinEffect", m_PanelEffect);
        var script = item.GetComponent<KoinEffect>();
        script.SetText("+" + Util.FormatKoinK(money), true);
        script.anchoredPosition = new Vector2(50, -100);
        script.rectTransform.DOAnchorPosY(0, duration)
            .OnComplete(() =>
            {
                StartCoroutine(Util.Delay(() =>
                {
                    script.canvasGroup.DOFade(0, 0.5f)
                        .OnComplete(() => { script.DoDestroy(); });
                }, lifeTime));
            });
    }


    #region SocketListener Implementations

    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        // Services the base class handles stop here. The cases below return false after handling.
        if (base.ProcessSocketData(serviceId, data)) return true;
        switch (serviceId)
        {
            #region 3561 merge data 

            case IService.GET_BOOM_EVENT:
            {
                // Refreshes the jackpot display for the currently selected pot.
                m_Jackpot.CopyMoneyData(GameData.main.GetJackpotFromCode(gamecodeChild), "X");
                break;
            }

            #endregion

            #region 4011 mnslevis33

            case IService.MNSM_CLUB33_PLAY:
            {
                var serverResponse = ISocket.Parse<CommonVectorValue>(data);
                var gamecode = (int) serverResponse.lstIntValue[0];
                var bet = serverResponse.lstIntValue[1];
//                 0:gameCode, 1:bet, 2->4:Matrix, 5->size:sMQPayWinData, size: newMoney
                var endBalance = serverResponse.lstIntValue[serverResponse.lstIntValue.Count - 1];
                // The server's end balance replaces the amount deducted locally in PullHandle.
                GameData.main.SetBalance(endBalance);
                for (var i = 2; i < 5; i++)
                {
                    var index = i - 2;
                    var symbolIndex = (int) serverResponse.lstIntValue[i];
                    m_SMPanelMain.SetResult(index, symbolIndex);
                }

                var size = 4;
                lstSMPayWinData.Clear();
                // Takes the count, subtracts five header values and the trailing balance, then
                // divides by four values per record. For example, a reply of 14 values holds (14 -
                // 6) / 4 = 2 records.
                var numRecord = (serverResponse.lstIntValue.Count - 6) / size;
                for (var i = 0; i < numRecord; i++)
                {
                    var lineIndex = (int) serverResponse.lstIntValue[5 + i * size + 0];
                    var lineMoney = serverResponse.lstIntValue[5 + i * size + 1];
                    var numSymbol = (int) serverResponse.lstIntValue[5 + i * size + 2];
                    var symbolIndex = (int) serverResponse.lstIntValue[5 + i * size + 3];
                    lstSMPayWinData.Add(new SMPayWinData(lineIndex, lineMoney, symbolIndex, numSymbol));
                }

                // Results are stored before spinning, so the reels can stop on them and
                // ShowGameResult can read the wins.
                CheckResultThenSpin();
                break;
            }

            #endregion
        }

        return false;
    }

    #endregion

    #region Monobehaviors

    protected override void Awake()
    {
        base.Awake();
        gamecodeParent = "minislot33";
        // The config is loaded here so it exists when Start calls InitData.
        smConfigData = GameData.main.GetSMConfigDataFromCode(gamecodeParent);
        foreach (var item in m_ArrayPot)
            item.SetOnClickCallback(id =>
            {
                DoPotClick(id);
            });
        m_SMPanelMain.SetCheckWorkingCallback(() => { return CheckWorking(); });
        m_SMPanelMain.SetPreventUpdateSpinCallback(() => { return PreventUpdateSpin(); });
        m_SMPanelMain.SetShowGameResultCallback(() => { ShowGameResult(); });
        m_SMPanelMain.IniData(gamecodeParent);
    }

    protected override void Start()
    {
        base.Start();
        InitData();
    }

    protected override void Update()
    {
        // The jackpot display is frozen while a payload is pending. The reels advance only between
        // the server reply and the result.
        m_Jackpot.preventUpdate = JACKPOT_PROTO != null;
        if (!PreventUpdateSpin())
            m_SMPanelMain.DoSpin(Time.deltaTime);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the active flag that Show sets.
        GameData.main.isMNSMClub33Active = false;
    }

    #endregion

    #region Static

    public static void Show()
    {
        // Sets the active flag, then reuses an existing popup under the minigame root or loads a
        // new one. It does not call SetActive on an existing popup.
        GameData.main.isMNSMClub33Active = true;
        const string name = "PopupMNSMClub33";
        var parentPopup = Game.main.canvasManager.GetTransformMinigame();
        var trans = parentPopup.Find(name);
        if (trans == null)
        {
            var popup = Util.LoadPrefabWithParent("Prefabs/Game/" + name, parentPopup);
            popup.name = name;
            trans = popup.transform;
        }
    }

    #endregion
}
