/*
 * Pays out resources earned while the game was idle, based on the seconds a server-side timer
 * reports since it was last started. ShowIdleTime is the entry point. It reads that elapsed time,
 * then either pays a doubled reward at once (for ad-removal owners) or fills and shows the panel
 * with an ad-backed offer (once a Cottage is built). GrantResources pays and SetResourceValues
 * previews, and both derive amounts the same way, from whole idle minutes times production upgrade
 * levels. The rewardClaimed and secondsSinceStart fields are shared by these paths and by Update's
 * periodic timer restart.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System;

public class IdleRewardManager : MonoBehaviour
{
    /// <summary>
    /// Root of the idle reward UI. ShowPanel and HidePanel activate and deactivate its GameObject.
    /// </summary>
    public Transform panel;

    public float idleCollectionRate;

    /// <summary>
    /// Preview slots, indexed by SetResourceValues as 0 gold, 1 food, 2 ore, 3 wood, so the list
    /// needs at least four entries.
    /// </summary>
    public List<ResourceValue> resourceValues;

    public UnityAdsButton watchAdButton;

    public TextMeshProUGUI descriptionText;

    /// <summary>
    /// Its timerKey names the server timer used both to read the elapsed idle time and to restart
    /// it.
    /// </summary>
    public ServerTimer timer;

    /// <summary>
    /// Hidden from the Inspector but still public, so it keeps the default of 10 unless code
    /// changes it. ShowIdleTime compares with a strict greater-than, so exactly 10 seconds does not
    /// qualify.
    /// </summary>
    [HideInInspector]
    public float minimumIdleTime = 10;

    /// <summary>
    /// Seconds of real time between the periodic restarts that Update triggers.
    /// </summary>
    private float saveInterval = 10;
    private float saveTimer;

    /// <summary>
    /// Filled by ShowIdleTime from the server timer and read by both reward calculations. A value
    /// of -1 means no elapsed time is available.
    /// </summary>
    private int secondsSinceStart;

    /// <summary>
    /// Guards against paying twice. GrantReward sets it, and Reset clears it after restarting the
    /// timer.
    /// </summary>
    private bool rewardClaimed;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Pays at most once per timer cycle. Zeroing secondsSinceStart afterwards means any later
    /// calculation in the same cycle yields zero collections.
    /// </summary>
    public void GrantReward(bool doubleReward = false)
    {
        if(!rewardClaimed)
        {
            GrantResources(doubleReward);
            secondsSinceStart = 0;
            rewardClaimed = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        saveTimer += Time.deltaTime;
        // Every 10 seconds it forces rewardClaimed to true so that Reset's guard passes. The
        // server timer is then restarted and the flag cleared again.
        if (saveTimer > saveInterval)
        {
            rewardClaimed = true;
            saveTimer = 0;
            Reset();
        }

    }

    private void Reset()
    {
        if(rewardClaimed)
        {
            timer.ResetTimer();
            // Restarts the timer on the server with its full duration, with the fractional part of
            // totalTime dropped by the int cast.
            ApplicationManager.instance.serverManager.StartServerTimer(timer.timerKey, (int)timer.totalTime);
            rewardClaimed = false;
        }
    }

    public void ShowIdleTime()
    {
        // With all three production upgrades at level 0, there is nothing to earn, so the panel
        // state is left untouched.
        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction]
            == 0 && ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction]
            == 0 && ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction]
            == 0)
        {
            return;
        }

        secondsSinceStart = (int)ApplicationManager.instance.gameManager.serverTimerManager.GetSecondsSinceStart(timer.timerKey);

        // Ad-removal owners never see the panel. A qualifying idle time is paid straight away at
        // double value, and every other case just hides the panel.
        if(ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.ad_removal))
        {
            if(secondsSinceStart == -1)
            {
                this.HidePanel();
            }
            else if(secondsSinceStart > minimumIdleTime && !rewardClaimed)
            {
                GrantReward(true);
                this.HidePanel();
            }
            else
            {
                this.HidePanel();
            }
        }
        else if (ApplicationManager.instance.gameManager.progressManager.HasBuiltBuilding(BuildingType.Cottage))
        {
            if (secondsSinceStart == -1)
            {
                this.HidePanel();
            }
            else if (secondsSinceStart > minimumIdleTime && !rewardClaimed)
            {
                TimeSpan span = TimeSpan.FromSeconds(secondsSinceStart);

                SetResourceValues();

                // The ad reward is passed twice the idle seconds. For example, 600 seconds gives
                // 1200.
                watchAdButton.SetReward(AdReward.IdleReward, secondsSinceStart * 2);

                // The seconds are whole, so the TimeSpan text has no fraction: 00:10:00, or with the
                // day count first, 1.02:03:04.
                descriptionText.text = string.Format("{0}: {1}", UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("duration")), span.ToString());

                this.ShowPanel();
            }
            else
            {
                // When there is no qualifying reward, the gold preview is zeroed before the panel
                // is hidden.
                resourceValues[0].SetResource(ResourceType.Gold, 0);

                this.HidePanel();
            }
        }
    }

    private int GetMaxIdleReward(ResourceType type, int value)
    {
        // Caps every resource at 500 whatever its type. For example, 600 becomes 500 and 24 stays
        // 24.
        return Mathf.Min(value, 500);
    }

    private void GrantResources(bool doubleReward, bool asGifts = false)
    {
        // One collection per whole idle minute, with partial minutes dropped. For example, 725
        // seconds gives 12, or 24 when doubled.
        int idleCollections = (int)(secondsSinceStart / 60f);
        if (doubleReward)
        {
            idleCollections *= 2;
        }

        // The gold the panel shows (one per collection) is paid as well.
        if (idleCollections > 0)
        {
            // Gold always goes straight to the resource manager, even when asGifts is set.
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, GetMaxIdleReward(ResourceType.Gold, idleCollections));
        }

        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction] > 0)
        {
            // Collections times upgrade level, capped after any doubling. For example, 60
            // collections at food level 10 gives 600, which pays 500.
            int foodReward = idleCollections * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction];
            if (foodReward > 0)
            {
                // Food can be delivered as a gift through the gift manager instead of being added
                // directly.
                if(asGifts)
                {
                    ApplicationManager.instance.gameManager.giftManager.AddGift(GiftType.Food, GetMaxIdleReward(ResourceType.Food, foodReward));
                }
                else
                {
                    ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Food, GetMaxIdleReward(ResourceType.Food, foodReward));
                }
            }
        }
        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction] > 0)
        {
            int oreReward = idleCollections * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction];
            if (oreReward > 0)
            {
                if (asGifts)
                {
                    ApplicationManager.instance.gameManager.giftManager.AddGift(GiftType.Ore, GetMaxIdleReward(ResourceType.Ore, oreReward));
                }
                else
                {
                    ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Ore, GetMaxIdleReward(ResourceType.Ore, oreReward));
                }
            }
        }
        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction] > 0)
        {
            int woodReward = idleCollections * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction];
            if (woodReward > 0)
            {
                if (asGifts)
                {
                    ApplicationManager.instance.gameManager.giftManager.AddGift(GiftType.Wood, GetMaxIdleReward(ResourceType.Wood, woodReward));
                }
                else
                {
                    ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Wood, GetMaxIdleReward(ResourceType.Wood, woodReward));
                }
            }
        }
    }

    private void SetResourceValues()
    {
        // Uses the same minute count as GrantResources but never doubles it, so the preview
        // matches an undoubled payout.
        int idleCollections = (int)(secondsSinceStart / 60f);

        // The gold slot is always shown, even at 0 collections. The other slots hide when their
        // amount is 0 or their upgrade level is 0.
        resourceValues[0].SetResource(ResourceType.Gold, GetMaxIdleReward(ResourceType.Gold, idleCollections));
        resourceValues[0].gameObject.SetActive(true);

        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction] > 0)
        {
            int foodReward = idleCollections * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction];
            if (foodReward > 0)
            {
                resourceValues[1].SetResource(ResourceType.Food, GetMaxIdleReward(ResourceType.Food, foodReward));
                resourceValues[1].gameObject.SetActive(true);
            }
            else
            {
                resourceValues[1].gameObject.SetActive(false);
            }
        }
        else
        {
            resourceValues[1].gameObject.SetActive(false);
        }
        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction] > 0)
        {
            int oreReward = idleCollections * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction];
            if (oreReward > 0)
            {
                resourceValues[2].SetResource(ResourceType.Ore, GetMaxIdleReward(ResourceType.Ore, oreReward));
                resourceValues[2].gameObject.SetActive(true);
            }
            else
            {
                resourceValues[2].gameObject.SetActive(false);
            }
        }
        else
        {
            resourceValues[2].gameObject.SetActive(false);
        }
        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction] > 0)
        {
            int woodReward = idleCollections * ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction];
            if (woodReward > 0)
            {
                resourceValues[3].SetResource(ResourceType.Wood, GetMaxIdleReward(ResourceType.Wood, woodReward));
                resourceValues[3].gameObject.SetActive(true);
            }
            else
            {
                resourceValues[3].gameObject.SetActive(false);
            }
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
        // Fires the HideIdlePanel event before deactivating, so listeners are notified even if the
        // panel was already hidden.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.HideIdlePanel);
        panel.gameObject.SetActive(false);
    }
}
