/*
 * Holds the integer service identifiers that tag messages exchanged over the game socket, grouped
 * into feature regions, plus negative codes that the WebSocket class queues for connection events
 * and failures in place of a parsed packet. Two static predicates answer, per identifier, whether
 * loading should be shown and whether it should be hidden. Each returns false only for the
 * identifiers in its own case list and true for every other value, including the negative codes.
 * Any value without a named constant also falls to the default of true.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IService
{
    /// <summary>
    /// These codes are queued with null content. Keeping them negative keeps them apart from every
    /// service identifier defined below, all of which are zero or greater.
    /// </summary>
    public const int SOCKET_CONNECT_SUCCESS = -1;
    public const int SOCKET_ERROR = -2;
    public const int SOCKET_DISCONNECT_READ = -3;
    public const int SOCKET_SERVER_NULL = -4;
    /// <summary>
    /// Queued when parsing a received packet throws. SOCKET_ERROR instead covers closes, transport
    /// errors and exceptions while handling an incoming message.
    /// </summary>
    public const int RECEIVE_DATA_FAIL = -5;
    

    #region Common service
    /// <summary>
    /// Values are not grouped numerically by region; for example, LOGOUT is 7 here while LEAVE_ROOM
    /// is 4 in the lobby region. Check a new value against the whole class, because two names with
    /// the same value in one switch below will not compile.
    /// </summary>
    public const int REGISTER = 0;
    public const int LOGIN = 1;
    public const int LOGIN_FACEBOOK = 100;
    public const int LOGOUT = 7;
    public const int GET_USER_INFO = 10;
    public const int DUPLICATE_LOGIN = 8;
    public const int PONG = 253;


    public const int MSG_POPUP = 63994;
    public const int MSG_SLIDER = 63995;
    public const int ERROR = 64000;

 
    public const int GET_HOME_EVENT = 3600;

    public const int UPDATE_NOTIFY = 23;
    public const int UPDATE_BALANCE = 25;
    public const int UPDATE_PWD = 33;
    #endregion

    #region LOBBY
    public const int LEAVE_ROOM = 4;
    public const int LEAVE_TABLE = 52;
    public const int JOIN_TABLE = 51;
    public const int REQUEST_TABLE_PART_BY_PART = 354;
    public const int GAME_GUIDE = 332;
    #endregion

    #region Shop
    public const int GET_MORE_CONFIG = 20006;
    public const int GET_SHOP_CONFIG = 20001;
    public const int SHOP_SMS_CONFIG = 20003;
    public const int SHOP_CARD_CONFIG = 20005;
    public const int SHOP_CASHOUT_CONFIG = 20007;

 

    public const int TOPUP_WITH_CARD = 38;
    public const int CASHOUT_CARD = 3021;
    public const int CASHOUT_ITEM = 3024;
    public const int CASHOUT_CANCEL = 3025;
    public const int CASHOUT_HISTORY = 3022;
    #endregion

    #region Mission
    public const int GET_GIFTCODE = 3531;
    public const int GET_LIST_USER = 3519;
    public const int TRANSFER_COIN = 3515;
    public const int TRANSFER_HISTORY = 3517;
    public const int MISSION_GET_ALL = 3500;
    public const int MISSION_COMPLETE = 3501;
    #endregion

    #region Rank
    public const int GET_RANK = 3601;
    #endregion

    #region Other
    public const int GET_INBOX = 12;
    public const int DELETE_MAIL = 13;
    public const int MARK_MAIL_READ = 21;
    public const int FEED_BACK = 151;
    public const int UPDATE_SCREENNAME = 43;
    public const int UPDATE_GENDER = 41;
    public const int UPDATE_PHONE = 30006;
    public const int VERIFY_IAP = 3008;
    public const int GET_RESUME_INFO = 3007;
    public const int GET_HOME_TOP_JACKPOT = 3564;
    public const int GET_BOOM_AWARD = 3560;
    public const int GET_BOOM_EVENT = 3561;

    #endregion

    #region SLOT MACHINE
    public const int SM_PLAY = 10014;
    public const int SM_MINIGAME_PLAY = 10015;
    public const int SM_MINIGAME_RESULT = 10016;
    public const int SM_HISTORY = 10022;
    public const int SM_TOP_JACKPOT = 3563;
    public const int SM_TOP_BIGWIN = 10023;
    public const int SM_TOTAL_MONEY_FREESPIN = 10025;
    public const int SM1_GETCONFIG = 10030;
    public const int SM2_GETCONFIG = 10031;
    public const int SM3_GETCONFIG = 10032;
    public const int SM4_GETCONFIG = 10034;

    public const int SM_25LINE_SELECT_RATE = 10035;
    #endregion

    #region BAU CUA
    public const int MNSM_CLUB33_STATUS = 4010;
    public const int MNSM_CLUB33_PLAY = 4011;
    public const int MNSM_CLUB33_BIGWIN = 4013;
    public const int MNSM_CLUB33_HISTORY = 4012;
    #endregion

    #region POKER
    public const int MNPK_STATUS = 4000;
    public const int MNPK_PLAY = 4001;
    public const int MNPK_TOP = 3602;
    public const int MNPK_HISTORY = 4002;

    #endregion

    #region TAI XIU
    public const int MNTX_DAT_CUA = 246;
    public const int MNTX_GET_RESULT = 247;
    public const int MNTX_GET_STATE = 248;
    public const int MNTX_START = 249;
    public const int MNTX_HISTORY = 319;
    public const int MNTX_DAT_CUA_REQ = 320;
    public const int MNTX_ALL_JOIN = 322;
    public const int MNTX_THONGKE = 325;
    public const int MNTX_CHAT = 335;
    public const int MNTX_CHAT_HISTORY = 336;
    public const int MNTX_MY_HISTORY = 23802;
    public const int MNTX_TOP_MONEY = 3524;
    public const int MNTX_TOP_EVENT = 326;
    public const int MNTX_TOP_EVENT_GUIDE = 334;
    public const int MNTX_SESSION_HISTORY = 323;
    #endregion


    /// <summary>
    /// Returns false for the fourteen identifiers listed and true for anything else. For example,
    /// LOGIN (1) reaches the default and returns true, while PONG (253) returns false.
    /// </summary>
    public static bool NeedShowLoading(int serviceId)
    {
        switch (serviceId)
        {
            case MARK_MAIL_READ:
            case UPDATE_BALANCE:
            case FEED_BACK:
            case PONG:
            case MNTX_HISTORY:
            case MNTX_ALL_JOIN:
            case MNTX_CHAT:
            case MNTX_CHAT_HISTORY:
            case GET_RESUME_INFO:
            case GET_BOOM_EVENT:
            case GET_HOME_EVENT:
            case MNPK_STATUS:
            case MNSM_CLUB33_STATUS:
            case GET_MORE_CONFIG:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// This list is not the mirror of NeedShowLoading's. MARK_MAIL_READ and MNTX_ALL_JOIN return
    /// false there but true here, while GET_SHOP_CONFIG and MSG_SLIDER return true there but false
    /// here. Editing one list does not change the other.
    /// </summary>
    public static bool NeedHideLoading(int serviceId)
    {
        switch (serviceId)
        {
            case UPDATE_NOTIFY:
            case UPDATE_BALANCE:
            case FEED_BACK:
            case MNTX_GET_RESULT:
            case MNTX_GET_STATE:
            case MNTX_START:
            case PONG:
            case MNTX_HISTORY:
            case MNTX_DAT_CUA_REQ:
            case MNTX_CHAT:
            case MNTX_CHAT_HISTORY:
            case GET_RESUME_INFO:
            case GET_BOOM_AWARD:
            case GET_BOOM_EVENT:
            case GET_HOME_EVENT:
            case MNPK_STATUS:
            case MNSM_CLUB33_STATUS:
            case SM_TOTAL_MONEY_FREESPIN:
            case GET_SHOP_CONFIG:
            case GET_MORE_CONFIG:
            case MSG_SLIDER:
                return false;
            default:
                return true;
        }
    }
}
