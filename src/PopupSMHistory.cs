/*
 * Shows the player's slot history one page at a time by asking the server for a page and filling a
 * pooled list from the reply. InitData stores the game code, clears the list and requests page 0,
 * and Prev and Next request the neighbouring page. ProcessSocketData hands either history reply to
 * SetProto, which sets the page label and the rows. The current page changes only when a reply
 * arrives, not when a request is sent.
 */
using bem.proto;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIEngine.UIPool;

public class PopupSMHistory : GameListener
{
    [SerializeField]
    private VerticalPoolGroup m_Pool;
    [SerializeField]
    private GameObject m_GoPrev;
    [SerializeField]
    private GameObject m_GoNext;
    [SerializeField]
    private Text m_TxtTitle;
    [SerializeField]
    private Text m_TxtPage;

    private string gamecode;
    private int pageNow;

    #region BUTTON
    public void DoRecycle()
    {
        gameObject.SetActive(false);
    }

    public void DoClickPrev()
    {
        GetProto(pageNow - 1);
    }

    public void DoClickNext()
    {
        GetProto(pageNow + 1);
    }
    #endregion

    #region API
    private void GetProto(int page)
    {
        if (page < 0)
        {
            page = 0;
        }
        // Only the exact code "minislot33" uses the club-33 request. Any other code uses the
        // general one.
        if (gamecode.Equals("minislot33"))
        {
            Game.main.session.MNSMClub33GetHistory(page);
        }
        else
        {
            Game.main.session.SMGetHistory(page);
        }
    }

    private void SetProto(CommonVectorValue proto)
    {
        // Reply layout: int 0 is the page, int 1 a remainder count that turns Next on while above
        // zero, then six ints per row (time, bet, line, lineWin, type, money). Example: 14 ints
        // give (14 - 2) / 6 = 2 rows. Ints left over that do not fill a row are dropped by the
        // integer division.
        pageNow = (int)proto.lstIntValue[0];
        int remain = (int)proto.lstIntValue[1];

        SetPage(pageNow, remain);

        int unit = 6;
        int numcell = (proto.lstIntValue.Count - 2) / unit;
        List<SMHistoryData> lst = new List<SMHistoryData>();
        for (int k = 0; k < numcell; k++)
        {
            SMHistoryData item = new SMHistoryData();
            item.time = proto.lstIntValue[2 + k * unit];
            item.bet = proto.lstIntValue[2 + k * unit + 1];
            item.line = proto.lstIntValue[2 + k * unit + 2];
            item.lineWin = proto.lstIntValue[2 + k * unit + 3];
            item.type = proto.lstIntValue[2 + k * unit + 4];
            item.money = proto.lstIntValue[2 + k * unit + 5];
            lst.Add(item);
        }
        m_Pool.SetAdapter(lst);
    }

    private void SetPage(int page, int remain)
    {
        // Prev shows only past the first page, and Next only while the remainder is above zero.
        // The label is 1-based, so page 0 reads "1".
        m_GoPrev.SetActive(page > 0);
        m_GoNext.SetActive(remain > 0);
        m_TxtPage.text = "" + (page + 1);
    }
    #endregion

    #region PUBLIC FUNC
    public void InitData(string gamecode)
    {
        m_TxtTitle.text = "HISTORY";
        this.gamecode = gamecode;
        // Clearing first keeps rows from an earlier game off screen until the new reply arrives.
        m_Pool.ClearAdapter();
        pageNow = 0;
        GetProto(pageNow);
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
            case IService.MNSM_CLUB33_HISTORY:
            case IService.SM_HISTORY:
                {
                    CommonVectorValue proto = ISocket.Parse<CommonVectorValue>(data);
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
        // When the pool binds a row, the row's CellSMHistory receives its SMHistoryData.
        m_Pool.SetCellDataCallback<SMHistoryData>(delegate (GameObject go, SMHistoryData data)
        {
            CellSMHistory cell = go.GetComponent<CellSMHistory>();
            cell.SetData(data);
        });
    }

    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
    #endregion

    #region CALL API STATIC
    public static void Show(string gamecode)
    {
        string name = "PopupSMHistory";
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        Transform transformPopupInGame = transformPopup.Find(name);
        if (transformPopupInGame == null)
        {
            GameObject goPopupInGame = Util.LoadPrefabWithParent("Prefabs/Game/" + name, transformPopup);
            goPopupInGame.name = name;

            transformPopupInGame = goPopupInGame.transform;
        }

        transformPopupInGame.gameObject.SetActive(true);
        PopupSMHistory popupInGame = transformPopupInGame.GetComponent<PopupSMHistory>();
        popupInGame.InitData(gamecode);
    }
    #endregion
}
