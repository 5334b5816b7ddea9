using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message over the popups that hides itself after a while.
/// </summary>
public class Toast : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtContent;

    #region FUNCTION
    /// <summary>
    /// The text stays empty during the delay; a new message replaces the current one and restarts
    /// the timer.
    /// </summary>
    IEnumerator Play(string msg, float duration, float delay)
    {
        m_TxtContent.text = "";
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        m_TxtContent.text = msg;
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }
    #endregion

    #region CALL API STATIC
    public static void Show(string msg, float duration = 2f, float delay = 0f)
    {
        string name = "Toast";
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        Transform transformToast = transformPopup.Find(name);
        if (transformToast == null)
        {
            GameObject goToast = Util.LoadPrefabWithParent("Prefabs/Common/" + name, transformPopup);
            goToast.name = name;
            transformToast = goToast.transform;
        }
        transformToast.gameObject.SetActive(true);
        // Kept above the popups.
        transformToast.SetAsLastSibling();
        Toast toast = transformToast.GetComponent<Toast>();
        toast.StopAllCoroutines();
        toast.StartCoroutine(toast.Play(msg, duration, delay));
    }
    #endregion
}
