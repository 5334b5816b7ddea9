/*
 * Card top-up box. Both dropdowns start with a placeholder option, and their listeners store index
 * minus one, so -1 means nothing is chosen. DoClickTopup checks type, value, code and serial in
 * that order, then sends the top-up, resets the box and queues the shop popup's close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIEngine.UIPool;

public class ShopPanelTopupBoxCard : ShopPanelBox
{
	[SerializeField] Dropdown m_SelectCardType;
	[SerializeField] Dropdown m_SelectCardValue;
	[SerializeField] InputField m_InputCardCode;
	[SerializeField] InputField m_InputCardSerial;
	[SerializeField] VerticalPoolGroup m_PoolRate;

	/// <summary>
	/// Index into lstTelecomIssuer, in the option order built in Awake.
	/// </summary>
	int indexCardType = -1;
	/// <summary>
	/// Index into lstCardTopup; the value list is the same whatever type is chosen.
	/// </summary>
	int indexCardValue = -1;

    public void DoClickTopup()
	{
		// Code and serial are trimmed, so input that is only whitespace counts as empty.
		var cardCode = m_InputCardCode.text.Trim();
		var cardSerial = m_InputCardSerial.text.Trim();
		if (indexCardType < 0)
		{
			Toast.Show("Select a Card Type");
			return;
		}
		if (indexCardValue < 0)
		{
			Toast.Show("Select a Card Value");
			return;
		}
		if (string.IsNullOrEmpty(cardCode))
		{
			Toast.Show("Provide a Card Code");
			return;
		}
		if (string.IsNullOrEmpty(cardSerial))
		{
			Toast.Show("Provide a Card Serial");
			return;
		}

		// call api
		var cardType = GameData.main.shopConfig.lstTelecomIssuer[indexCardType].code;
		var cardValue = GameData.main.shopConfig.lstCardTopup[indexCardValue].value.ToString();
		Game.main.session.TopupWithCard(cardType, cardCode, cardSerial, cardValue);

		// reset
		DoReset();

		Game.main.QueueNetData(NetData.CLOSE_POPUP, "PopupShop");
	}

	protected override void DoReset()
	{
		indexCardValue = indexCardValue = -1;
		m_InputCardCode.text = m_InputCardSerial.text = "";
		// Moves both dropdowns back to the placeholder; when this changes a value, its listener
		// sets that index back to -1.
		m_SelectCardType.value = m_SelectCardValue.value = 0;
	}

    protected override void Awake()
	{
        base.Awake();

        // handle display cell item
        m_PoolRate.SetCellDataCallback(delegate (GameObject go, TelecomCard data)
        {
            go.GetComponent<CellShopExchangeRate>().SetData(data.value, data.promo, data.coin);
        });

		// handle callback
		
		m_SelectCardType.onValueChanged.AddListener((int index) => 
		{
            indexCardType = index - 1;
        });
		m_SelectCardValue.onValueChanged.AddListener((int index) => 
		{
            indexCardValue = index - 1;
        });


		List<string> options = new List<string>();
		foreach (TelecomIssuer item in GameData.main.shopConfig.lstTelecomIssuer)
		{
			options.Add(item.name);
		}
		m_SelectCardType.AddOptions(options);

		List<string> valueOptions = new List<string>();
		foreach (TelecomCard item in GameData.main.shopConfig.lstCardTopup)
		{
			valueOptions.Add(Util.FormatKoinK(item.value));
		}
		m_SelectCardValue.AddOptions(valueOptions);

		// The rate pool shows all top-up cards with value, promo and coin, and is filled only
		// here.
		m_PoolRate.SetAdapter(GameData.main.shopConfig.lstCardTopup);
	}
}
