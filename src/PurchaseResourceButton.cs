/*
 * Sells a fixed amount of one resource for a price built in code. Update keeps the button
 * interactable only while that price is affordable, and a click adds the resource and then charges
 * the price.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseResourceButton : MonoBehaviour {
	public ResourceType type;
	public int amount;

    private PriceData price;

	public ResourceValue resourceValue;

	Button btn;

	public AudioData purchaseSound;
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);

        // The price is 100 gold at level 0, and the display is set to match it.
        price = new PriceData();
        price.Prices.Add(100);
        price.PriceExponents.Add(1);
        price.PricesPerLevel.Add(1);
        price.Resources.Add(ResourceType.Gold);

		resourceValue.SetResource(ResourceType.Gold, 100);
	}

	void Update() {
		if (!ApplicationManager.instance.gameManager.resourceManager.CanAfford(price)) {
			btn.interactable = false;
		} else {
			btn.interactable = true;
		}
	}

	/// <summary>
	/// Clicked does not check affordability itself. It depends on Update having disabled the
	/// button.
	/// </summary>
	void Clicked() {
		ApplicationManager.instance.audioManager.PlaySound(purchaseSound);
		ApplicationManager.instance.gameManager.resourceManager.AddResources(type, amount);
        price.ChargePrice();
	}
}
