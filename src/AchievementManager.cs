using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievements the player has earned, and the list that shows every achievement.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public List<AchievementData> achievements;
    public GameObject AchievementListItemPrefab;
    public Transform AchievementListParent;

    public List<AchievementEnum> EarnedAchievements = new List<AchievementEnum>();

    void Start()
    {
        foreach (AchievementData data in achievements)
        {
            GameObject item = Instantiate(AchievementListItemPrefab);
            item.transform.SetParent(AchievementListParent, false);
            item.GetComponent<AchievementListItem>().SetAchievementData(data);
        }
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.TutorialComplete, () => Earn(AchievementEnum.TutorialComplete));
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.KilledZoneBoss, () => Earn(AchievementEnum.KilledZoneBoss));
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.UnlockedCastle, () => Earn(AchievementEnum.UnlockedCastle));
    }

    /// <summary>
    /// Earned the first time its event fires; the server keeps the whole earned list.
    /// </summary>
    private void Earn(AchievementEnum type)
    {
        if (!EarnedAchievements.Contains(type))
        {
            EarnedAchievements.Add(type);
            ApplicationManager.instance.serverManager.SaveAchievements(EarnedAchievements.ConvertAll(a => (int)a).ToArray());
        }
    }

    /// <summary>
    /// The server keeps earned achievements as their enum indices.
    /// </summary>
    public void LoadAchievements(List<int> indices)
    {
        EarnedAchievements.Clear();
        foreach (int index in indices)
        {
            EarnedAchievements.Add((AchievementEnum)index);
        }
    }
}
