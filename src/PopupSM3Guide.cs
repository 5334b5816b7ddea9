/*
 * Fills the guide popup for "slotmachine3" with rule texts and payout lines taken from the
 * SMConfigData for that code. After the base setup, regular ruler entries set the lines of the
 * matching SMRulerScript and of the jackpot ruler. Special entries for the bonus and scatter
 * symbols set mini-game or free-spin lines, plus the scatter text. Without a config for the code,
 * nothing beyond the base setup changes. Start passes the code, and Show reuses or loads the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UIEngine.Extensions;

public class PopupSM3Guide : PopupSMGuide {
    [SerializeField] Text m_TxtJackpot1;
    [SerializeField] Text m_TxtScatter;
    [SerializeField] Text m_TxtBonus;
    [SerializeField] Text m_TxtMinigame;
    [SerializeField] SMRulerScript m_RulerJackpot;

    protected override void InitData(string gamecode) {
        base.InitData( gamecode );

        SMConfigData configData = GameData.main.GetSMConfigDataFromCode( gamecode );
        if ( configData != null ) {
            m_TxtJackpot1.text = "You will win Jackpot if there are 5 Jackpot symbols in a line";
            m_TxtBonus.text = "- Minigame will be opened if there are 3 or more bonus symbols in a line.\n";
            m_TxtMinigame.text = "- There are 30 soil plots. Inside these plots, there are 3 lucky keys, 4 treasures, and 23 coin plots..\n- Lucky keys will raise the rewards you receive and increase 1 turn to play.\n- Treasures give you chances to receive randomly valuable gifts.";
            int size = configData.lstSMRulerData.Count;
            int countGuideScript = lstSMRulerScript.Count;
            for ( int i = 0; i < size; i++ ) {
                SMRulerData data = configData.lstSMRulerData[i];
                bool isJackpot = data.index == GameSlotScene.GetSymbolJackpotId( gamecode );
                string x5 = "5 " + (isJackpot ? "JACKPOT" : "x" + data.x5).StringColor( "#ff0" );
                string x4 = "4 " + ("x" + data.x4).StringColor( "#ff0" );
                // A 3-match line is shown only when x3 is positive, and an x3 of 0 leaves it
                // blank. The x5 and x4 lines are always written.
                string x3 = data.x3 > 0 ? "3 " + ("x" + data.x3).StringColor( "#ff0" ) : "";
                string x2 = "";

                for ( int j = 0; j < countGuideScript; j++ ) {
                    SMRulerScript script = lstSMRulerScript[j];
                    if ( script.id == data.index ) {
                        script.SetX( x5, x4, x3, x2 );
                        break;
                    }
                }

                // For the jackpot symbol, the same counts go into m_RulerJackpot with a "Jackpot:"
                // label and no color on x4 and x3.
                if ( isJackpot ) {
                    x5 = "5 Jackpot: " + "JACKPOT".StringColor( "#ff0" );
                    x4 = "4 Jackpot: x" + data.x4;
                    x3 = "3 Jackpot: x" + data.x3;
                    m_RulerJackpot.SetX( x5, x4, x3, x2 );
                }
            }

            foreach ( var data in configData.lstSpecialSMRulerData ) {
                // Bonus and scatter ids come from GameSlotScene for this game code. Each special
                // entry is compared with both, and an entry that matches neither is skipped.
                if ( data.index == GameSlotScene.GetSymbolBonusId( gamecode ) ) {
                    if ( data.CheckValid() ) {
                        for ( int j = 0; j < countGuideScript; j++ ) {
                            SMRulerScript script = lstSMRulerScript[j];
                            if ( script.id == data.index ) {
                                // The bonus 5-match line carries only the multiplier, while the 4-
                                // and 3-match lines add " Mini Game"; for example, x4=2 gives "4
                                // x2 Mini Game".
                                string x5 = "5 " + ("x" + data.x5).StringColor( "#ff0" );
                                string x4 = "4 " + ("x" + data.x4 + " Mini Game").StringColor( "#ff0" );
                                string x3 = "3 " + ("x" + data.x3 + " Mini Game").StringColor( "#ff0" );
                                script.SetX( x5, x4, x3, "" );
                            }
                        }
                    }
                } else if ( data.index == GameSlotScene.GetSymbolScatterId( gamecode ) ) {
                    if ( data.CheckValid() ) {
                        // There is no break here, so every script sharing the scatter id is
                        // updated.
                        for ( int j = 0; j < countGuideScript; j++ ) {
                            SMRulerScript script = lstSMRulerScript[j];
                            if ( script.id == data.index ) {
                                string x5 = "5 " + ("x" + data.x5 + " Free Spin").StringColor( "#ff0" );
                                string x4 = "4 " + ("x" + data.x4 + " Free Spin").StringColor( "#ff0" );
                                string x3 = "3 " + ("x" + data.x3 + " Free Spin").StringColor( "#ff0" );
                                script.SetX( x5, x4, x3, "" );
                            }
                        }

                        // Only a valid scatter entry replaces this text; otherwise the text keeps
                        // its previous content.
                        m_TxtScatter.text = "- You will receive freespins if there are 3 or more scatter symbols in a line.\n       5 Scatter - " + data.x5 + " Free Spin\n       4 Scatter - " + data.x4 + " Free Spin\n       3 Scatter - " + data.x3 + " Free Spin";
                    }
                }
            }
        }
    }



	// Use this for initialization
	protected override void Start () {
        // Called from Start, so the lines are filled once per instance, when it first becomes
        // active.
        InitData( "slotmachine3" );
    }

    public static void Show() {
        string popupName = "PopupSM3Guide";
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
