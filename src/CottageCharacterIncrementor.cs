/// <summary>
/// Upgrades one room of the hero living in a cottage. Start looks up the character through the
/// building reference and builds the timer key from the character id and room type. It then adds a
/// zero level for a room never upgraded and shows that level. Each increment fetches the character
/// again, upgrades the room on it and shows the character's new level.
/// </summary>
public class CottageCharacterIncrementor : Incrementor
{
    public enum CottageIncrementorType
    {
        Kitchen, Study, Bed
    }

    public BuildingReference buildingReference;

    public CottageIncrementorType cottageIncrementorType;

    Character character;

    private void Start()
    {
        doIncrementAction = MyAction;
        
        isUpgrade = true;

        character = buildingReference.GetCharacter();
        // A dismissed hero's cottage has nobody to upgrade, as MyAction also allows.
        if (character == null)
        {
            return;
        }
        timerKey = character.characterData.characterId + "_" + cottageIncrementorType.ToString();

        if (!character.characterData.cottageLevels.ContainsKey(cottageIncrementorType))
        {
            character.characterData.cottageLevels.Add(cottageIncrementorType, 0);
        }
        SetLevel(character.characterData.cottageLevels[cottageIncrementorType]);
    }

    public void MyAction()
    {
        character = buildingReference.GetCharacter();
        if (character == null)
        {
            return;
        }


        character.UpgradeCottage(cottageIncrementorType);
        SetLevel(character.characterData.cottageLevels[cottageIncrementorType]);
    }
}
