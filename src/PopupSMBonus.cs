/*
 * Shows a bonus popup that counts down to an auto spin or an autoplay, then fades out and runs the
 * caller's callback once the fade finishes. The static Show helpers find or load one instance per
 * kind under the popup layer. The Set methods then turn on one box, start that box's seconds
 * counter and store the callback. Update lowers the counter by the seconds ITimer reports and
 * starts the fade at zero, and the tween listener added in Awake then calls the stored callback.
 * DoRecycle clears both counters and hides the boxes so the instance can be shown again.
 */
using UnityEngine;

public class PopupSMBonus : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup m_CanvasGroup;
    [SerializeField]
    private GameObject m_BoxFreespin;
    [SerializeField]
    private GameObject m_BoxMinigame;
    [SerializeField]
    private UnityEngine.UI.Text m_TxtFreespin;
    [SerializeField]
    private UnityEngine.UI.Text m_TxtMinigame;
    [SerializeField]
    private TweenAlphaCanvasGroup m_TweenFade;

    /// <summary>
    /// Seconds left on the auto-spin countdown. Zero means stopped, and Update only ticks while it
    /// is above zero.
    /// </summary>
    private ITimerData timeFreespin = 0;
    private ITimerData timeMinigame = 0;
    /// <summary>
    /// Both countdowns share this one callback. The latest Set call replaces it, and it runs when
    /// the fade tween completes.
    /// </summary>
    private ICallback.CallFunc callback;

    public void DoRecycle()
    {
        if (timeFreespin > 0)
        {
            timeFreespin = 0;
        }
        if (timeMinigame > 0)
        {
            timeMinigame = 0;
        }
        // Restores full opacity for the next show after the end-of-countdown fade.
        m_CanvasGroup.alpha = 1;
        m_BoxFreespin.SetActive(false);
        m_BoxMinigame.SetActive(false);
        gameObject.SetActive(false);
    }

    public void DoDestroy()
    {
        Destroy(gameObject);
    }

    public void SetCallback(ICallback.CallFunc func)
    {
        this.callback = func;
    }

    public void SetBonusFreespin(int count, ICallback.CallFunc callback = null)
    {
        gameObject.SetActive(true);
        m_BoxFreespin.SetActive(true);
        // Starts at 5 seconds. The label is drawn now so it reads correctly before the first
        // Update.
        timeFreespin = 5;
        m_TxtFreespin.text = "Auto spin in " + ITimer.GetTimeDisplay(timeFreespin.time, "ss", "", "", "");
        SetCallback(callback);
    }

    public void SetBonusMinigame(ICallback.CallFunc callback)
    {
        gameObject.SetActive(true);
        m_BoxMinigame.SetActive(true);
        timeMinigame = 10;
        m_TxtMinigame.text = "Autoplay in " + ITimer.GetTimeDisplay(timeMinigame.time, "ss", "", "", "");
        SetCallback(callback);
    }

    #region MONOBEHAVIOR
    void Awake()
    {
        // The listener is added once here, so the callback runs only at the end of the fade, not
        // at the moment the countdown ends.
        m_TweenFade.AddTweenCompleteListener(delegate ()
        {
            if (callback != null)
            {
                callback();
            }
        });

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (timeFreespin > 0)
        {
            // Only a positive elapsed count changes the timer. Example: with 5 left and 2
            // reported, the counter drops to 3 and the label is redrawn. Once it reaches zero or
            // below, it is clamped to 0 and the fade starts, and the above-zero guard keeps the
            // fade from starting twice.
            long time = ITimer.GetTimePassInSeconds(timeFreespin.lastTicks);
            if (time > 0)
            {
                timeFreespin -= time;
                if (timeFreespin <= 0)
                {
                    timeFreespin = 0;
                    m_TweenFade.Play(0);
                }
            }
            m_TxtFreespin.text = "Auto spin in " + ITimer.GetTimeDisplay(timeFreespin.time, "ss", "", "", "");
        }

        if (timeMinigame > 0)
        {
            long time = ITimer.GetTimePassInSeconds(timeMinigame.lastTicks);
            if (time > 0)
            {
                timeMinigame -= time;
                if (timeMinigame <= 0)
                {
                    timeMinigame = 0;
                    m_TweenFade.Play(0);
                }
            }
            m_TxtMinigame.text = "Autoplay in " + ITimer.GetTimeDisplay(timeMinigame.time, "ss", "", "", "");
        }
    }

    void OnEnable()
    {
        // Later siblings draw on top in Unity UI, so this puts the popup over the others under the
        // same parent. The "bonus" sound then plays on every activation.
        transform.SetAsLastSibling();

        SoundHandler.main.PlaySFX("bonus");
    }
    #endregion

    #region CALL API STATIC
    public static void ShowBonusFreespin(int count, ICallback.CallFunc callback = null)
    {
        // Freespin and minigame popups use the same prefab under different names, so each kind
        // keeps its own instance, which Find reuses on later calls.
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        string namePopup = "PopupSMBonusFreespin";
        Transform transformPopupBonus = transformPopup.Find(namePopup);
        if (transformPopupBonus == null)
        {
            GameObject goPopupBonus = Util.LoadPrefabWithParent("Prefabs/Game/PopupSMBonus", transformPopup);
            goPopupBonus.name = namePopup;

            transformPopupBonus = goPopupBonus.transform;
        }

        PopupSMBonus popupBonus = transformPopupBonus.GetComponent<PopupSMBonus>();
        popupBonus.SetBonusFreespin(count, callback);
    }

    public static void ShowBonusMinigame(ICallback.CallFunc callback)
    {
        Transform transformPopup = Game.main.canvasManager.transformPopup;
        string namePopup = "PopupSMBonusMinigame";
        Transform transformPopupBonus = transformPopup.Find(namePopup);
        if (transformPopupBonus == null)
        {
            GameObject goPopupBonus = Util.LoadPrefabWithParent("Prefabs/Game/PopupSMBonus", transformPopup);
            goPopupBonus.name = namePopup;

            transformPopupBonus = goPopupBonus.transform;
        }

        PopupSMBonus popupBonus = transformPopupBonus.GetComponent<PopupSMBonus>();
        popupBonus.SetBonusMinigame(callback);
    }
    #endregion
}
