using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Daily login rewards: rewardPanels shows the rewards in order, one per day of the streak, and
/// today's can be claimed until the server says it was. The streak wraps after the last reward.
/// </summary>
public class DailyLoginManager : MonoBehaviour
{
    public List<DailyLoginRewardData> rewards;
    public List<DailyLoginRewardPanel> rewardPanels;
    public GameObject dailyLoginPanel;

    public int daysInARow;
    public bool claimedReward;

    /// <summary>
    /// daysInARow counts today, so the first day of a streak is 1; claimedReward is 1 once today's
    /// reward was claimed.
    /// </summary>
    public void SetLoginStreak(int _daysInARow, int _claimedReward)
    {
        daysInARow = _daysInARow;
        claimedReward = _claimedReward != 0;

        int days = Mathf.Min(rewards.Count, rewardPanels.Count);
        for (int i = 0; i < days; i++)
        {
            // Panels get copies, so the reward assets are never changed.
            DailyLoginRewardData reward = ScriptableObject.CreateInstance<DailyLoginRewardData>();
            reward.init(rewards[i]);
            rewardPanels[i].SetDailyLoginRewardData(reward);
        }

        if (!claimedReward && days > 0 && daysInARow > 0)
        {
            rewardPanels[(daysInARow - 1) % days].SetInteractable();
            dailyLoginPanel.SetActive(true);
        }
    }
}
