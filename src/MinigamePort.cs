/*
 * A draggable launcher for the mini-games that opens and closes with a tween. Show finds or loads
 * the prefab under the popup canvas and calls InitData. InitData computes the closed position for
 * the current scene and resets the panel to closed. The button handlers then either toggle the
 * panel or join a game and toggle it. Dragging is turned off while a move tween runs and turned
 * back on when it completes.
 */
using DG.Tweening;
using UnityEngine;

public class MinigamePort : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_RectMain;
    [SerializeField]
    private RectTransform m_RectContent;
    [SerializeField]
    private SpineHandler m_SpineMain;
    [SerializeField]
    private UIDragDrop m_UIDragDrop;

    /// <summary>
    /// from is the closed, corner position and to is the open, centred position. InitData sets
    /// both.
    /// </summary>
    private Vector2 from;
    private Vector2 to;

    public void DoClickMNSMClub33()
    {
        DoJoinGame("minislot33");
    }

    public void DoClickMNPK()
    {
        DoJoinGame("minipoker");
    }

    public void DoCLickMNTX()
    {
        DoJoinGame("taixiusv");
    }

    public void DoClickMNBC()
    {

    }

    /// <summary>
    /// True while the panel is open. PlayTween flips it before choosing a direction.
    /// </summary>
    private bool onShow;
    public void DoClickMain()
    {
        // A player who still has to log in gets no toggle at all.
        if (PopupLogin.NeedLoginFirst())
        {
            return;
        }
        PlayTween();
    }

    /// <summary>
    /// Joining a game also flips the panel, so a panel that is open closes once the game starts.
    /// </summary>
    private void DoJoinGame(string gamecode)
    {
        GameScene.DoJoinGame(gamecode);
        PlayTween();
    }

    private void PlayTween()
    {
        m_UIDragDrop.allowDrag = false;
        onShow = !onShow;
        KillAllTween();
        if (onShow)
        {
            // When opening, the panel moves to the centre. The content starts scaling up 0.2s
            // later through a coroutine.
            m_RectMain.DOAnchorPos(to, 0.3f).OnComplete(delegate ()
            {
                m_UIDragDrop.allowDrag = true;
            });
            StartCoroutine(Util.Delay(delegate ()
            {
                m_RectContent.DOScale(Vector3.one, 0.3f);
            }, 0.2f));
        }
        else
        {
            m_RectMain.DOAnchorPos(from, 0.3f).OnComplete(delegate ()
            {
                m_UIDragDrop.allowDrag = true;
            });
            // When closing, the content shrinks at the same time as the panel moves back.
            m_RectContent.DOScale(Vector3.zero, 0.3f);
        }
    }

    private void KillAllTween()
    {
        // StopAllCoroutines also cancels a pending delayed scale-up, so a quick reopen-close
        // cannot leave the content enlarged.
        StopAllCoroutines();
        m_RectMain.DOKill();
        m_RectContent.DOKill();
    }

    public void InitData()
    {
        var rect = Game.main.canvasManager.rectPopup;
        // The default closed spot is measured from the popup rect's centre. For a 1920×1080 rect
        // it is (845, 405), near the top-right.
        from = new Vector2(rect.width * 0.5f - 115, rect.height * 0.5f - 135);
        if (Util.IsActiveSceneSameAs("HomeScene"))
        {
            // On HomeScene the spot depends on login state: top-right for logged-in players,
            // top-left otherwise.
            from = GamePrefs.isLoggedIn
                ? new Vector2(rect.width * 0.5f - 440f, rect.height * 0.5f - 80.0f)
                : new Vector2(-rect.width * 0.5f + 200f, rect.height * 0.5f - 80.0f);
        }
        else if (Util.IsActiveSceneSameAs("SlotMachineRoom"))
        {
            from = new Vector2(-rect.width * 0.5f + 250f, rect.height * 0.5f - 95.0f);
        }
        to = Vector2.zero;
        KillAllTween();
        // The panel snaps to from with no tween, and the state is reset to closed with dragging
        // allowed.
        m_RectMain.anchoredPosition = from;
        m_UIDragDrop.allowDrag = true;
        onShow = false;
    }
    #region Main
    public static void Show()
    {
        // Show does nothing when this socket flag is set.
        if(ISocket.isOnSvTestOrSubmit)
        {
            return;
        }
        string assetName = "MinigamePort";
        var canvas = Game.main.canvasManager.transformPopup;
        var tf = canvas.Find(assetName);
        // An existing child named MinigamePort is reused, so the prefab is loaded at most once per
        // popup canvas.
        if (tf == null)
        {
            var go = Util.LoadPrefabWithParent("Prefabs/Home/" + assetName, canvas);
            go.name = assetName;
            tf = go.transform;

        }
        // InitData runs on every Show, so each Show places the panel back in its closed position.
        tf.GetComponent<MinigamePort>().InitData();
        tf.gameObject.SetActive(true);
    }
    #endregion
}
