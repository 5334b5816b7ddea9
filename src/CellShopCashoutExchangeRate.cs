using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One exchange-rate row: the value and the coins received, both written through Util.FormatKoinK.
/// </summary>
public class CellShopCashoutExchangeRate : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtValue;
    [SerializeField]
    private Text m_TxtPromo;
    [SerializeField]
    private Text m_TxtReceive;

    public void SetData(long value, long coin)
    {
        m_TxtValue.text = Util.FormatKoinK(value);
        m_TxtReceive.text = Util.FormatKoinK(coin);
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
