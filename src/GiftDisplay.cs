/*
 * Shows one gift and lets the player claim it. SetGiftData fills the icon, localized name and
 * amount, then gates higher equipment tiers behind a party level. Clicking asks the gift manager
 * to remove the gift and disables the button until the object is enabled again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GiftDisplay : MonoBehaviour
{
    public GiftData currentGiftData;
    public Image icon;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI amountText;
    public TextMeshProUGUI levelReqText;
    public Button btn;
    // Awake runs before the first OnEnable, which needs btn
    void Awake()
    {
        if(btn==null)
        {
            btn = GetComponent<Button>();
        }
        btn.onClick.AddListener(Clicked);
    }
    void OnEnable()
    {
        btn.interactable = true;
    }
    /// <summary>
    /// Disabling the button right after removal keeps a second click from calling RemoveGift again
    /// for the same gift.
    /// </summary>
    void Clicked()
    {
        ApplicationManager.instance.gameManager.giftManager.RemoveGift(currentGiftData);
        btn.interactable = false;
    }

    public void SetGiftData(GiftData giftData)
    {
        currentGiftData = giftData;
        icon.sprite = giftData.icon;
        nameText.text = ApplicationManager.instance.gameManager.uiManager.GetLocalizedFormattedString(giftData.giftNameWords, giftData.giftNameFormat, true);
        amountText.text = giftData.amount.ToString();
        // Resets to the claimable state first, because a reused display may still be hiding the
        // button from an earlier gift.
        btn.gameObject.SetActive(true);
        levelReqText.gameObject.SetActive(false);
        // T2, T3 and T4 equipment require levels 15, 30 and 45; other gift types need no level.
        if (giftData.type == GiftType.T2Equipment)
        {
            CheckRequiredLevel(15);
        }
        else if (giftData.type == GiftType.T3Equipment)
        {
            CheckRequiredLevel(30);
        }
        else if (giftData.type == GiftType.T4Equipment)
        {
            CheckRequiredLevel(45);
        }
        btn.interactable = true;
    }
    /// <summary>
    /// Passes if any character is at or above the level, so a level-15 character is enough for 15.
    /// If none is, including with an empty party, the button is hidden and the text shows the
    /// number between the localized level and required words.
    /// </summary>
    void CheckRequiredLevel(int level)
    {
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        bool hasChar = false;
        foreach(var character in characters)
        {
            if(character.characterData.Level >= level)
            {
                hasChar = true;
                break;
            }
        }
        if(hasChar == false)
        {
            btn.gameObject.SetActive(false);
            levelReqText.gameObject.SetActive(true);
            levelReqText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level"), false)
                + " " + level + " " + UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("required"), false);
        }
    }
}
