/*
 * Shows a panel of rate cards that slides in from above. The player picks one card by click, or
 * the first card is picked once a ten-second countdown runs out. The pick goes to the session only
 * once. When the rates arrive, FlipAll turns the cards and calls back after every flip completes.
 * DoOpen runs DoReset itself before showing the panel.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SM4MinigameMap : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_Rect;
    [SerializeField]
    private Transform m_GroupCard;
    [SerializeField]
    private Text m_TxtAuto;

    /// <summary>
    /// Filled in Awake from the children of m_GroupCard, in hierarchy order.
    /// </summary>
    List<SM4MinigameCardRate> lstCard = new List<SM4MinigameCardRate>();

    /// <summary>
    /// -1 means no card is chosen yet; DoClickCard only acts while it is -1.
    /// </summary>
    int idSelected = -1;

    public void DoOpen()
    {
        DoReset();
        gameObject.SetActive(true);
        m_Rect.DOAnchorPosY(0f, 0.5f);
    }

    public void DoReset()
    {
        timeAuto = 10;

        idSelected = -1;
        foreach (SM4MinigameCardRate card in lstCard)
        {
            card.DoReset();
        }
        // Moved up by its own height, so DOAnchorPosY(0) in DoOpen slides it down into place.
        m_Rect.anchoredPosition = new Vector2(0f, m_Rect.sizeDelta.y);
        gameObject.SetActive(false);
    }

    public void FlipAll(List<int> lstRate, ICallback.CallFunc onComplete = null)
    {
        // Stops the countdown so it cannot auto-pick during the flips.
        timeAuto = 0;
        m_TxtAuto.text = "";

        int numCard = lstCard.Count;
        int numRate = lstRate.Count;

        int countComplete = 0;
        // Cards without a matching rate are not flipped and never count, and countComplete is
        // compared with the card count, so onComplete runs only when the rate list covers every
        // card.
        for(int i = 0; i < numCard; i++)
        {
            SM4MinigameCardRate card = lstCard[i];
            if(i < numRate)
            {
                card.Flip(idSelected, "X" + lstRate[i], delegate ()
                {
                    countComplete++;
                    if(countComplete >= numCard)
                    {
                        if(onComplete != null)
                        {
                            onComplete();
                        }
                    }
                });
            }
        }
    }

    void DoClickCard(int id)
    {
        if (idSelected == -1)
        {
            idSelected = id;
            Game.main.session.SM25LineSelectRate(id);
        }
    }

    void Awake()
    {
        lstCard.Clear();
        foreach(Transform card in m_GroupCard)
        {
            SM4MinigameCardRate cr = card.GetComponent<SM4MinigameCardRate>();
            cr.SetOnClickCallback(delegate (int id)
            {
                DoClickCard(id);
            });
            lstCard.Add(cr);
        }
    }

    void Start()
    {
    }

    ITimerData timeAuto;
    void Update()
    {
        // Counts down by whole seconds elapsed since the timer's last ticks; at zero it picks the
        // first card, which does nothing if one was already chosen.
        if (timeAuto > 0)
        {
            long delta = ITimer.GetTimePassInSeconds(timeAuto.lastTicks);
            if (delta > 0)
            {
                timeAuto -= delta;
                if (timeAuto <= 0)
                {
                    timeAuto = 0;
                    DoClickCard(lstCard[0].id);
                }
            }
            m_TxtAuto.text = timeAuto > 0 ? "Autoplay " + ITimer.GetTimeDisplay(timeAuto.time, "ss", "", "", "") : "";
        }
    }
}
