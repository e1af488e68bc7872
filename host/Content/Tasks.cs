// The Maester's tasks: one sentence per statement ("prefix_1", ...) and one key per reply ("prefix_reply_1", ...),
// in the numbers ProgressManager reads (the cottage 7/7, food 3/3, each resource 4/5, kill 2/2, castle 5/5).
using System.Collections.Generic;

public static partial class GameContent
{
    public static TaskData BuildCottageTask() => Task<TaskData>("maester_cottage", 7, 7, TaskType.Cottage);

    // Entry 0 is the food tutorial; then Wood, Ore and Gem (ProgressManager names no other).
    public static List<ResourceCollectionTaskData> ResourceTasks()
    {
        // The food tutorial comes first, with 3 statements and 3 replies. No target amount or name
        // is set for it here.
        var list = new List<ResourceCollectionTaskData> { Task<ResourceCollectionTaskData>("maester_food", 3, 3, TaskType.CollectResource) };
        list[0].resourceType = ResourceType.Food;
        foreach (var (type, amount, plural) in new[] { (ResourceType.Wood, 50, "wood"), (ResourceType.Ore, 50, "ore"), (ResourceType.Gem, 5, "gems") })
        {
            // All three collect tasks share this prefix, so they share the asset name and every
            // dialogue key. They differ only in resource, amount and target name.
            var task = Task<ResourceCollectionTaskData>("maester_collect", 4, 5, TaskType.CollectResource);
            task.resourceType = type;
            task.targetAmount = amount;
            // The singular and plural names are the same word, for example "gems" for both.
            task.targetName = plural;
            task.targetNamePlural = plural;
            list.Add(task);
        }
        return list;
    }

    public static KillCreatureTaskData KillTask()
    {
        var task = Task<KillCreatureTaskData>("maester_kill", 2, 2, TaskType.KillCreatureType);
        // Ten kills are needed; no creature kind is set here.
        task.targetAmount = 10;
        return task;
    }

    public static TaskData CastleTask() => Task<TaskData>("maester_castle", 5, 5, TaskType.AttackCastle);

    /// <summary>
    /// Builds a task of any TaskData subtype, named by its key prefix. Statement i gets the key
    /// prefix_(i+1), the format "{0}" and start index i, so each sentence starts its own statement;
    /// replies are numbered separately. For example, "maester_kill", 2, 2 gives maester_kill_1,
    /// maester_kill_2, maester_kill_reply_1 and maester_kill_reply_2.
    /// </summary>
    static T Task<T>(string prefix, int statements, int replies, TaskType type) where T : TaskData
    {
        var task = Asset<T>(prefix);
        task.type = type;
        task.sentenceStartIndex = new List<int>();
        task.statementFormats = new List<string>();
        task.dialogNPCSentenceKeys = new List<string>();
        task.dialogPlayerResponseKeys = new List<string>();
        for (int i = 0; i < statements; i++)
        {
            task.sentenceStartIndex.Add(i);
            task.statementFormats.Add("{0}");
            task.dialogNPCSentenceKeys.Add(prefix + "_" + (i + 1));
        }
        for (int i = 0; i < replies; i++) task.dialogPlayerResponseKeys.Add(prefix + "_reply_" + (i + 1));
        return task;
    }
}
