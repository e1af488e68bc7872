using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the rewarded ads the player has watched. Each permanent reward, in PermanentAdRewards
/// order, unlocks once its number of ads in adRewardCosts is watched, after the ones before it;
/// adBuffRows shows each reward's progress.
/// </summary>
public class AdManager : MonoBehaviour
{
    public List<int> adRewardCosts;
    public List<PermanentAdBuffRow> adBuffRows;

    // Server times of the ads actually watched, not bought out with gold.
    public List<int> adWatchTimes = new List<int>();
    public int totalWatched;

    public Dictionary<PermanentAdRewards, bool> unlockedAdRewards = new Dictionary<PermanentAdRewards, bool>();

    public void SetAdsWatched(List<int> _adWatchTimes, int _totalWatched)
    {
        if (_adWatchTimes != null)
        {
            adWatchTimes = _adWatchTimes;
        }
        totalWatched = _totalWatched;
        UpdateAdRewards();
    }

    /// <summary>
    /// Called once the server has counted amount more ads; useAmmo marks a watched ad rather than
    /// steps bought with gold.
    /// </summary>
    public void SavedWatchedAd(int amount, bool useAmmo)
    {
        totalWatched += amount;
        if (useAmmo)
        {
            adWatchTimes.Add((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }
        UpdateAdRewards();
    }

    void UpdateAdRewards()
    {
        int adsLeft = totalWatched;
        bool previousUnlocked = true;
        for (int i = 0; i < adRewardCosts.Count; i++)
        {
            PermanentAdRewards reward = (PermanentAdRewards)i;
            int progress = Mathf.Min(adsLeft, adRewardCosts[i]);
            adsLeft -= progress;
            unlockedAdRewards[reward] = progress >= adRewardCosts[i];

            if (i < adBuffRows.Count)
            {
                adBuffRows[i].SetData(reward.ToString(), adRewardCosts[i], progress);
                adBuffRows[i].SetVisible(previousUnlocked);
                adBuffRows[i].SetComplete(unlockedAdRewards[reward]);
            }
            previousUnlocked = unlockedAdRewards[reward];
        }
    }
}
