/*
 * Changes the player's display name. DoUpdate trims the input and sends it, and the
 * UPDATE_SCREENNAME reply copies the sent name into the player model, runs the success callback
 * and starts the fade. Show finds or loads the popup and sets the callback.
 */
using bem.proto;
using UnityEngine;
using UnityEngine.UI;

public class PopupUpdateScreenname : GameListener
{
    [SerializeField]
    private InputField m_InputName;
    [SerializeField]
    private TweenAlphaCanvasGroup m_TweenFade;
    private ICallback.CallFunc onSuccessCB;
    /// <summary>
    /// Last name sent. The reply handler writes this value, not anything from the reply payload.
    /// </summary>
    private string screenname = "";

    #region BUTTON
    public void DoDestroy()
    {
        Destroy(gameObject);
    }

    public void DoUpdate()
    {
        screenname = m_InputName.text.Trim();
        // A name that is empty after trimming sends nothing and shows no message.
        if (!string.IsNullOrEmpty(screenname))
        {
            Game.main.session.UpdateScreenname(screenname);
        }
    }
    #endregion

    #region PUBLIC FUNC
    public void SetOnSuccessCallback(ICallback.CallFunc func)
    {
        this.onSuccessCB = func;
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
            case IService.UPDATE_SCREENNAME:
                GameData.main.iModel.screenname = screenname;
                if (onSuccessCB != null)
                {
                    onSuccessCB();
                }
                m_TweenFade.Play(0);
                break;
        }
        return false;
    }
    #endregion

    #region CALL API STATIC
    public static void Show(ICallback.CallFunc onSuccessCallback)
    {
        string name = "PopupUpdateScreenname";
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        Transform transformPopupInGame = transformPopup.Find(name);
        if (transformPopupInGame == null)
        {
            GameObject goPopupInGame = Util.LoadPrefabWithParent("Prefabs/Home/" + name, transformPopup);
            goPopupInGame.name = name;

            transformPopupInGame = goPopupInGame.transform;
        }

        transformPopupInGame.gameObject.SetActive(true);
        // The input field is not cleared here, so a reused instance shows the last typed text.
        PopupUpdateScreenname popupInGame = transformPopupInGame.GetComponent<PopupUpdateScreenname>();
        popupInGame.SetOnSuccessCallback(onSuccessCallback);
    }
    #endregion
}
