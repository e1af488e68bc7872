/*
 * Refills catch-up time for gold. The button is usable only when no catch-up time remains and the
 * 100-gold price is affordable. A click fills the time, saves the new value to the server, and
 * charges the price.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseTimeButton : MonoBehaviour {
	Button btn;
	public PriceData price;
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);

		price = ScriptableObject.CreateInstance<PriceData>();
		price.Resources.Add(ResourceType.Gold);
		price.Prices.Add(100);
		price.PriceExponents.Add(1);
		price.PricesPerLevel.Add(0);
	}

	void Update() {
		// Any remaining catch-up time above zero blocks a refill.
		if (ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpTime > 0 || !ApplicationManager.instance.gameManager.resourceManager.CanAfford(price)) {
			btn.interactable = false;
		} else {
			btn.interactable = true;
		}
	}

	void Clicked() {
		ApplicationManager.instance.gameManager.catchUpTimeManager.FillTime();
		ApplicationManager.instance.serverManager.SaveCatchUpTime(ApplicationManager.instance.gameManager.catchUpTimeManager.catchUpTime);
		price.ChargePrice();
	}
}
