/*
 * Coin transfer box. DoClickFind looks up the typed account, and the GET_LIST_USER reply fills
 * both ID fields, the name and the avatar from the first user found. Typing an amount updates the
 * amount field and the receive preview from the configured rate. DoClickSend checks the account,
 * the repeated ID, the amount and the message before asking the session to transfer.
 */
using UnityEngine;
using UnityEngine.UI;
using UIEngine.Extensions;
using bem.proto;

public class ShopPanelTransfersBoxTransfers : ShopPanelBox
{
    [SerializeField] IAvatar m_Avatar;
    [SerializeField] Text m_TxtName;
    [SerializeField] Text m_TxtId;
    [SerializeField] Text m_TxtFee;
    [SerializeField] Text m_TxtReceive;
    [SerializeField] InputField m_InputAccountId;
    [SerializeField] InputField m_InputAccountIdRe;
    [SerializeField] InputField m_InputCoinAmount;
    [SerializeField] InputField m_InputMsg;

    /// <summary>
    /// Parsed coin amount, set only by the input listener; DoClickSend reads this value, not the
    /// text field.
    /// </summary>
    long amount;

    public void DoClickFind()
    {
        // validate
        string strAccount = m_InputAccountId.text.Trim();
        if (string.IsNullOrEmpty(strAccount))
        {
            Toast.Show("Provide an Account ID");
            return;
        }

        // find
        Game.main.session.GetListUser(strAccount);
    }

    public void DoClickSend()
    {
        // validate
        string strAccount = m_InputAccountId.text.Trim();
        string strAccountRe = m_InputAccountIdRe.text.Trim();
        string strMsg = m_InputMsg.text.Trim();

        // account validate
        long account = -1;
        // The ID must parse as a whole number of zero or more.
        if (!long.TryParse(strAccount, out account) || account < 0)
        {
            Toast.Show("Provide an Account ID");
            return;
        }
        // Compared as trimmed text, so "007" and "7" do not match even though they parse to the
        // same number.
        if (!strAccount.Equals(strAccountRe))
        {
            Toast.Show("The provided Account IDs do not match");
            return;
        }

        // money validate
        if (amount <= 0)
        {
            Toast.Show("Provide Coin Amount");
            return;
        }

        // msg validate
        if (string.IsNullOrEmpty(strMsg))
        {
            Toast.Show("Provide a message");
            return;
        }

        // exchange
        Game.main.session.TransferCoin(amount, account, strMsg);
    }

    protected override void DoReset()
    {
        m_InputCoinAmount.text = m_InputMsg.text = m_InputAccountIdRe.text = m_InputAccountId.text = "";
        m_TxtName.text = "Account";
        m_TxtId.text = "ID:...";
        m_TxtReceive.text = "Coin Receive: " + UIText.StringColor("0", "#ff0");
        m_Avatar.DoReset();
    }

    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        if (base.ProcessSocketData(serviceId, data))
            return true;

        // TRANSFER SEARCH
        if (serviceId == IService.GET_LIST_USER)
        {
            ListUserResponse users = ISocket.Parse<ListUserResponse>(data);
            // An empty result clears the repeated ID field, the name, the ID label and the avatar,
            // but keeps the ID the player typed.
            if (users.lstUser.Count <= 0)
            {
                m_InputAccountIdRe.text = "";
                m_TxtName.text = "Account";
                m_TxtId.text = "ID:...";
                m_Avatar.DoReset();

                Toast.Show("No account match your search");
            }
            else
            {
                // account exist
                var user = users.lstUser[0];

                // update address bar
                m_InputAccountId.text = m_InputAccountIdRe.text = "" + user.id;

                // update info
                string name = string.IsNullOrEmpty(user.screenName) ? user.username : user.screenName;
                // Shows the screen name when it is set, otherwise the username; writing the found
                // id into both ID fields above lets the match check in DoClickSend pass.
                m_TxtName.text = name;
                m_TxtId.text = "ID: " + user.id;
                // update avatar
                m_Avatar.SetData(user);
            }
        }

        return false;
    }

    protected override void Awake()
    {
        base.Awake();

        long rate = GameData.main.moreConfig.transactionRate;
        // The rate is the percent the receiver keeps, so a rate of 95 shows a 5% fee.
        long fee = 100 - rate;

        m_TxtFee.text = "Transaction Fee: " + UIText.StringColor(fee + "%", "#ff0");

        // handle callback
        m_InputCoinAmount.onValueChanged.AddListener(delegate (string value)
        {
            amount = 0;
            long.TryParse(value, out amount);
            // Example with rate 95: entering 1000 previews 950; input that is not a number sets
            // amount to 0 and previews 0.
            float amountReceive = (amount * rate) / 100f;
            m_TxtReceive.text = "Coin Receive: " + UIText.StringColor("" + Util.FormatKoinK(amountReceive), "#ff0");
        });
    }
}
