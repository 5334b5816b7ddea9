/*
 * Drives the home screen's game list and event banners. Awake collects the GameLobby items under
 * the scroll content and routes their clicks to GameScene.DoJoinGame. InitData runs on log-in; it
 * hides disabled games and refreshes the scroll arrows. ProcessSocketData lets the base class try
 * each message first. It then unpacks flat int and string vectors into rows and passes them to
 * PanelHomeEvent through SetHomeEvent, which shifts m_Rect by the number of lines filled.
 */
using System.Collections.Generic;
using System.Linq;
using BMLib.BemLib;
using UnityEngine;
using bem.proto;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelHomeGame : GameListener {
    // ==================== VARIABLE ====================     
    [SerializeField] private RectTransform m_Rect;
    [SerializeField] private PanelHomeEvent m_PanelHomeEvent;
    [SerializeField] private ScrollRect m_ScrollGame;
    [SerializeField] private GameObject m_GoPrev;
    [SerializeField] private GameObject m_GoNext;

    List<GameLobby> lstGame = new List<GameLobby>();

    public void OnScrollGameValueChange()
    {
        float contentWidth = m_ScrollGame.content.rect.width;
        float viewportWidth = m_ScrollGame.viewport.rect.width;

        // When every game fits in the viewport, no scrolling is possible, so both arrows are
        // hidden.
        if(contentWidth <= viewportWidth)
        {
            m_GoPrev.SetActive(false);
            m_GoNext.SetActive(false);
            return;
        }

        m_GoPrev.SetActive(true);
        m_GoNext.SetActive(true);

        // An x of 0 or more counts as the left end, and x + contentWidth within the viewport
        // counts as the right end; with content 1000 and viewport 400, x = -600 gives 400 and
        // hides the next arrow.
        float x = m_ScrollGame.content.anchoredPosition.x;
        if (x >= 0)
        {
            m_GoPrev.SetActive(false);
            return;
        }

        if(x + contentWidth <= viewportWidth)
        {
            m_GoNext.SetActive(false);
            return;
        }
    }

    void DoClickGame(string gamecode)
    {
        GameScene.DoJoinGame(gamecode);
    }

    // ==================== OVERRIDE ==================== 
    protected override void Awake ()
    {
        base.Awake();
        lstGame.Clear();
        // Each child of the scroll content is expected to carry a GameLobby; only the returned
        // game code is used, and the clicked GameObject is ignored.
        foreach(Transform it in m_ScrollGame.content)
        {
            GameLobby game = it.GetComponent<GameLobby>();
            game.SetOnClickCallback((string gamecode, GameObject go) =>
            {
                DoClickGame(gamecode);
            });
            lstGame.Add(game);            
        }
    }

    /// <summary>
    /// Ẩn những game bị disable
    /// </summary>
    public void InitData()
    {
        foreach (GameLobby game in lstGame)
        {
            // A game is visible unless its exact gamecode string is in
            // GameData.main.lstGameDisable.
            bool isActive = !GameData.main.lstGameDisable.Contains(game.gamecode);
            game.SetActive(isActive);
        }

        OnScrollGameValueChange();
    }
    /// <summary>
    /// Either list may be null; when both are given, the top-jackpot line count overwrites the
    /// event line count.
    /// </summary>
    void SetHomeEvent(List<HomeEventData> eventAdapter = null, List<HomeTopJackpotData> topAdapter = null)
    {
        int maxLine = 0;
        if (eventAdapter != null)
        {
            maxLine = m_PanelHomeEvent.SetEvent(eventAdapter);
        }
        if (topAdapter != null)
        {
            maxLine = m_PanelHomeEvent.SetTopJackpot(topAdapter);
        }
        // One line shifts the panel 20 to the left, two or more lines also shift it 25 down, and
        // zero lines put it back at the origin.
        float x = maxLine > 0 ? -20 : 0;
        float y = maxLine > 1 ? -25 : 0;
        m_Rect.anchoredPosition = new Vector2(x, y);
    }
    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        // Messages that the base class consumes are not processed again here.
        if (base.ProcessSocketData(serviceId, data))
        {
            return true;
        }
        switch (serviceId)
        {
            // A log-in brings the list of disabled games.
            case IService.LOGIN:
                InitData();
                break;

            case IService.GET_BOOM_EVENT:
                {
                    // Only enabled games get jackpot values, and each MoneyData returned for a
                    // code goes to SetMoney in list order.
                    foreach(GameLobby game in lstGame)
                    {
                        if (!GameData.main.CheckGameDisable(game.gamecode))
                        {
                            List<MoneyData> lstJp = GameData.main.GetAllJackpotFromCode(game.gamecode);
                            foreach (MoneyData md in lstJp)
                            {
                                game.SetMoney(md);
                            }
                        }
                    }
                }
                break;

            case IService.GET_HOME_EVENT:
                {
                    CommonVectorValue vv = ISocket.Parse<CommonVectorValue>(data);

                    int lineV = 4;
                    int lineS = 3;
                    // Each event takes 4 ints and 3 strings, and the count comes from the ints: 8
                    // ints make 2 events, and event 1 reads ints 4–7 and strings 3–5.
                    int numline = vv.lstIntValue.Count / lineV;

                    List<HomeEventData> eventAdapter = new List<HomeEventData>();
                    for (int i = 0; i < numline; i++)
                    {
                        HomeEventData item = new HomeEventData();
                        item.gamecode = vv.lstStringValue[i * lineS + 0];
                        item.imageUrl = vv.lstStringValue[i * lineS + 1];
                        item.webUrl = vv.lstStringValue[i * lineS + 2];

                        item.type = (int)vv.lstIntValue[i * lineV + 0];
                        item.id = (int)vv.lstIntValue[i * lineV + 1];
                        // Integer division drops the leftover milliseconds, so 90500 becomes 90.
                        item.dateEnd = vv.lstIntValue[i * lineV + 2] / 1000; // chuyển từ milisecond qua second
                        item.dateStart = vv.lstIntValue[i * lineV + 3] / 1000; // chuyển từ milisecond qua second
                        
                        // The countdown starts from the seconds left until dateEnd and is kept in
                        // both remainTime and timeCD.
                        item.remainTime = ITimer.GetTimeDeltaFromNowInSeconds(item.dateEnd);
                        item.timeCD = item.remainTime;

                        eventAdapter.Add(item);
                    }
                    SetHomeEvent(eventAdapter);
                }
                break;

            case IService.GET_HOME_TOP_JACKPOT:
                {   
                    CommonVectorValue vv = ISocket.Parse<CommonVectorValue>(data);
                    // The first two ints are a header, so row data starts at int index 2.
                    int totalJackpot = (int)vv.lstIntValue[0];
                    int totalList = (int)vv.lstIntValue[1];

                    int lineV = 5;
                    int lineS = 4;
                    // The row count comes from the strings, 4 per row, with 5 ints per row: 8
                    // strings give 2 rows, and row 1 reads ints 7–11 and strings 4–7.
                    int numline = vv.lstStringValue.Count / lineS;

                    List<HomeTopJackpotData> topAdapter = new List<HomeTopJackpotData>();
                    for (int i = 0; i < numline; i++)
                    {
                        HomeTopJackpotData item = new HomeTopJackpotData();

                        item.blind = vv.lstIntValue[2 + i * lineV + 0];
                        item.money = vv.lstIntValue[2 + i * lineV + 1];
                        item.time = vv.lstIntValue[2 + i * lineV + 2];
                        item.vip = (int)vv.lstIntValue[2 + i * lineV + 3];
                        item.gender = (int)vv.lstIntValue[2 + i * lineV + 4];

                        item.username = vv.lstStringValue[i * lineS + 0];
                        item.screenname = vv.lstStringValue[i * lineS + 1];
                        item.gamecode = vv.lstStringValue[i * lineS + 2];
                        item.avatarUrl = vv.lstStringValue[i * lineS + 3];

                        topAdapter.Add(item);
                    }
                    SetHomeEvent(null, topAdapter);
                }
                break;
        }
        // These services are handled here but still report false.
        return false;
    }
}
