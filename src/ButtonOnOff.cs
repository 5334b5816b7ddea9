using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A toggle or tab button with a string id. A click hands the id to the callback; turning on or off
/// shows the on or the off object.
/// </summary>
public class ButtonOnOff : MonoBehaviour
{
    #region Fields / Properties
    [SerializeField]
    private string m_Id = "";
    [SerializeField]
    private Button m_Button;
    [SerializeField]
    private Text m_TextUI;
    [SerializeField]
    private GameObject m_GoOn;
    [SerializeField]
    private GameObject m_GoOff;

    private bool isOn;
    private ICallback.CallFunc2<string> onClickCallback;

    public string id { get { return m_Id; } }
    public Text textUI { get { return m_TextUI; } }
    #endregion

    #region Methods
    /// <summary>
    /// Like a Unity button, a click does nothing while the button is not interactable.
    /// </summary>
    public void DoClick()
    {
        if (m_Button.interactable && onClickCallback != null)
        {
            onClickCallback(m_Id);
        }
    }

    public void SetOnClickCallback(ICallback.CallFunc2<string> func)
    {
        onClickCallback = func;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetInteractable(bool interactable)
    {
        m_Button.interactable = interactable;
    }

    public void Turn(bool on)
    {
        isOn = on;
        m_GoOn.SetActive(on);
        m_GoOff.SetActive(!on);
    }

    public void TurnOn()
    {
        Turn(true);
    }

    public void TurnOff()
    {
        Turn(false);
    }

    public bool CheckOn()
    {
        return isOn;
    }

    /// <summary>
    /// For numeric ids only, e.g. "3" gives 3.
    /// </summary>
    public int ParseIdToInt()
    {
        return int.Parse(m_Id);
    }
    #endregion

    #region Unity's
    void Awake()
    {
        m_Button.onClick.AddListener(DoClick);
        Turn(isOn);
    }
    #endregion
}
