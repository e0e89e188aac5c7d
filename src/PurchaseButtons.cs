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
        if (owned)
        {
            gameObject.SetActive(false);
        }
    }
}
