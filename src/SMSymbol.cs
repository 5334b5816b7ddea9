/*
 * Displays one symbol: SetData stores id and index, hides visuals through HideAllSpineAndImage,
 * then either shows a blurred sprite on the image or leaves drawing to SetSymbolSprite. Subclasses
 * supply sprites and animations through the virtual hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class SMSymbol : MonoBehaviour
{
    [SerializeField]
    protected RectTransform         m_Rect;
    [SerializeField]
    protected Image                 m_ImgSymbol;

    /// <summary>
    /// Both stay -1 until SetData runs.
    /// </summary>
    public int                      id      { get; private set; } = -1;
    public int                      index   { get; private set; } = -1;
    public RectTransform            rectTransform   => m_Rect;
    public Vector2                  anchoredPosition { 
        get => m_Rect.anchoredPosition;
        set => m_Rect.anchoredPosition = value;
    }

    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }

    public void SetData(int id, int index = -1, bool blur = false) 
    {
        this.id     = id;
        this.index  = index;
        HideAllSpineAndImage();
  
        // The image is shown again here because HideAllSpineAndImage has just hidden it.
        if (blur)
        {
            m_ImgSymbol.gameObject.SetActive(true);
            m_ImgSymbol.sprite = GetSymbolSprite(id, true);
        }
        else
        {                     
            SetSymbolSprite(id); 
        }        
    }  
    
    public virtual void SetScatterAnim(bool active)
    {
    }

    public virtual void SetWinAnim() {}

    protected virtual void SetSymbolSprite(int id)
    {
        // for override
    }


    protected virtual Sprite GetSymbolSprite(int id , bool blur)
    {
        return null;
    }

    protected virtual void HideAllSpineAndImage()
    {
        m_ImgSymbol.gameObject.SetActive(false);

    }      

    /// <summary>
    /// Checks run in order, so a code containing both substrings gets the minislot33 size;
    /// minipoker keeps the card aspect at height 100, e.g. a 2:3 card gives about 66.7.
    /// </summary>
    public static float GetWidthDef(string gamecode = "")
    {
        if(gamecode.Contains("minislot33"))
        {
            return 120.0f;
        }
        if(gamecode.Contains("minipoker"))
        {
            return 100.0f * Card.GetWidthDef() / Card.GetHeightDef();
        }
        return 150.0f;
    }

    /// <summary>
    /// Mirrors GetWidthDef's branches, so the default cell is 150 square.
    /// </summary>
    public static float GetHeightDef(string gamecode = "")
    {
        if(gamecode.Contains("minislot33"))
        {
            return 120.0f;
        }
        if(gamecode.Contains("minipoker"))
        {
            return 100.0f;
        }
        return 150.0f;
    }


}
