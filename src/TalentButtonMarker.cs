/*
 * Tints this object's Image magenta each frame while any party character has unspent talent
 * points, and makes it fully transparent otherwise, including when the party is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TalentButtonMarker : MonoBehaviour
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
        foreach (var c in characters)
        {
            if(c.characterData.talentPoints > 0)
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
