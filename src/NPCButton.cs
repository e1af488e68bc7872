/*
 * Polls each frame for the task of its NPC type and shows an exclamation mark or a question mark
 * over the NPC. Clicking plays the select sound, opens that NPC's dialog and sets the conversation
 * window's NPC type.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class NPCButton : MonoBehaviour
{
    public Button btn;
    public NPCType npcType;
    public GameObject ExclamationIcon;
    public GameObject QuestionMarkIcon;

    private NPCTask task;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    public void Update()
    {
        // With no task held, it asks the progress manager every frame and hides both icons. Icons
        // appear from the frame after a task is found.
        if (task == null) {
            task = ApplicationManager.instance.gameManager.progressManager.GetTaskByNPCType(npcType);
            ExclamationIcon.SetActive(false);
            QuestionMarkIcon.SetActive(false);

        } else {
            // A completed task is dropped, so the next frame looks up a new one.
            if (task.isComplete == true) {
                task = null;
                ExclamationIcon.SetActive(false);
                QuestionMarkIcon.SetActive(false);
                return;
            }

            // currentDialog 0 shows the exclamation mark; any other value shows the question mark.
            if (task.currentDialog == 0) {
                ExclamationIcon.SetActive(true);
                QuestionMarkIcon.SetActive(false);
            } else {
                ExclamationIcon.SetActive(false);
                QuestionMarkIcon.SetActive(true);
            }
        }
    }

    private void Clicked() {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        ApplicationManager.instance.gameManager.progressManager.ShowNPCDialog(npcType, -1);
        ApplicationManager.instance.gameManager.progressManager.SetConversationWindowNPCType(npcType);
    }
}
