using UnityEngine;

public class PurchaseButtons : MonoBehaviour
{
    // What this button sells, as an index into GameConstants.purchaseIds:
    // 0, 1, 2 are the cars 13, 14, 15 (as in CarSelect.UnlockCar), 3 is the combo pack.
    public int productIndex;

    void Start ()
    {
        UpdateThisButton();
    }

    // Called when a purchase has just succeeded (CarSelect.ComboPurchaseSuccess calls it before
    // it records the combo pack), so what the store reports as bought counts as owned too.
    public void UpdateThisButton ()
    {
        bool owned;
        if (productIndex == 3)
        {
            owned = GameConstants.ComboPurchased;
        }
        else
        {
            owned = PlayerPrefs.GetInt("car" + (13 + productIndex)) == 1;
        }
        owned = owned || Prime31.IAP.androidPurchasedItems.Exists(p => p.productId == GameConstants.purchaseIds[productIndex]
            && p.purchaseState == Prime31.GooglePurchase.GooglePurchaseState.Purchased);
        if (owned)
        {
            gameObject.SetActive(false);
        }
    }
}
