/*
 * Shows a list of history rows in a pooled vertical list in the popup layer. Show finds or creates
 * the popup, turns it on, and passes the row list to InitData. InitData sets the title and gives
 * the list to the pool. Awake registers the callback that fills each pooled cell from its row
 * data.
 */
using System.Collections.Generic;
using UIEngine.UIPool;
using UnityEngine;
using UnityEngine.UI;

public class PopupMNPKHistory : MonoBehaviour {
    [SerializeField]
    private VerticalPoolGroup m_Pool;
    [SerializeField]
    private Text m_TxtTitle;

    public void DoRecycle() {
        // The popup is hidden, not destroyed, so the next Show finds this object and reuses it.
        gameObject.SetActive(false);
    }

    public void InitData(List<MNPKHistoryData> adapter) {
        m_TxtTitle.text = "HISTORY " + Util.GetNameFromCode("minipoker", true);

        m_Pool.SetAdapter(adapter, true);
    }

    void Awake() {
        m_Pool.SetCellDataCallback<MNPKHistoryData>((go, data) => {
            go.GetComponent<CellMNPKHistory>().SetData(data);
        });
    }

    void Start() {

    }

    void Update() {

    }

    void OnEnable() {
        transform.SetAsLastSibling();
    }

    public static void Show(List<MNPKHistoryData> adapter) {
        string componentName = "PopupMNPKHistory";

        Transform parent = Game.main.canvasManager.transformPopup;

        Transform trans = parent.Find(componentName);
        if (trans == null) {
            GameObject go = Util.LoadPrefabWithParent("Prefabs/Game/" + componentName, parent);
            go.name = componentName;

            trans = go.transform;
        }

        trans.gameObject.SetActive(true);
        trans.GetComponent<PopupMNPKHistory>().InitData(adapter);
    }
}
