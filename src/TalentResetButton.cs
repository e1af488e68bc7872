/*
 * Resets the shown character's talents for 100 gold. The price is rebuilt and the interactable
 * state set each time the button is enabled, and a click checks affordability again before
 * resetting, refreshing, and charging.
 */
using UnityEngine;
using UnityEngine.UI;

public class TalentResetButton : MonoBehaviour {
	Button btn;
	PriceData price;

	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
	}

	void OnEnable() {
		// OnEnable runs before Start, so the Button is fetched here as well.
		btn = GetComponent<Button>();
		price = ScriptableObject.CreateInstance<PriceData>();
		price.Prices.Add(100);
		price.PriceExponents.Add(1);
		price.PricesPerLevel.Add(1);
		price.Resources.Add(ResourceType.Gold);
		// Affordability is checked only on enable, not every frame.
		btn.interactable = ApplicationManager.instance.gameManager.resourceManager.CanAfford(price);
	}

	/// <summary>
	/// This check also covers gold spent while the button is visible.
	/// </summary>
	void Clicked() {
		if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(price)) {
			Character character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
			character.ResetTalents();
			ApplicationManager.instance.gameManager.uiManager.RefreshCharacterDetail();
			// The charge comes after the reset and refresh.
			price.ChargePrice();
		}
	}
}
