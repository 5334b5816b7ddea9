/*
 * Opens the shop popup on a single tab panel, chosen from the requested option and the tabs the
 * current configuration allows. Show calls InitData each time. InitData builds the allowed tab
 * names and falls back to Topup, then Open activates only the matching ShopPanel. A CLOSE_POPUP
 * message naming "PopupShop" starts the fade tween.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupShop : GameListener {

    [SerializeField] Transform m_Content;
    [SerializeField] TweenAlphaCanvasGroup m_TweenFade;
    List<ShopPanel> lstShopPanel = new List<ShopPanel>();

    void Open(string option) {
        foreach ( ShopPanel shop in lstShopPanel ) {
            bool active = option.Equals( shop.type );
            shop.SetActive( active );
        }
    }

    void InitData(string option) {
        List<string> tabs = new List<string>();

        // On the test or submit server no tab is allowed, so every request falls back to Topup.
        if ( !ISocket.isOnSvTestOrSubmit ) {
            tabs.Add( ShopConfig.TypeShop.Topup.ToString() );
            // The Cashout tab appears when either cashout or transfers is enabled.
            if ( GameData.main.moreConfig.isCashoutOn || GameData.main.moreConfig.isTransfersOn ) {
                tabs.Add( ShopConfig.TypeShop.Cashout.ToString() );
            }

            if ( GameData.main.payment.giftcodeOn ) {
                tabs.Add( ShopConfig.TypeShop.Giftcode.ToString() );
            }
        }

        if ( !tabs.Contains( option ) ) {
            option = ShopConfig.TypeShop.Topup.ToString();
        }

        Open( option );
    }

    public override bool ProcessNetData(int id, object data) {
        if ( base.ProcessNetData( id, data ) ) {
            return true;
        }

        // Returns false even after starting the fade, so the message is reported as not consumed.
        if ( id == NetData.CLOSE_POPUP && ((string) data).Equals( "PopupShop" ) ) {
            m_TweenFade.Play( 0 );
        }

        return false;
    }

	protected override void Awake () {
        base.Awake();

        lstShopPanel.Clear();
        // Panels are taken from the direct children of m_Content, in hierarchy order.
        foreach ( Transform child in m_Content ) {
            var shop = child.GetComponent<ShopPanel>();
            lstShopPanel.Add( shop );
        }
    }

    void OnEnable() {
        transform.SetAsLastSibling();
    }

    public static void Show(string option) {
        string popupName = "PopupShop";
        Transform parent = Game.main.canvasManager.transformPopup;
        Transform trans = parent.Find( popupName );
        if (trans == null) {
            var parentobject = Util.LoadPrefabWithParent( "Prefabs/Home/" + popupName, parent );
            parentobject.name = popupName;
            trans = parentobject.transform;
        }

        trans.GetComponent<PopupShop>().InitData( option );
        trans.gameObject.SetActive( true );
    }
}
