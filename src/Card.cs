/*
 * Shows one playing card in a UI hand: it maps a card id to a sprite, toggles state overlays and
 * tags, and animates moves, rotation, scale and flips with DOTween on the card's RectTransform.
 * Awake forwards drag, drop and click events from the UIDragDrop component to callbacks that the
 * owner sets and that DoReset clears. When a move is given a negative duration,
 * GetDurationForTweenMove derives one from the distance so that speed stays similar across
 * screens. Delayed moves and scales keep their coroutine, so a newer delayed call cancels an older
 * pending one.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    [SerializeField] private RectTransform m_Rect;

    [SerializeField] private CanvasGroup m_CanvasGroup;

    [SerializeField] private Image m_ImgCard;
    [SerializeField] private GameObject m_GoCatched;
    [SerializeField] private GameObject m_GoOverlayBlack;
    [SerializeField] private GameObject m_GoTagCanCatch;
    [SerializeField] private GameObject[] m_TagsPhom;
    [SerializeField] private UIDragDrop m_UIDragDrop;

    /// <summary>
    /// Each callback receives the GameObject passed on by UIDragDrop; a null callback means the
    /// event is ignored.
    /// </summary>
    private ICallback.CallFunc2<GameObject> onCardClickCB;
    private ICallback.CallFunc2<GameObject> onCardDragCB;
    private ICallback.CallFunc2<GameObject> onCardDropCB;
    /// <summary>
    /// Handle of the pending delayed move, kept so MoveToAfterDelay can stop it before scheduling
    /// another; coroutineScale plays the same role for ScaleToAfterDelay.
    /// </summary>
    private IEnumerator coroutineMove;
    private IEnumerator coroutineScale;

    public int cardId { get; private set; }

    public bool allowDrag { get { return m_UIDragDrop.allowDrag; } set { m_UIDragDrop.allowDrag = value; } }

    public bool onFlip { get; private set; }
    public bool isSelected { get; set; }

    public bool isCatched { get; private set; }

    /// <summary>
    /// Scale last set through localScale. ScaleTo and FlipToCard tween the transform without
    /// updating it, and GetDurationForTweenMove reads this value.
    /// </summary>
    private float mScale = 1f;
    /// <summary>
    /// SetCardId passes this to GetCardAsset. InitData assigns it only after calling SetCardId, so
    /// a new code affects later SetCardId calls.
    /// </summary>
    private string gamecode = "";

    /// <summary>
    /// MoveTo sets this before its tween starts, so GetTargetPos reports where the card is heading
    /// even mid-animation; a delayed move sets it only once the delay ends.
    /// </summary>
    private Vector2 targetPos = Vector2.zero;

    public void DoDestroy()
    {
        Destroy(gameObject);
    }

    public RectTransform rectTransform { get { return m_Rect; } }

    public float localScale
    {
        get
        {
            return mScale;
        }
        set
        {
            // A negative scale becomes 1 and zero is kept, e.g. -0.5 gives (1,1,1) and 0.8 gives
            // (0.8,0.8,1).
            mScale = value < 0 ? 1 : value;
            m_Rect.localScale = new Vector3(mScale, mScale, 1);
        }
    }

    public Vector2 anchoredPosition
    {
        get
        {
            return m_Rect.anchoredPosition;
        }
        set
        {
            m_Rect.anchoredPosition = value;
        }
    }

    public Vector2 GetTargetPos()
    {
        return targetPos;
    }

    public float GetWidth()
    {
        // Uses the live transform scale, so it changes during scale tweens, e.g. a rect 100 wide
        // at x scale 0.8 gives 80.
        return m_Rect.rect.width * m_Rect.localScale.x;
    }

    public float GetHeight()
    {
        return m_Rect.rect.height * m_Rect.localScale.y;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetOnCardClickCallback(ICallback.CallFunc2<GameObject> func)
    {
        onCardClickCB = func;
    }

    public void SetOnCardDropCallback(ICallback.CallFunc2<GameObject> func)
    {
        onCardDropCB = func;
    }

    public void SetOnCardDragCallback(ICallback.CallFunc2<GameObject> func)
    {
        onCardDragCB = func;
    }

    public void SetAciveOverlayBlack(bool active)
    {
        m_GoOverlayBlack.SetActive(active);
    }

    /// <summary>
    /// Lights at most one tag, the one at index (int)type - 1, so a type of value 1 shows tag 0;
    /// any type whose value minus 1 is not a valid index hides every tag.
    /// </summary>
    public void SetPhom(Constants.PhomType type)
    {
        int count = m_TagsPhom.Length;
        for (int i = 0; i < count; i++)
        {
            m_TagsPhom[i].SetActive(false);
            if ((int)type - 1 == i)
            {
                m_TagsPhom[i].SetActive(true);
            }
        }
    }

    public void SetCardId(int id)
    {
        cardId = id;
        string assetCard = GetCardAsset(id, gamecode);

        m_ImgCard.sprite = Util.LoadSpriteCard(assetCard);

        // The "_id" suffix is added only for real cards, e.g. id 5 names the object "card_2_c_5"
        // and id -1 names it "card_back".
        name = assetCard + (id >= 0 && id <= 51 ? "_" + id : "");
    }

    /// <summary>
    /// Squashes the x scale to 0 over half the duration, swaps the sprite while edge-on, then
    /// restores the original x scale over the other half. Calls made while a flip runs are ignored,
    /// and cardId changes at once, before the sprite does.
    /// </summary>
    public void FlipToCard(int toId, float duration = 0.3f, ICallback.CallFunc callback = null)
    {
        if (onFlip) return;
        onFlip = true;
        this.cardId = toId;
        float scaleX = m_Rect.localScale.x;
        m_Rect.DOScaleX(0, duration * 0.5f).OnComplete(() =>
        {
            SetCardId(toId);
            m_Rect.DOScaleX(scaleX, duration * 0.5f).OnComplete(() =>
            {
                onFlip = false;
                if (callback != null) callback();
            });

        });
    }

    /// <summary>
    /// Sets the flag and moves only vertically, with the duration derived from distance.
    /// </summary>
    public void SetSelected(float yCardSelected)
    {
        isSelected = true;
        MoveToY(yCardSelected);
    }
    public void SetCatched()
    {
        isCatched = true;
        m_GoCatched.SetActive(true);
    }
    public void ToggleSelect()
    {
        isSelected = !isSelected;
    }

    public void SetCanCatch(bool active)
    {
        m_GoTagCanCatch.SetActive(active);
    }

    public void DoReset()
    {
        // Leaves cardId, sprite, scale, running tweens and pending coroutines as they are.
        allowDrag = isSelected = isCatched = false;
        m_GoCatched.SetActive(false);
        m_GoOverlayBlack.SetActive(false);
        m_GoTagCanCatch.SetActive(false);
        onCardClickCB = onCardDropCB = onCardDragCB = null;

        SetPhom(Constants.PhomType.None);
    }

    public void InitData(int cardId, float scale = 1.0f, string code = "")
    {
        SetCardId(cardId);
        localScale = scale;
        // An empty code keeps the previously set game code.
        if (!string.IsNullOrEmpty(code))
        {
            gamecode = code;
        }
    }

    /// <summary>
    /// Fixed default card size in UI units; GetDurationForTweenMove compares distances against the
    /// height times mScale.
    /// </summary>
    public static float GetWidthDef()
    {
        return 89;
    }

    public static float GetHeightDef()
    {
        return 116;
    }

    /// <summary>
    /// A negative duration means auto: 0.72 seconds per full UI height, raised to at least 0.2 or
    /// 0.3. With a UI height of 1280, a distance of 640 gives 0.36s; 200 gives 0.1125, and since
    /// 200 is not below 116 at scale 1 it becomes 0.3; a distance of 50 gives 0.2. Zero or positive
    /// durations are returned unchanged.
    /// </summary>
    public float GetDurationForTweenMove(float duration, Vector2 to)
    {
        if (duration < 0)
        {
            float distance = Vector2.Distance(anchoredPosition, to);
            float uiMin = 0.72f;//0.72h/1280h
            float uiH = Game.main.canvasManager.rectUI.height;
            duration = distance / uiH * uiMin;
            if (duration < 0.3f)
            {
                duration = distance < GetHeightDef() * mScale ? 0.2f : 0.3f;
            }
        }
        return duration;
    }

    public void MoveTo(Vector2 to, float duration = -1, float toDegree = 0, ICallback.CallFunc complete = null)
    {
        targetPos = to;
        duration = GetDurationForTweenMove(duration, targetPos);
        // The rotation runs alongside the move with the same duration; only the position tween
        // triggers complete.
        RotationTo(toDegree, duration);
        m_Rect.DOAnchorPos(to, duration).OnComplete(() =>
        {
            if (complete != null) complete();
        });
    }

    public void MoveToX(float toX, float duration = -1, float toDegree = 0, ICallback.CallFunc complete = null)
    {
        Vector2 to = new Vector2(toX, anchoredPosition.y);
        MoveTo(to, duration, toDegree, complete);

    }

    public void MoveToY(float toY, float duration = -1, float toDegree = 0, ICallback.CallFunc complete = null)
    {
        Vector2 to = new Vector2(anchoredPosition.x, toY);
        MoveTo(to, duration, toDegree, complete);
    }

    /// <summary>
    /// Cancels only an earlier pending delayed move, not a tween already running. The duration is
    /// resolved now from the current position, so a delayed move keeps the duration computed before
    /// the delay.
    /// </summary>
    public void MoveToAfterDelay(Vector2 to, float delay, float duration = -1, float toDegree = 0, ICallback.CallFunc complete = null)
    {
        if (coroutineMove != null)
        {
            StopCoroutine(coroutineMove);
        }

        duration = GetDurationForTweenMove(duration, to);
        if (delay <= 0)
        {
            MoveTo(to, duration, toDegree, complete);
            return;
        }

        coroutineMove = Util.Delay(() =>
        {
            MoveTo(to, duration, toDegree, complete);
        }, delay);
        StartCoroutine(coroutineMove);
    }

    /// <summary>
    /// Move and scale share one resolved duration, and complete is tied only to the move.
    /// </summary>
    public void MoveToAndScaleTo(Vector2 mTo, Vector2 sTo, float duration = -1, ICallback.CallFunc complete = null)
    {
        duration = GetDurationForTweenMove(duration, mTo);
        MoveTo(mTo, duration, 0, complete);
        ScaleTo(sTo, duration);
    }

    public void RotationTo(float toDegree, float duration = 0, ICallback.CallFunc complete = null)
    {
        // RotateMode.Fast turns the card the shortest way to the target angle.
        m_Rect.DORotate(new Vector3(0, 0, toDegree), duration, RotateMode.Fast).OnComplete(() =>
        {
            if (complete != null) complete();
        });
    }

    public void ScaleTo(Vector2 to, float duration = 0, ICallback.CallFunc complete = null)
    {
        m_Rect.DOScale(new Vector3(to.x, to.y, 1), duration).OnComplete(() =>
        {
            if (complete != null) complete();
        });
    }

    public void ScaleToAfterDelay(Vector2 to, float delay, float duration = 0, ICallback.CallFunc complete = null)
    {
        if (coroutineScale != null)
        {
            StopCoroutine(coroutineScale);
        }

        if (delay <= 0)
        {
            ScaleTo(to, duration, complete);
            return;
        }
        coroutineScale = Util.Delay(() =>
        {
            ScaleTo(to, duration, complete);
        }, delay);
        StartCoroutine(coroutineScale);
    }

    public void KillAllTween()
    {
        // Passing false kills the tweens on the rect without jumping them to their end values or
        // running their OnComplete callbacks.
        m_Rect.DOKill(false);
    }

    /// <summary>
    /// The callbacks are read when each event fires, so the owner's setters can replace them at any
    /// time after Awake.
    /// </summary>
    void Awake()
    {
        m_UIDragDrop.SetOnDragCallback((go) =>
        {
            if (onCardDragCB != null) onCardDragCB(go);
        });
        m_UIDragDrop.SetOnEndDragCallback((go) =>
        {
            if (onCardDropCB != null) onCardDropCB(go);
        });
        m_UIDragDrop.SetOnPointerClickCallback((go) =>
        {
            if (onCardClickCB != null) onCardClickCB(go);
        });
    }
    // Use this for initialization

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The table runs by rank, then suit in the order s, c, h, d, so id = rank * 4 + suit: id 0 is
    /// "card_a_s", 5 is "card_2_c" and 51 is "card_k_d".
    /// </summary>
    public static string GetCardAsset(int cardId, string gamecode = "")
    {
        string cardAsset = "card_back";
        // Any id outside 0..51 maps to -1 and returns the card back.
        int cardValue = cardId >= 0 && cardId <= 51 ? cardId : -1;
        if (cardValue < 0)
        {
            return cardAsset;
        }
        cardAsset = new string[52] {
            // ace							
            "card_a_s",
            "card_a_c",
            "card_a_h",
            "card_a_d",
            // 2							
            "card_2_s",
            "card_2_c",
            "card_2_h",
            "card_2_d",
            // 3							
            "card_3_s",
            "card_3_c",
            "card_3_h",
            "card_3_d",
            // 4							
            "card_4_s",
            "card_4_c",
            "card_4_h",
            "card_4_d",
            // 5							
            "card_5_s",
            "card_5_c",
            "card_5_h",
            "card_5_d",
            // 6							
            "card_6_s",
            "card_6_c",
            "card_6_h",
            "card_6_d",
            // 7							
            "card_7_s",
            "card_7_c",
            "card_7_h",
            "card_7_d",
            // 8							
            "card_8_s",
            "card_8_c",
            "card_8_h",
            "card_8_d",
            // 9							
            "card_9_s",
            "card_9_c",
            "card_9_h",
            "card_9_d",
            // 10							
            "card_t_s",
            "card_t_c",
            "card_t_h",
            "card_t_d",
            // jack							
            "card_j_s",
            "card_j_c",
            "card_j_h",
            "card_j_d",
            // queen							
            "card_q_s",
            "card_q_c",
            "card_q_h",
            "card_q_d",
            // king							
            "card_k_s",
            "card_k_c",
            "card_k_h",
            "card_k_d"
        }[cardValue];

        return cardAsset;
    }
}
