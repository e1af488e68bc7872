/*
 * Finishes character creation. It asks the server to construct a Cottage in the building slot
 * chosen for purchase. It then starts a new game with the chosen class and ability if the player
 * has no characters yet, or adds the character to the existing roster otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FinalizeCharacterButton : MonoBehaviour
{

    public TextMeshProUGUI CharacterName;
    private Button btn;
    public ClassCharacter classData;
    public AbilityData selectedAbility;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        ConstructBuildingRequest request = new ConstructBuildingRequest();
        request.Name = BuildingType.Cottage.ToString();
        request.BuildingType = (int)BuildingType.Cottage;
        // The building manager's purchase slot index must be set before this click.
        request.SlotIndex = ApplicationManager.instance.gameManager.buildingManager.currentPurchaseBuildingSlotIndex;
        ApplicationManager.instance.serverManager.ConstructBuilding(request, ApplicationManager.instance.gameManager.buildingManager.OnConstructedBuilding);
        // Counted right after the construct request is sent and before its reply, and before the
        // new character is added, so zero means this is the first character.
        if(ApplicationManager.instance.gameManager.playerManager.GetCharacters().Count == 0)
        {
            //player is buying their first character, meaning they have done the tutorial up till the cottage part
            ApplicationManager.instance.gameManager.progressManager.CompleteTask("TutorialBuildCottage");
            // The tutorial task is marked complete before NewGame runs.
            ApplicationManager.instance.gameManager.playerManager.NewGame(classData, selectedAbility);
        }
        else
        {
            ApplicationManager.instance.gameManager.playerManager.AddNewCharacter(classData, selectedAbility);
        }

    }
}
