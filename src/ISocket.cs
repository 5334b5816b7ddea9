using System.Collections.Generic;
using System.IO;
using System.Buffers.Binary;
using System.Text;
using bem.proto;
using ProtoBuf;

/// <summary>
/// The session: owns the web socket, frames the packets and holds one method a request.
/// Every request is a CommonVectorValue: ints (long/int arguments, then the items of an int list,
/// in argument order) in lstIntValue, strings in lstStringValue; a null argument is skipped.
/// It goes out under the id its reply comes back on.
///
///   request                                         id     ints                          strings
///   Login(username)                                 1      -                             [username]
///   TransmitAuth(seed)                              1      -                             [username, EncryptNew(password, seed)]
///   SendPong()                                      253    - (empty body)
///   VeryfyIAP(signature, signedData, bundleId)      3008   -                             [signature, signedData, bundleId]
///   JoinGame("minipoker")                           4000   -                             [gamecode]
///   JoinGame("minislot33")                          4010   -                             [gamecode]
///   JoinGame("taixiusv")                            248    -                             [gamecode]
///   JoinGame("slotmachine1".."slotmachine4")        10030, 10031, 10032, 10034   -       [gamecode]
///   RequestTablePartByPart(gamecode, x)             51     -                             [gamecode(, x)] reply JoinTableResponse
///   LeaveRoom()                                     4      -                             -
///   GetUserInfo(username)                           10     -                             [username]
///   GetInbox(page)                                  12     [page]                        -
///   DeleteMail(id)                                  13     [id]                          -
///   MarkMailRead(id)                                21     [id]                          -
///   UpdatePwd(encryptedPwd)                         33     -                             [pwd]
///   TopupWithCard(issuer, code, serial, value)      38     -                             [issuer, code, serial, value]
///   UpdateGender(gender)                            41     [gender]                      -
///   UpdateScreenname(name)                          43     -                             [name]
///   SendFeedback(content)                           151    -                             [content]
///   MNTXBet(betType, bet, x, tickets)               246    [betType, bet, x, tickets...] -
///   MNTXHistory()                                   319    -                             -
///   MNTXSessionHistory(session, x)                  323    [session, x]                  -
///   MNTXTopEvent(type, timeMs)                      326    [type, timeMs]                -
///   GetGameGuide(gamecode)                          332    -                             [gamecode]
///   MNTXTopEventGuide()                             334    -                             -
///   MNTXChat(text)                                  335    -                             [text]
///   MNTXChatHistory()                               336    -                             -
///   MissionGetAll()                                 3500   -                             -
///   MissionComplete(id)                             3501   [id]                          -
///   TransferCoin(amount, accountId, message)        3515   [amount, accountId]           [message]
///   TransferHistory()                               3517   -                             -
///   GetListUser(account)                            3519   -                             [account]
///   MNTXTopMoney()                                  3524   -                             -
///   GetGiftcode(code)                               3531   -                             [code]
///   SMGetTopJackpot(page, gamecode)                 3563   [page]                        [gamecode]
///   GetRank(page, s)                                3601   [page]                        [s]
///   CashoutCard(issuerCode, value, count = 1)       3021   [value, count]                [issuerCode]
///   CashoutHistory()                                3022   -                             -
///   CashoutItem(key)                                3024   [key]                         -
///   CashoutCancel(type, transactionId)              3025   [type]                        [transactionId]
///   MNPKPlay(bet)                                   4001   [bet]                         -
///   MNPKHistory()                                   4002   -                             -
///   MNSMClub33Play(bet, lines)                      4011   [bet, lines...]               -
///   MNSMClub33GetHistory(page)                      4012   [page]                        -
///   MNSMClub33GetTopBigwin(page)                    4013   [page]                        -
///   SMMinigamePlay(index)                           10015  [index]                       -
///   SMGetHistory(page)                              10022  [page]                        -
///   SMGetTopBigwin(page)                            10023  [page]                        -
///   SM25LineSelectRate(id)                          10035  [id]                          -
///   MNTXMyHistory()                                 23802  -                             -
/// </summary>
public class ISocket
{
    public const int HEAD_SIZE = 10;
    public static readonly List<string> MAGICS = new List<string> { "BM" };
    public static bool isOnSvTestOrSubmit = false;

    public bool allowLog = false;
    public int countConnect = 0;

    private IWebSocket webSocket;
    private bool connected;

    /// <summary>
    /// A connection that opens resets the attempt counter.
    /// </summary>
    public bool isConnected
    {
        get { return connected; }
        set
        {
            connected = value;
            if (value)
                countConnect = 0;
        }
    }

    /// <summary>
    /// No data (a local event) gives an empty message.
    /// </summary>
    public static T Parse<T>(byte[] data) where T : new()
    {
        if (data == null)
            return new T();
        using (MemoryStream stream = new MemoryStream(data))
        {
            return Serializer.Deserialize<T>(stream);
        }
    }

    #region CONNECTION
    public void Connect()
    {
        countConnect++;
        ServerInfo server = Config.main.GetServer();
        if (server == null)
        {
            Game.main.QueueSocketData(IService.SOCKET_SERVER_NULL, null);
            return;
        }
        // One transport for the session; its Connect replaces the previous socket.
        if (webSocket == null)
            webSocket = new IWebSocket(this);
        webSocket.Connect(server.host, server.port);
    }

    public bool CheckSocketConnected()
    {
        return isConnected;
    }

    public void DisconnectSocket()
    {
        if (webSocket != null)
            webSocket.Close();
    }

    /// <summary>
    /// Frames the packet: magic, service id and body length (both big-endian), then the body.
    /// Nothing is sent while not connected.
    /// </summary>
    private void Send(int serviceId, CommonVectorValue message)
    {
        if (!isConnected)
            return;
        byte[] body;
        using (MemoryStream stream = new MemoryStream())
        {
            Serializer.Serialize(stream, message);
            body = stream.ToArray();
        }
        byte[] packet = new byte[HEAD_SIZE + body.Length];
        Encoding.UTF8.GetBytes(MAGICS[0], 0, 2, packet, 0);
        BinaryPrimitives.WriteInt32BigEndian(new System.Span<byte>(packet, 2, 4), serviceId);
        BinaryPrimitives.WriteInt32BigEndian(new System.Span<byte>(packet, 6, 4), body.Length);
        System.Buffer.BlockCopy(body, 0, packet, HEAD_SIZE, body.Length);

        if (IService.NeedShowLoading(serviceId))
            Game.main.netHandler.ShowLoading();
        webSocket.Send(packet);
    }

    /// <summary>
    /// Strings go to lstStringValue; numbers and the items of int lists to lstIntValue.
    /// </summary>
    private void Request(int serviceId, params object[] args)
    {
        CommonVectorValue vector = new CommonVectorValue();
        foreach (object arg in args)
        {
            if (arg == null)
                continue;
            if (arg is string)
                vector.lstStringValue.Add((string)arg);
            else if (arg is IEnumerable<int>)
                foreach (int i in (IEnumerable<int>)arg)
                    vector.lstIntValue.Add(i);
            else
                vector.lstIntValue.Add(System.Convert.ToInt64(arg));
        }
        Send(serviceId, vector);
    }
    #endregion

    #region LOGIN
    public void Login(string username)
    {
        Request(IService.LOGIN, username);
    }

    public void TransmitAuth(int seedCode)
    {
        UserModel model = GameData.main.iModel;
        Request(IService.LOGIN, model.username, Util.EncryptNew(model.password, seedCode));
    }

    public void SendPong()
    {
        Request(IService.PONG);
    }

    public void VeryfyIAP(string signature, string signedData, string bundleId)
    {
        Request(IService.VERIFY_IAP, signature, signedData, bundleId);
    }
    #endregion

    #region GAME
    /// <summary>
    /// Asks for the game's status; the reply opens it. An unknown code sends nothing.
    /// </summary>
    public void JoinGame(string gamecode)
    {
        switch (gamecode)
        {
            case Constants.CODE_MINIPOKER: Request(IService.MNPK_STATUS, gamecode); break;
            case Constants.CODE_MINISLOT33: Request(IService.MNSM_CLUB33_STATUS, gamecode); break;
            case Constants.CODE_TAIXIUSV: Request(IService.MNTX_GET_STATE, gamecode); break;
            case Constants.CODE_SLOTMACHINE_1: Request(IService.SM1_GETCONFIG, gamecode); break;
            case Constants.CODE_SLOTMACHINE_2: Request(IService.SM2_GETCONFIG, gamecode); break;
            case Constants.CODE_SLOTMACHINE_3: Request(IService.SM3_GETCONFIG, gamecode); break;
            case Constants.CODE_SLOTMACHINE_4: Request(IService.SM4_GETCONFIG, gamecode); break;
        }
    }

    public void RequestTablePartByPart(string gamecode, string password)
    {
        Request(IService.JOIN_TABLE, gamecode, password);
    }

    public void LeaveRoom()
    {
        Request(IService.LEAVE_ROOM);
    }

    public void GetGameGuide(string gamecode)
    {
        GameData.main.lastHelp = gamecode;
        Request(IService.GAME_GUIDE, gamecode);
    }
    #endregion

    #region USER
    public void GetUserInfo(string username)
    {
        Request(IService.GET_USER_INFO, username);
    }

    public void UpdatePwd(string pwd)
    {
        Request(IService.UPDATE_PWD, pwd);
    }

    public void UpdateGender(int gender)
    {
        Request(IService.UPDATE_GENDER, gender);
    }

    public void UpdateScreenname(string screenname)
    {
        Request(IService.UPDATE_SCREENNAME, screenname);
    }

    public void SendFeedback(string content)
    {
        Request(IService.FEED_BACK, content);
    }

    public void GetRank(int page, string s)
    {
        Request(IService.GET_RANK, page, s);
    }
    #endregion

    #region MAIL
    public void GetInbox(int page)
    {
        Request(IService.GET_INBOX, page);
    }

    public void DeleteMail(int id)
    {
        Request(IService.DELETE_MAIL, id);
    }

    public void MarkMailRead(int id)
    {
        Request(IService.MARK_MAIL_READ, id);
    }
    #endregion

    #region MISSION
    public void MissionGetAll()
    {
        Request(IService.MISSION_GET_ALL);
    }

    public void MissionComplete(long id)
    {
        Request(IService.MISSION_COMPLETE, id);
    }
    #endregion

    #region SHOP
    public void TopupWithCard(string issuer, string code, string serial, string value)
    {
        Request(IService.TOPUP_WITH_CARD, issuer, code, serial, value);
    }

    public void GetGiftcode(string code)
    {
        Request(IService.GET_GIFTCODE, code);
    }

    public void CashoutCard(string issuerCode, long value, int count = 1)
    {
        Request(IService.CASHOUT_CARD, issuerCode, value, count);
    }

    public void CashoutItem(long key)
    {
        Request(IService.CASHOUT_ITEM, key);
    }

    public void CashoutCancel(int type, string transactionId)
    {
        Request(IService.CASHOUT_CANCEL, type, transactionId);
    }

    public void CashoutHistory()
    {
        Request(IService.CASHOUT_HISTORY);
    }

    public void GetListUser(string account)
    {
        Request(IService.GET_LIST_USER, account);
    }

    public void TransferCoin(long amount, long accountId, string message)
    {
        Request(IService.TRANSFER_COIN, amount, accountId, message);
    }

    public void TransferHistory()
    {
        Request(IService.TRANSFER_HISTORY);
    }
    #endregion

    #region MINI POKER, CLUB 33
    public void MNPKPlay(long bet)
    {
        Request(IService.MNPK_PLAY, bet);
    }

    public void MNPKHistory()
    {
        Request(IService.MNPK_HISTORY);
    }

    public void MNSMClub33Play(long bet, List<int> lines)
    {
        Request(IService.MNSM_CLUB33_PLAY, bet, lines);
    }

    public void MNSMClub33GetHistory(int page)
    {
        Request(IService.MNSM_CLUB33_HISTORY, page);
    }

    public void MNSMClub33GetTopBigwin(int page)
    {
        Request(IService.MNSM_CLUB33_BIGWIN, page);
    }
    #endregion

    #region TAI XIU
    public void MNTXBet(int betType, long bet, int x, int[] tickets)
    {
        Request(IService.MNTX_DAT_CUA, betType, bet, x, tickets);
    }

    public void MNTXHistory()
    {
        Request(IService.MNTX_HISTORY);
    }

    public void MNTXMyHistory()
    {
        Request(IService.MNTX_MY_HISTORY);
    }

    public void MNTXSessionHistory(long session, int x)
    {
        Request(IService.MNTX_SESSION_HISTORY, session, x);
    }

    public void MNTXTopMoney()
    {
        Request(IService.MNTX_TOP_MONEY);
    }

    public void MNTXTopEvent(int type, long timeMs)
    {
        Request(IService.MNTX_TOP_EVENT, type, timeMs);
    }

    public void MNTXTopEventGuide()
    {
        Request(IService.MNTX_TOP_EVENT_GUIDE);
    }

    public void MNTXChat(string text)
    {
        Request(IService.MNTX_CHAT, text);
    }

    public void MNTXChatHistory()
    {
        Request(IService.MNTX_CHAT_HISTORY);
    }
    #endregion

    #region SLOT MACHINE
    public void SMMinigamePlay(int index)
    {
        Request(IService.SM_MINIGAME_PLAY, index);
    }

    public void SM25LineSelectRate(int id)
    {
        Request(IService.SM_25LINE_SELECT_RATE, id);
    }

    public void SMGetHistory(int page)
    {
        Request(IService.SM_HISTORY, page);
    }

    public void SMGetTopBigwin(int page)
    {
        Request(IService.SM_TOP_BIGWIN, page);
    }

    public void SMGetTopJackpot(int page, string gamecode)
    {
        Request(IService.SM_TOP_JACKPOT, page, gamecode);
    }
    #endregion
}
