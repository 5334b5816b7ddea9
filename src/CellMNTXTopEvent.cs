/*
 * Event leaderboard row showing the rank, the account, the session count and the money won, which
 * is formatted by Util.FormatKoinK.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellMNTXTopEvent : MonoBehaviour
{

    [SerializeField]
    private Text m_TxtTop;
    [SerializeField]
    private Text m_TxtAccount;
    [SerializeField]
    private Text m_TxtSeries;
    [SerializeField]
    private Text m_TxtMoneyWin;

    public void SetData(MNTXTopEvent data)
    {
        m_TxtTop.text = data.rank + "";
        m_TxtAccount.text = data.account;
        m_TxtSeries.text = data.countSession + "";
        m_TxtMoneyWin.text = Util.FormatKoinK(data.money);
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
