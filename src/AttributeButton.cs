/*
 * Keeps an attribute-raise button in step with the character shown in the UI. Each frame after the
 * game has started, it enables the button only while that character has attribute points left. A
 * click asks the character to raise the configured attribute.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttributeButton : MonoBehaviour
{
    Character character;
    public Button btn;
    public CharacterAttribute attribute;
    public AudioData sound;
    bool waitingOnServer;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    // Update is called once per frame
    void Update()
    {
        // Before the game starts no character is polled, so the button keeps whatever interactable
        // state it already had.
        if(!ApplicationManager.instance.gameManager.playerManager.GameStarted)
        {
            return;
        }

        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if(character != null)
        {
            if(character.characterData.attributePoints <= 0)
            {
                btn.interactable = false;
            }
            else
            {
                btn.interactable = true;
            }
        }
    }

    void Clicked()
    {
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;

        // This lasts only until the next Update, which turns the button back on if the shown
        // character still has points.
        btn.interactable = false;
        waitingOnServer = true;
        ApplicationManager.instance.audioManager.PlaySound(sound);
        character.IncreaseAttributeLevel(attribute);
    }
}
