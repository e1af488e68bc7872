/*
 * Rewards time spent away, measured by a server timer found by timer.timerKey. ShowIdleTime reads
 * the seconds since that timer started. Owners of the ad_removal purchase get doubled gold, plus
 * food, ore and wood scaled by upgrade levels, handed straight to giftManager and capped at 500
 * each. Players with a cottage instead see a panel that lists the reward and an ad button offering
 * double. Every saveInterval seconds, Update restarts the server timer, so idle time counts from
 * the latest restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class IdleRewardPanel : MonoBehaviour
{
    public Transform panel;
    /// <summary>
    /// In seconds; idle time at or below this grants nothing.
    /// </summary>
    public float minimumIdleTime = 10;
    /// <summary>
    /// Gold per idle second; for example, 0.5 over 600 s gives 300.
    /// </summary>
    public float idleCollectionRate;
    public List<ResourceValue> resourceValues;
    public UnityAdsButton watchAdButton;
    public TextMeshProUGUI descriptionText;

    public ServerTimer timer;
    /// <summary>
    /// Play time since the last server timer restart, compared against saveInterval in Update.
    /// </summary>
    float saveTimer = 0f;
    float saveInterval = 10f;
    /// <summary>
    /// Gold worked out by the last ShowIdleTime, paid by GrantReward and then zeroed.
    /// </summary>
    int currentReward = 0;
    bool rewardClaimed;

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Adds currentReward as Gold once. rewardClaimed blocks a repeat until Reset clears it.
    /// </summary>
    public void GrantReward()
    {
        if (!rewardClaimed)
        {
            // Pays the amount as computed, not doubled; the doubled amount goes to the ad button.
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, currentReward);
            currentReward = 0;
            rewardClaimed = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        saveTimer += Time.deltaTime;
        if (saveTimer > saveInterval)
        {
            // Setting the flag first makes Reset restart the timer every interval. Reset then
            // clears it, so a claim made before this no longer blocks GrantReward.
            rewardClaimed = true;
            saveTimer = 0f;
            Reset();
        }
    }

    void Reset()
    {
        if (rewardClaimed)
        {
            // Clears the local timer, then starts the server timer again under the same key, with
            // totalTime cut to whole seconds.
            timer.ResetTimer();
            ApplicationManager.instance.serverManager.StartServerTimer(timer.timerKey, (int)timer.totalTime);
            rewardClaimed = false;
        }
    }

    public void ShowIdleTime()
    {
        if(ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.ad_removal))
        {
            float secondsSinceStart = ApplicationManager.instance.gameManager.serverTimerManager.GetSecondsSinceStart(timer.timerKey);
            // A result of -1 counts as no usable time: the panel stays hidden and nothing is
            // granted.
            if (secondsSinceStart == -1)
            {
                HidePanel();
                return;
            }
            if (secondsSinceStart > minimumIdleTime && !rewardClaimed)
            {
                // For example, 600 s at rate 0.5 gives 300 gold, which GrantGifts doubles to 600
                // and caps at 500.
                currentReward = (int)(secondsSinceStart * idleCollectionRate);
                GrantGifts(currentReward);
                // This path never shows the panel; the reward goes straight to giftManager.
                HidePanel();
            }
            else
            {
                HidePanel();
            }
        }
        else if(ApplicationManager.instance.gameManager.progressManager.HasBuiltBuilding(BuildingType.Cottage))
        {
            float secondsSinceStart = ApplicationManager.instance.gameManager.serverTimerManager.GetSecondsSinceStart(timer.timerKey);
            if (secondsSinceStart == -1)
            {
                HidePanel();
                return;
            }
            if (secondsSinceStart > minimumIdleTime && !rewardClaimed)
            {
                TimeSpan t = TimeSpan.FromSeconds((int)secondsSinceStart);

                currentReward = (int)(secondsSinceStart * idleCollectionRate);
                // Display only; nothing is granted here.
                SetResourceValues(currentReward);
                // The ad button is offered twice the gold, the same doubling GrantGifts uses, but
                // without its 500 cap.
                watchAdButton.SetReward(AdReward.IdleReward, currentReward * 2);

                // Whole seconds leave no fraction in the text, e.g. 125.5 s shows as 00:02:05, and a
                // day or more shows its day count first, as 1.00:02:05.
                descriptionText.text = $"{UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("duration"))}: {t.ToString()}";
                ShowPanel();
            }
            else
            {
                // Zeroes the gold row so the hidden panel holds no old amount.
                resourceValues[0].SetResource(ResourceType.Gold, 0);
                HidePanel();
            }
        }
    }

    int GetMaxIdleReward(ResourceType type, int value)
    {
        // Caps every resource at 500 whatever its type, which is unused; for example, 1200 becomes
        // 500.
        return Mathf.Min(value, 500);
    }

    private void GrantGifts(int value)
    {
        // Gold is doubled; the other resources scale the doubled amount by upgrade level / 10. For
        // example, amount 600 at food level 3 gives 180 food, and each result is then capped.
        int amount = value * 2;
        ApplicationManager.instance.gameManager.giftManager.AddGift(GiftType.Gold, GetMaxIdleReward(ResourceType.Gold, amount));
        // A level of zero skips that resource instead of adding an empty gift.
        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction] > 0)
        {
            ApplicationManager.instance.gameManager.giftManager.AddGift(GiftType.Food, GetMaxIdleReward(ResourceType.Food, (int)(amount * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction] / 10f)));
        }
        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction] > 0)
        {
            ApplicationManager.instance.gameManager.giftManager.AddGift(GiftType.Ore, GetMaxIdleReward(ResourceType.Ore, (int)(amount * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction] / 10f)));
        }
        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction] > 0)
        {
            ApplicationManager.instance.gameManager.giftManager.AddGift(GiftType.Wood, GetMaxIdleReward(ResourceType.Wood, (int)(amount * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction] / 10f)));
        }
    }

    void SetResourceValues(int value)
    {
        // resourceValues needs at least four entries, in the order gold, food, ore, wood. For
        // example, value 300 at food level 2 shows 60 food.
        resourceValues[0].SetResource(ResourceType.Gold, value);
        resourceValues[0].gameObject.SetActive(true);

        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction] > 0)
        {
            resourceValues[1].SetResource(ResourceType.Food, (int)(value * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction] / 10f));
            resourceValues[1].gameObject.SetActive(true);
        }
        else
        {
            // Rows for resources without the upgrade are hidden, so only the amounts earned show.
            resourceValues[1].gameObject.SetActive(false);
        }

        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction] > 0)
        {
            resourceValues[2].SetResource(ResourceType.Ore, (int)(value * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction] / 10f));
            resourceValues[2].gameObject.SetActive(true);
        }
        else
        {
            resourceValues[2].gameObject.SetActive(false);
        }

        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction] > 0)
        {
            resourceValues[3].SetResource(ResourceType.Wood, (int)(value * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction] / 10f));
            resourceValues[3].gameObject.SetActive(true);
        }
        else
        {
            resourceValues[3].gameObject.SetActive(false);
        }
    }

    public void ShowPanel()
    {
        panel.gameObject.SetActive(true);
    }

    public void HidePanel()
    {
        panel.gameObject.SetActive(false);
    }
}
