/*
 * Walks one task's statements in order. Each completed statement advances currentStatement. After
 * the last one, the chain marks itself complete, tells its task, and then reopens or hides the NPC
 * dialog window; otherwise it shows the next statement.
 */
using System.Collections.Generic;

public class NPCDialogChain
{
    public List<NPCStatement> statements = new List<NPCStatement>();

    public int currentStatement = 0;

    public bool isComplete = false;

    private NPCTask task;

    public NPCDialogChain(NPCTask _task)
    {
        this.task = _task;
    }

    /// <summary>
    /// Returns null when the list is empty or every statement has been passed.
    /// </summary>
    public NPCStatement GetStatement()
    {
        if (statements.Count > currentStatement)
        {
            return statements[currentStatement];
        }
        return null;
    }

    public void StatementCompleted()
    {
        currentStatement++;
        if (statements.Count <= currentStatement)
        {
            isComplete = true;
            task.DialogCompleted();
            // The window stays open when another active task remains or when the task requests it.
            if (ApplicationManager.instance.gameManager.progressManager.ActiveTasks.Count > 1 || task.showNPCWindowOnComplete)//More to complete and NPC window is open
            {
                ApplicationManager.instance.gameManager.progressManager.ShowNPCDialog(task.npc.type, -1);
                ApplicationManager.instance.gameManager.progressManager.SetConversationWindowNPCType(task.npc.type);
            }
            else ApplicationManager.instance.gameManager.uiManager.HideNPCDialog();//Hide Dialog
        }
        else
        {
            // ShowStatement regenerates the text before it is copied into the dialog label.
            NPCStatement statement = ApplicationManager.instance.gameManager.progressManager.GetNPCCurrentStatement(task.npc.type);
            statement.ShowStatement();
            ApplicationManager.instance.gameManager.uiManager.NPCDialogText.text = statement.text;
        }
    }
}
