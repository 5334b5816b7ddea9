/*
 * Shows a URL in an in-app web view popup and destroys the popup when the view closes. Show finds
 * or loads a popup for the given id, loads the URL into it and activates it.
 */
using bem.proto;
using UnityEngine;
using UnityEngine.UI;

public class PopupWebview : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_RectContent;
    [SerializeField]
    private UniWebView m_Webview;

    #region PUBLIC FUNC
    public void SetData(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        m_Webview.Load(url, skipEncoding, readAccessURL);
        // Shown without a fade or an edge transition.
        m_Webview.Show(false, UniWebViewTransitionEdge.None, 0.4f);
    }
    #endregion

    #region MONOBEHAVIOUR
    void Awake()
    {
        // Closing the view destroys the whole popup, and returning true lets the close go ahead.
        m_Webview.OnShouldClose += (view) =>
        {
            Destroy(gameObject);
            return true;
        };
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
    #endregion

    #region CALL API STATIC
    public static void Show(string url, bool skipEncoding = false, string readAccessURL = null, string id = "")
    {
        string name = "PopupWebview";
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        // The id suffix names the instance. Different ids keep separate popups, while the same id
        // reuses one and loads the new URL into it.
        Transform transformPopupInGame = transformPopup.Find(name + id);
        if (transformPopupInGame == null)
        {
            GameObject goPopupInGame = Util.LoadPrefabWithParent("Prefabs/Common/" + name, transformPopup);
            goPopupInGame.name = name + id;

            transformPopupInGame = goPopupInGame.transform;
        }

        PopupWebview popupInGame = transformPopupInGame.GetComponent<PopupWebview>();
        // The URL is loaded before activation, so OnEnable runs with the new page already
        // requested.
        popupInGame.SetData(url, skipEncoding, readAccessURL);
        transformPopupInGame.gameObject.SetActive(true);
    }
    #endregion
}
