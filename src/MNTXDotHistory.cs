using UnityEngine;

/// <summary>
/// One dot of the dice history strip: high or low, focused when it is the latest round.
/// </summary>
public class MNTXDotHistory : MonoBehaviour
{
    #region Fields / Properties
    [SerializeField]
    private GameObject m_GoHigh;
    [SerializeField]
    private GameObject m_GoLow;
    [SerializeField]
    private GameObject m_GoFocus;

    private ICallback.CallFunc onClickCallback;
    #endregion

    #region Methods
    public void DoClick()
    {
        if (onClickCallback != null)
        {
            onClickCallback();
        }
    }

    public void SetOnClickCallback(ICallback.CallFunc func)
    {
        onClickCallback = func;
    }

    /// <summary>
    /// 1 is high, 0 is low.
    /// </summary>
    public void SetType(int type)
    {
        m_GoHigh.SetActive(type == 1);
        m_GoLow.SetActive(type != 1);
    }

    public void SetFocus(bool focus)
    {
        m_GoFocus.SetActive(focus);
    }

    /// <summary>
    /// A new dot, last under parent.
    /// </summary>
    public static GameObject Load(Transform parent)
    {
        return Util.LoadPrefabWithParent("Prefabs/Game/MNTXDotHistory", parent);
    }
    #endregion
}
