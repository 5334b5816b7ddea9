/*
 * Store row for an IAP product, showing its localized description and price. A click buys it
 * through Game.main.IAP, unless a purchase is already in progress, in which case a two-second
 * toast is shown instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class CellIAP : MonoBehaviour {

    [SerializeField] private Text m_TxtCoin;
    [SerializeField] private Text m_TxtCash;

    private Product data;

    public void DoClick() {
        if (Game.main.IAP.isPurchaseInProgress) {
            Toast.Show("Purchase in progress", 2.0f);
            return;
        }
        Game.main.IAP.BuyProduct(data);
    }

    public void SetData(Product data) {

        this.data = data;
        m_TxtCoin.text = data.metadata.localizedDescription;
        m_TxtCash.text = data.metadata.localizedPrice + "";

    }

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
