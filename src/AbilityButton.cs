/*
 * Shows and toggles auto-cast for one party member, picked by characterIndex from the player
 * manager's character list. Each frame it hides the icon when no character sits at that index.
 * Otherwise it mirrors that character's AutoCast flag onto an indicator it creates at Start. A
 * click plays a blip and flips the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilityButton : MonoBehaviour
{

    private Button btn;
    public GameObject OnPrefab;
    public GameObject WordPrefab;
    private GameObject OnInstance;
    public int characterIndex;
    public Image icon;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        // The indicator is created once as a child of this button and starts hidden, so Update
        // only has to switch it on or off.
        OnInstance = Instantiate(OnPrefab, transform);
        OnInstance.SetActive(false);
    }

    private void Update()
    {
        // With 2 characters, indexes 0 and 1 show the icon; index 2 hides it and returns before
        // the indicator is touched.
        if (ApplicationManager.instance.gameManager.playerManager.GetCharacters().Count <= characterIndex)
        {
            icon.enabled = false;
            return;
        }
        icon.enabled = true;

        List<Character> characterList = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        if (characterList.Count > characterIndex)
        {
            OnInstance.SetActive(characterList[characterIndex].characterData.AutoCast);
        }
    }
    
    private void Clicked()
    {
        List<Character> characterList = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        // A click on an empty slot does nothing, not even the sound.
        if (characterList.Count <= characterIndex)
        {
            return;
        }
        
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        
        characterList[characterIndex].characterData.ToggleAutoCast();

    }
}
