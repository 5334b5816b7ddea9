/*
 * Puts a Canvas on this object, if there is one, into a serialized sorting layer in Awake, then
 * grows its RectTransform's sizeDelta by a serialized offset in Start.
 */
using UnityEngine;

public class DropdownSolution : MonoBehaviour {
    #region fields
    [SerializeField]
    string m_SortingLayer = "Default";
    [SerializeField]
    Vector2 m_SizeOffset = Vector2.zero;
	#endregion
	#region Unity's
    void Awake() {
        Canvas canvas = GetComponent<Canvas>();
        if (canvas != null)
            canvas.sortingLayerName = m_SortingLayer;
    }
    void Start() {
        RectTransform rt = GetComponent<RectTransform>();
        // The offset is added once to the current size, for example (200,30) plus (10,0) gives
        // (210,30).
        rt.sizeDelta = new Vector2(rt.sizeDelta.x + m_SizeOffset.x, rt.sizeDelta.y + m_SizeOffset.y);
    }
	#endregion
}
