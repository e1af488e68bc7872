/// <summary>
/// A quest giver and the task it is talking about. ProgressManager holds the active tasks; a task
/// the NPC has seen through is taken out of that list.
/// </summary>
public class NPC
{
    public NPCType type;

    public NPCTask currentTask;

    public NPC(NPCType _type)
    {
        this.type = _type;
    }

    public void SetTask(NPCTask task)
    {
        currentTask = task;
    }

    /// <summary>
    /// Called by the current task once its last dialog has finished.
    /// </summary>
    public void TaskCompleted()
    {
        ApplicationManager.instance.gameManager.progressManager.ActiveTasks.Remove(currentTask);
        currentTask = null;
    }

    public void Reset()
    {
        currentTask = null;
    }
}
