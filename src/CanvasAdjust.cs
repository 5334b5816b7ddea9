/*
 * Sets a CanvasScaler once, in Awake, to match width on screens whose aspect ratio is 16:9 or
 * narrower, and to match height on wider screens.
 */
using UnityEngine;
using UnityEngine.UI;
public class CanvasAdjust : MonoBehaviour {
    #region Fields/Properties
    [SerializeField]
    CanvasScaler m_CanvasScaler = null;
    public const float widthDef = 1280, heightDef = 720;
    #endregion
    #region Methods
    void Adjust() {
        float aspectRatio16_9 = 16.0f / 9.0f;
        // For example, 1920x1080 gives the same float as 16/9, so the scaler matches width (0),
        // while 2340x1080 is about 2.17, so it matches height (1).
        if ((float)Screen.width / Screen.height <= aspectRatio16_9) {
            m_CanvasScaler.matchWidthOrHeight = 0;
        }
        else {
            m_CanvasScaler.matchWidthOrHeight = 1;
        }
    }
	#endregion
	#region Unity's
    void Awake() {
        Adjust();
    }
    void Start() {

    }

    void Update() {

    }
	#endregion
}
