/*
 * Mission row showing its content, reward money and a progress bar with a percentage. It also
 * shows one of three states: claim button, not-yet-complete marker, or received text.
 * DoClickReceive claims the mission by id and then requests the full mission list again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellMission : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtContent;
    [SerializeField]
    private Text m_TxtFill;
    [SerializeField]
    private Text m_TxtMoney;

    [SerializeField]
    private Image m_ImgFill;
    [SerializeField]
    private GameObject m_GoBtnReceive, m_GoNotReceive, m_GoTxtReceived;

    public long id { get; private set; }

    public void DoClickReceive()
    {
        Game.main.session.MissionComplete(id);
        Game.main.session.MissionGetAll();
    }

    public void SetData(MissionData data)
    {
        id = data.id;
        m_TxtContent.text = data.content;

        m_TxtMoney.text = Util.FormatKoinK(data.money);

        // Progress is the fraction of points done, e.g. 3 of 4 gives 0.75, a 0.75 fill and "75%".
        // A totalPoint of 0 gives 0%, and the value is not capped, so 5 of 4 shows "125%".
        float val = data.totalPoint == 0 ? 0 : (float)data.currentPoint / data.totalPoint;

        float percent = val * 100.0f;
        m_ImgFill.fillAmount = val;
        m_TxtFill.text = percent.ToString("#,##0.##") + "%";

        // All three state objects are hidden first, so a status other than the two handled below
        // leaves none visible.
        m_GoNotReceive.SetActive(false);
        m_GoBtnReceive.SetActive(false);
        m_GoTxtReceived.SetActive(false);

        if (data.status == MissionData.STT_NOT_RECEIVED)
        {
            // Enough points while still unclaimed shows the claim button instead of the
            // not-received marker.
            if (data.currentPoint >= data.totalPoint)
            {
                m_GoBtnReceive.SetActive(true);
                return;
            }
            m_GoNotReceive.SetActive(true);
        }
        else if (data.status == MissionData.STT_RECEIVED)
        {
            m_GoTxtReceived.SetActive(true);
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
