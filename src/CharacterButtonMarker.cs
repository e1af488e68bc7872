/*
 * Tints this object's Image magenta while any party character could level up or has unspent
 * attribute points, and makes it fully transparent otherwise. The check reruns every frame in
 * Update, reading the party and the food stock from the application's managers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterButtonMarker : MonoBehaviour
{
    private Image marker;
    // Start is called before the first frame update
    void Start()
    {
        marker = GetComponent<Image>();
        
    }
    void Update()
    {
        bool doMark = false;
        List<Character> characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        foreach(var c in characters)
        {
            // The comparison is strict: with 100 experience required and 100 food the character is
            // not marked, while 101 food marks it.
            if(c.experienceRequiredThisLevel < ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Food])
            {
                doMark = true;
            }
            if(c.characterData.attributePoints > 0)
            {
                doMark = true;
            }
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
