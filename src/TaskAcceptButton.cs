using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Accepts the task the NPC has just given and closes the dialog, back to the game.
/// </summary>
public class TaskAcceptButton : MonoBehaviour
{
    public Button btn;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        ApplicationManager.instance.gameManager.uiManager.HideNPCDialog();
    }
}
