/*
 * Builds the cashout shop's tab bar from config. Every tab is hidden first, then each is shown
 * only when its feature flag and data allow it, and the first visible tab is opened.
 */
using System.Collections.Generic;

public class ShopPanelCashout : ShopPanel
{
	protected override void InitData()
	{
        List<string> lstId = new List<string>();
        foreach (ButtonOnOff item in lstAction)
        {
            item.SetActive(false);

            // cashout on
            if (GameData.main.moreConfig.isCashoutOn)
            {
                // The Card and Item tabs need cashout on and a non-empty card or item list; the
                // history tab needs only cashout on.
                if (item.id.Equals(ShopConfig.TypeBox.Card.ToString()))
                {
                    if (GameData.main.shopConfig.dictCardCashout.Count > 0)
                    {
                        // show
                        item.SetActive(true);
                        lstId.Add(item.id);
                    }
                }
                else if (item.id.Equals(ShopConfig.TypeBox.Item.ToString()))
                {
                    if (GameData.main.shopConfig.lstItemCashout.Count > 0)
                    {
                        // show
                        item.SetActive(true);
                        lstId.Add(item.id);
                    }
                }
                else if (item.id.Equals(ShopConfig.TypeBox.CashoutHistory.ToString()))
                {
                    // show
                    item.SetActive(true);
                    lstId.Add(item.id);
                }
            }

            // transfers on
            if (GameData.main.moreConfig.isTransfersOn)
            {
                // Both transfer tabs depend only on the transfers flag, whatever the cashout flag
                // is.
                if (item.id.Equals(ShopConfig.TypeBox.Transfer.ToString()) || item.id.Equals(ShopConfig.TypeBox.TransferHistory.ToString()))
                {
                    item.SetActive(true);
                    lstId.Add(item.id);
                }
            }
        }

        int count = lstId.Count;
        // The action bar is hidden when one tab or none is visible, since there is nothing to
        // switch between.
        m_PanelAction.SetActive(count > 1);

        if(count > 0)
        {
            // Opens the first visible tab in lstAction order; if none is visible, nothing is
            // opened and lastActionId keeps its old value.
            lastActionId = "";
            DoClickAction(lstId[0]);
        }
    }

    private void Start()
	{
    }

    private void Update()
	{
    }
}
