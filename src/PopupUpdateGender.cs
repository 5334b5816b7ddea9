/*
 * Lets the player choose a gender by tapping one of several options and sends the choice to the
 * server. DoClick marks one option's border and stores its value, and DoUpdate sends it. The
 * UPDATE_GENDER reply copies the value into the player model, runs the success callback and starts
 * the fade. Show finds or loads the popup and only sets the callback.
 */
using bem.proto;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupUpdateGender : GameListener
{
    [SerializeField]
    private Transform m_Group;
    [SerializeField]
    private TweenAlphaCanvasGroup m_TweenFade;
    private List<Transform> lstBorder = new List<Transform>();
    private ICallback.CallFunc onSuccessCB;
    /// <summary>
    /// Value sent to the server: 0 means nothing chosen yet, otherwise it is the option index plus
    /// one.
    /// </summary>
    private int gender;

    #region BUTTON
    public void DoDestroy()
    {
        Destroy(gameObject);
    }

    public void DoClick(int index)
    {
        // Example: tapping the second option, index 1, stores 2 and shows only that option's
        // border.
        gender = index + 1;
        for (int i = 0; i < lstBorder.Count; i++)
        {
            bool on = i == index;
            lstBorder[i].gameObject.SetActive(on);
        }
    }

    public void DoUpdate()
    {
        if (gender == 0)
        {
            Toast.Show("Select an Avatar");
            return;
        }
        Game.main.session.UpdateGender(gender);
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
            case IService.UPDATE_GENDER:
                // The reply payload is not read. The locally stored choice is what goes into the
                // model.
                GameData.main.iModel.gender = gender;
                if (onSuccessCB != null)
                {
                    onSuccessCB.Invoke();
                }
                m_TweenFade.Play(0);
                break;
        }
        return false;
    }
    #endregion

    #region MONOBEHAVIOR
    protected override void Awake()
    {
        base.Awake();

        lstBorder.Clear();
        foreach (Transform one in m_Group)
        {
            // Each option's first child is taken as its selection border.
            Transform border = one.GetChild(0);
            lstBorder.Add(border);
        }
    }
    #endregion

    #region CALL API STATIC
    public static void Show(ICallback.CallFunc onSuccessCallback)
    {
        string name = "PopupUpdateGender";
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        Transform transformPopupInGame = transformPopup.Find(name);
        if (transformPopupInGame == null)
        {
            GameObject goPopupInGame = Util.LoadPrefabWithParent("Prefabs/Home/" + name, transformPopup);
            goPopupInGame.name = name;

            transformPopupInGame = goPopupInGame.transform;
        }

        transformPopupInGame.gameObject.SetActive(true);
        // The selection is not reset here, so a reused instance keeps its earlier choice.
        PopupUpdateGender popupInGame = transformPopupInGame.GetComponent<PopupUpdateGender>();
        popupInGame.SetOnSuccessCallback(onSuccessCallback);
    }
    #endregion
}
