/*
 * Shows one cashout request in a history list and lets the player cancel it while it is still
 * pending. SetData stores the record and styles the status by its code. DoClick then uses that
 * stored record to send the cancel request through the session. Any listener registered with
 * SetOnCancelCallback is then told which transaction was cancelled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellShopCashoutHistory : MonoBehaviour
{
    [SerializeField]
    private GameObject m_GoBtnCancel;
    [SerializeField]
    private Text m_TxtNo;
    [SerializeField]
    private Text m_TxtTransactionId;
    [SerializeField]
    private Text m_TxtTime;
    [SerializeField]
    private Text m_TxtContent;
    [SerializeField]
    private Text m_TxtValue;
    [SerializeField]
    private Text m_TxtStatus;

    /// <summary>
    /// This callback is optional. It is invoked only after the cancel request has been issued.
    /// </summary>
    ICallback.CallFunc2<string> onCancelCB;
    ShopCashoutHistoryData data;

    /// <summary>
    /// DoClick relies on SetData having run first, because it reads data.type and
    /// data.transactionId from the stored record.
    /// </summary>
    public void DoClick()
    {
        Game.main.session.CashoutCancel(data.type, data.transactionId);
        if (onCancelCB != null)
        {
            onCancelCB(data.transactionId);
        }
    }

    public void SetOnCancelCallback(ICallback.CallFunc2<string> func)
    {
        onCancelCB = func;
    }

    public void SetData(ShopCashoutHistoryData data)
    {
        this.data = data;
        m_TxtNo.text = data.no + "";
        m_TxtTransactionId.text = data.transactionId;
        m_TxtTime.text = ITimer.FormatTimeStampToLocalTime(data.time / 1000, "HH:mm dd/MM/yyyy", "");
        m_TxtContent.text = data.content;
        m_TxtValue.text = Util.FormatKoinK(data.value);
        // Every call first resets the button, the colour and the alignment. A row that was Pending
        // before therefore loses its cancel button, and a status code outside 0–3 keeps the white,
        // centred defaults.
        m_GoBtnCancel.SetActive(false);
        m_TxtStatus.alignment = TextAnchor.MiddleCenter;
        m_TxtStatus.color = Color.white;
        if (data.status == 0)//Pending
        {
            m_TxtStatus.text = "Pending";
            m_TxtStatus.color = Color.yellow;
            m_TxtStatus.alignment = TextAnchor.MiddleLeft;
            // Only the Pending status shows the cancel button. It is also the only status drawn
            // left-aligned.
            m_GoBtnCancel.SetActive(true);
        }
        else if (data.status == 1)//approved
        {
            m_TxtStatus.text = "Approved";
            m_TxtStatus.color = Color.green;
        }
        else if (data.status == 2)//reject
        {
            m_TxtStatus.text = "Reject";
            m_TxtStatus.color = Color.red;
        }
        else if (data.status == 3)//cancel
        {
            m_TxtStatus.text = "Cancel";
            m_TxtStatus.color = Color.red;
        }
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
