/*
 * Shows one telecom card's image, value and coin price, and cashes it out through the session once
 * the player confirms a popup. SetData must run before DoClick, which reads the stored card.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellCardCashout : MonoBehaviour {

    [SerializeField] Image m_ImgCard;
    [SerializeField] Text m_TxtCardValue;
    [SerializeField] Text m_TxtCoin;

    TelecomCard data;

    public void DoClick() {
        PopupConfirm.Show(
            "Buy " + data.issuer.name + " - " + Util.FormatKoinK(data.value) + "\n" +
            "for " + Util.FormatKoinK(data.coin) + " coins",
            "Transaction",
            "Buy",
            "Cancel",
            "",
            (go) => {
                // Runs only when Buy is chosen; it sends the issuer code and face value, not the
                // coin price.
                Game.main.session.CashoutCard(data.issuer.code, data.value, 1);
            });
    }

    public void SetData(TelecomCard data) {
        this.data = data;
        m_ImgCard.sprite = Util.LoadSpriteShop("card_" + data.issuer.code);
        m_TxtCardValue.text = Util.FormatKoinK(data.value);
        m_TxtCoin.text = Util.FormatKoinK(data.coin);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
