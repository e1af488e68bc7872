/*
 * Fills a dialogue box from a ConversationData asset, localizing the line and the player's reply,
 * and pauses the adventure each time data is set. A data asset assigned in the Inspector is
 * applied at Start.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ConversationPanel : MonoBehaviour
{
    public Image Portrait;
    public TextMeshProUGUI text;
    public TextMeshProUGUI name;
    public TextMeshProUGUI responseText;
    
    public ConversationData data;

    void Start()
    {
        if (data != null)
        {
            SetConversationPanelData(data);
        }
    }

    public void SetConversationPanelData(ConversationData _data)
    {
        data = _data;
        text.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(data.textKey);
        name.text = data.characterName;
        responseText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(data.playerResponseKey));
        Portrait.sprite = data.Portrait;

        ApplicationManager.instance.gameManager.playerManager.PauseAdventure();
    }  
    
    private void OnEnable()
    {
        // Each enable hides the zone-complete screen, even when no conversation data has been set
        // yet.
        ApplicationManager.instance.gameManager.uiManager.ShowZoneCompleteScreen(false);
    }
}
