/*
 * History row showing session, local time, bet and money, plus card images. Awake collects the
 * child Images of m_GroupCard in hierarchy order, and SetData maps each card id to its sprite
 * through Card.GetCardAsset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIEngine.Extensions;

public class CellMNPKHistory : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtSession;
    [SerializeField]
    private Text m_TxtTime;
    [SerializeField]
    private Text m_TxtBet;
    [SerializeField]
    private Text m_TxtMoney;
    [SerializeField]
    private Transform m_GroupCard;

    List<Image> lstCard = new List<Image>();
    public void SetData(MNPKHistoryData data)
    {
        m_TxtSession.text = data.session + "";
        // Time is divided by 1000 before being formatted as a timestamp in hours, minutes and
        // date.
        m_TxtTime.text = ITimer.FormatTimeStampToLocalTime(data.time / 1000, "HH:mm dd/MM/yyyy");
        m_TxtBet.text = Util.FormatKoinK(data.bet);
        m_TxtMoney.text = Util.FormatKoinK(data.money);

        // The loop runs over the collected images, so data.lstCardId needs at least that many
        // entries; an id outside 0..51 shows the card back.
        for (int i = 0; i < lstCard.Count; i++)
        {
            Image img = lstCard[i];
            string nameAsset = Card.GetCardAsset(data.lstCardId[i]);
            img.sprite = Util.LoadSpriteCard(nameAsset);

        }
    }

    void Awake()
    {
        lstCard.Clear();
        foreach (Transform child in m_GroupCard)
        {
            // A child without an Image component adds a null entry to the list.
            Image img = child.GetComponent<Image>();
            lstCard.Add(img);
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
