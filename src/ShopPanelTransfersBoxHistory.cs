/*
 * Transfer history box. DoReset asks for the history, and the TRANSFER_HISTORY reply becomes
 * numbered rows whose sender, receiver and amount are parsed from each message's sender and title
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;
using UIEngine.UIPool;
using bem.proto;

public class ShopPanelTransfersBoxHistory : ShopPanelBox
{
    [SerializeField] VerticalPoolGroup m_Pool;

    protected override void DoReset()
    {
        Game.main.session.TransferHistory();
    }


    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        if (base.ProcessSocketData(serviceId, data))
            return true;

        if (serviceId == IService.TRANSFER_HISTORY)
        {
            ListMessageResponse message = ISocket.Parse<ListMessageResponse>(data);
            List<ShopTransferHistoryData> lstHistory = new List<ShopTransferHistoryData>();
            // Rows are numbered from 1 in reply order.
            int no = 1;

            foreach (Message item in message.lstMessage)
            {
                var history = new ShopTransferHistoryData();
                history.no = no++;

                // The sender is the text before the first "@" and the receiver is the text after
                // "@@@"; for example, "a@@@b" gives "a" and "b", and with no "@" both are the
                // whole string.
                int from = item.sender.IndexOf("@");
                int to = item.sender.IndexOf("@@@");
                history.from = from != -1 ? item.sender.Substring(0, from) : item.sender;
                history.to = to != -1 ? item.sender.Substring(to + 3, item.sender.Length - to - 3) : item.sender;
                history.time = item.date;
                history.money = 0;
                // A title that is not a whole number leaves money at 0.
                long.TryParse(item.title, out history.money);

                lstHistory.Add(history);
            }

            // update pool
            m_Pool.SetAdapter(lstHistory);
        }
        // Returns false even when the reply was handled here.
        return false;
    }

    protected override void Awake()
    {
        base.Awake();

        // handle display cell item
        m_Pool.SetCellDataCallback(delegate (GameObject go, ShopTransferHistoryData data) 
        {
            go.GetComponent<CellShopTransferHistory>().SetData(data);
        });
    }
}
