/*
 * Fills one row of a slot-machine play history list from an SMHistoryData record. SetData writes
 * the time, bet, line counts, payout and play type into the serialized Text labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellSMHistory : MonoBehaviour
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
    private Text m_TxtType;
    [SerializeField]
    private Text m_TxtMoney;

    public void SetData(SMHistoryData data)
    {
        // data.time is divided by 1000 before formatting, so the record stores it in thousandths
        // of the unit the formatter reads.
        m_TxtTime.text = ITimer.FormatTimeStampToLocalTime(data.time / 1000, "HH:mm dd/MM/yyyy", "");
        m_TxtBet.text = Util.FormatKoinK(data.bet);
        m_TxtLine.text = data.line + "";
        m_TxtLineWin.text = data.lineWin + "";
        m_TxtMoney.text = Util.FormatKoinK(data.money);
        string txtType = "";
        // Type codes 0, 1 and 2 become Spin, Mini Game and Jackpot. Any other code leaves the
        // label as an empty string.
        if (data.type == 0)
        {
            txtType = "Spin";
        }
        else if (data.type == 1)
        {
            txtType = "Mini Game";
        }
        else if (data.type == 2)
        {
            txtType = "Jackpot";
        }
        m_TxtType.text = txtType;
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
