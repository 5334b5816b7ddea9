using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Log-in with a user name and a password; asked of a guest before the parts that need a user.
/// </summary>
public class PopupLogin : GameListener
{
    [SerializeField]
    private InputField m_InputUsername;
    [SerializeField]
    private InputField m_InputPassword;

    #region BUTTON
    /// <summary>
    /// The password is kept in the model for the second log-in step (ISocket.TransmitAuth).
    /// </summary>
    public void DoClickLogin()
    {
        string username = m_InputUsername.text.Trim();
        string password = m_InputPassword.text;
        if (string.IsNullOrEmpty(username))
        {
            Toast.Show("Provide a user name");
            return;
        }
        if (string.IsNullOrEmpty(password))
        {
            Toast.Show("Provide a Password");
            return;
        }
        GamePrefs.LastLoginType = (int)Constants.LoginType.Normal;
        GameData.main.iModel.username = username;
        GameData.main.iModel.password = password;
        Game.main.session.Login(username);
    }

    public void DoClickClose()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region SOCKET LISTENER
    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        if (base.ProcessSocketData(serviceId, data))
        {
            return true;
        }
        // NetHandler passes service 1 on only for a completed log-in.
        if (serviceId == IService.LOGIN)
        {
            gameObject.SetActive(false);
        }
        return false;
    }
    #endregion

    #region MONOBEHAVIOR
    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
    #endregion

    #region CALL API STATIC
    /// <summary>
    /// Shows the popup to a guest and returns true; a logged-in user gets false.
    /// </summary>
    public static bool NeedLoginFirst()
    {
        if (GamePrefs.isLoggedIn)
            return false;
        Show();
        return true;
    }

    public static void Show()
    {
        string name = "PopupLogin";
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        Transform transformPopupInGame = transformPopup.Find(name);
        if (transformPopupInGame == null)
        {
            GameObject goPopupInGame = Util.LoadPrefabWithParent("Prefabs/Common/" + name, transformPopup);
            goPopupInGame.name = name;
            transformPopupInGame = goPopupInGame.transform;
        }
        transformPopupInGame.gameObject.SetActive(true);
    }
    #endregion
}
