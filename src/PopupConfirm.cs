using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A notice or a question with up to three buttons; a button with an empty title is hidden.
/// </summary>
public class PopupConfirm : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtTitle;
    [SerializeField]
    private Text m_TxtContent;
    [SerializeField]
    private Button m_Btn1;
    [SerializeField]
    private Button m_Btn2;
    [SerializeField]
    private Button m_Btn3;

    private ICallback.CallFunc2<GameObject> cb1, cb2, cb3;

    #region BUTTON
    public void DoClickBtn1()
    {
        Close(cb1);
    }

    public void DoClickBtn2()
    {
        Close(cb2);
    }

    public void DoClickBtn3()
    {
        Close(cb3);
    }

    /// <summary>
    /// Closes before the callback runs, so a callback may show the popup again.
    /// </summary>
    void Close(ICallback.CallFunc2<GameObject> callback)
    {
        gameObject.SetActive(false);
        if (callback != null)
            callback(gameObject);
    }

    void SetButton(Button button, string title)
    {
        bool show = !string.IsNullOrEmpty(title);
        button.gameObject.SetActive(show);
        if (show)
            button.GetComponentInChildren<Text>().text = title;
    }
    #endregion

    #region MONOBEHAVIOR
    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
    #endregion

    #region CALL API STATIC
    /// <summary>
    /// b1 is true only for NetHandler's reconnect choice (Exit Game / Retry) and b2 is never set;
    /// what they stood for is not known. Here they change nothing: the popup closes only through
    /// its buttons.
    /// </summary>
    public static void Show(string content, string title, string btn1, string btn2, string btn3,
        ICallback.CallFunc2<GameObject> cb1 = null, ICallback.CallFunc2<GameObject> cb2 = null, ICallback.CallFunc2<GameObject> cb3 = null,
        bool b1 = false, bool b2 = false)
    {
        string name = "PopupConfirm";
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        Transform transformPopupInGame = transformPopup.Find(name);
        if (transformPopupInGame == null)
        {
            GameObject goPopupInGame = Util.LoadPrefabWithParent("Prefabs/Common/" + name, transformPopup);
            goPopupInGame.name = name;
            transformPopupInGame = goPopupInGame.transform;
        }
        // Active first, so the button labels can be found.
        transformPopupInGame.gameObject.SetActive(true);
        PopupConfirm popup = transformPopupInGame.GetComponent<PopupConfirm>();
        popup.m_TxtContent.text = content;
        popup.m_TxtTitle.text = title;
        popup.SetButton(popup.m_Btn1, btn1);
        popup.SetButton(popup.m_Btn2, btn2);
        popup.SetButton(popup.m_Btn3, btn3);
        popup.cb1 = cb1;
        popup.cb2 = cb2;
        popup.cb3 = cb3;
    }
    #endregion
}
