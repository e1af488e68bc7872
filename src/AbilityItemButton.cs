/*
 * Drives one entry in an ability list and the shared detail panel that the entry writes to. init
 * copies the panel's text fields, equip button, open-upgrade button and display icon from a
 * display entry, and Selected does nothing until init has run. Selected points the shared upgrade
 * and equip buttons at this entry's AbilityData and moves a shared selection highlight under this
 * icon. It then fills the name and description texts for the character the UI manager is currently
 * showing. When the character detail is refreshed, the entry runs Selected again if the equip
 * button still holds it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AbilityItemButton : MonoBehaviour {

	private Button btn;
	/// <summary>
	/// When set in the Inspector, Start passes it to init; otherwise init has to be called from
	/// elsewhere before clicks have any effect.
	/// </summary>
	public AbilityItemButton AbilityDisplay;
	public TextMeshProUGUI AbilityNameText;
	public TextMeshProUGUI AbilityDescriptionText;
	public Button openSpellUpgradeButton;
	private UpgradeAbilityButton upgradeButton;
	public EquipAbilityButton equipButton;
	public AbilityData abilityData;
	public Image AbilityIcon;
	/// <summary>
	/// For a slot marked this way, Selected never shows the equip button.
	/// </summary>
	public bool IsAnEquippedSlot;

	public FinalizeCharacterButton finalizeCharacterButton;

	private bool isInit;
	public Image displayIcon;

	/// <summary>
	/// When false, Selected leaves the selection highlight where it is but still updates the
	/// buttons and texts.
	/// </summary>
	public bool selectable = true;

	// Start is called before the first frame update
	void Start ()
	{
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Selected);
		if (AbilityDisplay != null)
		{
			init(AbilityDisplay);
			
		}
	}
	
	public void init(AbilityItemButton _AbilityDisplay)
	{
		AbilityDisplay = _AbilityDisplay;
		AbilityNameText = AbilityDisplay.AbilityNameText;
		AbilityDescriptionText = AbilityDisplay.AbilityDescriptionText;
		// The upgrade button comes from the ability manager, not from the display entry, so every
		// initialized entry drives the same one.
		upgradeButton = ApplicationManager.instance.gameManager.abilityManager.upgradeAbilityButton;
		equipButton = AbilityDisplay.equipButton;
		openSpellUpgradeButton = AbilityDisplay.openSpellUpgradeButton;
		
		displayIcon = _AbilityDisplay.displayIcon;
		isInit = true;
		// Subscribing here lets the panel follow a change of shown character without a new click.
		ApplicationManager.instance.listenerManager.StartListening(ListenerName.RefreshedCharacterDetail, Reselect);
	}

	// The selected ability is decided again (equip, upgrade, level) for the hero now shown.
	void Reselect()
	{
		// Only the entry the equip button currently holds runs Selected again; the others ignore
		// the refresh.
		if (equipButton != null && equipButton.selectedButton == this)
		{
			Selected();
		}
	}

	/// <summary>
	/// A null ability hides the icon and clears its sprite rather than showing an empty image.
	/// </summary>
	public void SetAbilityData(AbilityData _abilityData)
	{
		abilityData = _abilityData;
		if (_abilityData != null)
		{
			
			AbilityIcon.enabled = true;
			AbilityIcon.sprite = abilityData.icon;
		}
		else
		{
			AbilityIcon.enabled = false;
			AbilityIcon.sprite = null;
		}
	}

	public void ClearAbility()
	{
		// The removal uses the current abilityData, so it has to happen before the field is set to
		// null below.
		ApplicationManager.instance.gameManager.playerManager.KnownAbilities.Remove(abilityData);

		if (AbilityIcon != null)
		{
			AbilityIcon.enabled = false;
			AbilityIcon.sprite = null;
		}
	
		abilityData = null;
	}


	public void Selected()
	{
		// Before init the text fields and upgrade button are not set, so the click is ignored.
		if (!isInit)
		{
			return;
		}
		
		ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
		
		//select image
		if (AbilityIcon != null && selectable)
		{
			ApplicationManager.instance.gameManager.uiManager.SelectedAbilityInstance.SetActive(true);
			// SetParent with worldPositionStays false keeps the highlight's local layout, so it
			// sits at the same offset under each icon's parent.
			ApplicationManager.instance.gameManager.uiManager.SelectedAbilityInstance.transform.SetParent(AbilityIcon.transform.parent, false);
		}

		upgradeButton.selectedButton = this;
		upgradeButton.abilityData = abilityData;
		// The upgrade button re-evaluates its own state from the new selection.
		upgradeButton.checkButtonEnabled();

		if (equipButton != null)
		{
			equipButton.selectedButton = this;
			equipButton.abilityData = abilityData;
			if (!checkAbilityEnabled())
			{
				equipButton.SetEnabled(false);
			}
			else
			{
				equipButton.SetEnabled(true);
			}
			// The equip button is enabled by whether the shown character can use the ability, then
			// hidden. It is shown again below only for an unequipped slot whose ability needs the
			// weapon type that character has equipped.
			equipButton.gameObject.SetActive(false);
		}

		// These defaults stay when abilityData is null, so an empty slot shows no name and the
		// localized nothing_here text.
		AbilityNameText.text = string.Empty;
		AbilityDescriptionText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("nothing_here"), false);

		if (abilityData != null)
		{
			

			ApplicationManager.instance.gameManager.uiManager.AbilityUpgradeInfoText.text =
				ApplicationManager.instance.gameManager.uiManager.GetLocalizedFormattedString(
					abilityData.descriptionWords,
					abilityData.descriptionFormat, true);

			if (finalizeCharacterButton != null)
			{
				finalizeCharacterButton.selectedAbility = abilityData;
			}

			if (equipButton != null && !IsAnEquippedSlot && ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter != null && ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.weaponTypeEquipped == abilityData.weaponRequirement )
			{
				equipButton.gameObject.SetActive(true);
			}

			if (displayIcon != null)
			{
				displayIcon.sprite = abilityData.icon;
			}
			
			AbilityNameText.color = ApplicationManager.instance.gameManager.uiManager.GetColorForElement(abilityData.elementType);
			
			Character character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

			if (character != null)
			{
				if (character.CanUseAbility(abilityData))
				{
					// The displayed level is the stored level plus one, so a stored 0 reads as
					// Level 1, followed by the capitalized ability name.
					AbilityNameText.text = string.Format("{0} {1} {2}",
						UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level"), false),
						(character.characterData.abilityLevels[abilityData.ability] + 1).ToString(),
						UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.nameKey), true));

					AbilityDescriptionText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.localizedDescriptionKey);

					AbilityDescriptionText.color = Color.black;
				}
				else
				{
					
					AbilityNameText.text = string.Format("{0}", UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.nameKey), true));
					// For an ability the character cannot use yet, the description in red names
					// the prerequisite: the required level of the ability it depends on.
					AbilityDescriptionText.text = string.Format("{0}: {1} {2} {3}",
						UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("required"), false),
						UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level"), false),
						abilityData.dependedLevel.ToString(),
						UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.abilityDependedOn.nameKey), false));
					AbilityDescriptionText.color = Color.red;
				}
				
			}
			else
			{
				// With no character shown, the name and plain description appear without a level.
				AbilityNameText.text = string.Format("{0}", UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.nameKey), true));
				AbilityDescriptionText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(abilityData.localizedDescriptionKey);

				AbilityDescriptionText.color = Color.black;
			}
		}
	}

	/// <summary>
	/// True only when a character is shown and that character can use this entry's ability.
	/// </summary>
	public bool checkAbilityEnabled()
	{
		Character character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

		if (character != null)
		{
			if (character.CanUseAbility(abilityData))
			{
				return true;
			}
		}

		return false;
	}
}
