/*
 * Slot symbol view that shows either a jackpot Spine or a sprite loaded by id, and plays a
 * frame-by-frame win effect on request. Awake loads the win frames and leaves them stopped, and
 * HideAllSpineAndImage turns off the jackpot and win layers along with the base ones.
 */
using UnityEngine;
using UIEngine.Extensions;

public class SM1Symbol : SMSymbol
{
    [SerializeField] private SpineHandler m_SpineJackpot;
    [SerializeField] FrameByFrame m_FrameWin;

    public override void SetWinAnim()
    {
        m_FrameWin.Play(0, 0);
        m_FrameWin.SetActive(true);
    }

    protected override void SetSymbolSprite(int id)
    {
        // The id alone picks the layer: the jackpot id shows the Spine, and every other id shows a
        // sprite.
        if (id == GameSlotScene.GetSymbolJackpotId(""))
        {
            m_SpineJackpot.SetActive(true);
        }
        else
        {
            m_ImgSymbol.gameObject.SetActive(true);
            m_ImgSymbol.sprite = GetSymbolSprite(id, false);
        }
    }

    protected override Sprite GetSymbolSprite(int id, bool blur)
    {
        // Example: id 3 with blur gives "symbol_3_blur" and without blur gives "symbol_3", both
        // loaded from "slot1".
        string key = "symbol_" + id + (blur ? "_blur" : "");
        return Util.LoadSpriteSlot("slot1", key);
    }

    protected override void HideAllSpineAndImage()
    {
        base.HideAllSpineAndImage();
        m_SpineJackpot.SetActive(false);
        m_FrameWin.SetActive(false);
    }

    private void Awake()
    {
        m_FrameWin.SetFrames(Util.LoadSpriteFrames("sheet_slot_win"));
        // The effect stops itself when it reaches its end, so each SetWinAnim plays it once.
        m_FrameWin.AddCompleteListener(delegate
        {
            m_FrameWin.Stop(false);
        });

        m_FrameWin.Stop(false);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
