/*
 * One betting box for a single bet type in a mini-game table. It holds the player's pending bet,
 * the table total, the player's own total and a user count, and renders them into its labels. A
 * click forwards the box's configured MNTX.BetType to a registered callback. A looping scale tween
 * on the title can highlight the box.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

public class MNTXBoxBet : MonoBehaviour
{
    /// <summary>
    /// These counters change only through the methods below or direct assignment. The labels do not
    /// refresh by themselves; SetUI or the SetText methods must be called.
    /// </summary>
    public long bet { get; set; }
    public long betTotal { get; set; }
    public long betMine { get; set; }
    public long countUser { get; set; }

    [SerializeField]
    private MNTX.BetType m_BetType;
    [SerializeField]
    private Transform m_TfTitle;

    [SerializeField]
    private Text m_TxtBetTotal;
    [SerializeField]
    private Text m_TxtBet;
    [SerializeField]
    private Text m_TxtBetMine;
    [SerializeField]
    private Text m_TxtUser;

    /// <summary>
    /// When this callback is unset, a click on the box does nothing.
    /// </summary>
    private ICallback.CallFunc2<MNTX.BetType> onBetClickCB;

    public void DoClickBet()
    {
        if(onBetClickCB != null)
        {
            onBetClickCB(m_BetType);
        }
    }

    public void SetOnBetClickCallback(ICallback.CallFunc2<MNTX.BetType> func)
    {
        onBetClickCB = func;
    }

    /// <summary>
    /// All four counters are zeroed. The labels keep their old text unless updateUI is true.
    /// </summary>
    public void DoReset(bool updateUI = false)
    {
        betMine = countUser = 0;
        bet = betTotal = 0;
        if (updateUI)
        {
            SetUI();
        }
    }

    public void SetTextBetTotal(string s)
    {
        m_TxtBetTotal.text = s;
    }

    public void SetTextBet(string s)
    {
        m_TxtBet.text = s;
    }

    public void SetTextBetMine(string s)
    {
        m_TxtBetMine.text = s;
    }

    public void SetTextUser(string s)
    {
        m_TxtUser.text = s;
    }

    /// <summary>
    /// A bet of zero or less shows the placeholder text BET instead of an amount.
    /// </summary>
    public void SetUI()
    {
        SetTextBetTotal(Util.FormatKoinK(betTotal));
        SetTextBet(bet <= 0 ? "BET" : Util.FormatKoinK(bet));
        SetTextBetMine(Util.FormatKoinK(betMine));
        SetTextUser(Util.FormatKoinK(countUser));
    }

    /// <summary>
    /// Adds to the pending bet, for example 500 + 1000 gives 1500, and refreshes only the bet
    /// label.
    /// </summary>
    public void AddBet(long money)
    {
        SetBet(bet + money);
    }

    /// <summary>
    /// This uses Util.FormatKoinAndRoundUp with a threshold argument, while SetUI formats the same
    /// bet with FormatKoinK, so the two paths can render it differently.
    /// </summary>
    public void SetBet(long money)
    {
        bet = money;
        SetTextBet(Util.FormatKoinAndRoundUp(bet, 100000000L));
    }

    #region Tween
    /// <summary>
    /// Each of the ten loops scales the title up to 1.5 over 0.5s and back over 0.5s, so the pulse
    /// runs about 10 seconds. Resetting first stops any pulse already running.
    /// </summary>
    public void PlayTweenTitle()
    {
        ResetTweenTitle();
        var seq = DOTween.Sequence();
        for (int i = 0; i < 10; i++)
        {
            seq
                .Append(m_TfTitle.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.5f))
                .Append(m_TfTitle.DOScale(Vector3.one, 0.5f))
                ;
        }
    }

    /// <summary>
    /// DOKill stops the title's tweens where they are, so the scale is set back to one explicitly.
    /// </summary>
    public void ResetTweenTitle()
    {
        m_TfTitle.DOKill();
        m_TfTitle.localScale = Vector3.one;
    }
    #endregion

    void Start()
    {

    }

    void Update()
    {

    }
}
