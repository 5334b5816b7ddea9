/*
 * Row of the player's own betting history: session, local time, chosen and resulting gates, and
 * bet, refund and net amounts. These are formatted through Util.FormatKoinAndRoundUp with a second
 * argument of 10^8.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellMNTXMyHistory : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtSession;
    [SerializeField]
    private Text m_TxtTime;
    [SerializeField]
    private Text m_TxtGate;
    [SerializeField]
    private Text m_TxtResult;
    [SerializeField]
    private Text m_TxtBet, m_TxtRefund, m_TxtReceive;

    public void SetData(MNTXMyHistory data)
    {
        m_TxtSession.text = data.session + "";
        m_TxtTime.text = ITimer.FormatTimeStampToLocalTime(data.time / 1000, "HH:mm dd/MM/yyyy");
        m_TxtGate.text = data.gateBet;
        m_TxtResult.text = data.gateResult;

        // Mathf.CeilToInt(Mathf.Pow(10, 8)) evaluates to 100000000; the same value is passed for
        // all three amounts.
        m_TxtBet.text = Util.FormatKoinAndRoundUp(data.betMoney, Mathf.CeilToInt(Mathf.Pow(10, 8)));
        m_TxtRefund.text = Util.FormatKoinAndRoundUp(data.refund, Mathf.CeilToInt(Mathf.Pow(10, 8)));
        m_TxtReceive.text = Util.FormatKoinAndRoundUp(data.diffMoney, Mathf.CeilToInt(Mathf.Pow(10, 8)));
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
