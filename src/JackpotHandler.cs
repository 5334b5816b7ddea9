/*
 * Shows a jackpot amount and a multiplier for a game code, animating the amount each frame.
 * SetMoneyData adopts the incoming MoneyData object itself, while CopyMoneyData keeps its own
 * instance and copies the code and rate into it. Both then pass money and lastMoney to SetDelta,
 * refresh the multiplier label and show lastMoney. Update then calls Play while preventUpdate is
 * off and the data reports isReadyPlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class JackpotHandler : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtMoney;
    [SerializeField]
    private Text m_TxtX;
    [SerializeField]
    private GameObject m_GoX;
    [SerializeField, GameCodeSelector]
    private string m_GameCode;

    public string gamecode { get { return m_GameCode; } set { m_GameCode = value; } }
    public bool preventUpdate { get; set; }

    private MoneyData moneyJackpot;

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetMoneyData(MoneyData data, string prefix = "")
    {
        if (data == null)
        {
            return;
        }

        // With the same game code, the held object is kept, so only SetDelta changes it.
        if (moneyJackpot == null || (moneyJackpot != null && !moneyJackpot.gamecode.Equals(data.gamecode)))
        {
            moneyJackpot = data;
        }

        moneyJackpot.SetDelta(data.money, data.lastMoney);
        SetX(moneyJackpot.xRate, prefix);
        SetText(moneyJackpot.lastMoney);
    }

    public void CopyMoneyData(MoneyData data, string prefix = "")
    {
        if (data == null)
        {
            return;
        }
        if (moneyJackpot == null)
        {
            // Created once and then reused, so the caller's object is never held here.
            moneyJackpot = new MoneyData(data.gamecode, data.money, data.xRate);
        }
        moneyJackpot.gamecode = data.gamecode;
        moneyJackpot.xRate = data.xRate;

        moneyJackpot.SetDelta(data.money, data.lastMoney);
        SetX(moneyJackpot.xRate, prefix);
        SetText(moneyJackpot.lastMoney);
    }

    public long GetLastMoney()
    {
        if (moneyJackpot != null)
        {
            return moneyJackpot.lastMoney;
        }
        return 0;
    }

    public void SetX(long x, string prefix = "")
    {
        // Both multiplier fields are optional in the prefab.
        if (m_GoX != null && m_TxtX != null)
        {
            m_TxtX.text = prefix + x;
            // Shown only above 1: x = 1 hides it, and x = 5 shows prefix followed by "5".
            m_GoX.SetActive(x > 1);
        }
    }

    void SetText(long money)
    {
        m_TxtMoney.text = Util.FormatKoinK(money);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!preventUpdate && moneyJackpot != null && moneyJackpot.isReadyPlay)
        {
            // Each amount that Play reports goes to the label in the same format as SetText.
            moneyJackpot.Play(Time.deltaTime, delegate (long money)
            {
                SetText(money);
            });
        }
    }
}
