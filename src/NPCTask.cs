/*
 * Tracks one NPC task as a sequence of dialog chains plus completion requirements. Each finished
 * chain calls DialogCompleted, which moves to the next chain. After the last chain, it marks the
 * task complete and notifies its NPC.
 */
using System.Collections.Generic;

public class NPCTask
{
    public string taskName = string.Empty;

    public string taskKey;

    public bool showNPCWindowOnComplete;

    public bool repeatable;

    public string taskDescription;

    public List<NPCDialogChain> dialogs = new List<NPCDialogChain>();

    public int currentDialog = 0;

    public List<DialogRequirement> requirements = new List<DialogRequirement>();

    public bool isComplete = false;

    public NPC npc;

    public TaskType taskType;

    public NPCTask(NPC _npc, TaskType _taskType, string key)
    {
        this.npc = _npc;
        this.taskType = _taskType;
        this.taskKey = key;
    }

    public NPCDialogChain GetDialog()
    {
        if (dialogs.Count > currentDialog)
        {
            return dialogs[currentDialog];
        }
        return null;
    }

    public void DialogCompleted()
    {
        // Stops any further advance once every chain is done, so the NPC is told only once.
        if (dialogs.Count <= currentDialog)
        {
            return;
        }

        currentDialog++;
        if (dialogs.Count <= currentDialog)
        {
            isComplete = true;
            npc.TaskCompleted();
        }
    }

    public void AddRequirement(DialogRequirement req)
    {
        requirements.Add(req);
    }

    /// <summary>
    /// Checks every requirement without stopping early; the result is true when all pass or when
    /// the list is empty.
    /// </summary>
    public bool CanComplete()
    {
        bool canComplete = true;

        foreach (DialogRequirement req in requirements)
        {
            if (!req.CheckRequirement())
            {
                canComplete = false;
            }
        }

        return canComplete;
    }
}
