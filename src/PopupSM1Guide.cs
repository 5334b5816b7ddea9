/*
 * Fills the guide popup for the "slotmachine1" game with payout lines read from its SMConfigData.
 * Start calls InitData with that code. InitData first runs the base setup, then writes one set of
 * lines per ruler entry into the matching SMRulerScript from the base list, and copies the jackpot
 * symbol's lines into a separate jackpot ruler. Show reuses the popup or loads it under the popup
 * layer.
 */
using UnityEngine;
using UnityEngine.UI;
using UIEngine.Extensions;

public class PopupSM1Guide : PopupSMGuide {
    [SerializeField] Text m_TxtJackpot1;
    [SerializeField] SMRulerScript m_RulerJackpot;

    protected override void InitData(string gamecode) {
        base.InitData( gamecode );

        SMConfigData configData = GameData.main.GetSMConfigDataFromCode( gamecode );
        if ( configData != null ) {
            m_TxtJackpot1.text = "You will win Jackpot if there are 5 Jackpot symbols in a line";
            if ( configData != null ) {
                int size = configData.lstSMRulerData.Count;
                int countGuideScript = lstSMRulerScript.Count;
                for ( int i = 0; i < size; i++ ) {
                    SMRulerData data = configData.lstSMRulerData[i];
                    bool isJackpot = data.index == GameSlotScene.GetSymbolJackpotId( gamecode );
                    // Each multiplier is prefixed with "x" and colored with "#ff0". For the
                    // jackpot symbol the 5-match entry reads JACKPOT. For example, x5=50 and x4=10
                    // give "5 x50" and "4 x10".
                    string x5 = "5 " + (isJackpot ? "JACKPOT" : "x" + data.x5).StringColor( "#ff0" );
                    string x4 = "4 " + ("x" + data.x4).StringColor( "#ff0" );
                    string x3 = "3 " + ("x" + data.x3).StringColor( "#ff0" );
                    string x2 = "";

                    // Only the first script whose id equals the symbol index is updated; a symbol
                    // with no script is skipped.
                    for ( int j = 0; j < countGuideScript; j++ ) {
                        SMRulerScript script = lstSMRulerScript[j];
                        if ( script.id == data.index ) {
                            script.SetX( x5, x4, x3, x2 );
                            break;
                        }
                    }

                    if ( isJackpot ) {
                        x5 = "5 Jackpot: " + "JACKPOT".StringColor( "#ff0" );
                        x4 = "4 Jackpot: x" + data.x4;
                        x3 = "3 Jackpot: x" + data.x3;
                        m_RulerJackpot.SetX( x5, x4, x3, x2 );
                    }
                }
            }
        }
    }



	// Use this for initialization
	protected override void Start () {
        InitData( "slotmachine1" );
    }

    public static void Show() {
        string popupName = "PopupSM1Guide";
        Transform parent = Game.main.canvasManager.transformPopup;
        Transform trans = parent.Find( popupName );
        if ( trans==null ) {
            var parentobject = Util.LoadPrefabWithParent( "Prefabs/Game/" + popupName, parent );
            parentobject.name = popupName;
            trans = parentobject.transform;
        }
        trans.gameObject.SetActive( true );
    }
}
