/*
 * Changes the account password after local checks and clears the form on the server's reply.
 * DoUpdate checks that the password is present, at least six characters long and equal to the
 * repeat, then sends it encrypted with the game's seed code. The UPDATE_PWD reply shows any
 * message it carries, saves the password to preferences, clears both fields and starts the fade.
 */
using bem.proto;
using UnityEngine;
using UnityEngine.UI;

public class PopupUpdatePwd : GameListener
{
    [SerializeField]
    private InputField m_InputPwd;
    [SerializeField]
    private InputField m_InputPwdRe;
    [SerializeField]
    private TweenAlphaCanvasGroup m_TweenFade;

    /// <summary>
    /// Kept between the send and the reply so the reply handler can store it.
    /// </summary>
    private string pwd;

    #region BUTTON
    public void DoUpdate()
    {
        pwd = m_InputPwd.text;
        string pwdre = m_InputPwdRe.text;

        // Checks run in order and stop at the first failure. An empty repeat field is caught by
        // the match check.
        if (string.IsNullOrEmpty(pwd))
        {
            Toast.Show("Provide a Password");
            return;
        }
        if (pwd.Length < 6)
        {
            Toast.Show("Your password must be at least 6 characters long");
            return;
        }
        if (!pwd.Equals(pwdre))
        {
            Toast.Show("The provided Passwords do not match");
            return;
        }

        string pwdEncript = Util.EncryptNew(pwd, GameData.main.seedCode);
        Game.main.session.UpdatePwd(pwdEncript);
    }
    #endregion

    #region SOCKET LISTENER
    public override bool ProcessSocketData(int serviceId, byte[] data)
    {
        if (base.ProcessSocketData(serviceId, data))
        {
            return true;
        }
        switch (serviceId)
        {
            case IService.UPDATE_PWD:
                {
                    var proto = ISocket.Parse<CommonString>(data);
                    if (!string.IsNullOrEmpty(proto.value))
                    {
                        Toast.Show(proto.value);
                    }
                    // Stores the unencrypted value held in pwd, whether or not the reply carried a
                    // message.
                    GamePrefs.Password = pwd;
                    // Fields are cleared only on success, so a reopened popup after a failed
                    // attempt still shows the typed text.
                    m_InputPwd.text = m_InputPwdRe.text = "";
                    m_TweenFade.Play(0);
                    break;
                }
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
    public static void Show()
    {
        string name = "PopupUpdatePwd";
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        Transform transformPopupInGame = transformPopup.Find(name);
        if (transformPopupInGame == null)
        {
            GameObject goPopupInGame = Util.LoadPrefabWithParent("Prefabs/Home/" + name, transformPopup);
            goPopupInGame.name = name;

            transformPopupInGame = goPopupInGame.transform;
        }

        transformPopupInGame.gameObject.SetActive(true);
    }
    #endregion
}
