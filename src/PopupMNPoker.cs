/*
 * Runs a mini poker slot popup. Choosing a pot sets the bet. A pull takes the bet from the balance
 * locally and asks the server to play. The server's reply sets the balance, the win and where each
 * column stops, and then the reels start. Update spins the panel while a spin is active. The panel
 * then calls ShowGameResult, which plays the win effects, deals with any pending jackpot and calls
 * ResetGame, which pulls again in auto or quick mode. The onSpin and onResult flags block new
 * pulls and pot changes until a round ends.
 */
using System.Collections.Generic;
using bem.proto;
using DG.Tweening;
using UIEngine.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class PopupMNPoker : GameListener {
    /// <summary>
    /// While this is non-null, Update freezes the jackpot display. At the end of a round it is
    /// passed to GameScene.CheckJackpot, and whatever that returns is kept.
    /// </summary>
    public static CommonVectorValue JACKPOT_PROTO = null;

    [SerializeField]
    private Transform m_PanelEffect;
    [SerializeField]
    private SMPanelMain m_SMPanelMain;
    [SerializeField]
    private JackpotHandler m_Jackpot;
    [SerializeField]
    private ButtonOnOff m_BtnSpin;
    [SerializeField]
    private ButtonOnOff m_BtnQuick;
    [SerializeField]
    private ButtonOnOff m_BtnAuto;
    [SerializeField]
    private ButtonOnOff[] m_ArrayPot;

    private SMConfigData configData;
    /// <summary>
    /// Set by the play reply and cleared by ShowGameResult. Together with onResult it drives
    /// CheckWorking and PreventUpdateSpin.
    /// </summary>
    private bool onSpin = false;
    private bool onResult = false;
    private bool onQuick = false;
    private bool onAuto = false;
    private long betNow;
    private long winMoney;
    private List<int> lstCardIdResult = new List<int>();
    private List<long> lstEventRate = new List<long>();
    /// <summary>
    /// Starts empty so the first DoPotClick, made from InitData, is never skipped as a repeat.
    /// </summary>
    private string potIdNow = "";

    public void DoDestroy() {
        Destroy(gameObject);
    }

    public void DoClickGuide() {
        PopupMNPKGuide.Show();
    }

    public void DoClickHistory() {
        Game.main.session.MNPKHistory();
    }

    public void DoClickSpin() {
        PullHandle();
    }

    public void DoClickAutoSpin() {
        bool turnOn = !onAuto;
        // Set before the pull, so a pull that fails turns it off again.
        SetAutoPlay(turnOn);
        if (!turnOn)
            SetQuickPlay(false);
        else
            PullHandle();
    }

    public void DoClickQuickSpin() {
        bool turnOn = !onQuick;

        // Turning quick play on also turns auto play on and pulls. Turning quick play off leaves
        // auto play as it was.
        SetQuickPlay(turnOn);
        if (turnOn) {
            SetAutoPlay(true);
            PullHandle();
        }
    }

    private void DoPotClick(string id) {
        // Ignores a click on the pot already selected and any click during a round, so the bet
        // cannot change while a round runs.
        if (CheckWorking() || potIdNow.Equals(id))
            return;

        potIdNow = id;

        betNow = configData.GetBet(id).money;
        m_Jackpot.CopyMoneyData(GameData.main.GetJackpotFromCode(id), "X");

        foreach (ButtonOnOff btnOnOff in m_ArrayPot) {
            if (btnOnOff.id.Equals(id)) {
                btnOnOff.TurnOn();
                btnOnOff.textUI.GetComponent<Outline>().enabled = true;
            }
            else {
                btnOnOff.TurnOff();
                btnOnOff.textUI.GetComponent<Outline>().enabled = false;
            }
        }
    }

    private void InitData() {
        foreach (ButtonOnOff btnOnOff in m_ArrayPot) {
            long money = configData.GetBet(btnOnOff.id).money;
            btnOnOff.textUI.text = Util.FormatKoinAndRoundUp(money, 1000);
        }

        DoPotClick("minipoker1");

        m_SMPanelMain.SetMatrix(configData);
    }

    private void PullHandle() {
        // Ignored while a round is running. Otherwise the spin button is pressed and locked for
        // 0.2 seconds as feedback.
        if (CheckWorking())
            return;

        //+++
        m_BtnSpin.SetInteractable(false);
        m_BtnSpin.TurnOn();

        StartCoroutine(
            Util.Delay(() => {
                m_BtnSpin.SetInteractable(true);
                m_BtnSpin.TurnOff();
            }, 0.2f)
        );

        //---
        long moneyFinal = GameData.main.GetBalance() - betNow;
        // With a balance of 5000 and a bet of 10000 the result is -5000. A toast is shown and both
        // auto and quick play are turned off, so ResetGame does not pull again.
        if (moneyFinal < 0) {
            Toast.Show("You are not enough money to spin");
            ResetAction();
            return;
        }

        // The bet is taken from the shown balance at once. The MNPK_PLAY reply later overwrites it
        // with the server's balance.
        GameData.main.SetBalance(moneyFinal, true);
        Game.main.session.MNPKPlay(betNow);
    }

    private void CheckResultThenSpin() {
        // Quick play passes the panel a different set of spin values than normal play.
        if (onQuick)
            m_SMPanelMain.PrepareToSpin(2500, -700, 2400, 2400);
        else
            m_SMPanelMain.PrepareToSpin(2500, -250, 2300, 2300);

        onSpin = true;
        onResult = false;
    }

    private void ShowGameResult() {
        if (onResult)
            return;

        onSpin = false;
        onResult = true;

        // Delays are in seconds. A win with a known hand shows the label at 0, the money at 1 and
        // resets at 1.5. A win with no hand shows the money at 0 and resets at 0.5. A loss resets
        // at 0.
        float delay = 0;

        if (winMoney > 0) {
            PokerHand hand = PokerHandCheck.Check(lstCardIdResult);
            if (hand != null) {
                delay++;

                // A pair gets the fixed label shown here. Every other hand type uses its name from
                // PokerHandCheck.
                string name = hand.type == PokerHandCheck.Type.Pair ? "Pair Of J+" :
                    PokerHandCheck.GetNameFromType(hand.type, false);

                AddLabelEffect(name, 0.5f);
            }

            StartCoroutine(
                Util.Delay(() => {
                    AddMoneyEffect(winMoney, 1f);
                }, delay)
            );

            delay += 0.5f;
        }

        StartCoroutine(
            Util.Delay(() => {
                GameData.main.needUpdateBalanceUI = true;

                // A pending jackpot puts ResetGame off until the callback given to CheckJackpot
                // runs. Otherwise the next round may start at once.
                if (JACKPOT_PROTO != null) {
                    JACKPOT_PROTO = GameScene.CheckJackpot(JACKPOT_PROTO, () => {
                        ResetGame();
                    });
                }
                else {
                    ResetGame();
                }
            }, delay)
        );
    }

    private void ResetGame() {
        // onSpin is already false, so clearing onResult ends the round. This means PullHandle is
        // not blocked when auto or quick play starts the next pull.
        onResult = false;

        if (CheckAutoPlay() || onQuick)
            PullHandle();
    }

    //+++++++++++++++++++++ Button function
    private void SetAutoPlay(bool on) {
        onAuto = on;
        m_BtnAuto.Turn(on);
    }

    private void SetQuickPlay(bool on) {
        onQuick = on;
        m_BtnQuick.Turn(on);
    }

    //--------------------- Button function
    private int GetIndexResult(int colId, int idResult) {
        // Returns the position of the card id in the column's list from the config. It returns -1
        // when the list is missing or does not hold the id. If the id appears twice, the first
        // match is used.
        List<int> lstMatrix = configData.GetMatrixFromColId(colId);
        if (lstMatrix != null) {
            for (int i = 0; i < lstMatrix.Count; i++) {
                if (lstMatrix[i] == idResult)
                    return i;
            }
        }

        return -1;
    }

    private void ResetAction() {
        SetAutoPlay(false);
        SetQuickPlay(false);
    }

    private bool CheckAutoPlay() {
        return onAuto;
    }

    private bool CheckWorking() {
        return onSpin || onResult;
    }

    private bool PreventUpdateSpin() {
        return onResult || !onSpin;
    }

    private void AddMoneyEffect(long money, float duration = 1f, float lifeTime = 0.5f) {
        // Amounts of zero or less show nothing. Otherwise the text rises from y -100 to 0 over
        // duration, stays for lifeTime, fades out over 0.5 seconds and is destroyed.
        if (money <= 0)
            return;

        SoundHandler.main.PlaySFX("money", false);

        GameObject go = Util.LoadPrefabWithParent("Prefabs/Game/KoinEffect", m_PanelEffect);

        KoinEffect script = go.GetComponent<KoinEffect>();
        script.SetText("+" + Util.FormatKoinK(money), true);
        script.anchoredPosition = new Vector2(0, -100);

        script.rectTransform.DOAnchorPosY(0, duration).OnComplete(() => {
            StartCoroutine(
                Util.Delay(() => {
                    script.canvasGroup.DOFade(0, 0.5f).OnComplete(() => {
                        script.DoDestroy();
                    });
                }, lifeTime)
            );
        });
    }

    private void AddLabelEffect(string msg, float duration = 0.5f, float lifeTime = 1f) {
        // An empty message shows nothing. Otherwise the label shrinks from scale 1.5 to 1 over
        // duration, stays for lifeTime and is destroyed with no fade.
        if (string.IsNullOrEmpty(msg))
            return;

        GameObject go = Util.LoadPrefabWithParent("Prefabs/Game/LabelEffect", m_PanelEffect);

        LabelEffect script = go.GetComponent<LabelEffect>();
        script.SetText(msg, true);
        script.anchoredPosition = Vector2.zero;
        script.localScale = new Vector3(1.5f, 1.5f);

        script.rectTransform.DOScale(1, duration).OnComplete(() => {
            StartCoroutine(
                Util.Delay(() => {
                    script.DoDestroy();
                }, lifeTime)
            );
        });
    }

    public override bool ProcessSocketData(int serviceId, byte[] data) {
        // Messages the base class handles are skipped here. The ones handled here still return
        // false.
        if (base.ProcessSocketData(serviceId, data))
            return true;

        switch (serviceId) {
            case IService.GET_BOOM_EVENT:
                m_Jackpot.CopyMoneyData(GameData.main.GetJackpotFromCode(potIdNow), "X");
                break;

            case IService.MNPK_PLAY:
                CommonVectorValue cvValue = ISocket.Parse<CommonVectorValue>(data);

                // The reply is read as follows: index 1 is the new balance, index 5 is the win,
                // and indexes 6 to 10 are the card ids for columns 0 to 4.
                long balance = cvValue.lstIntValue[1];

                GameData.main.SetBalance(balance);
                winMoney = cvValue.lstIntValue[5];

                lstCardIdResult.Clear();
                // The card ids need at least 11 values. With fewer, no column result is set and
                // the card list stays empty, but the spin below still starts.
                if (cvValue.lstIntValue.Count > 10) {
                    for (int i = 6; i <= 10; i++) {
                        int colId = i - 6;
                        int idResult = (int)cvValue.lstIntValue[i];
                        int indexResult = GetIndexResult(colId, idResult);
                        m_SMPanelMain.SetResult(colId, indexResult);

                        lstCardIdResult.Add(idResult);
                    }
                }

                //process result
                CheckResultThenSpin();
                break;

            case IService.MNPK_HISTORY:
                CommonVectorValue cvHistory = ISocket.Parse<CommonVectorValue>(data);
                // Each record is 9 values: session, time, bet, money and five card ids. With 20
                // values, size is 2 and the last 2 values are ignored.
                int count = 9;
                int size = cvHistory.lstIntValue.Count / count;
                List<MNPKHistoryData> adapter = new List<MNPKHistoryData>();
                for (int i = 0; i < size; i++) {
                    MNPKHistoryData history = new MNPKHistoryData();
                    history.session = cvHistory.lstIntValue[i * count];
                    history.time = cvHistory.lstIntValue[i * count + 1];
                    history.bet = cvHistory.lstIntValue[i * count + 2];
                    history.money = cvHistory.lstIntValue[i * count + 3];

                    history.lstCardId.Clear();
                    history.lstCardId.Add((int)cvHistory.lstIntValue[i * count + 4]);
                    history.lstCardId.Add((int)cvHistory.lstIntValue[i * count + 5]);
                    history.lstCardId.Add((int)cvHistory.lstIntValue[i * count + 6]);
                    history.lstCardId.Add((int)cvHistory.lstIntValue[i * count + 7]);
                    history.lstCardId.Add((int)cvHistory.lstIntValue[i * count + 8]);
                    adapter.Add(history);
                }

                PopupMNPKHistory.Show(adapter);
                break;
        }

        return false;
    }

    protected override void Awake() {
        base.Awake();

        string gameCode = "minipoker";
        configData = GameData.main.GetSMConfigDataFromCode(gameCode);

        foreach (ButtonOnOff item in m_ArrayPot) {
            item.SetOnClickCallback((id) => {
                DoPotClick(id);
            });
        }

        m_SMPanelMain.SetCheckWorkingCallback(() => {
            return CheckWorking();
        });

        m_SMPanelMain.SetPreventUpdateSpinCallback(() => {
            return PreventUpdateSpin();
        });

        m_SMPanelMain.SetShowGameResultCallback(() => {
            ShowGameResult();
        });

        m_SMPanelMain.IniData(gameCode);
    }

    protected override void Start() {
        base.Start();

        InitData();
    }

    // Update is called once per frame
    protected override void Update() {
        //jackpot handle
        m_Jackpot.preventUpdate = JACKPOT_PROTO != null;

        if (!PreventUpdateSpin())
            m_SMPanelMain.DoSpin(Time.deltaTime);
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        GameData.main.isMNPKActive = false;
    }


    public static void Show() {
        // Marks the game as active even when the popup already exists. In that case nothing else
        // happens: the existing popup is not shown or reset.
        GameData.main.isMNPKActive = true;

        string componentName = "PopupMNPoker";

        Transform parent = Game.main.canvasManager.GetTransformMinigame();

        Transform trans = parent.Find(componentName);
        if (trans == null) {
            GameObject go = Util.LoadPrefabWithParent("Prefabs/Game/" + componentName, parent);
            go.name = componentName;
        }
    }
}
