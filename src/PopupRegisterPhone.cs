/*
 * Shows a popup that starts phone login through Game.main.FB and then hides itself; Show reuses
 * the existing instance under the popup layer or loads it once.
 */
using UnityEngine;

public class PopupRegisterPhone : MonoBehaviour {

    public void DoClickRegisterPhone() {
        Game.main.FB.PhoneLogin();
        gameObject.SetActive( false );
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Moving to the last sibling makes the popup draw above earlier popups on the same canvas.
    /// </summary>
    void OnEnable() {
        transform.SetAsLastSibling();
    }

    public static void Show() {
        string popupName = "PopupRegisterPhone";
        Transform parent = Game.main.canvasManager.transformPopup;
        Transform trans = parent.Find( popupName );
        if ( trans == null ) {
            var parentobject = Util.LoadPrefabWithParent( "Prefabs/Home/" + popupName, parent );
            parentobject.name = popupName;
            trans = parentobject.transform;
        }
        trans.gameObject.SetActive( true );
    }
}
