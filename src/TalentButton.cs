/*
 * Upgrades one talent of the character currently shown. SetTalentData stores the talent and
 * enables the button only if that character has enough points in the talent's type for its tier. A
 * click raises the talent level, refreshes the character detail, and passes the talent back to the
 * talent manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TalentButton : MonoBehaviour
{
	Character character;

	public Button btn;

	public TalentData talentData;
	public AudioData sound;
	
	public GameObject SelectedTalentHighlightPrefab;
    public List<GameObject> talentSelectButtons = new List<GameObject>();

	public Color SelectedButtonColor;
	public Color unSelectedButtonColor;
	
	private bool isInit;

	// Use this for initialization
	void Start()
	{
		// SetTalentData can run before Start. The shared guard keeps the Upgrade listener from
		// being added twice.
		if (!isInit) {
			init();
		}
	}

	private void init() {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Upgrade);
		isInit = true;
	}

	public void SetTalentData(TalentData _data) {
		if (!isInit) {
			init();
		}
		
		talentData = _data;

		character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
		// With no character shown, interactable is left as it was.
		if (character != null) {
			// The character needs points in the talent's type at least equal to its tier. For
			// example, a tier 2 talent needs 2 or more points.
			if (character.characterData.TalentPointsByType(talentData.talentType) >= talentData.tier) {
				btn.interactable = true;
			} else {
				btn.interactable = false;
			}
		}	
	}

	void Upgrade() {
		// The character is fetched again on each click, in case the shown character has changed
		// since SetTalentData ran.
		character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
		ApplicationManager.instance.audioManager.PlaySound(sound);
		character.IncreaseTalentLevel(talentData.talent);
		ApplicationManager.instance.gameManager.uiManager.RefreshCharacterDetail();
		// The talent is shown again: its level, and the button checked against the points left.
		ApplicationManager.instance.gameManager.talentManager.SetTalentUpgradeData(talentData);
	}
	
}
