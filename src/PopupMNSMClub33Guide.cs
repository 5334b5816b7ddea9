/*
 * Fills the slot guide with payout text for each symbol rule in the game code's config, then sets
 * the play note. Show reuses or loads the popup and activates it.
 */
using UIEngine.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class PopupMNSMClub33Guide : PopupSMGuide
{
    [SerializeField] private Text m_TxtPlay;

    protected override void InitData(string gamecode)
    {
        base.InitData(gamecode);
        var configData = GameData.main.GetSMConfigDataFromCode(gamecode);
        // Does nothing beyond the base setup when the code has no config.
        if (configData != null)
        {
            var numRule = configData.lstSMRulerData.Count;
            var numScript = lstSMRulerScript.Count;
            for (var i = 0; i < numRule; i++)
            {
                var smRuleData = configData.lstSMRulerData[i];
                var isWild = smRuleData.index == GameSlotScene.GetSymbolWildId(gamecode);
                var text5 = "";
                var text4 = "";
                // Multipliers are stored in tenths, so an x3 of 25 shows x2.5. The wild symbol
                // shows JACKPOT for three, and a zero multiplier leaves its text empty.
                var text3 = isWild ? "3 " + UIText.StringColor("JACKPOT", "#ff0") :
                    smRuleData.x3 > 0 ? "3 " + UIText.StringColor("x" + smRuleData.x3 / 10f, "#ff0") : "";
                var text2 = smRuleData.x2 > 0 ? "2 " + UIText.StringColor("x" + smRuleData.x2 / 10f, "#ff0") : "";

                // Each rule goes to the first script whose id matches its index; rules with no
                // match are skipped.
                for (var j = 0; j < numScript; j++)
                    if (lstSMRulerScript[j].id == smRuleData.index)
                    {
                        lstSMRulerScript[j].SetX(text5, text4, text3, text2);
                        break;
                    }
            }

            m_TxtPlay.text = "\nAll Wild symbols substitute for all symbols.";
        }
    }

    #region Monobehaviors

    protected override void Start()
    {
        InitData("minislot33");
    }

    #endregion

    #region Static

    public static void Show()
    {
        const string name = "PopupMNSMClub33Guide";
        var parentPopup = Game.main.canvasManager.transformPopup;
        var trans = parentPopup.Find(name);
        if (trans == null)
        {
            var popup = Util.LoadPrefabWithParent("Prefabs/Game/" + name, parentPopup);
            popup.name = name;
            trans = popup.transform;
        }

        trans.gameObject.SetActive(true);
    }

    #endregion
}
