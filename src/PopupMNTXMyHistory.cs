/*
 * Lists the player's own round history in a pooled vertical list; Show finds or creates the single
 * instance under the popup canvas, activates it and passes the rows to InitData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIEngine;
using UIEngine.UIPool;

public class PopupMNTXMyHistory : MonoBehaviour
{
    [SerializeField]
    VerticalPoolGroup m_Pool;
    [SerializeField]
    Text m_TxtTitle;

    public void InitData(List<MNTXMyHistory> adapter)
    {
        m_TxtTitle.text = "HISTORY " + Util.GetNameFromCode("taixiusv");
        m_Pool.SetAdapter(adapter);
    }

    /// <summary>
    /// Registers how pooled cells are filled: each row's data goes to the cell's CellMNTXMyHistory.
    /// </summary>
    void Awake()
    {
        m_Pool.SetCellDataCallback<MNTXMyHistory>((go, data) =>
        {
            go.GetComponent<CellMNTXMyHistory>().SetData(data);
        });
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
        // Brings the popup to the front every time it is enabled, including reopening through
        // Show.
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// The object is named after its prefab so later calls find and reuse it, then re-activate it
    /// in case it was hidden.
    /// </summary>
    public static void Show(List<MNTXMyHistory> adapter)
    {
        string popupName = "PopupMNTXMyHistory";
        Transform canvas = Game.main.canvasManager.transformPopup;
        Transform transform = canvas.Find(popupName);
        if (transform == null)
        {
            GameObject go = Util.LoadPrefabWithParent("Prefabs/Game/" + popupName, canvas);
            go.name = popupName;
            transform = go.transform;
        }
        transform.gameObject.SetActive(true);
        transform.GetComponent<PopupMNTXMyHistory>().InitData(adapter);
    }
}
