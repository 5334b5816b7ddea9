/*
 * Shows a slot-win award box (big win, money or jackpot) and counts the displayed amount up from
 * zero to the amount won. Each SetAward method activates one box, sets its title, resets the
 * counter through CalculateRunMoney and plays a sound. FixedUpdate then advances the counter on
 * each physics step. Big-win and money awards start the fade tween after timeToLive seconds, and
 * the end of the fade runs the stored callback. The static Show methods pick or create the
 * instance that receives the call.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupSMAward : MonoBehaviour {
    [SerializeField] CanvasGroup m_CanvasGroup;
    [SerializeField] GameObject m_BoxBigwinAward;
    [SerializeField] GameObject m_BoxJackpotAward;
    [SerializeField] GameObject m_BoxMoneyAward;
    [SerializeField] Text m_TxtBigwin;
    [SerializeField] Text m_TxtBigwinTitle;
    [SerializeField] Text m_TxtJackpot;
    [SerializeField] Text m_TxtJackpotTitle;
    [SerializeField] Text m_TxtMoneyContent;
    [SerializeField] Text m_TxtMoneyTitle;
    [SerializeField] TweenAlphaCanvasGroup m_TweenFade;

    ICallback.CallFunc callback;

    /// <summary>
    /// Returns the popup to a hidden, fully opaque state with all boxes off and the counter
    /// stopped, so it can be reused for another award.
    /// </summary>
    public void DoRecycle() {
        StopAllCoroutines();
        m_CanvasGroup.alpha = 1;
        m_BoxBigwinAward.SetActive( false );
        m_BoxJackpotAward.SetActive( false );
        m_BoxMoneyAward.SetActive( false );
        gameObject.SetActive( false );

        targetMoney = 0;
        runMoney = 0;
        deltaMoney = 0;
    }

    public void DoDestroy() {
        Destroy( gameObject );
    }

    public void SetCallback(ICallback.CallFunc func) {
        callback = func;
    }

    public void SetAwardBigwin(string title, long money, float timeToLive = 3) {
        // A repeat cancels the earlier award's pending fade.
        StopAllCoroutines();
        gameObject.SetActive( true );
        m_BoxBigwinAward.SetActive( true );
        m_TxtBigwinTitle.text = title;
        CalculateRunMoney( m_TxtBigwin, money );

        StartCoroutine(Util.Delay(() => {
            m_TweenFade.Play( 0 );
            return;
        }, timeToLive));

        SoundHandler.main.PlaySFX( "bigwin", false );
    }
    /// <summary>
    /// Does not schedule the fade itself; the callback given here is what runs when the fade
    /// completes.
    /// </summary>
    public void SetAwardJackpot(string title, long money, ICallback.CallFunc callback = null) {
        gameObject.SetActive( true );
        m_BoxJackpotAward.SetActive( true );
        m_TxtJackpotTitle.text = title;
        m_TxtJackpot.text = Util.FormatKoinK( money );
        CalculateRunMoney( m_TxtJackpot, money );
        SetCallback( callback );

        SoundHandler.main.PlaySFX( "jackpot", false );
    }
    public void SetAwardMoney(string title, long money, float timeToLive = 3) {
        // A repeat cancels the earlier award's pending fade.
        StopAllCoroutines();
        gameObject.SetActive( true );
        m_BoxMoneyAward.SetActive( true );
        m_TxtMoneyTitle.text = title;
        CalculateRunMoney( m_TxtMoneyContent, money );

        StartCoroutine(Util.Delay( () => {
            m_TweenFade.Play( 0 );
            return;
        }, timeToLive));

        SoundHandler.main.PlaySFX( "bigwin", false );
    }


    // variable for run money
    Text textMoney;
    long targetMoney = 0;
    long runMoney = 0;
    long deltaMoney = 0;

    /// <summary>
    /// The step is the target divided by 75 using integer division, so the count takes about 75
    /// fixed steps. For example, 1000 gives a step of 13 and reaches 1000 on the 77th step after
    /// clamping. Amounts below 75 give a step of 0, which is raised to 1, so 50 counts up in 50
    /// steps.
    /// </summary>
    void CalculateRunMoney(Text text, long money) {
        textMoney = text;
        targetMoney = money;
        runMoney = 0;
        deltaMoney = targetMoney / 75;
        if ( deltaMoney <= 0 ) {
            deltaMoney = 1;
        }
        textMoney.text = Util.FormatKoinK( runMoney );
    }

    void Awake() {
        // The listener is registered once, in Awake, so repeated awards add no further listeners;
        // whichever callback is stored when the fade ends is the one that runs.
        m_TweenFade.AddTweenCompleteListener(() => {
            if (callback!=null) {
                callback();
            }
            return;
        });
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnEnable() {
        transform.SetAsLastSibling();
    }

    void FixedUpdate () {
        // Stops once runMoney reaches the target, and clamps the last step so the text never shows
        // more than the amount won.
        if ( runMoney < targetMoney ) {
            runMoney += deltaMoney;
            if ( runMoney> targetMoney ) {
                runMoney = targetMoney;
            }
            if ( textMoney != null ) {
                textMoney.text = Util.FormatKoinK( runMoney );
            }
        }
    }

    public static void ShowAwardBigwin(string title, long money, float timeToLive = 3) {
        Transform parent = Game.main.canvasManager.transformPopup;
        // The title is part of the object name, so awards with different titles get separate
        // instances, while awards with the same title reuse one.
        string popupName = "PopupSMAwardBigwin" + title;
        Transform trans = parent.Find( popupName );
        if ( trans == null ) {
            var parentobject = Util.LoadPrefabWithParent( "Prefabs/Game/PopupSMAward", parent );
            parentobject.name = popupName;
            trans = parentobject.transform;
        }
        trans.GetComponent<PopupSMAward>().SetAwardBigwin( title, money, timeToLive );
    }
    public static void ShowAwardMoney(string title, long money, float timeToLive = 3) {
        Transform parent = Game.main.canvasManager.transformPopup;
        string popupName = "PopupSMAwardMoney" + title;
        Transform trans = parent.Find( popupName );
        if ( trans == null ) {
            var parentobject = Util.LoadPrefabWithParent( "Prefabs/Game/PopupSMAward", parent );
            parentobject.name = popupName;
            trans = parentobject.transform;
        }
        trans.GetComponent<PopupSMAward>().SetAwardMoney( title, money, timeToLive );
    }
    public static void ShowAwardJackpot(string title, long money, ICallback.CallFunc complete) {
        Transform parent = Game.main.canvasManager.transformPopup;
        // Each jackpot creates a new instance, and the wrapped callback destroys it after calling
        // the caller's completion.
        var parentobject = Util.LoadPrefabWithParent( "Prefabs/Game/PopupSMAward", parent );
        PopupSMAward script = parentobject.GetComponent<PopupSMAward>();
        script.SetAwardJackpot( title, money, () => {
            if (complete!=null) {
                complete();
            }
            script.DoDestroy();
            return;
        } );
    }
}
