/*
 * Tints this object's Image magenta each frame while the character shown by the parent's
 * CharacterDetailButton could level up with the current food or has unspent attribute or talent
 * points, and makes it transparent otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortraitButtonMarker : MonoBehaviour
{
    private Image marker;
    private Character character;
    // Start is called before the first frame update
    void Start()
    {
        marker = GetComponent<Image>();
        
    }
    void Update()
    {
        bool doMark = false;
        // Re-read every frame so the marker follows whichever character the parent button holds at
        // the moment.
        character = transform.parent.gameObject.GetComponent<CharacterDetailButton>().character;
        if (character.experienceRequiredThisLevel < ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Food])
        {
            doMark = true;
        }
        if (character.characterData.attributePoints > 0)
        {
            doMark = true;
        }
        if (character.characterData.talentPoints > 0)
        {
            doMark = true;
        }
        
        if(doMark)
        {
            marker.color = Color.magenta;
        }
        else
        {
            marker.color = new Color(0, 0,0,0);
        }
    }
}
