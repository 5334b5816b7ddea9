/*
 * Registers itself as Game.main.canvasManager in Awake and gives access to two serialized
 * canvases, one for UI and one for popups. It exposes their transforms and rects, looks up
 * children by name or index, and can lazily create a full-size "Minigame" container under the
 * popup canvas.
 */
using UnityEngine;
public class CanvasManager : MonoBehaviour {
    #region Fields / Properties
    [SerializeField]
    Canvas m_CanvasUI = null;
    public Canvas canvasUI { get { return m_CanvasUI; } }
    [SerializeField]
    Canvas m_CanvasPopup = null;
    public Canvas canvasPopup { get { return m_CanvasPopup; } }

    public Transform transformUI { get { return m_CanvasUI.transform; } }
    public Transform transformPopup { get { return m_CanvasPopup.transform; } }

    /// <summary>
    /// The RectTransform is fetched with GetComponent on every read, so callers in hot loops should
    /// cache the Rect.
    /// </summary>
    public Rect rectUI { get { return m_CanvasUI.GetComponent<RectTransform>().rect; } }
    public Rect rectPopup { get { return m_CanvasPopup.GetComponent<RectTransform>().rect; } }
    #endregion

    #region Methods
    /// <summary>
    /// Transform.Find matches direct children by name, or a slash-separated path for deeper ones,
    /// and returns null when nothing matches.
    /// </summary>
    public Transform FindChildOfUI(string childName) {
        return transformUI.Find(childName);
    }
    public Transform FindChildOfPopup(string childName) {
        return transformPopup.Find(childName);
    }
    /// <summary>
    /// An out-of-range index returns null instead of letting GetChild throw.
    /// </summary>
    public Transform GetChildOfUI(int index) {
        if (index >= 0 && index < transformUI.childCount)
            return transformUI.GetChild(index);
        return null;
    }
    public Transform GetChildOfPopup(int index) {
        if (index >= 0 && index < transformPopup.childCount)
            return transformPopup.GetChild(index);
        return null;
    }
    /// <summary>
    /// Reuses an existing popup child named "Minigame" and builds one only when it is absent, so
    /// repeated calls return the same container.
    /// </summary>
    public Transform GetTransformMinigame() {
        string name = "Minigame";
        Transform minigame = FindChildOfPopup(name);
        if (minigame == null) {
            minigame = new GameObject(name, typeof(RectTransform)).transform;
            minigame.SetParent(transformPopup);
            minigame.localPosition = Vector3.zero;
            minigame.localScale = Vector3.one;
            // As the first sibling it is drawn before, and so behind, the other popup children.
            minigame.SetAsFirstSibling();
            RectTransform rt = minigame.GetComponent<RectTransform>();
            // Anchors spanning 0 to 1 with zero offsets stretch the container to fill the popup
            // canvas exactly.
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }
        return minigame;
    }
	#endregion
	#region Unity's
    void Awake() {
        // Game.main must already exist when this Awake runs, since it is dereferenced here.
        Game.main.canvasManager = this;
    }

    void Start() {

    }

    void Update() {

    }
	#endregion
}
