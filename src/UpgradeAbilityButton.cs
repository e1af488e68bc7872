using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buys the next level of the selected ability for the shown character; the price level is the
/// ability's stored level, so the first upgrade pays level 0.
/// </summary>
public class UpgradeAbilityButton : MonoBehaviour
{
    private Button btn;
    public AbilityData abilityData;
    public AbilityItemButton selectedButton;
    public PriceData priceData;
    public ResourceValue resourceDisplay;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    /// <summary>
    /// Shows the price and enables the button only for an ability the shown character can use and
    /// afford. Called on every ability selection, which may come before Start.
    /// </summary>
    public void checkButtonEnabled()
    {
        if (btn == null)
        {
            btn = GetComponent<Button>();
        }
        Character character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if (abilityData == null || character == null)
        {
            btn.interactable = false;
            return;
        }

        int level = character.characterData.abilityLevels[abilityData.ability];
        foreach (var price in priceData.GetPrices(level))
        {
            resourceDisplay.SetResource(price.Key, price.Value);
            break;
        }
        btn.interactable = character.CanUseAbility(abilityData) && ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, level);
    }

    void Clicked()
    {
        // Resources may have changed since the selection, so the check runs again.
        checkButtonEnabled();
        if (!btn.interactable)
        {
            return;
        }

        Character character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        priceData.ChargePrice(character.characterData.abilityLevels[abilityData.ability]);
        character.characterData.IncreaseAbilityLevel(abilityData.ability);
        ApplicationManager.instance.serverManager.SaveCharacter(character.characterData.GetSaveData(), ApplicationManager.instance.serverManager.StandardCallback);

        // Reselecting redraws the ability's level text and this button's price.
        selectedButton.Selected();
    }
}
