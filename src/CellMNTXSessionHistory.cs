/*
 * Row of a session's history: date, shortened account, and win, bet and refund amounts, each
 * formatted through Util.FormatKoinAndRoundUp with a second argument of 10^8.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellMNTXSessionHistory : MonoBehaviour
{

    [SerializeField]
    private Text m_TxtTime;
    [SerializeField]
    private Text m_TxtAccount;
    [SerializeField]
    private Text m_TxtWin;
    [SerializeField]
    private Text m_TxtBet, m_TxtRefund;

    public void SetData(MNTXSessionHistory data)
    {
        // The format shows only the date, no time of day.
        m_TxtTime.text = ITimer.FormatTimeStampToLocalTime(data.time / 1000, "dd/MM/yyy");
        // Account names are cut to 8 characters with "...".
        m_TxtAccount.text = Util.SplitString(data.account, 8, "...");
        m_TxtWin.text = Util.FormatKoinAndRoundUp(data.win, Mathf.CeilToInt(Mathf.Pow(10, 8)));
        m_TxtBet.text = Util.FormatKoinAndRoundUp(data.bet, Mathf.CeilToInt(Mathf.Pow(10, 8)));
        m_TxtRefund.text = Util.FormatKoinAndRoundUp(data.refund, Mathf.CeilToInt(Mathf.Pow(10, 8)));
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
