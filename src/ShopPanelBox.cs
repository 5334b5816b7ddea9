/*
 * A single switchable box in a shop panel: it exposes its type as a string and calls the
 * overridable DoReset whenever it is enabled.
 */
using UnityEngine;

public class ShopPanelBox : GameListener {
    [SerializeField] private ShopConfig.TypeBox m_Type;

    public string type { get { return m_Type.ToString(); } }

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }

    protected virtual void DoReset() {

    }

    protected virtual void OnEnable() {
        DoReset();
    }
}
