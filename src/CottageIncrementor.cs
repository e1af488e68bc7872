/*
 * On each increment, opens the character creation screen, but only while the player has fewer than
 * three characters.
 */
using UnityEngine;

public class CottageIncrementor : Incrementor
{

    private void Start()
    {
        doIncrementAction = AddCottage;
    }

    public void AddCottage()
    {

        if (ApplicationManager.instance.gameManager.playerManager.GetCharacters().Count < 3)
        {
            ApplicationManager.instance.gameManager.uiManager.ShowCreateCharacterScreen();
        }
    }

}
