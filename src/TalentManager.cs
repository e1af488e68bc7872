/*
 * Fills the talent panel for the character the UI is currently showing. LoadSelected refreshes the
 * point counts on each talent button and the three attribute point totals, then shows the selected
 * talent again. SetTalentUpgradeData writes the name, level, description, icon, tier cost and
 * colour of one talent, and hands that talent to the choose button. The colour and cost-text
 * tables are filled in Start, so this display code must not run before Start.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TalentManager : MonoBehaviour
{
    public Image talentIcon;
    public TextMeshProUGUI talentDescription;
    public TextMeshProUGUI talentName;
    public TalentButton talentChooseButton;
    public Color GreenColor;
    public Color RedColor; 
    public Color BlueColor;
    private Character character;
    public GameObject SelectedTalentHighlightPrefab;
    public TextMeshProUGUI StrPointsText;
    public TextMeshProUGUI DexPointsText; 
    public TextMeshProUGUI IntPointsText;
    public Image talentTypeColor;
    /// <summary>
    /// Only the three TalentType values added in Start are keys here; any other type throws a
    /// KeyNotFoundException when looked up.
    /// </summary>
    private Dictionary<TalentType, Color> TalentColors = new Dictionary<TalentType, Color>();
    public TextMeshProUGUI talentTierCost;
    public TextMeshProUGUI talentTierCostDescription;
    /// <summary>
    /// Values are localization keys, not display text; they are looked up when a talent is shown.
    /// </summary>
    private Dictionary<TalentType, string> TalentCostDescriptions = new Dictionary<TalentType, string>();
    public List<TalentSelectButton> talentSelectButtons = new List<TalentSelectButton>();
    // Start is called before the first frame update
    void Start()
    {
        this.TalentColors.Add(TalentType.Dexterity, this.GreenColor);
        this.TalentColors.Add(TalentType.Intelligence, this.BlueColor);
        this.TalentColors.Add(TalentType.Strength, this.RedColor);

        this.TalentCostDescriptions.Add(TalentType.Dexterity, "green_talent_points");
        this.TalentCostDescriptions.Add(TalentType.Intelligence, "blue_talent_points");
        this.TalentCostDescriptions.Add(TalentType.Strength, "red_talent_points");
    }

    public void LoadSelected()
    {
        // The character is read again on every call, so the panel always follows the currently
        // shown character.
        this.character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

        // Gets the number of Talent enum members, which sets how many select buttons are
        // refreshed.
        int talentCount = System.Enum.GetValues(typeof(Talent)).GetLength(0);

        for(int i = 0; i < talentCount; i ++)
        {
            // Casting the loop index to Talent only works if the enum values run from 0 with no
            // gaps, and talentSelectButtons needs an entry for each one, in enum order.
            Talent t = (Talent)i;
            talentSelectButtons[i].SetTalentCount(this.character.characterData.talents[t]);
        }

        this.StrPointsText.text = (this.character.characterData.strTalentPoints).ToString();
        this.DexPointsText.text = (this.character.characterData.dexTalentPoints).ToString();
        this.IntPointsText.text = (this.character.characterData.intTalentPoints).ToString();

        // The selected talent is shown again for this character: its level, and the button checked against its points.
        if(this.talentChooseButton.talentData != null)
        {
            this.SetTalentUpgradeData(this.talentChooseButton.talentData);
        }
    }

    public void SetTalentUpgradeData(TalentData talentData)
    {       
        this.character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

        this.talentChooseButton.SetTalentData(talentData);

        // A talent the character has learned shows its level after the name, in the form "name -
        // level 2"; a talent not yet learned shows only its name.
        if(this.character.characterData.talents[talentData.talent] > 0)
        {
            this.talentName.text = string.Format("{0} - {1} {2}",
                                                UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(talentData.TalentNameKey.ToString()), false),
                                                UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level"), false),
                                                this.character.characterData.talents[talentData.talent].ToString());
        }
        else
        {
            this.talentName.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(talentData.TalentNameKey.ToString()), false);
        }

        // Each description key is localized in order, so the first key fills {0} in
        // descriptionFormat, the second fills {1}, and so on.
        string[] formattedDescriptions = new string[talentData.TalentDescriptionKeys.Length];

        int i = 0;

        foreach(string str in talentData.TalentDescriptionKeys)
        {
            formattedDescriptions[i] = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(str), false);
            i++;
        }

        // The string array is passed as the params argument list, so each element is used as one
        // positional value in the format.
        talentDescription.text = string.Format(talentData.descriptionFormat, formattedDescriptions);
        talentIcon.sprite = talentData.TalentIcon;

        // The cost shown is the talent's tier number, drawn in its type's colour with the matching
        // point-type label.
        this.talentTierCost.text = talentData.tier.ToString();
        this.talentTypeColor.color = this.TalentColors[talentData.talentType];
        this.talentTierCostDescription.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(this.TalentCostDescriptions[talentData.talentType]), true);
    }

    public void ResetBtns()
    {
        foreach(TalentSelectButton selectButton in this.talentSelectButtons)
        {
            Button b = selectButton.gameObject.GetComponent<Button>();

            ColorBlock cb = b.colors;

            b.colors = cb;
        }
    }
}
