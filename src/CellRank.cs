/*
 * Leaderboard row showing rank, account and money, with the money formatted by Util.FormatKoinK.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellRank : MonoBehaviour
{

    [SerializeField]
    private Text m_TxtRank;
    [SerializeField]
    private Text m_TxtAccount;
    [SerializeField]
    private Text m_TxtMoney;

    public void SetData(RankData data)
    {
        m_TxtRank.text = data.rank + "";
        m_TxtAccount.text = data.account;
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
