/*
 * Opens the character detail view for the Character last passed to SetCharacter, playing the
 * select blip first; the click uses the stored reference, so SetCharacter must come before any
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterDetailButton : MonoBehaviour
{
    public Character character;
    Button button;

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(ShowCharacter);
    }

    public void SetCharacter(Character c)
    {
        character = c;
    }


    void ShowCharacter()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        ApplicationManager.instance.gameManager.uiManager.ShowCharacterDetail(character);
    }
}
