/*
 * Draws one reel symbol for the slot2 theme. The jackpot id switches on a Spine animation, and any
 * other id shows a sprite loaded by name. A win plays a frame-by-frame effect that stops itself
 * when done. HideAllSpineAndImage turns off the jackpot Spine and the win frames on top of what
 * the base hides.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SM2Symbol : SMSymbol
{
    [SerializeField]
    private SpineHandler m_SpineJackpot;
    [SerializeField]
    private GameObject m_GoScatterAnim;
    [SerializeField]
    private UIEngine.Extensions.FrameByFrame m_FrameWin;

    public override void SetScatterAnim(bool active)
    {
        m_GoScatterAnim.SetActive(active);
    }

    public override void SetWinAnim()
    {
        m_FrameWin.Play(0);
        m_FrameWin.SetActive(true);
    }

    protected override void SetSymbolSprite(int id)
    {
        if (id == GameSlotScene.GetSymbolJackpotId())
        {
            m_SpineJackpot.SetActive(true);
        }
        else
        {
            m_ImgSymbol.gameObject.SetActive(true);
            m_ImgSymbol.sprite = GetSymbolSprite(id);
        }
    }

    protected override Sprite GetSymbolSprite(int id, bool blur = false)
    {
        // Example: id 5 with blur gives "symbol_5_blur", and without blur "symbol_5".
        string name = "symbol_" + id + (blur ? "_blur" : "");
        return Util.LoadSpriteSlot("slot2", name);
    }

    protected override void HideAllSpineAndImage()
    {
        base.HideAllSpineAndImage();

        m_SpineJackpot.SetActive(false);
        m_FrameWin.SetActive(false);
    }

    private void Awake()
    {
        // Frames load once here, and the complete listener stops playback at the end of each run.
        m_FrameWin.SetFrames(Util.LoadSpriteFrames("sheet_slot_win"));
        m_FrameWin.AddCompleteListener(delegate ()
        {
            m_FrameWin.Stop(false);
        });
        // Starts stopped so nothing plays until SetWinAnim restarts from frame 0.
        m_FrameWin.Stop(false);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
