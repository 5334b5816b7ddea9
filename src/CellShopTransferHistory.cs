/*
 * Fills one row of a coin-transfer history from a ShopTransferHistoryData record. It labels the
 * row as received or sent by comparing the recipient with the logged-in user.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CellShopTransferHistory : MonoBehaviour {
    [SerializeField]
    private Text m_TxtNo;
    [SerializeField]
    private Text m_TxtFrom;
    [SerializeField]
    private Text m_TxtTo;
    [SerializeField]
    private Text m_TxtTime;
    [SerializeField]
    private Text m_TxtMoney;
    [SerializeField]
    private Text m_TxtStatus;

    public void SetData(ShopTransferHistoryData data)
    {
        m_TxtNo.text = data.no + "";
        m_TxtFrom.text = data.from;
        m_TxtTo.text = data.to;
        // The time is shown exactly as the record's string, without any formatting.
        m_TxtTime.text = data.time;
        m_TxtMoney.text = Util.FormatKoinK(data.money);
        // String.Equals here is an ordinal, case-sensitive match. A recipient that differs from
        // the username only in letter case is still labelled Sent.
        string status = data.to.Equals(GameData.main.iModel.username) ? "Received" : "Sent";
        m_TxtStatus.text = status;      
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
