/*
 * Draws one reel symbol for the slotclub33 theme. The wild id switches on a Spine animation, and
 * any other id shows sprite symbol_<id>, or symbol_<id>_blur, from that set. Only the win
 * animation is overridden here, not the scatter one. The win frames load in Awake, start stopped
 * and stop themselves on completion, and they are hidden along with the wild Spine by
 * HideAllSpineAndImage.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SMClub33Symbol : SMSymbol
{
    [SerializeField]
    private SpineHandler m_SpineWild;
    [SerializeField]
    private UIEngine.Extensions.FrameByFrame m_FrameWin;

    public override void SetWinAnim()
    {
        m_FrameWin.Play(0);
        m_FrameWin.SetActive(true);
    }

    protected override void SetSymbolSprite(int id)
    {
        if (id == GameSlotScene.GetSymbolWildId())
        {
            m_SpineWild.SetActive(true);
        }
        else
        {
            // The image object is switched on here because only the wild id uses Spine instead.
            m_ImgSymbol.gameObject.SetActive(true);
            m_ImgSymbol.sprite = GetSymbolSprite(id);
        }
    }

    protected override Sprite GetSymbolSprite(int id, bool blur = false)
    {
        string name = "symbol_" + id + (blur ? "_blur" : "");
        return Util.LoadSpriteSlot("slotclub33", name);
    }

    protected override void HideAllSpineAndImage()
    {
        base.HideAllSpineAndImage();

        m_SpineWild.SetActive(false);
        m_FrameWin.SetActive(false);
    }

    private void Awake()
    {
        m_FrameWin.SetFrames(Util.LoadSpriteFrames("sheet_slot_win"));
        m_FrameWin.AddCompleteListener(delegate ()
        {
            m_FrameWin.Stop(false);
        });
        m_FrameWin.Stop(false);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
