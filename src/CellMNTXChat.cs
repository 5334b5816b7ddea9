/*
 * Chat line cell: the sender is shown in yellow and the message in white, while exact "@ADMIN@"
 * and "@SUPPORT@" senders get green or cyan for both, with the @ signs removed. CalculateSizeDelta
 * forces a layout rebuild, so the caller reads the size after the new text is laid out.
 */
using UnityEngine;
using UnityEngine.UI;
using UIEngine.Extensions;

public class CellMNTXChat : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_Rect;
    [SerializeField]
    private Text m_TxtChat;

    public void SetData(ChatData data)
    {
        string colorSender = "#ff0";
        string colorText = "#fff";

        string strSender = data.sender;
        if (strSender.Equals("@ADMIN@"))
        {
            colorSender = colorText = "#00ff00";
            // E.g. "@ADMIN@" is displayed as "ADMIN".
            strSender = strSender.Replace("@", "");
        }
        else if (strSender.Equals("@SUPPORT@"))
        {
            colorSender = colorText = "#00ffff";
            strSender = strSender.Replace("@", "");
        }

        m_TxtChat.text = (strSender + ": ").StringColor(colorSender) + data.message.StringColor(colorText);
    }

    public Vector2 CalculateSizeDelta()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_Rect);
        return m_Rect.sizeDelta;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
