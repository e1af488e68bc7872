using UnityEngine;

public class ResourceProductionIncrementor : Incrementor
{
    public ResourceType resourceType;
    public float productionBonus;
    public string Description;

    // Start is called before the first frame update
    void Start()
    {
        // Set here so every level-up also raises the shared level table.
        isUpgrade = true;
        //set level first, as it sets data.currentLevel
        SetLevel(ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[this.upgradeType]);
        doIncrementAction = IncreaseProduction;
        // Applies one bonus at startup; each later level-up adds another productionBonus.
        IncreaseProduction();
        if (LevelText != null)
        {
            // This replaces the level text that SetLevel wrote just above.
            LevelText.text = Description;
        }
    }

    public void IncreaseProduction()
    {
        ApplicationManager.instance.gameManager.resourceManager.ResourceProductionModifiers[resourceType] += productionBonus;
    }
}
