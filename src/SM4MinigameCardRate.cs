/*
 * A clickable card that reports its inspector-set id and then disables itself. It flips by
 * squeezing to zero width, swapping the face and widening again. The card whose id matches the
 * selected one shows card_on and the rest card_off; the rate text and completion callback follow.
 * DoReset returns it to the back face and allows clicking and flipping again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SM4MinigameCardRate : MonoBehaviour
{
    [SerializeField]
    private Button m_Button;
    [SerializeField]
    private Image m_ImgCard;
    [SerializeField]
    private Text m_TxtRate;

    [SerializeField]
    private int m_Id;
    public int id
    {
        get { return m_Id; }
    }

    ICallback.CallFunc2<int> onClickCallback;

    public void SetOnClickCallback(ICallback.CallFunc2<int> func)
    {
        onClickCallback = func;
    }

    public void DoClick()
    {
        if(onClickCallback != null)
        {
            onClickCallback(id);
        }
        // Disabled after the first click, so each card reports at most once until DoReset.
        m_Button.interactable = false;
    }

    public void DoReset()
    {
        onFlip = false;
        m_TxtRate.text = "";
        m_ImgCard.sprite = Util.LoadSpriteSlot("slot4", "card_back");
        transform.localScale = Vector3.one;
        m_Button.interactable = true;
    }

    /// <summary>
    /// Guards Flip, so a second call before DoReset is ignored and its onComplete never runs.
    /// </summary>
    bool onFlip;
    public void Flip(int idSelected, string rate, ICallback.CallFunc onComplete = null)
    {
        if(onFlip)
        {
            return;
        }
        onFlip = true;

        float duration = 0.4f;
        // Each half of the 0.4 s flip takes 0.2 s; the sprite swaps at zero width so the change is
        // not seen.
        transform.DOScaleX(0, duration * 0.5f).OnComplete(delegate ()
        {
            string nameCard = idSelected != id ? "card_off" : "card_on";
            m_ImgCard.sprite = Util.LoadSpriteSlot("slot4", nameCard);
            transform.DOScaleX(1, duration * 0.5f).OnComplete(delegate ()
            {
                m_TxtRate.text = rate;
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        });
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
