/*
 * Cashout history box. DoReset asks the server for the history, ProcessSocketData turns the
 * CASHOUT_HISTORY reply into rows for the pool, and each row's cancel callback marks the matching
 * record and redraws the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UIEngine.UIPool;
using bem.proto;

public class ShopPanelCashoutBoxHistory : ShopPanelBox
{
    [SerializeField] VerticalPoolGroup m_Pool;
    /// <summary>
    /// Kept as a field so cancel callbacks can find and edit records after the reply has been
    /// processed.
    /// </summary>
    List<ShopCashoutHistoryData> adapter = new List<ShopCashoutHistoryData>();

    protected override void DoReset()
    {
        base.DoReset();

        Game.main.session.CashoutHistory();
    }

    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        if (base.ProcessSocketData(serviceId, data))
            return true;

        // CASHOUT HISTORY
        if (serviceId == IService.CASHOUT_HISTORY)
        {
            CommonVectorValue res = ISocket.Parse<CommonVectorValue>(data);

            int lenFullKey = 4;
            int lenFullValue = 2;

            // Each record uses 4 ints and 2 strings, and the count comes from the strings: 6
            // strings give 3 records, which read ints 0 to 11.
            int sizeList = res.lstStringValue.Count / lenFullValue;

            // build adapter
            adapter.Clear();

            for (int i = 0; i < sizeList; i++)
            {
                ShopCashoutHistoryData history = new ShopCashoutHistoryData();
                history.type = (int)res.lstIntValue[i * lenFullKey + 0];
                history.value = res.lstIntValue[i * lenFullKey + 1];
                history.status = (int)res.lstIntValue[i * lenFullKey + 2];
                history.time = res.lstIntValue[i * lenFullKey + 3];

                history.transactionId = res.lstStringValue[i * lenFullValue + 0];
                history.content = res.lstStringValue[i * lenFullValue + 1];
                
                adapter.Add(history);
            }

            // update pool
            m_Pool.SetAdapter(adapter);
        }

        // Returns false whether or not the reply was handled here.
        return false;
    }

    protected override void Awake()
    {
        base.Awake();

        // handle display cell item
        m_Pool.SetCellDataCallback(delegate (GameObject go, ShopCashoutHistoryData data) 
        {
            CellShopCashoutHistory cell = go.GetComponent<CellShopCashoutHistory>();
            // handle callback
            cell.SetOnCancelCallback(delegate (string id)
            {
                // Matches by transactionId, updates only the first match and sets its status to 3;
                // an unknown id changes nothing.
                bool isDirty = false;
                foreach (ShopCashoutHistoryData item in adapter)
                {
                    if (item.transactionId.Equals(id))
                    {
                        item.status = 3;
                        isDirty = true;
                        break;
                    }
                }

                if (isDirty)
                {
                    // Redraws from the same list after the status change.
                    m_Pool.SetAdapter(adapter, false);
                }
            });

            cell.SetData(data);
        });
    }
}
