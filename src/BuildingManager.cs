/*
 * Manages the village: the grid of building slots, the purchase list, and the buildings built in
 * those slots. Init runs once and creates the slot buttons and one purchase panel with its price
 * incrementor per BuildingData entry. Each slot button records its index in
 * currentPurchaseBuildingSlotIndex, and ConstructBuilding later reads that index. LoadBuildings
 * replays the saved BuildingLocations through the same path. DestroyBuilding and Prestige undo the
 * slot, count, panel and incrementor state that ConstructBuilding sets up.
 */
using System;
using Michsky.UI.ModernUIPack;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GameSparks.Core;
using ElvaRia.Api.Responses;

public class BuildingManager : MonoBehaviour {

    public Dropdown CraftingSpendValues;
    public List<int> SpendValues;

    /// <summary>
    /// Indexed by slot. Init and Prestige allocate it with one entry per slot.
    /// </summary>
    public GameObject[] ConstructedBuildings;
    /// <summary>
    /// Indexed by the integer value of BuildingType, so list position i describes building type i.
    /// </summary>
    public List<BuildingData> BuildingData;

    /// <summary>
    /// Written by slot button clicks and by LoadBuildings. Read by ConstructBuilding, so it must
    /// point at the target slot before a building is constructed.
    /// </summary>
    public int currentPurchaseBuildingSlotIndex;
    public static int NUM_BUILDINGS = 9;

    // Buildings that have been purchased
    public Dictionary<int, BuildingType> BuildingLocations = new Dictionary<int, BuildingType>();

    // Buildings that have reached limit
    public List<BuildingType> CannotConstructBuildings = new List<BuildingType>();

    // Number of times a building has been purchased
    public Dictionary<BuildingType, int> BuildingCounts = new Dictionary<BuildingType, int>();

    public Transform MainVillagePanel;
    public Transform PurchaseBuildingPanel;
    public Transform VillageSlotParent;
    public Transform VillagePanelParent;

    public GameObject VillageSlotPrefab;

    public Dictionary<BuildingType, Incrementor> IncrementorDict = new Dictionary<BuildingType, Incrementor>();
    public List<Incrementor> TrainBuildingIncrementorList = new List<Incrementor>();
    public List<PurchaseBuildingButton> PurchaseButtons = new List<PurchaseBuildingButton>();
    public Dictionary<BuildingType, GameObject> PurchasePanels = new Dictionary<BuildingType, GameObject>();
    /// <summary>
    /// Holds every building object and panel instantiated by ConstructBuilding, so Prestige can
    /// destroy them all.
    /// </summary>
    public List<GameObject> ConstructedObjects = new List<GameObject>();

    public Transform MainMenuButtonsWrap;
    public Transform ExitPanelTransform;
    public HidePanelButton ExitButton;
    private bool isInit = false;


    void Update (){

    }

    public void Init() {
        // Guard against a second call, which would add duplicate slots and throw on the duplicate
        // dictionary keys.
        if (isInit) { return; }

        for (int i = 0; i < NUM_BUILDINGS; i++) {
            GameObject row = Instantiate(VillageSlotPrefab);
            row.transform.SetParent(VillageSlotParent, false);

            var btn = row.transform.Find("Button").gameObject;

            var buildingButton = btn.GetComponent<TogglePanelButton>();
            buildingButton.Panel = PurchaseBuildingPanel;

            var buildingEnable = btn.GetComponent<EnablePanelButton>();
            buildingEnable.Panel = MainMenuButtonsWrap;

            // Copies the loop variable so each listener keeps its own slot number rather than the
            // final value of i.
            int slot = i;
            btn.GetComponent<Button>().onClick.AddListener(() => SetCurrentBuildingSlot(slot));
        }

        // Any array assigned in the Inspector is replaced with one empty entry per slot.
        ConstructedBuildings = new GameObject[NUM_BUILDINGS];

        var purchaseParent = PurchaseBuildingPanel.transform.Find("Scroll View/Viewport/Content/List");

        for (int i = 0; i < BuildingData.Count; i++) {

            // Relies on BuildingData being ordered to match the BuildingType enum.
            BuildingType type = (BuildingType)i;
            BuildingCounts.Add(type, 0);

            if (CannotConstructBuildings.Contains(type)) {
                continue;
            }

            GameObject purchasePanel = Instantiate(BuildingData[i].incrementorPrefab);
            PurchasePanels.Add(type, purchasePanel);
            purchasePanel.transform.SetParent(purchaseParent, false);

            Transform purchaseButton = purchasePanel.transform.Find("PurchaseButton");

            var showPanel = purchaseButton.GetComponent<ShowPanelButton>();
            showPanel.Panel = MainVillagePanel;

            var purchaseBuilding = purchaseButton.GetComponent<PurchaseBuildingButton>();
            var enableBuilding = purchaseButton.GetComponent<EnablePanelButton>();
            enableBuilding.Panel = MainMenuButtonsWrap;
            purchaseBuilding.buildingType = type;
            PurchaseButtons.Add(purchaseBuilding);

            string limitText = string.Empty;
            // A limit of zero or less means unlimited, and the Limit label is left empty.
            if (BuildingData[i].limit > 0) {
                limitText = string.Format("{0}: {1}", UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("limit"), false), BuildingData[i].limit.ToString());
            }
            purchasePanel.transform.Find("Limit").GetComponent<TextMeshProUGUI>().text = limitText;

            Transform purchasePriceText = purchasePanel.transform.Find("Price");

            var incrementor = purchasePanel.GetComponent<Incrementor>();
            var incrementButton = purchaseButton.GetComponent<IncrementorButton>();
            incrementButton.incrementor = incrementor;
            incrementor.baseData = BuildingData[i].incrementor;
            // The incrementor is initialized from the building's base data before its
            // PriceContainer is assigned.
            incrementor.Init(incrementor.baseData);
            incrementor.PriceContainer = purchasePriceText;
            IncrementorDict.Add(type, incrementor);
        }

       
        isInit = true;
    }

    public void Prestige() {
        // Unity's null check skips objects that were already destroyed, for example by
        // DestroyBuilding.
        for (int i = ConstructedObjects.Count -1; i >= 0; i--) {
            if (ConstructedObjects[i] != null) {
                Destroy(ConstructedObjects[i]);
            }
        }
        ConstructedObjects.Clear();
        // A fresh array of the same length clears every slot reference.
        ConstructedBuildings = new GameObject[ConstructedBuildings.Length];

        for (int i = 0; i < VillageSlotParent.childCount; i++) {
            Transform slot = VillageSlotParent.GetChild(i);

            GameObject btn = slot.Find("Button").gameObject;
            btn.SetActive(true);
        }

        BuildingLocations.Clear();
        TrainBuildingIncrementorList.Clear();

        foreach (var key in PurchasePanels.Keys) {
            PurchasePanels[key].SetActive(true);
        }

        // The keys are copied before values are reassigned, because writing to a dictionary while
        // enumerating its Keys can throw.
        foreach (var key in new List<BuildingType>(BuildingCounts.Keys)) {
            BuildingCounts[key] = 0;
        }

        foreach (var key in IncrementorDict.Keys) {
            if (IncrementorDict.ContainsKey(key)) {
                var incrementor = IncrementorDict[key];
                if (incrementor != null) {
                    // Resetting the level to zero and recomputing returns each purchase price to
                    // its base cost.
                    incrementor.data.currentLevel = 0;
                    incrementor.data.UpdatePrice();
                    incrementor.UpdatePrices();
                }
            }
        }
    }

    public void LoadBuildings() {
        if (isInit == false) { Init(); }
        if (BuildingLocations.Count > 0) {
            // ConstructBuilding only adds a location that is not yet present, so this loop never
            // adds to the dictionary it is enumerating. Counts increase again here, so they are
            // expected to start from the zeroed values that Init or Prestige leave.
            foreach (var key in BuildingLocations.Keys) {
                var buildingType = BuildingLocations[key];
                SetCurrentBuildingSlot(key);
                ConstructBuilding(buildingType);
            }
        }
    }

    public void SetCurrentBuildingSlot(int index) {
        currentPurchaseBuildingSlotIndex = index;
    }

    public void UpdatePrices() {
        foreach (var key in IncrementorDict.Keys) {

            var incr = IncrementorDict[key];
            if (incr != null) {
                incr.data.UpdatePrice();
                incr.UpdatePrices();
                var purchaseButton = incr.gameObject.transform.Find("PurchaseButton").GetComponent<Button>();
                // The purchase button is enabled only while the player can afford the price at the
                // current level.
                purchaseButton.interactable = ApplicationManager.instance.gameManager.resourceManager.CanAfford(incr.data.priceData, incr.data.currentLevel);
            }
        }

        foreach (var incr in TrainBuildingIncrementorList) {
            if (incr.data != null) {
                incr.data.UpdatePrice();
                incr.UpdatePrices();
            }
        }

    }

    /// <summary>
    /// Builds into the slot at currentPurchaseBuildingSlotIndex. The slot's first child is the
    /// select button and the building object becomes its second child, the layout DestroyBuilding
    /// relies on.
    /// </summary>
    public void ConstructBuilding(BuildingType buildingType){


        if (ApplicationManager.instance.gameManager.progressManager.built.Contains(buildingType) == false) {
            ApplicationManager.instance.gameManager.progressManager.built.Add(buildingType);
        }


        BuildingCounts[buildingType] += 1;

        // Check to see if we've reached a limit on the amount that can be bought for this building, if so hide the buttons to buy another one
        if (BuildingData[(int)buildingType].limit > 0 && PurchasePanels.ContainsKey(buildingType)) {
            // For example, with a limit of 2, the second construction brings the count to 2 and
            // hides the purchase panel. DestroyBuilding shows it again.
            if (BuildingData[(int)buildingType].limit <= BuildingCounts[buildingType]) {
                PurchasePanels[buildingType].SetActive(false);
            }
        }

        // The Alchemist also turns on the health potion, mana potion and time ability controls.
        if (buildingType == BuildingType.Alchemist) {
            ApplicationManager.instance.gameManager.uiManager.HealthPotionAbility.gameObject.SetActive(true);
            ApplicationManager.instance.gameManager.uiManager.ManaPotionAbility.gameObject.SetActive(true);
            ApplicationManager.instance.gameManager.uiManager.TimeAbility.gameObject.SetActive(true);
        }


        GameObject buildingSelectPrefab = Instantiate(BuildingData[(int)buildingType].prefab);
        var buildingSlot = VillageSlotParent.GetChild(currentPurchaseBuildingSlotIndex);

        // Remove the select button
        buildingSlot.GetChild(0).gameObject.SetActive(false);

        // Set to the village slot
        buildingSelectPrefab.transform.SetParent(buildingSlot, false);
        ConstructedBuildings[currentPurchaseBuildingSlotIndex] = buildingSelectPrefab;

        // Spawn the building panels
        GameObject prefabPanel = Instantiate(BuildingData[(int)buildingType].panelPrefab);
        ConstructedObjects.Add(buildingSelectPrefab);
        ConstructedObjects.Add(prefabPanel);
        prefabPanel.transform.SetParent(VillagePanelParent, false);
        // Last sibling places the new panel after the existing ones under VillagePanelParent.
        prefabPanel.transform.SetAsLastSibling();

        // Buildings that train units expose an incrementor under Content/Train. It is tracked so
        // UpdatePrices refreshes it too.
        var trainIncrement = prefabPanel.transform.Find("Content/Train");
        if (trainIncrement != null) {
            var newIncrement = trainIncrement.GetComponent<Incrementor>();
            if (newIncrement != null) {
                TrainBuildingIncrementorList.Add(newIncrement);
            }
        }

        var panelEnabler = prefabPanel.transform.Find("Content/Main/Buttons/Exit Building").gameObject;
        // The exit button gets its EnablePanelButton added at runtime and pointed at
        // MainMenuButtonsWrap.
        EnablePanelButton exitBuildingEnabler = panelEnabler.AddComponent<EnablePanelButton>();
        exitBuildingEnabler.Panel = MainMenuButtonsWrap;

        BuildingReference bReference = prefabPanel.GetComponent<BuildingReference>();
        // Stores the slot and type on the panel itself.
        bReference.location = currentPurchaseBuildingSlotIndex;
        bReference.type = buildingType;

        var salvageSubmitButton = prefabPanel.transform.Find("Content/Main/Salvage/Buttons/SalvageSubmit");
        if (salvageSubmitButton != null) {
            var submitSalvagePanelEnabler = salvageSubmitButton.gameObject.AddComponent<EnablePanelButton>();
            submitSalvagePanelEnabler.Panel = MainMenuButtonsWrap;
        }

        // Every type except PetHouse raises the BuiltStructure event.
        if (buildingType != BuildingType.PetHouse) {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.BuiltStructure);
        }

        var spawnerButton = buildingSelectPrefab.GetComponent<TogglePanelButton>();
        // Clicking the building in its slot toggles this panel.
        spawnerButton.Panel = prefabPanel.transform;

        var buildingSpawnEnabler = buildingSelectPrefab.GetComponent<EnablePanelButton>();
        buildingSpawnEnabler.Panel = MainMenuButtonsWrap;

        // Only the first construction records the location. A reload replays locations that
        // already exist.
        if (!BuildingLocations.ContainsKey(currentPurchaseBuildingSlotIndex)) {
            BuildingLocations.Add(currentPurchaseBuildingSlotIndex, buildingType); 
        }

    }

    public void OnConstructedBuilding(ServerEventResponse result) {

        GSData scriptData = result.ScriptData.GetGSData("Building");

        // Takes the type from the server's Building data but builds into whatever slot is
        // currently selected.
        ConstructBuilding((BuildingType)scriptData.GetInt("BuildingType").Value);
    }


    public void DestroyBuilding(int location, GameObject panel) {
        // A location with no recorded building is ignored.
        if (BuildingLocations.ContainsKey(location)) {

            // Deactivate the panel
            panel.SetActive(false);

            // Remove from the dictionaries
            var buildingType = BuildingLocations[location];
            BuildingCounts[buildingType] -= 1;

            // Types blocked in Init have no purchase panel or incrementor to restore.
            if (PurchasePanels.ContainsKey(buildingType)) {
                // Enable the purchase building panel
                PurchasePanels[buildingType].SetActive(true);

                // Undo the price increment
                IncrementorDict[buildingType].DecrementLevel();
            }

            var buildingSlot = VillageSlotParent.GetChild(location);
            // Child 1 is the building object placed by ConstructBuilding. Child 0, the select
            // button, is shown again.
            Destroy(buildingSlot.GetChild(1).gameObject);
            buildingSlot.GetChild(0).gameObject.SetActive(true);

            // Remove the train incremementor
            var trainIncrement = panel.transform.Find("Content/Train");
            if (trainIncrement != null) {
                var trainIncrementor = trainIncrement.GetComponent<Incrementor>();
                if (trainIncrementor != null && TrainBuildingIncrementorList.Contains(trainIncrementor)) {
                    TrainBuildingIncrementorList.Remove(trainIncrementor);
                }
            }

            BuildingLocations.Remove(location);
            Destroy(panel);

            // The server is notified only after the local state has been removed.
            ApplicationManager.instance.serverManager.DestroyBuilding(location, buildingType);
        }

    }

}
