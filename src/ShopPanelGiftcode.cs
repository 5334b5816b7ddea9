/*
 * Gift code panel: DoSend rejects empty input, sends the code to the session and clears the field;
 * InitData also clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPanelGiftcode : ShopPanel
{
    [SerializeField] InputField m_InputGiftcode;

    public void DoSend()
    {
        // validate
        string strGiftcode = m_InputGiftcode.text;
        // Only null or empty text is rejected; the text is not trimmed, so spaces are sent as
        // typed.
        if (string.IsNullOrEmpty(strGiftcode))
        {
            Toast.Show("Provide a Giftcode");
            return;
        }

        // call api
        Game.main.session.GetGiftcode(strGiftcode);

        // reset
        InitData();
    }

    protected override void InitData()
    {
        m_InputGiftcode.text = "";
    }
}
