/*
 * Money leaderboard row showing the rank, the account and the money won, formatted by
 * Util.FormatKoinK.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellMNTXTopMoney : MonoBehaviour
{

    [SerializeField]
    private Text m_TxtTop;
    [SerializeField]
    private Text m_TxtAccount;
    [SerializeField]
    private Text m_TxtMoneyWin;

    public void SetData(MNTXTopMoney data)
    {
        m_TxtTop.text = data.rank + "";
        m_TxtAccount.text = data.account;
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
