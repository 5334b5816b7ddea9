using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Statistics of the dice game over the latest rounds seen while it is open: their totals, and
/// how many came out high and how many low.
/// </summary>
public class PopupMNTXThongKe : MonoBehaviour
{
    #region Fields / Properties
    [SerializeField]
    private Text m_TxtHigh;
    [SerializeField]
    private Text m_TxtLow;
    [SerializeField]
    private Text m_TxtTotals;

    private List<long> lstTotal = new List<long>();
    private ICallback.CallFunc onDestroyCallback;
    #endregion

    #region Methods
    public void DoDestroy()
    {
        Destroy(gameObject);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetOnDestroyCallback(ICallback.CallFunc func)
    {
        onDestroyCallback = func;
    }

    /// <summary>
    /// A total of 11 or more is high. Only the last MNTX.MAX_HISTORY totals are kept.
    /// </summary>
    public void AddResult(long total)
    {
        lstTotal.Add(total);
        if (lstTotal.Count > MNTX.MAX_HISTORY)
        {
            lstTotal.RemoveAt(0);
        }
        int high = lstTotal.FindAll(t => t >= 11).Count;
        m_TxtHigh.text = "" + high;
        m_TxtLow.text = "" + (lstTotal.Count - high);
        m_TxtTotals.text = string.Join(" ", lstTotal);
    }
    #endregion

    #region Unity's
    void OnEnable()
    {
        transform.SetAsLastSibling();
    }

    void OnDestroy()
    {
        if (onDestroyCallback != null)
        {
            onDestroyCallback();
        }
    }
    #endregion

    /// <summary>
    /// Reuses the open instance found by name under the popup canvas.
    /// </summary>
    public static Transform Show()
    {
        string popupName = "PopupMNTXThongKe";
        Transform parent = Game.main.canvasManager.transformPopup;
        Transform transform = parent.Find(popupName);
        if (transform == null)
        {
            GameObject go = Util.LoadPrefabWithParent("Prefabs/Game/" + popupName, parent);
            go.name = popupName;
            transform = go.transform;
        }
        transform.gameObject.SetActive(true);
        return transform;
    }
}
