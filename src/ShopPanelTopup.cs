/*
 * Builds the top-up shop's tab bar and opens the first usable tab, the same way the cashout panel
 * does.
 */
using System.Collections.Generic;

public class ShopPanelTopup : ShopPanel
{
	protected override void InitData()
	{
        List<string> lstId = new List<string>();
        foreach (ButtonOnOff item in lstAction)
        {
            // On the test or submit server only the IAP tab is listed, and no tab is hidden in
            // this branch, so the others keep their current active state.
            if (ISocket.isOnSvTestOrSubmit)
            {
                // only iap
                if (!item.id.Equals(ShopConfig.TypeBox.Iap.ToString()))
                    continue;

                lstId.Add(item.id);
            }
            else
            {
                // all
                item.SetActive(false);

                // Otherwise the card tab follows payment.cardOn, the IAP tab is always shown, and
                // all other tabs stay hidden.
                if (item.id.Equals(ShopConfig.TypeBox.Card.ToString()))
                {
                    var isOn = GameData.main.payment.cardOn;
                    item.SetActive(isOn);
                    if (isOn)
                        lstId.Add(item.id);
                }
                else if (item.id.Equals(ShopConfig.TypeBox.Iap.ToString()))
                {
                    item.SetActive(true);
                    lstId.Add(item.id);
                }
            }
        }

        int count = lstId.Count;
        m_PanelAction.SetActive(count > 1);

        if(count > 0)
        {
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
