/*
 * Fills one row of a top big-win leaderboard from an SMTopBigwinData record. It shows time, bet,
 * lines, player name, room and winnings in serialized Text labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellSMTopBigwin : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtTime;
    [SerializeField]
    private Text m_TxtBet;
    [SerializeField]
    private Text m_TxtLine;
    [SerializeField]
    private Text m_TxtLineWin;
    [SerializeField]
    private Text m_TxtAccount;
    [SerializeField]
    private Text m_TxtRoom;
    [SerializeField]
    private Text m_TxtMoney;

    public void SetData(SMTopBigwinData data)
    {
        // The raw time is divided by 1000 before it reaches the formatter, the same as in the
        // other history rows.
        m_TxtTime.text = ITimer.FormatTimeStampToLocalTime(data.time / 1000, "HH:mm dd/MM/yyyy", "");
        m_TxtBet.text = Util.FormatKoinK(data.bet);
        m_TxtLine.text = data.line + "";
        m_TxtLineWin.text = data.lineWin + "";
        m_TxtAccount.text = data.screenname;
        // The room column shows the name that Util.GetNameFromCode looks up for the game code, not
        // the raw code.
        m_TxtRoom.text = Util.GetNameFromCode(data.gamecode,false);
        m_TxtMoney.text = Util.FormatKoinK(data.money);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
