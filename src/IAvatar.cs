/*
 * Drives an avatar widget made of an icon image, a VIP badge and a button. SetData fills it from
 * either a User proto or a UserModel: it shows or hides the VIP badge, sets a default sprite
 * chosen by gender, and then swaps in a downloaded image when a URL is available. Downloads run as
 * coroutines on this component, so each new download stops the previous one and a late result
 * cannot overwrite a newer request.
 */
using bem.proto;
using DG.Tweening;
using UIEngine.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class IAvatar : MonoBehaviour
{
    [SerializeField]
    protected RectTransform m_Rect;
    [SerializeField]
    protected Button m_Button;
    [SerializeField]
    protected Image m_ImgIcon;
    [SerializeField]
    protected Image m_ImgVip;

    public const float WIDTH_DEF = 100f;
    public const float HEIGHT_DEF = 100f;

    protected ICallback.CallFunc2<GameObject> onClickAvatarCallback;

    public void DoClickAvatar()
    {
        if (onClickAvatarCallback != null)
        {
            onClickAvatarCallback(gameObject);
        }
    }

    public void SetOnClickAvatarCallback(ICallback.CallFunc2<GameObject> func)
    {
        onClickAvatarCallback = func;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetInteratable(bool interactable)
    {
        m_Button.interactable = interactable;
    }

    public Vector2 GetAnchoredPosition(bool relativeInCanvasSpace = true)
    {
        if (relativeInCanvasSpace)
        {
            // In canvas space, the rect's world position with centered pivots goes through the
            // PixelAdjustPoint extension against the main UI canvas, and the first element is
            // returned; otherwise the local anchored position is returned.
            return m_Rect.position.PixelAdjustPoint(new Vector2(.5f, .5f), new Vector2(.5f, .5f), Game.main.canvasManager.canvasUI)[0];
        }
        return m_Rect.anchoredPosition;
    }

    public Sprite avatarSprite { get { return m_ImgIcon.sprite; } }
    public Vector2 sizeDelta
    {
        get
        {
            return m_Rect.sizeDelta;
        }
        set
        {
            m_Rect.sizeDelta = value;
        }
    }

    public void LoadDefaultAvatar(int gender)
    {
        // For example, gender 1 loads the sprite named "avatar_1".
        var sprite = Util.LoadSpriteAvatar("avatar_" + gender);
        SetAvatarSprite(sprite);
    }

    public void LoadHttpAvatar(string url, ICallback.CallFunc2<Sprite> onLoaded = null)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        // Stopping every coroutine on this component cancels any earlier download, so its callback
        // never runs.
        StopAllCoroutines();
        StartCoroutine(Util.LoadTexture2DFromUrl(url, delegate (Texture2D tex)
        {
            // A failed download keeps the current sprite and skips onLoaded.
            if (tex == null)
            {
                return;
            }
            Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f));
            SetAvatarSprite(spr, true);
            if (onLoaded != null)
            {
                onLoaded(spr);
            }
        }));
    }

    public void LoadVip(int vip)
    {
        // Zero or negative hides the badge; vip 3 shows the sprite "vip_3".
        bool isVip = vip > 0;
        m_ImgVip.gameObject.SetActive(isVip);
        if (isVip)
        {
            m_ImgVip.sprite = Util.LoadSpriteAvatar("vip_" + vip);
        }
    }

    public void SetAvatarSprite(Sprite sprite, bool anim = false)
    {
        if (sprite == null)
        {
            return;
        }

        m_ImgIcon.sprite = sprite;

        if (anim)
        {
            // Fades the icon's alpha to 0 over 0.5 seconds, then back to 1 over 0.5 seconds, so a
            // downloaded image appears with a one-second blink.
            DOTween.Sequence()
            .Append(m_ImgIcon.DOColor(new Color(1f, 1f, 1f, 0f), .5f)).Append(m_ImgIcon.DOColor(new Color(1f, 1f, 1f, 1f), .5f));
        }
    }

    public void SetData(User proto)
    {
        LoadVip(proto.god);
        LoadDefaultAvatar(proto.gender);
        // An empty imgAvatar makes LoadHttpAvatar return at once, leaving the gender default.
        LoadHttpAvatar(proto.imgAvatar);
    }

    public void SetData(UserModel model)
    {
        LoadVip(model.vipLevel);
        LoadDefaultAvatar(model.gender);
        var url = model.avatarUrl;
        var spr = model.spriteUrl;
        // A sprite cached on the model is reused without downloading, and a first download stores
        // its result back on the model for later calls.
        if (spr != null)
        {
            SetAvatarSprite(spr);
        }
        else if (!string.IsNullOrEmpty(url))
        {
            LoadHttpAvatar(url, delegate (Sprite x) { model.spriteUrl = x; });
        }
    }

    public void DoReset()
    {
        LoadDefaultAvatar(0);
        LoadVip(0);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
