/*
 * Runs a tabbed shop panel. Awake collects the buttons under the action group and the boxes under
 * the box group, and routes each button's click to DoClickAction. Each time the panel is enabled,
 * InitData clears the selection and selects the first button. Selecting a button turns on only
 * that button and shows only the box whose type equals its id. Awake fills both lists before
 * OnEnable first runs, so the first selection sees every child.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ShopPanel : MonoBehaviour {
    [SerializeField] private ShopConfig.TypeShop m_Type;
    [SerializeField] protected GameObject m_PanelAction;
    [SerializeField] protected Transform m_GroupAction;
    [SerializeField] protected Transform m_GroupBox;

    protected List<ButtonOnOff> lstAction = new List<ButtonOnOff>();
    protected List<ShopPanelBox> lstBox = new List<ShopPanelBox>();
    protected string lastActionId = "";

    public string type { get { return m_Type.ToString(); } }

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }

    protected void DoClickAction(string id) {
        // Clicking the current tab again does nothing; InitData clears lastActionId so the first
        // tab is reapplied on every enable.
        if (id.Equals(lastActionId)) return;

        lastActionId = id;

        foreach (ButtonOnOff item in lstAction) {
            bool check = id.Equals(item.id);
            item.Turn(check);
        }
        foreach (ShopPanelBox item in lstBox) {
            // A box is matched by comparing its type string with the button id, so a box whose
            // type matches no button id always stays hidden.
            bool check = id.Equals(item.type);
            item.SetActive(check);
        }
    }

    protected virtual void InitData() {
        lastActionId = "";

        if (m_PanelAction != null) { m_PanelAction.SetActive(true); }

        if (lstAction.Count > 0) {
            DoClickAction(lstAction[0].id);
        }
    }

    protected virtual void Awake() {
        lstAction.Clear();
        if (m_GroupAction != null) {
            foreach (Transform child in m_GroupAction) {
                ButtonOnOff comp = child.GetComponent<ButtonOnOff>();
                comp.SetOnClickCallback((id) => { DoClickAction(id); });
                lstAction.Add(comp);
            }
        }

        lstBox.Clear();
        if (m_GroupBox != null) {
            foreach (Transform child in m_GroupBox) {
                ShopPanelBox ctrl = child.GetComponent<ShopPanelBox>();
                lstBox.Add(ctrl);
            }
        }
    }

    protected virtual void OnEnable() {
        InitData();
    }
}
