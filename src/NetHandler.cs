/*
 * Buffers plain net events, web responses and socket messages in three lists and handles them on
 * the main thread each frame. Handling updates shared game data, shows popups or toasts, switches
 * scenes, and passes most items on to every active GameListener in Game.main.listeners.
 * ShowLoading shows a loading overlay, which is hidden when a response arrives or after a
 * five-second timeout, unless infinity mode is on. Socket errors and reachability changes set a
 * reconnect flag, and a once-per-second check turns it into a session Connect call. While a scene
 * change is pending, all per-frame work pauses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleJSON;
/// <summary>
/// Kept alive across scene loads and registered as Game.main.netHandler in Awake; Create spawns it
/// from a prefab.
/// </summary>
public class NetHandler : MonoBehaviour {

    [SerializeField]
    private GameObject m_GoLoading;
    [SerializeField]
    private GameObject m_GoCircle;
    [SerializeField]
    private Text m_TvLoading;

    /// <summary>
    /// Target scene for the LoadScene coroutine, set just before the coroutine starts.
    /// </summary>
    private string nextScene = "";
    /// <summary>
    /// Pending items, handled first-in first-out in Update; each is removed after its handler runs,
    /// even if the handler throws.
    /// </summary>
    private List<SocketData> lstQueueSocketData = new List<SocketData>();
    private List<HttpResponseData> lstQueueHttpResponseData = new List<HttpResponseData>();
    private List<NetData> lstQueueNetData = new List<NetData>();

    private const float TIMEOUT_SEC = 5f;

    private NetworkReachability lastReachability;
    /// <summary>
    /// Reconnect request; CheckReconnect consumes it on its next one-second tick and calls Connect.
    /// </summary>
    private bool tryConnectSocket = false;
    /// <summary>
    /// True from LoadScene until one frame after the scene load; Update does nothing while it is
    /// set.
    /// </summary>
    private bool isChangeScene = false;
    /// <summary>
    /// When set, the overlay ignores the timeout and responses do not hide it; HideLoading clears
    /// it.
    /// </summary>
    private bool infinity = false;
    /// <summary>
    /// Seconds the overlay has been visible since the last reset.
    /// </summary>
    private float timeout = 0;
    /// <summary>
    /// Accumulator that throttles CheckReconnect to roughly once per second.
    /// </summary>
    private float timeCheckReconect = 0;
    /// <summary>
    /// One-shot handler run when the overlay times out; cleared after it fires.
    /// </summary>
    private Callback notReceiveDataCB = null;

    public delegate void Callback();
    
	#region public FUNCTION
    /// <summary>
    /// Replaces any earlier handler; the handler runs at most once, on the next timeout.
    /// </summary>
    public void SetNotReceiveDataCallback(Callback func) {
        notReceiveDataCB = func;
    }

    /// <summary>
    /// Sets isChangeScene before starting the coroutine, so Update stops handling queued data
    /// against the old scene during the switch.
    /// </summary>
    public void LoadScene(string nextScene, Callback onLoadSceneSuccess = null)
    {
        this.nextScene = nextScene;
        this.isChangeScene = true;
        StartCoroutine(LoadScene(onLoadSceneSuccess));
    }

    /// <summary>
    /// Hides the overlay, which also clears infinity and the text, requests a single-mode load,
    /// waits one frame, then unblocks Update and runs the callback.
    /// </summary>
    IEnumerator LoadScene(Callback onLoadSceneSuccess = null)
    {
        HideLoading();
        SceneManager.LoadScene(nextScene, LoadSceneMode.Single);
        // A non-async LoadScene completes on the following frame, so the callback runs once the
        // new scene is in place.
        yield return null;

        isChangeScene = false;
        if (onLoadSceneSuccess != null)
            onLoadSceneSuccess.Invoke();
    }

    /// <summary>
    /// The default empty string clears the label.
    /// </summary>
    public void SetLoadingContent(string content = "")
    {
        m_TvLoading.text = content;
    }

    public void SetInfinity(bool infinity)
    {
        this.infinity = infinity;
    }

    /// <summary>
    /// A delay of zero or less resets the overlay through HideLoading and then shows the overlay
    /// and spinner at once. Because that reset clears infinity and the text, SetInfinity and
    /// SetLoadingContent must be called after it. A positive delay restarts the timeout clock and,
    /// only if the overlay is hidden, shows it and schedules the spinner. If the overlay is already
    /// shown, the earlier spinner schedule stands.
    /// </summary>
    public void ShowLoading(float delay = 1f)
    {
        if (delay <= 0)
        {
            HideLoading();
            m_GoLoading.SetActive(true);
            m_GoCircle.SetActive(true);
        }
        else
        {
            timeout = 0f;
            if (!m_GoLoading.activeSelf)
            {
                m_GoLoading.SetActive(true);
                m_GoCircle.SetActive(false);
                Invoke("ActiveCircle", delay);
            }
        }
    }

    public void ShowLoadingNow()
    {
        ShowLoading(0f);
    }

    /// <summary>
    /// Cancels any pending spinner, stops the timeout clock and resets infinity and text, so every
    /// hide returns the overlay to its default state.
    /// </summary>
    public void HideLoading()
    {
        CancelInvoke("ActiveCircle");
        timeout = 0f;
        m_GoLoading.SetActive(false);
        m_GoCircle.SetActive(false);
        SetInfinity(false);
        SetLoadingContent();
    }

    void ActiveCircle()
    {
        m_GoCircle.SetActive(true);
    }

    /// <summary>
    /// Runs only while the overlay is visible. Example: at a steady 45 fps each frame adds about
    /// 0.022 s, so after about 225 frames the timeout reaches 5 s. Unless infinity is set, the
    /// overlay then hides and the stored handler fires once.
    /// </summary>
    void CheckTimeout(float deltaTime)
    {
        if (m_GoLoading.activeSelf)
        {
            timeout += deltaTime;
            if (timeout >= TIMEOUT_SEC && !infinity)
            {
                HideLoading();
                if (notReceiveDataCB != null)
                {
                    notReceiveDataCB.Invoke();
                    notReceiveDataCB = null;
                }
            }
        }
    }
    #endregion

    #region HANDLE NET DATA
    /// <summary>
    /// Update handles the item on its next unblocked frame.
    /// </summary>
    public void QueueNetData(int id, object data)
    {
		lstQueueNetData.Add(new NetData(id, data));
	}

    /// <summary>
    /// Id 2 carries a two-string array, signature then signed data, and goes to purchase
    /// verification without reaching listeners; every other id goes to the listeners.
    /// </summary>
    public void ProcessNetData(int id, System.Object data)
    {
        if (id == 2)
        {
            // The cast throws if the data is not a string array; Update catches it, hides the
            // overlay and drops the item.
            string[] d = (string[])data;
            string signature = d[0];
            string signedData = d[1];
            string bundleID = "YOUR_BUNDLE_ID";
            Game.main.session.VeryfyIAP(signature, signedData, bundleID);
            return;
        }

        SendNetDataToScene(id, data);
	}

    /// <summary>
    /// Count is read once before the loop; inactive or disabled listeners are skipped. The web and
    /// socket variants below use the same pattern.
    /// </summary>
    void SendNetDataToScene(int id, object data)
    {
        int count = Game.main.listeners.Count;
        for (int idx = 0; idx < count; idx++)
        {
            GameListener listener = Game.main.listeners[idx];
            if (listener.isActiveAndEnabled)
                listener.ProcessNetData(id, data);
        }
    }
    #endregion
    #region HANDLE HTTP RESPONSE DATA
    public void QueueHttpResponseData(int id, string data)
    {
        lstQueueHttpResponseData.Add(new HttpResponseData(id, data));
	}

	/// <summary>
	/// Unless infinity mode is on, any web response hides the overlay first.
	/// </summary>
	public void ProcessHttpResponseData(int id, string data)
	{
        if (!infinity)
            HideLoading();

        // Avatar upload replies are JSON with status and message: the message is always toasted,
        // and listeners see the reply only when status is 1.
        if (id == HttpResponseData.UPLOAD_AVATAR)
        {
            JSONNode jsonData = JSON.Parse(data);
            int status = jsonData["status"].AsInt;
            Toast.Show(jsonData["message"].Value);
            if (status == 1)
                SendHttpResponseDataToScene(id, data);
        }
        else
        {
            SendHttpResponseDataToScene(id, data);
        }
	}

    void SendHttpResponseDataToScene(int id, string data)
    {
        int count = Game.main.listeners.Count;
        for (int idx = 0; idx < count; idx++)
        {
            GameListener listener = Game.main.listeners[idx];
            if (listener.isActiveAndEnabled)
                listener.ProcessHttpResponseData(id, data);
        }
    }
    #endregion
    #region HANDLE SOCKET DATA
    public void QueueSocketData(int serviceId, byte[] data)
    {
        lstQueueSocketData.Add(new SocketData(serviceId, data));
    }

    /// <summary>
    /// IService.NeedHideLoading decides whether a service hides the overlay, and infinity mode
    /// overrides it. Each case updates GameData, opens UI or drives the connection. Only some cases
    /// pass data to listeners, and the default case passes on every service not listed.
    /// </summary>
    public void ProcessSocketData(int serviceId, byte[] data)
    {
        if (IService.NeedHideLoading(serviceId) && !infinity)
            HideLoading();

        switch (serviceId)
        {
            case IService.LOGIN:
            case IService.GET_RESUME_INFO:
                {
                    // When the reply asks for a seed, the seed is stored and sent back through
                    // TransmitAuth, and listeners are not told.
                    bem.proto.LoginResponse m = ISocket.Parse<bem.proto.LoginResponse>(data);
                    if (m.genSeed)
                    {
                        GameData.main.seedCode = m.seedCode;
                        Game.main.session.TransmitAuth(m.seedCode);
                    }
                    else
                    {
                        // Cleared before refilling so disabled games from an earlier login do not
                        // linger.
                        GameData.main.lstGameDisable.Clear();
                        if (m.lstDisableGame != null && m.lstDisableGame.Count > 0)
                            GameData.main.lstGameDisable.AddRange(m.lstDisableGame);

                        GameData.main.SetLoginInfo(m);
                        SendSocketDataToScene(serviceId, data);
                    }
                    break;
                }

            case IService.UPDATE_NOTIFY:
                {
                    bem.proto.CommonVectorValue m = ISocket.Parse<bem.proto.CommonVectorValue>(data);
                    // The first integer is the unread message count, narrowed to int.
                    GameData.main.unreadMsg = (int)m.lstIntValue[0];
                    break;
                }

            case IService.UPDATE_BALANCE:
                {
                    bem.proto.CommonVectorValue vector = ISocket.Parse<bem.proto.CommonVectorValue>(data);
                    long balance = vector.lstIntValue[0];
                    // Passes true as the second argument; GET_BOOM_AWARD calls SetBalance without
                    // it.
                    GameData.main.SetBalance(balance, true);
                    SendSocketDataToScene(serviceId, data);
                    break;
                }

            case IService.TOPUP_WITH_CARD:
                {
                    bem.proto.CommonVectorValue vector = ISocket.Parse<bem.proto.CommonVectorValue>(data);
                    long balance = vector.lstIntValue[0];
                    string message = vector.lstStringValue[0];
                    GameData.main.SetBalance(balance, true);
                    JSONNode jsonData = JSON.Parse(message);
                    // The string may be JSON; when it has a message field, that value is shown,
                    // otherwise the raw string is.
                    PopupConfirm.Show(jsonData["message"] != null ? jsonData["message"].Value : message, "NOTICE", "OK", "", "", null, null, null, false, false);
                    break;
                }

            case IService.ERROR:
                {
                    bem.proto.CommonString m = ISocket.Parse<bem.proto.CommonString>(data);
                    if (!string.IsNullOrEmpty(m.value))
                    {
                        Toast.Show(m.value, 4f, 0f);
                    }
                    break;
                }

            case IService.MSG_SLIDER:
                {
                    bem.proto.CommonString m = ISocket.Parse<bem.proto.CommonString>(data);
                    if (!string.IsNullOrEmpty(m.value))
                    {
                        SliderMessage.AddPriorityMsg(m.value);
                    }
                    break;
                }

            case IService.GET_BOOM_EVENT:
                {
                    bem.proto.CommonVectorValue vector = ISocket.Parse<bem.proto.CommonVectorValue>(data);
                    // The integer list holds two values per game code, money then rate. Example:
                    // codes [a, b] with ints [100, 2, 300, 5] give a money 100, rate 2 and b money
                    // 300, rate 5. A missing jackpot entry is created and registered before it is
                    // filled.
                    int count = vector.lstStringValue.Count;
                    for (int i = 0; i < count; i++)
                    {
                        string gamecode = vector.lstStringValue[i];
                        long money = vector.lstIntValue[i * 2];
                        long xRate = vector.lstIntValue[i * 2 + 1];
                        MoneyData jackpot = GameData.main.GetJackpotFromCode(gamecode);
                        if (jackpot == null)
                        {
                            jackpot = new MoneyData();
                            GameData.main.SetJackpot(gamecode, jackpot);
                        }
                        jackpot.gamecode = gamecode;
                        jackpot.money = money;
                        jackpot.xRate = xRate;
                    }
                    SendSocketDataToScene(serviceId, data);
                    break;
                }

            case IService.GET_BOOM_AWARD:
                {
                    bem.proto.CommonVectorValue vector = ISocket.Parse<bem.proto.CommonVectorValue>(data);
                    // The vector becomes a JackpotAward through the assignment; a negative balance
                    // leaves the stored balance alone.
                    JackpotAward award = vector;
                    if (award.balance >= 0)
                        GameData.main.SetBalance(award.balance);

                    // The raw vector goes to the game whose code contains the matched text; codes
                    // matching none of the three are not stored.
                    if (award.gamecode.Contains("slotmachine"))
                        GameSlotScene.JACKPOT_PROTO = vector;
                    else if (award.gamecode.Contains("minislot33"))
                        PopupMNSMClub33.JACKPOT_PROTO = vector;
                    else if (award.gamecode.Contains("minipoker"))
                        PopupMNPoker.JACKPOT_PROTO = vector;
                    break;
                }

            case IService.CASHOUT_CARD:
            case IService.CASHOUT_ITEM:
            case IService.MSG_POPUP:
                {
                    bem.proto.CommonString m = ISocket.Parse<bem.proto.CommonString>(data);
                    if (!string.IsNullOrEmpty(m.value))
                    {
                        PopupConfirm.Show(m.value, "NOTICE", "OK", "", "", null, null, null, false, false);
                    }
                    break;
                }

            // Another session took the account: set the flag, clear the saved login and return to
            // the home scene.
            case IService.DUPLICATE_LOGIN:
                {
                    GameData.main.isX2Login = true;
                    GamePrefs.Logout();
                    LoadScene("HomeScene");
                    break;
                }

            // A fresh connection clears the retry flag and forces a new login from the home scene.
            // Listeners of the current scene still get this message, because the switch completes
            // only on a later frame.
            case IService.SOCKET_CONNECT_SUCCESS:
                {
                    tryConnectSocket = false;
                    HideLoading();
                    GamePrefs.isLoggedIn = false;
                    LoadScene("HomeScene");
                    SendSocketDataToScene(serviceId, data);
                    break;
                }

            // Shows the overlay at once with a reconnect text, set after ShowLoadingNow because
            // that call clears the text. Below 15 attempts, the flag makes CheckReconnect call
            // Connect within about a second. At exactly 15 the counter resets to 0 and a popup
            // offers quitting, or a retry that re-arms the flag only if the socket is not
            // connected. Above 15 nothing else happens.
            case IService.SOCKET_ERROR:
                {
                    ShowLoadingNow();
                    SetLoadingContent("reconnecting...");
                    if (Game.main.session.countConnect < 15)
                    {
                        tryConnectSocket = true;
                        return;
                    }
                    else if (Game.main.session.countConnect == 15)
                    {
                        tryConnectSocket = false;
                        Game.main.session.countConnect = 0;
                        string notice = "Cannot connect to destination host.";
                        if (Application.internetReachability == NetworkReachability.NotReachable)
                            notice += "\nNo internet. Try checking your Wi-Fi or Mobile data.";
                        string button1Title = "Exit Game";
                        PopupConfirm.Show(notice, "NOTICE",
                            button1Title, "Retry",
                            "", delegate ( GameObject go ) {
                                Application.Quit();
                            },
                            delegate ( GameObject go ) {
                                tryConnectSocket = !Game.main.session.CheckSocketConnected();
                            }, null, true, false);
                    }
                    break;
                }

            case IService.SOCKET_DISCONNECT_READ:
                {
                    Game.main.session.Connect();
                    break;
                }

            case IService.SOCKET_SERVER_NULL:
                {
                    // Avoids reloading the splash scene when it is already active.
                    if (!Util.IsActiveSceneSameAs("SplashScene"))
                        LoadScene("SplashScene");
                    break;
                }

            case IService.PONG:
                {
                    // Answers the server's ping through the session.
                    Game.main.session.SendPong();
                    break;
                }

            case IService.JOIN_TABLE:
                {
                    bem.proto.JoinTableResponse m = ISocket.Parse<bem.proto.JoinTableResponse>(data);
                    GameScene.DoJoinTable(m, false);
                    break;
                }

            case IService.MNTX_GET_STATE:
                {
                    // isMNTXJoin is one-shot: the first state after joining opens the popup unless
                    // it is already active. Every state message still reaches listeners.
                    if (GameData.main.isMNTXJoin)
                    {
                        GameData.main.isMNTXJoin = false;
                        if (!GameData.main.isMNTXActive)
                            PopupMNTX.Show();
                    }
                    SendSocketDataToScene(serviceId, data);
                    break;
                }

            case IService.GET_SHOP_CONFIG:
                {
                    bem.proto.ListAction m = ISocket.Parse<bem.proto.ListAction>(data);
                    GameData.main.shopConfig.ParseAll(m);
                    break;
                }

            case IService.GET_MORE_CONFIG:
                {
                    bem.proto.CommonVectorValue m = ISocket.Parse<bem.proto.CommonVectorValue>(data);
                    GameData.main.moreConfig.SetConfig(m.lstIntValue);
                    break;
                }

            case IService.SHOP_CARD_CONFIG:
                {
                    bem.proto.CommonVectorValue m = ISocket.Parse<bem.proto.CommonVectorValue>(data);
                    GameData.main.shopConfig.ParseCardTopup(m);
                    break;
                }

            case IService.SM1_GETCONFIG:
            case IService.SM2_GETCONFIG:
            case IService.SM3_GETCONFIG:
            case IService.SM4_GETCONFIG:
                {
                    string gamecode = "";
                    if (serviceId == IService.SM1_GETCONFIG)
                        gamecode = "slotmachine1";
                    else if (serviceId == IService.SM2_GETCONFIG)
                        gamecode = "slotmachine2";
                    else if (serviceId == IService.SM3_GETCONFIG)
                        gamecode = "slotmachine3";
                    else if (serviceId == IService.SM4_GETCONFIG)
                        gamecode = "slotmachine4";

                    if (string.IsNullOrEmpty(gamecode))
                        return;

                    // The config entry is created on first use and reset on each reply, so old
                    // rules or bets never mix with the new ones.
                    SMConfigData configData = GameData.main.GetSMConfigDataFromCode(gamecode);
                    if (configData == null)
                    {
                        configData = new SMConfigData();
                        GameData.main.SetSMConfigData(gamecode, configData);
                    }
                    configData.DoReset();

                    bem.proto.ListAction m = ISocket.Parse<bem.proto.ListAction>(data);
                    // Actions are positional: 0 is rules, 1 is a matrix of width 5, 2 is special
                    // rules and 3 is bets. A null vector skips its slot, but the index still
                    // advances, so later sections keep their meaning; extra actions are ignored.
                    for (int i = 0; i < m.aAction.Count; i++)
                    {
                        bem.proto.CommonVectorValue vector = ISocket.Parse<bem.proto.CommonVectorValue>(m.aAction[i].data);
                        if (vector != null)
                        {
                            if (i == 0)
                            {
                                configData.ParseRuler(vector);
                            }
                            else if (i == 1)
                            {
                                configData.ParseMatrix(5, vector);
                            }
                            else if (i == 2)
                            {
                                configData.ParseSpecialRuler(vector);
                            }
                            else if (i == 3)
                            {
                                configData.ParseBet(serviceId, vector);
                            }
                        }
                    }
                    // The machine's room opens on its config.
                    GameData.main.gamecodeParent = gamecode;
                    // LoadScene blocks further socket items until the room is loaded, while
                    // listeners of the current scene still receive this reply.
                    LoadScene("SlotMachineRoom");
                    SendSocketDataToScene(serviceId, data);
                    break;
                }

            case IService.MNSM_CLUB33_STATUS:
                {
                    // Ignored while the popup is open, so its config is not reset under it.
                    if (GameData.main.isMNSMClub33Active)
                        return;

                    string gamecode = "minislot33";

                    SMConfigData configData = GameData.main.GetSMConfigDataFromCode(gamecode);
                    if (configData == null)
                    {
                        configData = new SMConfigData();
                        GameData.main.SetSMConfigData(gamecode, configData);
                    }
                    configData.DoReset();

                    bem.proto.ListAction m = ISocket.Parse<bem.proto.ListAction>(data);
                    // Same positional layout as the slot machines, but with a matrix width of 3,
                    // bets in action 2 and no special rules.
                    for (int i = 0; i < m.aAction.Count; i++)
                    {
                        bem.proto.CommonVectorValue vector = ISocket.Parse<bem.proto.CommonVectorValue>(m.aAction[i].data);
                        if (vector != null)
                        {
                            if (i == 0)
                            {
                                configData.ParseRuler(vector);
                            }
                            else if (i == 1)
                            {
                                configData.ParseMatrix(3, vector);
                            }
                            else if (i == 2)
                            {
                                configData.ParseBet(serviceId, vector);
                            }
                        }
                    }
                    PopupMNSMClub33.Show();
                    break;
                }

            case IService.MNPK_STATUS:
                {

                    if (GameData.main.isMNPKActive)
                        return;

                    string gamecode = "minipoker";

                    SMConfigData configData = GameData.main.GetSMConfigDataFromCode(gamecode);
                    if (configData == null)
                    {
                        configData = new SMConfigData();
                        GameData.main.SetSMConfigData(gamecode, configData);
                    }
                    configData.DoReset();

                    bem.proto.CommonVectorValue vector = ISocket.Parse<bem.proto.CommonVectorValue>(data);
                    // Bets for the three levels sit at integer positions 8, 9 and 10 of the reply.
                    configData.SetBet("minipoker1", vector.lstIntValue[8]);
                    configData.SetBet("minipoker2", vector.lstIntValue[9]);
                    configData.SetBet("minipoker3", vector.lstIntValue[10]);

                    int idxFirst = -1;

                    // Fills five rows with Util.Shuffle results, redrawing each row until its
                    // first value differs from the previous row's, so adjacent rows never start
                    // alike. idxFirst starts at -1, so the first row is not compared with a real
                    // value.
                    for (int i = 0; i < 5; i++)
                    {
                        List<int> line = Util.Shuffle(0, 52, 1);

                        while(line[0] == idxFirst)
                            line = Util.Shuffle(0, 52, 1);

                        idxFirst = line[0];   

                        configData.SetMatrix(i, line);
                    }
                    PopupMNPoker.Show();
                    break;
                }

            default:
                {
                    SendSocketDataToScene(serviceId, data);
                    break;
                }
        }
    }

    void SendSocketDataToScene(int serviceId, byte[] data)
    {
        int count = Game.main.listeners.Count;
        for (int idx = 0; idx < count; idx++)
        {
            GameListener listener = Game.main.listeners[idx];
            if (listener.isActiveAndEnabled)
                listener.ProcessSocketData(serviceId, data);
        }
    }
    #endregion

    /// <summary>
    /// Runs about once a second. Any change in reachability since the last check, in either
    /// direction, requests a reconnect. A pending request, whatever set it, is cleared and turned
    /// into one Connect call. Example: SOCKET_ERROR at attempt 3 sets the flag, and the next tick
    /// calls Connect.
    /// </summary>
    void CheckReconnect(float deltaTime)
    {
        timeCheckReconect += deltaTime;
        if (timeCheckReconect >= 1f)
        {
            timeCheckReconect = 0;
            NetworkReachability net = Application.internetReachability;
            if (lastReachability != net)
            {
                lastReachability = net;
                if (!tryConnectSocket)
                {
                    tryConnectSocket = true;
                }
            }
            if (tryConnectSocket)
            {
                tryConnectSocket = false;
                Game.main.session.Connect();
            }
        }
    }

	#region HANDLE INPUT
	/// <summary>
	/// Keeps the whole root object across scene loads and registers this instance so other code
	/// reaches it through Game.main.netHandler.
	/// </summary>
	void Awake()
    {
        DontDestroyOnLoad(transform.root.gameObject);
        Game.main.netHandler = this;
    }

	/// <summary>
	/// Caps the frame rate at 45, keeps the screen awake, and records the device id and name, using
	/// the id when the name is empty. It also seeds lastReachability so the first reconnect check
	/// sees no false change.
	/// </summary>
	void Start ()
    {
		Application.targetFrameRate = 45;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Constants.DEVICE_ID = SystemInfo.deviceUniqueIdentifier;
        Constants.DEVICE_NAME = SystemInfo.deviceName;
        if (string.IsNullOrEmpty(Constants.DEVICE_NAME))
            Constants.DEVICE_NAME = Constants.DEVICE_ID;
        lastReachability = Application.internetReachability;
    }

    void Update()
    {
        // Nothing runs during a scene switch, including the timeout and reconnect checks.
        if (isChangeScene)
            return;

        float deltaTime = Time.deltaTime;
        CheckTimeout(deltaTime);
        CheckReconnect(deltaTime);

        // Queues drain in order: net, then web, then socket. Items added while draining are
        // handled in the same frame; socket messages after one that loads a scene wait for it.
        while (lstQueueNetData.Count > 0)
        {
            try
            {
                NetData data = lstQueueNetData[0];
                ProcessNetData(data.id, data.data);
            }
            catch (System.Exception e)
            {
                HideLoading();
                Debug.LogError(e.StackTrace);
            }
            // Removal sits after the catch, so a failing item is dropped instead of retried every
            // frame.
            lstQueueNetData.RemoveAt(0);
        }

        while (lstQueueHttpResponseData.Count > 0)
        {
            try
            {
                HttpResponseData httpResponseData = lstQueueHttpResponseData[0];
                ProcessHttpResponseData(httpResponseData.id, httpResponseData.data);
            }
            catch (System.Exception e)
            {
                HideLoading();
                Debug.LogError(e.StackTrace);
            }
            lstQueueHttpResponseData.RemoveAt(0);
        }

        // Rechecked on each pass so that a socket message which loads a scene stops the loop.
        while (!isChangeScene && lstQueueSocketData.Count > 0)
        {
            try
            {
                SocketData socketData = lstQueueSocketData[0];
                ProcessSocketData(socketData.serviceId, socketData.data);
            }
            catch (System.Exception e)
            {
                HideLoading();
                Debug.LogError(e.StackTrace);
            }
            lstQueueSocketData.RemoveAt(0);
        }


        // Escape goes straight to listeners as net data, skipping the queue, with the KeyCode as
        // payload.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SendNetDataToScene(NetData.GET_KEY_DOWN, KeyCode.Escape);
        }
    }

    /// <summary>
    /// Closes the socket and stops coroutines, including any pending scene-load callback.
    /// </summary>
    private void OnApplicationQuit()
    {
        Debug.Log("------- On Application Quit");
        Game.main.session.DisconnectSocket();
        StopAllCoroutines();
    }
    #endregion

    /// <summary>
    /// Creates the handler from Resources/Net/NetHandlerPrefab only when no object tagged
    /// NetHandler exists; later calls find it only if the instance carries that tag.
    /// </summary>
    static public void Create()
    {
        string TAG_NetHandler = "NetHandler";
        string PREFAB_NetHandler = "NetHandlerPrefab";
        if (GameObject.FindGameObjectWithTag(TAG_NetHandler) == null)
        {
            GameObject go = Instantiate(Resources.Load("Net/" + PREFAB_NetHandler)) as GameObject;
            go.name = PREFAB_NetHandler;
        }
    }
}
