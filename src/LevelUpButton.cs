using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Spends food as experience on the currently shown character; cost is the experience still
/// required for this level.
/// </summary>
public class LevelUpButton : MonoBehaviour
{
    private Character character;
    public Button btn;
    private int cost;
    public AudioData sound;

    public TextMeshProUGUI PriceText;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    // Update is called once per frame
    void Update()
    {
        // The character is set only by Clicked or UpdateValues, so these checks keep the poll from
        // running before the game has started or while no character is shown.
        if(ApplicationManager.instance.gameManager.playerManager.GameStarted == false || character == null) { return; }

        if (ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Food] < cost || character.characterData.Level >= character.characterData.MaxLevel) {
            if(character.characterData.Level >= character.characterData.MaxLevel)
            {
                PriceText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("max"), false);
            }
            btn.interactable = false;
        } else {
            btn.interactable = true;
        }
    }

    private void Clicked()
    {
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        ApplicationManager.instance.audioManager.PlaySound(sound);
        // The experience added equals cost, the amount UpdateValues last read for this level.
        character.AddExperience(cost);
        // Recomputes stats and cost for the new level so Update compares food against the fresh
        // price.
        UpdateValues();
    }

    public void UpdateValues() {
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if (character != null)
        {
            character.characterData.CalculateStats();
            cost = character.experienceRequiredThisLevel;
        }
        // Without a shown character, the previous cost is shown again.
        PriceText.text = UIManager.abbreviate(cost).ToString();
    }
}
