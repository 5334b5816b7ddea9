/*
 * A floating label element shown in either a light or a gray style. It uses the same mechanism as
 * KoinEffect: two Text children of which only one is active. It also exposes its RectTransform and
 * CanvasGroup so the caller can animate position, scale and alpha, and it can destroy itself once
 * the effect ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelEffect : MonoBehaviour {
    [SerializeField]
    private RectTransform m_Rect;
    [SerializeField]
    private CanvasGroup m_CanvasGroup;
    [SerializeField]
    private Text m_TxtLight;
    [SerializeField]
    private Text m_TxtGray;

    /// <summary>
    /// This removes the entire GameObject, so the caller must drop any references it holds
    /// afterwards.
    /// </summary>
    public void DoDestroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// These accessors hand out the serialized components directly for tweening by the owner.
    /// </summary>
    public RectTransform rectTransform
    {
        get
        {
            return m_Rect;
        }
    }

    public CanvasGroup canvasGroup
    {
        get
        {
            return m_CanvasGroup;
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

    public Vector3 localScale
    {
        get
        {
            return m_Rect.localScale;
        }

        set
        {
            m_Rect.localScale = value;
        }
    }

    /// <summary>
    /// Tracks which of the two texts is currently visible. It starts as true, so measuring before
    /// SetText reads the light text.
    /// </summary>
    private bool isLight = true;

    /// <summary>
    /// Deactivating both texts before enabling the chosen one keeps the two styles from ever
    /// showing together.
    /// </summary>
    public void SetText(string msg, bool light)
    {
        isLight = light;
        m_TxtLight.gameObject.SetActive(false);
        m_TxtGray.gameObject.SetActive(false);
        if (light)
        {
            m_TxtLight.text = msg;
            m_TxtLight.gameObject.SetActive(true);
        }
        else
        {
            m_TxtGray.text = msg;
            m_TxtGray.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Both texts get the same size, so a later style switch does not change the label's
    /// dimensions.
    /// </summary>
    public void SetFontSize(int fontSize)
    {
        m_TxtLight.fontSize = fontSize;
        m_TxtGray.fontSize = fontSize;
    }

    /// <summary>
    /// The width is taken from whichever text SetText activated last, which keeps it in line with
    /// what is on screen.
    /// </summary>
    public float GetWidth()
    {
        if (!isLight)
        {
            return m_TxtGray.preferredWidth;
        }
        return m_TxtLight.preferredWidth;
    }

    public float GetHeight()
    {
        if (!isLight)
        {
            return m_TxtGray.preferredHeight;
        }
        return m_TxtLight.preferredHeight;
    }

    // Use this for initialization
    void Start () {
		
	}
	
    // Update is called once per frame
    void Update () {
		
	}
}
