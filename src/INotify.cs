using UnityEngine;
using UnityEngine.UI;

public class INotify : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtNotify;

    public void SetNotify(int count)
    {
        m_TxtNotify.text = count + "";
        // Zero or a negative count hides the whole badge. The text is still written, so it is
        // correct when shown again.
        gameObject.SetActive(count > 0);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
