/*
 * Fills the guide popup for "slotmachine4" with rule texts, a fixed bonus payout table and
 * multiplier lines from its SMConfigData. After the base setup, each regular ruler entry updates
 * the matching symbol ruler. The jackpot and wild symbols also update their own dedicated rulers.
 * The scatter entry of the special list sets the scatter ruler. Start supplies the code, and Show
 * reuses or loads the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UIEngine.Extensions;

public class PopupSM4Guide : PopupSMGuide {
    [SerializeField] Text m_TxtJackpot1;
    [SerializeField] Text m_TxtWild;
    [SerializeField] Text m_TxtScatter;
    [SerializeField] Text m_TxtBonus;
    [SerializeField] Text m_TxtMinigame;
    [SerializeField] SMRulerScript m_RulerJackpot;
    [SerializeField] SMRulerScript m_RulerWild;
    [SerializeField] SMRulerScript m_RulerScatter;
    [SerializeField] SMRulerScript m_RulerBonus;

    protected override void InitData(string gamecode) {
        base.InitData( gamecode );

        SMConfigData configData = GameData.main.GetSMConfigDataFromCode( gamecode );
        if ( configData != null ) {
            m_TxtJackpot1.text = "You will win Jackpot if there are 5 Jackpot symbols in a line";
            m_TxtWild.text = "All Wild symbols substitute for all symbols except Jackpot, Bonus and Scatter symbols.";
            m_TxtBonus.text = "Minigame will be opened if there are 3 or more bonus symbols appear anywhere on the screen.";
            m_TxtScatter.text = "You will receive free spins if there are 3 or more scatter symbols appear anywhere on the screen.";
            m_TxtMinigame.text = "- There are 15 bottle with the rewards or vipers inside.\n- Player Smashs the bottle to win the rewards. Minigame will be end if a viper bottle is opened.\n- After finishing the minigame, player choose one of three cards to increase the rewards received from the minigame.";

            // The bonus ruler shows constant ranges that do not come from the config; for example,
            // 5 bonus symbols read "x3 x4 x5".
            string x5 = "5 " + ("x3 x4 x5").StringColor( "#ff0" );
            string x4 = "4 " + ("x2 x3 x4").StringColor( "#ff0" );
            string x3 = "3 " + ("x1 x2 x3").StringColor( "#ff0" );
            string x2 = "";
            m_RulerBonus.SetX( x5, x4, x3, x2 );

            int size = configData.lstSMRulerData.Count;
            int countGuideScript = lstSMRulerScript.Count;
            for ( int i = 0; i < size; i++ ) {
                SMRulerData data = configData.lstSMRulerData[i];
                bool isJackpot = data.index == GameSlotScene.GetSymbolJackpotId( gamecode );
                bool isWild = data.index == GameSlotScene.GetSymbolWildId( gamecode );
                x5 = "5 " + (isJackpot ? "JACKPOT" : "x" + data.x5).StringColor( "#ff0" );
                x4 = "4 " + ("x" + data.x4).StringColor( "#ff0" );
                // The 3- and 2-match lines appear only when their multiplier is positive and are
                // empty strings otherwise.
                x3 = data.x3 > 0 ? "3 " + ("x" + data.x3).StringColor( "#ff0" ) : "";
                x2 = data.x2 > 0 ? "2 " + ("x" + data.x2).StringColor( "#ff0" ) : "";

                for ( int j = 0; j < countGuideScript; j++ ) {
                    SMRulerScript script = lstSMRulerScript[j];
                    if ( script.id == data.index ) {
                        script.SetX( x5, x4, x3, x2 );
                        break;
                    }
                }

                // A jackpot symbol is never also handled as wild here, since the wild branch is
                // tried only when isJackpot is false.
                if ( isJackpot ) {
                    x5 = "5 Jackpot: " + "JACKPOT".StringColor( "#ff0" );
                    x4 = "4 Jackpot: x" + data.x4;
                    x3 = "3 Jackpot: x" + data.x3;
                    x2 = data.x2 > 0 ? "2 Jackpot: x" + data.x2 : "";
                    m_RulerJackpot.SetX( x5, x4, x3, x2 );
                } else if ( isWild ) {
                    // The wild ruler receives exactly the strings already given to the wild
                    // symbol's own ruler.
                    m_RulerWild.SetX( x5, x4, x3, x2 );
                }
            }

            // Only the scatter entry is used from the special list. It fills m_RulerScatter
            // directly instead of searching lstSMRulerScript, and it is skipped when CheckValid
            // fails.
            foreach ( var data in configData.lstSpecialSMRulerData ) {
                if ( data.index == GameSlotScene.GetSymbolScatterId( gamecode ) ) {
                    if ( data.CheckValid() ) {
                        // The shared x5 to x3 variables are reused here; for example, x5=15 gives
                        // "5 x15 Free Spin".
                        x5 = "5 " + ("x" + data.x5 + " Free Spin").StringColor( "#ff0" );
                        x4 = "4 " + ("x" + data.x4 + " Free Spin").StringColor( "#ff0" );
                        x3 = "3 " + ("x" + data.x3 + " Free Spin").StringColor( "#ff0" );
                        m_RulerScatter.SetX( x5, x4, x3, "" );
                    }
                }
            }
        }
    }



	// Use this for initialization
	protected override void Start () {
        InitData( "slotmachine4" );
    }

    /// <summary>
    /// Finds the popup by name under the popup layer and loads it from Prefabs/Game only when it is
    /// absent, then activates it.
    /// </summary>
    public static void Show() {
        string popupName = "PopupSM4Guide";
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
