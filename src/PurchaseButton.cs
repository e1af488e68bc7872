/*
 * Drives an in-app purchase button. A click fills the confirm window through
 * ConfirmPurchaseButton.SetData(this), and DoPurchase then starts the store purchase for
 * purchaseId. The button marks itself purchased when the player owns purchaseId or any parent
 * bundle, and it checks parent bundles again on every PurchaseGranted event. containsItems records
 * whether this purchase or any bundled id grants equipment.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseButton : MonoBehaviour
{
	public GameObject ConfirmWindow;
	public ConfirmPurchaseButton confirmPurchaseBtn;

    // Main purchase id.
	public string purchaseId;

    // Ids that are included in main purchase.
    public string[] bundledIds;

    // If player owns any of these bundles it will say as purchased
    public string[] parentBundles;

	/// <summary>
	/// Once true, it is never reset, so OnEnable will not re-enable the button.
	/// </summary>
	bool purchased = false;
	Button btn;

	/// <summary>
	/// Init runs from both Start and OnEnable. Unity calls OnEnable first, so this guard keeps the
	/// listener and the event subscription from being added twice.
	/// </summary>
	private bool init;
    public bool containsItems;

    /// <summary>
    /// When false, SetPurchased does nothing and the button stays buyable after ownership.
    /// </summary>
    public bool limitedPurchases = true;

	// Use this for initialization
	void Start () {
		Init();
	}

	void Init() {
		if (init) {
			return;
		}

		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);

		init = true;

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.PurchaseGranted, CheckParents);

        CheckParents();

        // Set true if purchaseId or any bundled id is a key in EquipmentInBundles. For example,
        // bundledIds {"a","b"} with only "b" present gives true.
        containsItems = false;

        foreach(var id in bundledIds) {
            if (ApplicationManager.instance.gameManager.iaPurchasingManager.EquipmentInBundles.ContainsKey(id)) {
                containsItems = true;
                break;
            }
        }

        // For the purchase button itself
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.EquipmentInBundles.ContainsKey(purchaseId)) {
            containsItems = true;
        }
	}

    private void CheckParents() {
        foreach(var parentId in parentBundles) {
            if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(parentId)) {
                SetPurchased();
            }
        }
    }

	void OnEnable () {
		Init();

		// Player owns this product?
		if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(purchaseId)) {
			SetPurchased();
		} else {
			// A button that a parent bundle has already marked purchased stays disabled even
			// though the player doesn't own purchaseId itself.
			if (!purchased) {
				btn.interactable = true;
			}
		}
	}

	void Clicked() {
		// Display confirm window
		confirmPurchaseBtn.SetData(this);
		ConfirmWindow.SetActive(true);
	}

	public void DoPurchase() {
		ApplicationManager.instance.gameManager.iaPurchasingManager.BuyProductID(purchaseId, this);
		ConfirmWindow.SetActive(false);
	}

	/// <summary>
	/// Only the bundled ids are saved to the server, so purchaseId is saved only if it is also
	/// listed in bundledIds.
	/// </summary>
	public void PurchaseComplete() {
        foreach (var id in bundledIds) {
            ApplicationManager.instance.serverManager.SavePurchase(id);
        }
	}

	public void SetPurchased() {
        if (limitedPurchases) {
            btn.interactable = false;
            purchased = true;
            // The label is expected to be a TextMeshProUGUI on the button's first child.
            btn.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("purchased"));
        }
		
	}
}
