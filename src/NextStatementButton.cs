/*
 * Plays the select sound and reports choiceIndex to the progress manager as the chosen dialog
 * option. npcType is not read here.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class NextStatementButton : MonoBehaviour
{
    public Button btn;
    public NPCType npcType;
    public int choiceIndex;
    
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }
    
    void Clicked() {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        ApplicationManager.instance.gameManager.progressManager.SelectedDialogChoice(choiceIndex);
    }
}
