/*
 * Represents a clickable lobby entry for one game code: a caller registers a handler with
 * SetOnClickCallback, and DoClick passes that code and this GameObject to it, doing nothing if no
 * handler is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLobby : MonoBehaviour
{
    [SerializeField]
    private SpineHandler m_SpineHandler;
    [SerializeField, GameCodeSelector]
    private string m_GameCode;

    private ICallback.CallFunc3<string, GameObject> onClickCallback;

    public string gamecode { get { return m_GameCode; } }

    public void DoClick()
    {
        if (onClickCallback != null)
        {
            onClickCallback(gamecode, gameObject);
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetOnClickCallback(ICallback.CallFunc3<string, GameObject> func)
    {
        onClickCallback = func;
    }

    public SpineHandler spine { get { return m_SpineHandler; } }

    /// <summary>
    /// Empty here, so money data is ignored unless a subclass overrides this.
    /// </summary>
    public virtual void SetMoney(MoneyData data)
    {
    }
}
