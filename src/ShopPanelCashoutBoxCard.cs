/*
 * Card cashout box. The type dropdown lists the dictCardCashout keys, the value dropdown lists
 * that type's card values after a "Card Value" placeholder, and the rate pool shows the type's
 * cards. Picking a type rebuilds the value list and clears the chosen card, and picking a value
 * sets tcFocus and the coin text. DoClickCashout confirms, then sends a cashout request for
 * tcFocus and queues the shop popup's close.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UIEngine.UIPool;

public class ShopPanelCashoutBoxCard : ShopPanelBox
{
	[SerializeField] Dropdown m_SelectCardType;
	[SerializeField] Dropdown m_SelectCardValue;
	[SerializeField] Text m_TextRate;
	[SerializeField] VerticalPoolGroup m_PoolRate;

	/// <summary>
	/// Raw index into the type dropdown; -1 until a type is picked.
	/// </summary>
	int indexCardType = -1;	// Telecom Type
	/// <summary>
	/// Card chosen in the value dropdown, or null while the placeholder is selected.
	/// </summary>
	TelecomCard tcFocus;

    public void DoClickCashout()
	{
		// Index 0 is rejected like -1, so the first type option never passes this check.
		if (indexCardType <= 0)
		{
			Toast.Show("Select a Card Type");
			return;
		}

		if (tcFocus == null)
		{
			Toast.Show("Select a Card Value");
			return;
		}

        PopupConfirm.Show("Buy " + tcFocus.issuer.name + " : " + Util.FormatKoinK(tcFocus.value) + "\nfor " + Util.FormatKoinK(tcFocus.coin) + " coins", "Transaction", "Buy", "Cancel", "", delegate (GameObject go)
		{
			Game.main.session.CashoutCard(tcFocus.issuer.code, tcFocus.value);
			Game.main.QueueNetData(NetData.CLOSE_POPUP, "PopupShop");
		});
    }

    void ChangeCardType()
	{
        m_SelectCardValue.ClearOptions();
        m_SelectCardValue.AddOptions(new List<string>() { "Card Value" });

        // The option text is used as the dictionary key; a type not in the dictionary clears the
        // pool and leaves only the placeholder.
        string type = indexCardType >= 0 ? m_SelectCardType.options[indexCardType].text : "";
        if (GameData.main.shopConfig.dictCardCashout.ContainsKey(type))
        {
            List<TelecomCard> dataCashoutCard = GameData.main.shopConfig.dictCardCashout[type];
            m_PoolRate.SetAdapter(dataCashoutCard);

            List<string> lstValue = new List<string>();
            foreach (TelecomCard item in dataCashoutCard)
            {
                lstValue.Add(Util.FormatKoinK(item.value));
            }
            m_SelectCardValue.AddOptions(lstValue);
        }
        else
        {
            m_PoolRate.ClearAdapter();
        }

        // Runs the value listener as if the placeholder were chosen, so after every type change
        // tcFocus becomes null and the rate text shows "0".
        m_SelectCardValue.onValueChanged.Invoke(0);
    }

    protected override void DoReset()
    {
        base.DoReset();

        ChangeCardType();
    }

    protected override void Awake()
	{
        base.Awake();

        // handle display cell item
        m_PoolRate.SetCellDataCallback(delegate (GameObject go, TelecomCard data)
        {
            go.GetComponent<CellShopCashoutExchangeRate>().SetData(data.value, data.coin);
        });

        // handle callback

        m_SelectCardType.onValueChanged.AddListener((int index) =>
        {
            indexCardType = index;

            ChangeCardType();
        });
        m_SelectCardValue.onValueChanged.AddListener((int index) => 
		{
            // Shifted by one for the placeholder: index 2 selects the type's second card, and
            // index 0 selects none.
            int indexCardValue = index - 1;
            tcFocus = null;

            string type = indexCardType >= 0 ? m_SelectCardType.options[indexCardType].text : "";
            string coin = "0";
            if (GameData.main.shopConfig.dictCardCashout.ContainsKey(type))
            {
                List<TelecomCard> dataCashoutCard = GameData.main.shopConfig.dictCardCashout[type];

                if (indexCardValue >= 0 && indexCardValue < dataCashoutCard.Count)
                {
                    tcFocus = dataCashoutCard[indexCardValue];
                    coin = Util.FormatKoinK(tcFocus.coin);
                }
            }
            m_TextRate.text = coin;
        });
        
        m_SelectCardType.AddOptions(GameData.main.shopConfig.dictCardCashout.Keys.ToList());
        // The listeners are registered above, so when this assignment changes the value it runs
        // ChangeCardType; index 1 is chosen only when there are two or more types.
        m_SelectCardType.value = GameData.main.shopConfig.dictCardCashout.Count > 1 ? 1 : 0;
	}
}
