using UnityEngine;
using bem.proto;

/// <summary>
/// Joining games and tables, and the jackpot award at the end of a round.
/// </summary>
public class GameScene : MonoBehaviour
{
    #region Methods
    /// <summary>
    /// A disabled game only gets a toast. Otherwise the server is asked for the game's status and
    /// its reply opens the game; for the dice game the flag lets that reply open the popup.
    /// </summary>
    public static void DoJoinGame(string gamecode)
    {
        if (GameData.main.CheckGameDisable(gamecode))
        {
            Toast.Show(Util.GetNameFromCode(gamecode, false) + " is under maintenance.");
            return;
        }
        if (gamecode == Constants.CODE_TAIXIUSV)
        {
            GameData.main.isMNTXJoin = true;
        }
        Game.main.session.JoinGame(gamecode);
    }

    /// <summary>
    /// The server took the player to a table of the chosen slot machine: its scene opens, unless
    /// it is already open and reload is false.
    /// </summary>
    public static void DoJoinTable(JoinTableResponse response, bool reload)
    {
        if (reload || !Util.IsActiveSceneSameAs("GameSlotScene"))
        {
            Game.main.LoadScene("GameSlotScene");
        }
    }

    /// <summary>
    /// Shows the jackpot award; callback runs when the award closes. Returns null, the jackpot
    /// having been shown.
    /// </summary>
    public static CommonVectorValue CheckJackpot(CommonVectorValue jackpot, ICallback.CallFunc callback)
    {
        JackpotAward award = jackpot;
        PopupSMAward.ShowAwardJackpot(Util.GetNameFromCode(award.gamecode), award.money, callback);
        return null;
    }
    #endregion
}
