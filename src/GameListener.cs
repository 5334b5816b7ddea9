using UnityEngine;

/// <summary>
/// Base of the network-aware panels. Registered in Game.main.listeners while it exists; NetHandler
/// hands every message to the active ones. An override returns true when the message is consumed.
/// </summary>
public class GameListener : MonoBehaviour
{
    #region LISTENER
    public virtual bool ProcessSocketData(int serviceId, byte[] data)
    {
        return false;
    }

    public virtual bool ProcessHttpResponseData(int id, string data)
    {
        return false;
    }

    public virtual bool ProcessNetData(int id, object data)
    {
        return false;
    }
    #endregion

    #region MONOBEHAVIOUR
    protected virtual void Awake()
    {
        Game.main.listeners.Add(this);
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDestroy()
    {
        Game.main.listeners.Remove(this);
    }
    #endregion
}
