/*
 * Fills one row of a top jackpot leaderboard from an SMTopJackpotData record. Each field goes into
 * its own serialized Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellSMTopJackpot : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtTime;
    [SerializeField]
    private Text m_TxtBet;
    [SerializeField]
    private Text m_TxtJackpot;
    [SerializeField]
    private Text m_TxtAccount;
    [SerializeField]
    private Text m_TxtMoney;

    public void SetData(SMTopJackpotData data)
    {
        m_TxtTime.text = ITimer.FormatTimeStampToLocalTime(data.time / 1000, "HH:mm dd/MM/yyyy", "");
        m_TxtBet.text = Util.FormatKoinK(data.bet);
        // The label named for the jackpot shows the game name looked up from gamecode, not an
        // amount. The amount goes to m_TxtMoney.
        m_TxtJackpot.text = Util.GetNameFromCode(data.gamecode,false);
        m_TxtAccount.text = data.screenname;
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
