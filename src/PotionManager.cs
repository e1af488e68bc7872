using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Health and mana potions: how many the player has, buying them for potionPrice and drinking them.
/// A potion fills the health or mana of every hero who is not resting.
/// </summary>
public class PotionManager : MonoBehaviour
{
    public Dictionary<PotionType, int> potionCounts = new Dictionary<PotionType, int>();
    public PriceData potionPrice;
    public List<PotionButton> potionButtons;

    void Awake()
    {
        foreach (PotionType type in System.Enum.GetValues(typeof(PotionType)))
        {
            potionCounts.Add(type, 0);
        }
    }

    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.UsedHealthPotion, UsedHealthPotion);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.UsedManaPotion, UsedManaPotion);
    }

    public void PurchasePotion(PotionType type)
    {
        if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(potionPrice, 0))
        {
            potionPrice.ChargePrice(0);
            potionCounts[type]++;
            ApplicationManager.instance.serverManager.SavePotions();
            UpdatePotionCount();
        }
    }

    public void UpdatePotionCount()
    {
        foreach (PotionButton button in potionButtons)
        {
            button.UpdatePotionCount(potionCounts[button.type]);
        }
    }

    void UsedHealthPotion()
    {
        if (DrinkPotion(PotionType.Health))
        {
            foreach (Character character in ApplicationManager.instance.gameManager.playerManager.GetCharacters())
            {
                if (!character.resting)
                {
                    character.AddHealth(character.characterData.TotalHealth);
                }
            }
        }
    }

    void UsedManaPotion()
    {
        if (DrinkPotion(PotionType.Mana))
        {
            foreach (Character character in ApplicationManager.instance.gameManager.playerManager.GetCharacters())
            {
                if (!character.resting)
                {
                    character.AddMana(character.characterData.TotalMana);
                }
            }
        }
    }

    /// <summary>
    /// Takes one potion of the type if there is one, saves the counts and shows them.
    /// </summary>
    bool DrinkPotion(PotionType type)
    {
        if (potionCounts[type] < 1)
        {
            return false;
        }
        potionCounts[type]--;
        ApplicationManager.instance.serverManager.SavePotions();
        UpdatePotionCount();
        return true;
    }
}
