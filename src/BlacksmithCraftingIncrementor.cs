/*
 * Keeps a crafting-tier dropdown in step with the blacksmith upgrade level, with one option per
 * level reached, refreshed on start and again after each increment.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class BlacksmithCraftingIncrementor : Incrementor
{
    public TMP_Dropdown CraftingTier;

    private void Start()
    {
        isUpgrade = true;
        SetLevel(ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[upgradeType]);
        doIncrementAction = UpdateBlacksmithCrafting;

        UpdateBlacksmithCrafting();
    }

    public void UpdateBlacksmithCrafting()
    {
        // Clearing first stops repeated calls from appending duplicate options; for example, level
        // 2 gives Tier 1, Tier 2 and Tier 3.
        CraftingTier.ClearOptions();
        List<string> options = new List<string>();
        for(int i = 0; i <= data.currentLevel; i++)
        {
            options.Add(string.Format("Tier {0}", (i + 1).ToString()));
        }
        CraftingTier.AddOptions(options);
    }
}
