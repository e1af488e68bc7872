/*
 * Confirms a purchase prepared by a PurchaseButton. SetData stores that button and shows a
 * localized inventory-space message when the purchase contains items, and a click calls its
 * DoPurchase.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConfirmPurchaseButton : MonoBehaviour
{

    public Button btn;
    PurchaseButton purchaseButton;
    public TextMeshProUGUI errorText;
    string inventorySpaceStringToken = "clear_inventory_message";
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    public void SetData(PurchaseButton _purchaseButton)
    {
        purchaseButton = _purchaseButton;

        if (purchaseButton.containsItems)
        {
            errorText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(inventorySpaceStringToken);
        }
        else
        {
            errorText.text = string.Empty;
        }
    }
   

    private void OnEnable()
    {
       
    }


    void Clicked()
    {
        // A click before SetData has been called does nothing.
        if (purchaseButton != null)
        {
            purchaseButton.DoPurchase();
        }
    }
}
