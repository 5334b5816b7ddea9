/*
 * One row of a shop exchange-rate table. It takes three already-computed amounts and writes each
 * one, formatted with Util.FormatKoinK, into its own label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellShopExchangeRate : MonoBehaviour
{
    [SerializeField]
    private Text m_TxtValue;
    [SerializeField]
    private Text m_TxtPromo;
    [SerializeField]
    private Text m_TxtReceive;

    public void SetData(long value, long promo, long receive)
    {
        m_TxtValue.text = Util.FormatKoinK(value);
        m_TxtPromo.text = Util.FormatKoinK(promo);
        m_TxtReceive.text = Util.FormatKoinK(receive);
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
