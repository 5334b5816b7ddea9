/*
 * Draws one reel symbol for the slot3 theme. Jackpot, bonus and scatter ids each switch on their
 * own Spine object, checked in that order. Any other id shows a sprite named symbol_<id>, with
 * _blur when asked, from the slot3 set. HideAllSpineAndImage turns all three Spine objects and the
 * win frames off, in addition to what the base hides. The win effect stops itself after each play.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SM3Symbol : SMSymbol
{
    [SerializeField]
    private SpineHandler m_SpineJackpot;
    [SerializeField]
    private SpineHandler m_SpineBonus;
    [SerializeField]
    private SpineHandler m_SpineScatter;
    [SerializeField]
    private GameObject m_GoScatterAnim;
    [SerializeField]
    private UIEngine.Extensions.FrameByFrame m_FrameWin;

    public override void SetScatterAnim(bool active)
    {
        // The scatter highlight is a separate object, so it can show on top of any symbol visual.
        m_GoScatterAnim.SetActive(active);
    }

    public override void SetWinAnim()
    {
        m_FrameWin.Play(0);
        m_FrameWin.SetActive(true);
    }

    protected override void SetSymbolSprite(int id)
    {
        // If two special ids were equal, only the first matching branch would apply.
        if (id == GameSlotScene.GetSymbolJackpotId())
        {
            m_SpineJackpot.SetActive(true);
        }
        else if (id == GameSlotScene.GetSymbolBonusId())
        {
            m_SpineBonus.SetActive(true);
        }
        else if (id == GameSlotScene.GetSymbolScatterId())
        {
            m_SpineScatter.SetActive(true);
        }
        else
        {
            // The image object is switched on here because only the special ids use Spine instead.
            m_ImgSymbol.gameObject.SetActive(true);
            m_ImgSymbol.sprite = GetSymbolSprite(id);
        }
    }

    protected override Sprite GetSymbolSprite(int id, bool blur = false)
    {
        string name = "symbol_" + id + (blur ? "_blur" : "");
        return Util.LoadSpriteSlot("slot3", name);
    }

    protected override void HideAllSpineAndImage()
    {
        base.HideAllSpineAndImage();

        m_SpineJackpot.SetActive(false);
        m_SpineBonus.SetActive(false);
        m_SpineScatter.SetActive(false);
        m_FrameWin.SetActive(false);
    }

    private void Awake()
    {
        // Frames load once at Awake and start stopped; SetWinAnim restarts them from frame 0.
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
