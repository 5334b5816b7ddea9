using UnityEngine;

/// <summary>
/// The short start: creates NetHandler, asks for the config, parses it and connects. NetHandler's
/// connect handling then loads HomeScene.
/// </summary>
public class SplashScene : GameListener
{
    #region HTTP LISTENER
    /// <summary>
    /// A failed config request is asked again after a second.
    /// </summary>
    public override bool ProcessHttpResponseData(int id, string data)
    {
        if (base.ProcessHttpResponseData(id, data))
        {
            return true;
        }
        if (id == HttpResponseData.GET_CONFIG)
        {
            if (HttpResponseData.IsError(data))
            {
                StartCoroutine(Util.Delay(() => Game.main.http.GetConfig(), 1f));
            }
            else
            {
                Config.main.Parse(data);
                Game.main.session.Connect();
            }
        }
        return false;
    }
    #endregion

    #region MONOBEHAVIOR
    /// <summary>
    /// NetHandler must exist (its Awake sets Game.main.netHandler) before the request goes out.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        NetHandler.Create();
        Game.main.http.GetConfig();
    }
    #endregion
}
