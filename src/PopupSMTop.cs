/*
 * Shows two leaderboards, top jackpot and top bigwin, as tabs with paged pooled lists filled from
 * server replies. InitData clears a per-tab cache and opens the jackpot tab. Switching tabs shows
 * that tab's list and either redraws its cached reply or requests its cached page. GetProto sends
 * the request for the current tab and page, and ProcessSocketData passes replies for the shown tab
 * to SetProto. SetProto stores the reply and page in the cache, sets the page buttons and fills
 * the matching pool.
 */
using bem.proto;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIEngine.UIPool;

public class PopupSMTop : GameListener
{
    /// <summary>
    /// Tab ids, compared with the int parsed from each tab button's id.
    /// </summary>
    private const int TOP_JACKPOT = 0;
    private const int TOP_BIGWIN = 1;

    [SerializeField]
    private Text m_TxtTitle;
    [SerializeField]
    private Text m_TxtPage;
    [SerializeField]
    private GameObject m_GoBoxPage;
    [SerializeField]
    private GameObject m_GoPrev;
    [SerializeField]
    private GameObject m_GoNext;
    [SerializeField]
    private Transform m_GroupTab;
    [SerializeField]
    private VerticalPoolGroup m_PoolJackpot;
    [SerializeField]
    private VerticalPoolGroup m_PoolBigwin;

    private List<ButtonOnOff> lstTabs = new List<ButtonOnOff>();
    /// <summary>
    /// Holds, per tab id, the last reply and its page. A reopened tab redraws from here without
    /// sending a request.
    /// </summary>
    private Dictionary<int, Data> mapIdToData = new Dictionary<int, Data>();
    private string gamecode;
    /// <summary>
    /// -1 means no tab is open, so GetProto sends nothing and the next DoClickTab always runs.
    /// </summary>
    private int topNow = -1;

    #region BUTTON
    public void DoRecycle()
    {
        gameObject.SetActive(false);
    }

    public void DoClickPrev()
    {
        ChangePage("prev");
    }

    public void DoClickNext()
    {
        ChangePage("next");
    }

    private void DoClickTab(int id)
    {
        // Clicking the tab that is already open does nothing, which also keeps its list from being
        // cleared.
        if (topNow == id)
        {
            return;
        }
        topNow = id;

        foreach (ButtonOnOff one in lstTabs)
        {
            bool on = one.ParseIdToInt() == id;
            one.Turn(on);
        }

        // Both lists and the page box are hidden first. The page box comes back only when SetPage
        // runs for a reply.
        m_PoolJackpot.scrollRect.gameObject.SetActive(false);
        m_PoolBigwin.scrollRect.gameObject.SetActive(false);
        m_GoBoxPage.SetActive(false);

        if (id == TOP_JACKPOT)
        {
            m_TxtTitle.text = "TOP JACKPOT";
            m_PoolJackpot.scrollRect.gameObject.SetActive(true);
            m_PoolJackpot.ClearAdapter();
        }
        else if (id == TOP_BIGWIN)
        {
            m_TxtTitle.text = "TOP BIGWIN";
            m_PoolBigwin.scrollRect.gameObject.SetActive(true);
            m_PoolBigwin.ClearAdapter();
        }

        // A cached reply is redrawn at once. With no reply yet, the cached page (0 after InitData)
        // is requested.
        if (mapIdToData.ContainsKey(topNow))
        {
            Data data = mapIdToData[topNow];
            if (data.proto != null)
            {
                SetProto(data.proto);
            }
            else
            {
                GetProto(data.page);
            }
        }
    }

    private void ChangePage(string type)
    {
        if (mapIdToData.ContainsKey(topNow))
        {
            Data data = mapIdToData[topNow];
            if (type.Equals("prev"))
            {
                // Moves one page from the cached page. GetProto turns -1 into 0, so Prev on the
                // first page reloads page 0.
                GetProto(data.page - 1);
            }
            else if (type.Equals("next"))
            {
                GetProto(data.page + 1);
            }
        }
    }

    private void SetPage(int page, int remain)
    {
        m_GoBoxPage.SetActive(true);
        m_GoPrev.SetActive(page > 0);
        m_GoNext.SetActive(remain > 0);        
        m_TxtPage.text = "" + (page + 1);
    }
    #endregion

    #region API
    private void GetProto(int page)
    {
        if (page < 0)
        {
            page = 0;
        }

        if (topNow == TOP_JACKPOT)
        {
            Game.main.session.SMGetTopJackpot(page, gamecode);
        }
        else if (topNow == TOP_BIGWIN)
        {
            // Bigwin uses Contains, so any game code holding "minislot33" takes the club-33
            // request. Jackpot requests always pass the game code.
            if (gamecode.Contains("minislot33"))
            {
                Game.main.session.MNSMClub33GetTopBigwin(page);
            }
            else
            {
                Game.main.session.SMGetTopBigwin(page);
            }
        }
    }

    private void SetProto(CommonVectorValue proto)
    {
        // Data is a struct, so the value read from the map is a copy and must be written back
        // after the changes below.
        Data data = default(Data);
        if (mapIdToData.ContainsKey(topNow))
        {
            data = mapIdToData[topNow];
        }
        else
        {
            mapIdToData.Add(topNow, data);
        }

        data.proto = proto;
        data.page = (int)proto.lstIntValue[0];
        int remain = (int)proto.lstIntValue[1];

        mapIdToData[topNow] = data;

        SetPage(data.page, remain);

        // Jackpot layout after the two header ints: three ints per row (bet, money, time) and
        // three strings per row (username, screenname, gamecode). The row count comes from the
        // strings. Example: 6 strings give 2 rows, reading ints 2 to 7 and strings 0 to 5.
        if (topNow == TOP_JACKPOT)
        {
            int unit = 3;
            int numCell = proto.lstStringValue.Count / unit;

            List<SMTopJackpotData> lst = new List<SMTopJackpotData>();
            for (int k = 0; k < numCell; k++)
            {
                SMTopJackpotData item = new SMTopJackpotData();
                item.bet = proto.lstIntValue[2 + k * unit];
                item.money = proto.lstIntValue[2 + k * unit + 1];
                item.time = proto.lstIntValue[2 + k * unit + 2];
                item.username = proto.lstStringValue[k * unit];
                item.screenname = proto.lstStringValue[k * unit + 1];
                item.gamecode = proto.lstStringValue[k * unit + 2];
                lst.Add(item);
            }
            m_PoolJackpot.SetAdapter(lst);
        }
        else if (topNow == TOP_BIGWIN)
        {
            // Bigwin rows use five ints (time, bet, line, lineWin, money) but still three strings,
            // so the two strides differ. Example: 9 strings give 3 rows, reading ints 2 to 16.
            int unit1 = 5;
            int unit = 3;
            int numCell = proto.lstStringValue.Count / unit;

            List<SMTopBigwinData> lst = new List<SMTopBigwinData>();
            for (int k = 0; k < numCell; k++)
            {
                SMTopBigwinData item = new SMTopBigwinData();
                item.time = proto.lstIntValue[2 + k * unit1];
                item.bet = proto.lstIntValue[2 + k * unit1 + 1];
                item.line = proto.lstIntValue[2 + k * unit1 + 2];
                item.lineWin = proto.lstIntValue[2 + k * unit1 + 3];
                item.money = proto.lstIntValue[2 + k * unit1 + 4];
                item.username = proto.lstStringValue[k * unit];
                item.screenname = proto.lstStringValue[k * unit + 1];
                item.gamecode = proto.lstStringValue[k * unit + 2];
                lst.Add(item);
            }
            m_PoolBigwin.SetAdapter(lst);
        }
    }
    #endregion

    #region PUBLIC FUNC
    public void InitData(string gamecode)
    {
        // Resetting to -1 keeps the same-tab guard in DoClickTab from skipping the jackpot tab
        // opened below.
        topNow = -1;
        this.gamecode = gamecode;
        mapIdToData.Clear();

        foreach (ButtonOnOff one in lstTabs)
        {
            int id = one.ParseIdToInt();
            // Each tab starts at page 0 with no reply, so opening it the first time requests page
            // 0.
            Data data = default(Data);
            mapIdToData.Add(id, data);
        }

        DoClickTab(TOP_JACKPOT);
    }
    #endregion

    #region SOCKET LISTENER
    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        if (base.ProcessSocketData(serviceId, data))
        {
            return true;
        }

        switch (serviceId)
        {
            // Both bigwin ids feed the bigwin tab. Only SM_TOP_JACKPOT maps to the jackpot tab.
            case IService.MNSM_CLUB33_BIGWIN:
            case IService.SM_TOP_BIGWIN:
            case IService.SM_TOP_JACKPOT:
            {
                CommonVectorValue proto = ISocket.Parse<CommonVectorValue>(data);
                // A reply for the tab no longer shown is dropped; that tab asks again when opened.
                if ((serviceId == IService.SM_TOP_JACKPOT ? TOP_JACKPOT : TOP_BIGWIN) == topNow)
                    SetProto(proto);
                break;
            }
        }
        return false;
    }
    #endregion

    #region MONOBEHAVIOR
    protected override void Awake()
    {
        base.Awake();

        lstTabs.Clear();
        // Tab ids come from the button ids. Each handler uses the id parsed here and ignores its
        // string argument.
        foreach (Transform one in m_GroupTab)
        {
            ButtonOnOff buttonOnOff = one.GetComponent<ButtonOnOff>();
            int id = buttonOnOff.ParseIdToInt();
            buttonOnOff.SetOnClickCallback(delegate (string x)
            {
                DoClickTab(id);
            });
            lstTabs.Add(buttonOnOff);
        }
        // Each pool binds its own row type to its own cell component.
        m_PoolJackpot.SetCellDataCallback<SMTopJackpotData>(delegate (GameObject go, SMTopJackpotData data)
        {
            CellSMTopJackpot cell = go.GetComponent<CellSMTopJackpot>();
            cell.SetData(data);
        });
        m_PoolBigwin.SetCellDataCallback<SMTopBigwinData>(delegate (GameObject go, SMTopBigwinData data)
        {
            CellSMTopBigwin cell = go.GetComponent<CellSMTopBigwin>();
            cell.SetData(data);
        });
    }

    // Use this for initialization
    protected override void Start()
    {

    }

    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
    #endregion

    #region CALL API STATIC
    public static void Show(string gamecode)
    {
        string name = "PopupSMTop";
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        Transform transformPopupInGame = transformPopup.Find(name);
        if (transformPopupInGame == null)
        {
            GameObject goPopupInGame = Util.LoadPrefabWithParent("Prefabs/Game/" + name, transformPopup);
            goPopupInGame.name = name;

            transformPopupInGame = goPopupInGame.transform;
        }

        // Every Show reopens the jackpot tab and drops cached replies, even when the instance is
        // reused.
        transformPopupInGame.gameObject.SetActive(true);
        PopupSMTop popupInGame = transformPopupInGame.GetComponent<PopupSMTop>();
        popupInGame.InitData(gamecode);
    }
    #endregion

    //----------------------------------------------------------------------------------------------------------------
    //---CLASS---
    private struct Data
    {
        /// <summary>
        /// Wraps a reply as Data at page 0.
        /// </summary>
        public static implicit operator Data(CommonVectorValue value)
        {
            return new Data()
            {
                proto = value,
                page = 0
            };
        }

        /// <summary>
        /// page is the page last reported for the tab, and proto stays null until the tab's first
        /// reply.
        /// </summary>
        public int page;
        public CommonVectorValue proto;
    }
}
