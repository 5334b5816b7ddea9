/*
 * Inbox row. A click on mail not marked READ lowers the global unread count, tells the session,
 * and notifies the owner's callback with the mail id. It then opens the content popup, whose
 * top-up and delete actions pass the same id back through the owner's callbacks, if set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellInbox : MonoBehaviour
{

    [SerializeField] private GameObject m_GoMailUnread;
    [SerializeField] private Text m_TxtTitle;
    [SerializeField] private Text m_TxtFrom;
    [SerializeField] private Text m_TxtTime;

    private ICallback.CallFunc2<long> onMarkMailReadCB;
    private ICallback.CallFunc2<long> onDeleteMailCB;
    private ICallback.CallFunc2<long> onTopupCB;

    private InboxData data;

    public void DoClick()
    {
        // Only mail whose status differs from READ goes through the read-marking steps.
        if (data.status != (int)MailStatus.READ)
        {
            GameData.main.unreadMsg--;
            Game.main.session.MarkMailRead(data.id);
            if (onMarkMailReadCB != null)
            {
                onMarkMailReadCB(data.id);
            }
        }
        PopupMailContent.Show(data, () =>
        {
            if (onTopupCB != null) onTopupCB(data.id);
        }, () =>
        {
            if (onDeleteMailCB != null) onDeleteMailCB(data.id);
        });
    }

    public void SetOnMarkMailReadCallback(ICallback.CallFunc2<long> func)
    {
        onMarkMailReadCB = func;
    }

    public void SetOnDeleteMailCallback(ICallback.CallFunc2<long> func)
    {
        onDeleteMailCB = func;
    }

    public void SetOnTopupCallback(ICallback.CallFunc2<long> func)
    {
        onTopupCB = func;
    }

    public void SetData(InboxData data)
    {
        this.data = data;
        // Titles are cut to 35 characters with "..." by Util.SplitString.
        m_TxtTitle.text = Util.SplitString(data.title, 35, "...");
        m_TxtFrom.text = "From: " + data.fromScreenname;
        m_TxtTime.text = "Time: " + data.time;
        // The unread marker shows for any status other than READ.
        m_GoMailUnread.SetActive(data.status == (int)MailStatus.READ ? false : true);
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
