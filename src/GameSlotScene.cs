using bem.proto;

/// <summary>
/// The slot machine scene. The special symbol ids are the same on every machine and the mini slot,
/// so the game code is not needed to tell them.
/// </summary>
public class GameSlotScene : GameScene
{
    #region Fields / Properties
    private const int SYMBOL_JACKPOT = 0;
    private const int SYMBOL_WILD = 1;
    private const int SYMBOL_SCATTER = 2;
    private const int SYMBOL_BONUS = 3;

    /// <summary>
    /// The last slot machine jackpot won (service 3560).
    /// </summary>
    public static CommonVectorValue JACKPOT_PROTO;
    #endregion

    #region Methods
    public static int GetSymbolJackpotId(string gamecode = "")
    {
        return SYMBOL_JACKPOT;
    }

    public static int GetSymbolWildId(string gamecode = "")
    {
        return SYMBOL_WILD;
    }

    public static int GetSymbolScatterId(string gamecode = "")
    {
        return SYMBOL_SCATTER;
    }

    public static int GetSymbolBonusId(string gamecode = "")
    {
        return SYMBOL_BONUS;
    }
    #endregion
}
