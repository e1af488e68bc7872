using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Shows a rewarded ad and, once it was watched to the end, counts it and gives rewardType.
/// </summary>
public class UnityAdsButton : MonoBehaviour
{
    public Button btn;
    public string gameId;
    public string placementId = "rewardedVideo";
    public bool testMode;

    public AdReward rewardType;
    public int rewardAmount;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(ShowAd);

        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameId, testMode);
        }
    }

    public void SetReward(AdReward reward, int amount)
    {
        rewardType = reward;
        rewardAmount = amount;
    }

    void ShowAd()
    {
        if (Advertisement.IsReady(placementId))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(placementId, options);
        }
    }

    /// <summary>
    /// Skipped or failed ads give nothing.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        if (result != ShowResult.Finished)
        {
            return;
        }

        ApplicationManager.instance.serverManager.SaveWatchedAds(1, true);

        if (rewardType == AdReward.IdleReward)
        {
            // The idle reward is paid doubled for watching.
            ApplicationManager.instance.gameManager.idleRewardManager.GrantReward(true);
            ApplicationManager.instance.gameManager.idleRewardManager.HidePanel();
        }
    }
}
