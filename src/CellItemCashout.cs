/*
 * Cashout shop row. SetData shows the item's name and coin price and loads its image once, caching
 * the sprite on the data object. DoClick asks for confirmation, and the popup's callback sends the
 * item key to the session.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellItemCashout : MonoBehaviour
{

    [SerializeField]
    private Image m_ImgItem;

    [SerializeField]
    private Text m_TxtItemName;
    [SerializeField]
    private Text m_TxtCoin;

    private ItemCashout data;

    public void DoClick()
    {
        PopupConfirm.Show("Buy " + data.name + "\nfor " + Util.FormatKoinK(data.coin) + " coins", "Transaction", "Buy", "Cancel", "", (go) =>
        {
            Game.main.session.CashoutItem(data.key);
        });
    }

    public void SetData(ItemCashout data)
    {
        this.data = data;
        // Stops an earlier download so a reused cell cannot show another item's image.
        StopAllCoroutines();
        m_TxtItemName.text = data.name;
        m_TxtCoin.text = Util.FormatKoinK(data.coin);
        // With no image URL, the Image keeps whatever sprite it already has.
        if (string.IsNullOrEmpty(data.imageUrl))
        {
        }
        else
        {
            if (data.spriteUrl != null)
            {
                m_ImgItem.sprite = data.spriteUrl;
            }
            else
            {
                // The result is cached on the data.
                StartCoroutine(Util.LoadTexture2DFromUrl(data.imageUrl, (tex) =>
                {
                    // A failed download changes nothing and caches nothing, so the next SetData
                    // tries again.
                    if (tex == null)
                    {
                        return;
                    }
                    Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    m_ImgItem.sprite = sp;
                    data.spriteUrl = sp;
                }));
            }
        }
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
