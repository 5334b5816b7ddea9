/*
 * Shows one inbox message in the popup layer. Show finds or creates the popup and turns it on. It
 * stores the topup and delete callbacks first, then the message, so every button works on the last
 * message given. Topup and delete send their request using the stored message, run the caller's
 * callback if one is set, and play the fade.
 */
using UIEngine.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class PopupMailContent : MonoBehaviour {
    [SerializeField]
    private Text m_TxtTitle;
    [SerializeField]
    private Text m_TxtContent;
    [SerializeField]
    private GameObject m_GoBtnTopup;
    [SerializeField]
    private TweenAlphaCanvasGroup m_TweenFade;

    private ICallback.CallFunc onTopupCB;
    private ICallback.CallFunc onDeleteCB;
    private InboxData data;

    public void DoClickTopup() {
        // Sends the card fields stored by SetData. The buttons depend on SetData having run, which
        // Show does.
        Game.main.session.TopupWithCard(data.issuer, data.cardCode, data.cardSerial, data.cardValue);
        if (onTopupCB != null)
            onTopupCB();

        m_TweenFade.Play();
    }

    public void DoClickDelete() {
        Game.main.session.DeleteMail(data.id);
        if (onDeleteCB != null)
            onDeleteCB();

        m_TweenFade.Play();
    }

    public void DoClickCopy() {
        Util.CopyToClipBoard(data.content);
        Toast.Show("Copy to clipboard", 2f);
    }

    public void SetOnTopupCallback(ICallback.CallFunc func) {
        onTopupCB = func;
    }

    public void SetOnDeleteCallback(ICallback.CallFunc func) {
        onDeleteCB = func;
    }

    public void SetData(InboxData data) {
        this.data = data;
        m_TxtTitle.text = data.fromScreenname;
        // The title, passed through StringSize with 35, sits above the body with a blank line
        // between them.
        m_TxtContent.text = data.title.StringSize(35) + "\n\n" + data.content;
        // The topup button is shown only for mail of type TYPE_CASHOUT_OK.
        m_GoBtnTopup.SetActive(data.type == InboxData.TYPE_CASHOUT_OK);
    }

    void Start() {

    }

    void Update() {

    }

    void OnEnable() {
        transform.SetAsLastSibling();
    }

    public static void Show(InboxData data, ICallback.CallFunc onTopupCallback, ICallback.CallFunc onDeleteCallback) {
        string componentName = "PopupMailContent";

        Transform parent = Game.main.canvasManager.transformPopup;

        Transform trans = parent.Find(componentName);
        if (trans == null) {
            GameObject go = Util.LoadPrefabWithParent("Prefabs/Home/" + componentName,
                parent);
            go.name = componentName;

            trans = go.transform;
        }

        trans.gameObject.SetActive(true);

        PopupMailContent script = trans.GetComponent<PopupMailContent>();
        script.SetOnTopupCallback(onTopupCallback);
        script.SetOnDeleteCallback(onDeleteCallback);
        script.SetData(data);
    }
}
