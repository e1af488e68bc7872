/*
 * Tints this object's Image magenta each frame while any party character has more food available
 * than its experience requirement, or has unspent attribute or talent points; otherwise the Image
 * is made fully transparent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartyButtonMarker : MonoBehaviour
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
        // Any one of the three conditions on any one character is enough; an empty party leaves
        // the marker transparent.
        foreach (var c in characters)
        {
            if (c.experienceRequiredThisLevel < ApplicationManager.instance.gameManager.resourceManager.CurrentResources[ResourceType.Food])
            {
                doMark = true;
            }
            if (c.characterData.attributePoints > 0)
            {
                doMark = true;
            }
            if (c.characterData.talentPoints > 0)
            {
                doMark = true;
            }
        }


        if (doMark)
        {
            marker.color = Color.magenta;
        }
        else
        {
            marker.color = new Color(0, 0,0,0);
        }
    }
}
