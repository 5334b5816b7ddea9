using UnityEngine;

/// <summary>
/// Hands drag, drop and click of its object to callbacks. There are no pointer events here: the
/// three On* methods are the entry points the input calls.
/// </summary>
public class UIDragDrop : MonoBehaviour
{
    #region Fields / Properties
    [SerializeField]
    private RectTransform m_Rect;

    private ICallback.CallFunc2<GameObject> onDragCallback;
    private ICallback.CallFunc2<GameObject> onEndDragCallback;
    private ICallback.CallFunc2<GameObject> onPointerClickCallback;

    /// <summary>
    /// While false, drags are ignored; clicks still pass.
    /// </summary>
    public bool allowDrag { get; set; } = true;

    public Vector2 anchoredPosition { set { m_Rect.anchoredPosition = value; } }
    #endregion

    #region Methods
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetOnDragCallback(ICallback.CallFunc2<GameObject> func)
    {
        onDragCallback = func;
    }

    public void SetOnEndDragCallback(ICallback.CallFunc2<GameObject> func)
    {
        onEndDragCallback = func;
    }

    public void SetOnPointerClickCallback(ICallback.CallFunc2<GameObject> func)
    {
        onPointerClickCallback = func;
    }

    public void OnDrag()
    {
        if (allowDrag && onDragCallback != null)
        {
            onDragCallback(gameObject);
        }
    }

    public void OnEndDrag()
    {
        if (allowDrag && onEndDragCallback != null)
        {
            onEndDragCallback(gameObject);
        }
    }

    public void OnPointerClick()
    {
        if (onPointerClickCallback != null)
        {
            onPointerClickCallback(gameObject);
        }
    }
    #endregion
}
