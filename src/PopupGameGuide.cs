/*
 * A single popup instance under the popup canvas is found by its name or loaded from a prefab
 * once, filled with a title and a text, then activated; closing only deactivates it, so the next
 * Show reuses the same object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a game's rules as a title and a text.
/// </summary>
public class PopupGameGuide : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtTitle;
    [SerializeField]
    private Text m_TxtContent;

    #region BUTTON
    public void DoClickClose()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region MONOBEHAVIOR
    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
    #endregion

    #region CALL API STATIC
    public static void Show(string content, string title)
    {
        string name = "PopupGameGuide";
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        Transform transformPopupInGame = transformPopup.Find(name);
        if (transformPopupInGame == null)
        {
            GameObject goPopupInGame = Util.LoadPrefabWithParent("Prefabs/Common/" + name, transformPopup);
            // Renamed so the Find above locates this object by name on later calls.
            goPopupInGame.name = name;
            transformPopupInGame = goPopupInGame.transform;
        }
        PopupGameGuide popup = transformPopupInGame.GetComponent<PopupGameGuide>();
        popup.m_TxtTitle.text = title;
        popup.m_TxtContent.text = content;
        // Activated after the texts are set. If the popup is already active, OnEnable does not run
        // again, so it keeps its place among its siblings.
        transformPopupInGame.gameObject.SetActive(true);
    }
    #endregion
}
