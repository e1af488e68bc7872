using UnityEngine;

/// <summary>
/// Marks a constructed building's panel with its village slot and type.
/// </summary>
public class BuildingReference : MonoBehaviour
{
    public int location;
    public BuildingType type;

    /// <summary>
    /// The hero whose cottage stands in this slot, or null when no hero lives here.
    /// </summary>
    public Character GetCharacter()
    {
        foreach (Character character in ApplicationManager.instance.gameManager.playerManager.GetCharacters())
        {
            if (character.characterData.cottageLocation == location)
            {
                return character;
            }
        }
        return null;
    }
}
