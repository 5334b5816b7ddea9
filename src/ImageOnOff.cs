/*
 * Switches between two images so that one of them is active and the other hidden. The serialized
 * default is applied in Awake, and isOn reports the state of the "on" image.
 */
using UnityEngine;
using UnityEngine.UI;
public class ImageOnOff : MonoBehaviour {
    #region Fields / Properties
    [SerializeField]
    bool m_TurnOnByDefault = true;
    [SerializeField]
    Image m_ImageOn = null;
    [SerializeField]
    Image m_ImageOff = null;

    /// <summary>
    /// This reads activeSelf, so it can be true even when a parent is inactive and the image is not
    /// visible.
    /// </summary>
    public bool isOn { get { return m_ImageOn.gameObject.activeSelf; } }
	#endregion
	#region Methods
    public void TurnOn() {
        m_ImageOn.gameObject.SetActive(true);
        m_ImageOff.gameObject.SetActive(false);
    }
    public void TurnOff() {
        m_ImageOn.gameObject.SetActive(false);
        m_ImageOff.gameObject.SetActive(true);
    }
    public void Turn(bool on) {
        if (on) {
            TurnOn();
        }
        else {
            TurnOff();
        }
    }
	#endregion
	#region Unity's
    void Awake() {
        Turn(m_TurnOnByDefault);
    }

    void Start() {

    }

    void Update() {

    }
	#endregion
}
