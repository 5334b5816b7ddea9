/*
 * In-app purchase box that, on each reset, lists only the products the store controller reports as
 * available to purchase and binds each grid cell to its Product.
 */
using System.Collections.Generic;
using UnityEngine;
using UIEngine.UIPool;

public class ShopPanelTopupBoxIAP : ShopPanelBox
{
    [SerializeField] GridPoolGroup m_Pool;

    protected override void DoReset()
    {
        base.DoReset();

        List<UnityEngine.Purchasing.Product> lstProduct = new List<UnityEngine.Purchasing.Product>();
        foreach (UnityEngine.Purchasing.Product item in Game.main.IAP.storeController.products.all)
        {
            // Unavailable products are skipped, so if none is available the grid is empty.
            if (item.availableToPurchase)
                lstProduct.Add(item);
        }
        m_Pool.SetAdapter(lstProduct);
    }

    protected override void Awake()
    {
        base.Awake();

        // handle display cell item
        m_Pool.SetCellDataCallback(delegate (GameObject go, UnityEngine.Purchasing.Product data)
        {
            go.GetComponent<CellIAP>().SetData(data);
        });
    }
}
