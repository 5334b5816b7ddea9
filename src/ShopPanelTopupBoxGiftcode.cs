/*
 * Gift-code entry box that sends a non-empty code to the session and then clears the input; an
 * empty field shows a two-second toast instead.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopPanelTopupBoxGiftcode : ShopPanelBox {
    [SerializeField] InputField m_InputGiftcode;

    public void DoSend() {
        string giftcode = m_InputGiftcode.text;
        if (string.IsNullOrEmpty(giftcode)) {
            Toast.Show("Provide a Giftcode", 2.0f);
            return;
        }
        Game.main.session.GetGiftcode(giftcode);
        DoReset();
    }

    protected override void DoReset() {
        m_InputGiftcode.text = null;
    }
}
