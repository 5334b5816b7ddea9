/*
 * Fills the guide popup for "slotmachine2" from its SMConfigData: fixed rule texts, multiplier
 * lines for regular symbols, and free-spin or mini-game lines for special symbols. InitData runs
 * the base setup and then makes two passes. lstSMRulerData feeds the symbol rulers and the jackpot
 * ruler, and lstSpecialSMRulerData feeds the bonus and scatter rulers and the scatter text.
 * Nothing is written when no config exists for the code. Start supplies the game code, and Show
 * reuses or loads the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UIEngine.Extensions;

public class PopupSM2Guide : PopupSMGuide {
    [SerializeField] Text m_TxtJackpot1;
    [SerializeField] Text m_TxtJackpot2;
    [SerializeField] Text m_TxtScatter;
    [SerializeField] Text m_TxtBonus;
    [SerializeField] Text m_TxtMinigame;
    [SerializeField] SMRulerScript m_RulerJackpot;

    protected override void InitData(string gamecode) {
        base.InitData( gamecode );

        SMConfigData configData = GameData.main.GetSMConfigDataFromCode( gamecode );
        if ( configData != null ) {
            m_TxtJackpot1.text = "You will win Jackpot if there are 5 Jackpot symbols in a line";
            m_TxtJackpot2.text = "All Jackpot symbols substitute for all symbols except Bonus and Scatter symbols.";
            m_TxtBonus.text = "- Minigame will be opened if there are 3 or more bonus symbols appear anywhere on the screen.";
            m_TxtMinigame.text = "- There are 4 stages in minigame.\n- In each of stage, you have chances to receive rewards corresponding to your money bet.\n- Minigame will end if you pass 4 stages or open the poison box.";
            int size = configData.lstSMRulerData.Count;
            int countGuideScript = lstSMRulerScript.Count;
            for ( int i = 0; i < size; i++ ) {
                SMRulerData data = configData.lstSMRulerData[i];
                bool isJackpot = data.index == GameSlotScene.GetSymbolJackpotId( gamecode );
                // The 5-match line shows JACKPOT for the jackpot symbol and the multiplier
                // otherwise; the 2-match line is always left empty here.
                string x5 = "5 " + (isJackpot ? "JACKPOT" : "x" + data.x5).StringColor( "#ff0" );
                string x4 = "4 " + ("x" + data.x4).StringColor( "#ff0" );
                string x3 = "3 " + ("x" + data.x3).StringColor( "#ff0" );
                string x2 = "";

                // Stops at the first script whose id matches the symbol index.
                for ( int j = 0; j < countGuideScript; j++ ) {
                    SMRulerScript script = lstSMRulerScript[j];
                    if ( script.id == data.index ) {
                        script.SetX( x5, x4, x3, x2 );
                        break;
                    }
                }

                // The jackpot ruler gets uncolored x4 and x3 values with a "Jackpot:" label, for
                // example "4 Jackpot: x20".
                if ( isJackpot ) {
                    x5 = "5 Jackpot: " + "JACKPOT".StringColor( "#ff0" );
                    x4 = "4 Jackpot: x" + data.x4;
                    x3 = "3 Jackpot: x" + data.x3;
                    m_RulerJackpot.SetX( x5, x4, x3, x2 );
                }
            }

            // Special entries are matched by symbol id, not by position. Entries for other ids are
            // ignored, and an entry that fails CheckValid leaves its ruler and text untouched.
            foreach (var data in configData.lstSpecialSMRulerData ) {
                if (data.index == GameSlotScene.GetSymbolBonusId( gamecode ) ) {
                    if (data.CheckValid()) {
                        // Unlike the first pass, this loop does not break, so every script with
                        // the bonus id gets the mini-game lines.
                        for ( int j = 0; j < countGuideScript; j++ ) {
                            SMRulerScript script = lstSMRulerScript[j];
                            if ( script.id == data.index ) {
                                string x5 = "5 " +  ("x" + data.x5 + " Mini Game").StringColor( "#ff0" );
                                string x4 = "4 " +  ("x" + data.x4 + " Mini Game").StringColor( "#ff0" );
                                string x3 = "3 " +  ("x" + data.x3 + " Mini Game").StringColor( "#ff0" );
                                script.SetX( x5, x4, x3, "" );
                            }
                        }
                    }
                } else if ( data.index == GameSlotScene.GetSymbolScatterId( gamecode ) ) {
                    if (data.CheckValid()) {
                        for ( int j = 0; j < countGuideScript; j++ ) {
                            SMRulerScript script = lstSMRulerScript[j];
                            if ( script.id == data.index ) {
                                string x5 = "5 " +  ("x" + data.x5 + " Free Spin").StringColor( "#ff0" );
                                string x4 = "4 " +  ("x" + data.x4 + " Free Spin").StringColor( "#ff0" );
                                string x3 = "3 " +  ("x" + data.x3 + " Free Spin").StringColor( "#ff0" );
                                script.SetX( x5, x4, x3, "" );
                            }
                        }

                        // Scatter counts go both into the ruler and into this text; for example,
                        // x3=10 yields "3 Scatter - 10 Free Spin".
                        m_TxtScatter.text = "- You will receive free spins if there are 3 or more scatter symbols appear anywhere on the screen.\n       5 Scatter - " + data.x5 + " Free Spin\n       4 Scatter - " + data.x4 + " Free Spin\n       3 Scatter - " +data.x3 + " Free Spin";
                    }
                }
            }
        }
    }



	// Use this for initialization
	protected override void Start () {
        // Fixed game code; the config lookup and all the symbol ids depend on it.
        InitData( "slotmachine2" );
    }

    /// <summary>
    /// Renaming the loaded object to the popup name lets the next call find it with Find and reuse
    /// it instead of loading another copy.
    /// </summary>
    public static void Show() {
        string popupName = "PopupSM2Guide";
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
