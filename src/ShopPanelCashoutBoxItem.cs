/*
 * Cashout item box that fills a grid pool from the configured cashout items on each reset and
 * binds each cell to its ItemCashout.
 */
using UnityEngine;
using UIEngine.UIPool;

public class ShopPanelCashoutBoxItem : ShopPanelBox
{
    [SerializeField] GridPoolGroup m_Pool;

    protected override void DoReset()
    {
        base.DoReset();

        m_Pool.SetAdapter(GameData.main.shopConfig.lstItemCashout);
    }

    protected override void Awake()
    {
        base.Awake();

        // handle display cell item
        m_Pool.SetCellDataCallback(delegate (GameObject go, ItemCashout data)
        {
            go.GetComponent<CellItemCashout>().SetData(data);
        });
    }
}
