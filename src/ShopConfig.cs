/*
 * Builds the shop's top-up and cash-out catalogues from a server ListAction. ParseAll empties
 * every collection, then decodes each action's data according to its service: SMS packages, top-up
 * cards with their issuers, and cash-out cards and items. Each payload is a pair of flat int and
 * string lists read in fixed-size rows, with the row count taken from one of the two lists.
 */
using System.Collections.Generic;
using UnityEngine;
using bem.proto;

public class ShopConfig
{
    public enum TypeShop
    {
        Topup,
        Cashout,
        
        Giftcode,
    }
    public enum TypeBox
    {
        Iap,
        Card,
        Sms,
        Item,

        Transfer,
        TopupHistory,
        CashoutHistory,
        TransferHistory,
    }
    /// <summary>
    /// Issuers built from string pairs joined with "@", refilled on each ParseCardTopup call.
    /// </summary>
    public List<TelecomIssuer> lstTelecomIssuer = new List<TelecomIssuer>();
    public List<TelecomSms> lstSmsTopup = new List<TelecomSms>();
    public List<TelecomCard> lstCardTopup = new List<TelecomCard>();
    /// <summary>
    /// Cash-out cards grouped under card.issuer.name, with one card per value row for each issuer.
    /// </summary>
    public Dictionary<string, List<TelecomCard>> dictCardCashout = new Dictionary<string, List<TelecomCard>>();

    public List<ItemCashout> lstItemCashout = new List<ItemCashout>();

    #region ==================== Parse Data ====================

    /// <summary>
    /// Everything is cleared first, so the collections hold only what this proto carries; services
    /// without a case are skipped.
    /// </summary>
    public void ParseAll(ListAction proto)
    {
        lstTelecomIssuer.Clear();
        lstSmsTopup.Clear();
        lstCardTopup.Clear();

        dictCardCashout.Clear();
        lstItemCashout.Clear();

        // duyệt
        foreach (Action a in proto.aAction)
        {
            switch (a.service)
            {
                case IService.SHOP_SMS_CONFIG:
                    {
                        CommonVectorValue cv = ISocket.Parse<CommonVectorValue>(a.data);
                        // Index 0 is a header read into maxId, so rows start at int 1 with 3 ints
                        // and 2 strings each: 7 ints give (7 - 1) / 3 = 2 rows, and row 1 reads
                        // ints 4–6 and strings 2–3.
                        int maxId = (int)cv.lstIntValue[0];

                        int lineV = 3;
                        int lineS = 2;
                        int numLine = (cv.lstIntValue.Count - 1) / lineV;

                        for (int i = 0; i < numLine; i++)
                        {
                            TelecomSms item = new TelecomSms();
                            item.value = cv.lstIntValue[1 + i * lineV];
                            item.coin = cv.lstIntValue[1 + i * lineV + 1];
                            item.promo = cv.lstIntValue[1 + i * lineV + 2];
                            item.syntax = cv.lstStringValue[i * lineS];
                            item.to = cv.lstStringValue[i * lineS + 1];
                            lstSmsTopup.Add(item);
                        }
                    }
                    break;
                case IService.SHOP_CARD_CONFIG:
                    {
                        CommonVectorValue cv = ISocket.Parse<CommonVectorValue>(a.data);
                        // ParseCardTopup clears its own lists, so it can also be called outside
                        // ParseAll.
                        ParseCardTopup(cv);
                    }
                    break;
                case IService.SHOP_CASHOUT_CONFIG:
                    {
                        // cash out issuer + card
                        LstCommonVectorValue lstcv = ISocket.Parse<LstCommonVectorValue>(a.data);
                        // With fewer than two vectors, the cash-out collections stay empty because
                        // ParseAll cleared them.
                        if (lstcv.lstCommonVector.Count >= 2)
                        {
                            CommonVectorValue cvIssuer = lstcv.lstCommonVector[0];
                            CommonVectorValue cvItem = lstcv.lstCommonVector[1];

                            // issuer + card
                            {
                                int lineS = 2;
                                int lineV = 2;
                                // Issuers come from string pairs and card values from int pairs,
                                // and every issuer gets every value: 2 issuers and 3 values give 6
                                // cards, 3 under each issuer name.
                                int numLine = cvIssuer.lstStringValue.Count / lineS;
                                int numCard = cvIssuer.lstIntValue.Count / lineV;
                                for (int t = 0; t < numLine; t++)
                                {
                                    for (int n = 0; n < numCard; n++)
                                    {
                                        TelecomCard card = new TelecomCard();
                                        card.issuer = cvIssuer.lstStringValue[t * lineS] + "@" + cvIssuer.lstStringValue[t * lineS + 1];
                                        card.value = cvIssuer.lstIntValue[n * lineV];
                                        card.coin = cvIssuer.lstIntValue[n * lineV + 1];
                                        // Repeated issuer names add to the existing list instead
                                        // of replacing it.
                                        if (dictCardCashout.ContainsKey(card.issuer.name))
                                        {
                                            dictCardCashout[card.issuer.name].Add(card);
                                        }
                                        else
                                        {
                                            dictCardCashout.Add(card.issuer.name, new List<TelecomCard>() { card });
                                        }
                                    }
                                }
                            }

                            // item
                            {
                                int lineV = 2;
                                int lineS = 2;
                                // Items are counted from the ints, 2 per item, each paired with 2
                                // strings: item 1 reads ints 2–3 and strings 2–3.
                                int numLine = cvItem.lstIntValue.Count / lineV;
                                for (int i = 0; i < numLine; i++)
                                {
                                    ItemCashout item = new ItemCashout();
                                    item.name = cvItem.lstStringValue[i * lineS];
                                    item.imageUrl = cvItem.lstStringValue[i * lineS + 1];
                                    item.key = cvItem.lstIntValue[i * lineV];
                                    item.coin = cvItem.lstIntValue[i * lineV + 1];
                                    lstItemCashout.Add(item);
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }

    public void ParseCardTopup(CommonVectorValue cv)
    {
        int lineV = 3;
        int lineS = 2;

        // Rows start after the header int at index 0, so 7 ints give 7 / 3 = 2 cards read from
        // ints 1–6.
        int numCard = cv.lstIntValue.Count / lineV;
        lstCardTopup.Clear();
        for (int i = 0; i < numCard; i++)
        {
            TelecomCard card = new TelecomCard();
            card.value = cv.lstIntValue[1 + i * lineV];
            card.coin = cv.lstIntValue[1 + i * lineV + 1];
            card.promo = cv.lstIntValue[1 + i * lineV + 2];
            lstCardTopup.Add(card);
        }

        int numIssuer = cv.lstStringValue.Count / lineS;
        lstTelecomIssuer.Clear();
        for (int i = 0; i < numIssuer; i++)
        {
            // Each issuer is made from a string pair joined with "@", which relies on
            // TelecomIssuer accepting a string assignment.
            TelecomIssuer ti = cv.lstStringValue[i * lineS] + "@" + cv.lstStringValue[i * lineS + 1];
            lstTelecomIssuer.Add(ti);
        }
    }

    #endregion
}

/// <summary>
/// Filled by ParseAll from SHOP_SMS_CONFIG rows.
/// </summary>
public class TelecomSms
{
    public long value;          // giá trị tiền nạp
    public long promo;          // vòng quay
    public long coin;           // coin nhận được
    public string syntax = "";  // cú pháp
    public string to = "";      // gửi tin nhắn đến số
}

/// <summary>
/// Used for top-up cards, where issuer keeps its default, and for cash-out cards, where promo is
/// not set.
/// </summary>
public class TelecomCard
{
    public long value;          // giá trị thẻ
    public long promo;          // tặng thêm
    public long coin;           // coin nhận được
    public TelecomIssuer issuer = "";
}

/// <summary>
/// Filled from SHOP_CASHOUT_CONFIG item rows; spriteUrl is not set during parsing.
/// </summary>
public class ItemCashout
{
    public string name = "";        // tên item
    public string imageUrl = "";    // link icon
    public long key;                // id item
    public long coin;               // coin đc nhận
    public Sprite spriteUrl;        // sprite 
}
