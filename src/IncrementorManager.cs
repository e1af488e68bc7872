using UnityEngine;
using System.Collections.Generic;
using System;

public class IncrementorManager : MonoBehaviour
{
    public Dictionary<UpgradeType, int> UpgradeLevels = new Dictionary<UpgradeType, int>();

    private void Awake()
    {
        AddUpgrades();
    }

    // Start is called before the first frame update
    void Start()
    {
         
    }

    public void Prestige()
    {
        // Prestige resets every upgrade to level 0 by rebuilding the whole dictionary.
        UpgradeLevels.Clear();
        AddUpgrades();
    }

    private void AddUpgrades()
    {
        int upgradeCount = Enum.GetValues(typeof(UpgradeType)).GetLength(0);
        // One key per enum value; it assumes the enum values start at 0 and are contiguous.
        for(int i = 0; i < upgradeCount; i++)
        {
            UpgradeLevels.Add((UpgradeType)i, 0);
        }
    }
}
