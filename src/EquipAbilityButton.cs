/*
 * Equips abilityData on the character currently shown in the UI, then calls Selected on the
 * AbilityItemButton of that character's ability slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipAbilityButton : MonoBehaviour
{
    public Button btn;
    public Character character;
    public AbilityData abilityData;
    public AbilityItemButton selectedButton;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    public void SetEnabled(bool _enabled)
    {
        // SetEnabled can be called before Start, so the Button is fetched here if it is still
        // missing.
        if(btn == null)
        {
            btn = GetComponent<Button>();
        }
        if (btn != null)
        {
            btn.interactable = _enabled;
        }
    }

    void Clicked()
    {
        // Read at click time rather than cached, so the ability goes to whichever character is
        // shown now.
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        character.EquipAbility(abilityData);
        character.AbilitySlot.GetComponent<AbilityItemButton>().Selected();
    }
}
