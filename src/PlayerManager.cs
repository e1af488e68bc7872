/*
 * Keeps the player's party and its shared state: the character roster, held in a PlayerState that
 * a StateContext component runs; the backpack, warehouse and known-ability lists; timed party
 * buffs; and a tap-driven speed bonus. Start lays out formation slots and subscribes to global
 * events for purchases, modals, location changes, taps and walking. Update retreats once every
 * character is resting and, while adventuring, applies buffs and decays the speed bonus.
 * AddNewCharacter builds zeroed save data and sends it to the server, and AddCharacter turns the
 * reply into a scene object. Each character's fightIndex must equal its position in the roster
 * list, and the reordering methods keep it in step with the tabs and ability buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElvaRia.Api.Responses;
using GameSparks.Core;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    public int level;
    public List<ItemData> InventoryItems = new List<ItemData>();
    public List<ItemData> WarehouseItems = new List<ItemData>();
    public List<AbilityData> KnownAbilities = new List<AbilityData>();
    public Dictionary<int, Vector2> PartyPlacementPositions = new Dictionary<int, Vector2>();

    public Transform playerContainer;
    public Transform BackpackItemList;
    public Transform WarehouseItemList;
    public Transform KnownSpellsItemList;
    public GameObject CharacterPrefab;

    /// <summary>
    /// Holds the roster list and the state list. Start creates it and ClearCharacters replaces it,
    /// and each new one is bound to the StateContext.
    /// </summary>
    PlayerState playerState;
    public StateContext stateContext;

    public bool GameStarted = false;
    public bool adventuring = false;
    public GameObject InventorySlotPrefab;
    public GameObject AbilitySlotPrefab;
    public TabHighlight SelectedClass;

    public Transform AbilityButtonParent;
    private List<Button> muleItemButtons = new List<Button>();

    public AbilityData currentGodHand;
    /// <summary>
    /// Only CheckPurchase sets this, and only ever to true.
    /// </summary>
    public bool damageMultiplier;

    public Incrementor currentCharacterIncrementor;
    /// <summary>
    /// DoPartyBuffs runs each of these every adventuring frame and removes a modifier once its
    /// behaviour reports complete.
    /// </summary>
    public List<PartyModifier> stateModifiers = new List<PartyModifier>();
    /// <summary>
    /// Rebuilt from empty on each DoPartyBuffs call, so a stat appears here only while an
    /// unfinished Buff modifier for it exists.
    /// </summary>
    public Dictionary<PartyBuff, float> ActiveBuffs = new Dictionary<PartyBuff, float>();
    public List<PartyBuffData> PartyBuffList = new List<PartyBuffData>();
    public Transform PartyBuffIconParent;
    public GameObject PartyBuffIconPrefab;
    /// <summary>
    /// Filled in Awake together with PartyBuffObjDictionary, giving one entry and one icon per
    /// distinct buff type.
    /// </summary>
    public Dictionary<PartyBuff, PartyBuffData> PartyBuffDictionary = new Dictionary<PartyBuff, PartyBuffData>();
    public Dictionary<PartyBuff, GameObject> PartyBuffObjDictionary = new Dictionary<PartyBuff, GameObject>();

    public List<GameObject> charObjects = new List<GameObject>();
    public bool hasRatedApp = false;
    /// <summary>
    /// Grows by 0.5 per ScreenTap event and shrinks by 0.02 per Update call while adventuring,
    /// clamped to 0..5; StartedWalking resets it to 0. Ten taps from zero reach the cap of 5, which
    /// then takes 250 frames to drain. The clamp runs only in Update while adventuring, so taps
    /// outside an adventure can push it above 5 until then.
    /// </summary>
    public float currSpeedBonus = 0;

    private float speedBonusPerTap = .5f;
    private float speedBonusDecayRate = .02f;

    public bool isInWilds = false;
    /// <summary>
    /// Walking flag saved by PauseAdventure and written back by ResumeCurrentAdventure.
    /// </summary>
    bool wasWalking = false;

    private void Awake()
    {
        // Only the first entry for each buff type is used; later duplicates get neither a
        // dictionary entry nor an icon.
        foreach (PartyBuffData data in PartyBuffList)
        {
            if (!PartyBuffDictionary.ContainsKey(data.buffType))
            {
                PartyBuffDictionary.Add(data.buffType, data);
                GameObject obj = Instantiate(PartyBuffIconPrefab, PartyBuffIconParent);
                obj.GetComponent<BuffTimer>().SetData(data);
                PartyBuffObjDictionary.Add(data.buffType, obj);
            }
        }
    }
    // Start is called before the first frame update
    public void Start()
    {
        playerState = new PlayerState();
        // Pausing and resuming the adventure works by toggling this component's enabled flag.
        stateContext = GetComponent<StateContext>();

        float horizontalSpacing = 1.5f;
        // Formation offsets by slot: slot 0 sits at the centre, slots 1 and 2 one spacing to the
        // right and left and one unit lower, and slots 3 and 4 two spacings out at centre height.
        // With spacing 1.5, slot 3 is at (3, 0).
        PartyPlacementPositions = new Dictionary<int, Vector2>();
        PartyPlacementPositions.Add(0, new Vector2(0f, 0f));
        PartyPlacementPositions.Add(1, new Vector2(horizontalSpacing * 1.0f, -1f));
        PartyPlacementPositions.Add(2, new Vector2(-horizontalSpacing * 1.0f, -1f));
        PartyPlacementPositions.Add(3, new Vector2(horizontalSpacing * 2.0f, 0f));
        PartyPlacementPositions.Add(4, new Vector2(-horizontalSpacing * 2.0f, 0f));

        // Replaces any inspector value with the backpack panel's ItemList child, which the salvage
        // and clear methods walk.
        BackpackItemList = ApplicationManager.instance.gameManager.uiManager.BackpackPanel.transform.Find("ItemList");

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.PurchaseGranted, CheckPurchase);
        // Opening a modal pauses directly, whether or not the party is in the wilds, while closing
        // one resumes only in the wilds.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.OpenedModal, PauseAdventure);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClosedModal, ClosedModal);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClickedCombatButton, InWilds);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ScreenTap, ScreenTap);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedWalking, StartedWalking);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClickedVillageButton, InVillage);

    }

    /// <summary>
    /// Reads the walking timer by casting the first player state to CharacterState_Adventuring and
    /// its first sub-state to AdventureState_Walking. It returns 0 when either list is missing or
    /// empty, and any other state type in those slots makes the cast throw.
    /// </summary>
    public float walkTimer
    {
        get
        {
            if (playerState == null || playerState.stateList == null)
            {
                return 0;
            }

            if (playerState.stateList.Count <= 0)
            {
                return 0;
            }

            if (((CharacterState_Adventuring)playerState.stateList[0]).stateList.Count <= 0)
            {
                return 0;
            }


            return ((AdventureState_Walking)((CharacterState_Adventuring)playerState.stateList[0]).stateList[0]).timer;
        }
    }

    void ScreenTap()
    {
        currSpeedBonus += speedBonusPerTap;
    }

    void StartedWalking()
    {
        currSpeedBonus = 0;
    }

    void InWilds()
    {
        // Castle and fort locations get boss music; isInWilds is the flag the modal handlers test.
        if (ApplicationManager.instance.gameManager.locationManager.isCastle(ApplicationManager.instance.gameManager.locationManager.currentLocationIndex) ||
            ApplicationManager.instance.gameManager.locationManager.isFort(ApplicationManager.instance.gameManager.locationManager.currentLocationIndex))
        {
            ApplicationManager.instance.audioManager.PlayMusic(MusicType.Boss);
        }
        else
        {
            ApplicationManager.instance.audioManager.PlayMusic(MusicType.Adventuring);
        }
        isInWilds = true;
    }

    void InVillage()
    {
        ApplicationManager.instance.audioManager.PlayMusic(MusicType.Village);
        isInWilds = false;
    }

    void OpenedModal()
    {
        if (isInWilds)
        {
            PauseAdventure();
        }

    }

    void ClosedModal()
    {
        if(isInWilds)
        {
            // Restores the saved walking flag instead of starting a new adventure.
            ResumeCurrentAdventure();
        }

        
    }

    void CheckPurchase()
    {
        // Runs on every PurchaseGranted event, so a multiplier bought at any time takes effect.
        if(ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.multiplier_damage))
        {
            damageMultiplier = true;
        }
    }


    public void ShowMainMenu()
    {
        ApplicationManager.instance.LoadMenu();
    }

    /// <summary>
    /// Builds the ability slots before the first character is created; AddNewCharacter then
    /// finishes asynchronously through the server callback.
    /// </summary>
    public void NewGame(ClassCharacter classData, AbilityData selectedAbility)
    {
        //MULE SET UP
        BuildMule();

        AddNewCharacter(classData, selectedAbility);
    }

    private void Update()
    {

        if (GameStarted)
        {
            bool restingParty = true;
            // An empty roster leaves restingParty true, so a started game with no characters
            // retreats as well.
            for(int i = 0; i < playerState.characters.Count; i++)
            {
                if(!playerState.characters[i].resting)
                {
                    restingParty = false;
                    break;

                }
            }

            if(restingParty)
            {
                // Retreat disables stateContext through PauseAdventure, so this check stops it
                // from firing again every frame while the party stays at rest.
                if (stateContext.enabled)
                {
                    Retreat();
                }
            }
        }

        if (adventuring)
        {
            DoPartyBuffs();

            currSpeedBonus -= speedBonusDecayRate;
            if(currSpeedBonus < 0)
            {
                currSpeedBonus = 0;
            }
            if(currSpeedBonus > 5)
            {
                currSpeedBonus = 5;
            }
        }
    }

    void DoPartyBuffs()
    {
        ActiveBuffs.Clear();

        // Walks backwards so RemoveAt does not shift entries still to be visited.
        for (int i = stateModifiers.Count - 1; i >= 0; i--)
        {
            PartyModifier mod = stateModifiers[i];
            mod.DoBehaviour();

            if (mod.behaviour.isComplete)
            {
                if (PartyBuffObjDictionary.ContainsKey(mod.buffStat))
                {
                    PartyBuffObjDictionary[mod.buffStat].SetActive(false);
                }
                stateModifiers.RemoveAt(i);
            }
            else if (mod.type == PartyModifierType.Buff)
            {
                // When several unfinished buffs share a stat, each writes this icon's timer in
                // turn, so the icon shows the earliest-added one, which is visited last.
                PartyBuffObjDictionary[mod.buffStat].GetComponent<BuffTimer>().SetTimer(mod.behaviour.timer, mod.behaviour.timeToFinish);

                // The first one seen, which is the latest added, sets the amount; older buffs on
                // the same stat are not summed.
                if (!ActiveBuffs.ContainsKey(mod.buffStat))
                {
                    ActiveBuffs.Add(mod.buffStat, mod.buffAmt);
                    if (PartyBuffObjDictionary.ContainsKey(mod.buffStat))
                    {
                        PartyBuffObjDictionary[mod.buffStat].SetActive(true);
                    }
                }
            }

        }
    }

    public void AddStateModifier(PartyModifier mod)
    {
        stateModifiers.Add(mod);
    }

    /// <summary>
    /// When the adventure was running, Rest clears IsWalking before PauseAdventure stores it, so a
    /// later ResumeCurrentAdventure leaves the party standing. msg is passed to the retreat screen
    /// unchanged.
    /// </summary>
    public void Retreat(string msg = "retreat_text", bool allowRevive = true)
    {
        Rest();
        HealParty();
        PauseAdventure();
        ApplicationManager.instance.gameManager.uiManager.ShowRetreatScreen(msg, allowRevive);
    }

    public void HealParty()
    {
        playerState.HealParty();
    }

    public void Adventure()
    {
        playerState.Adventure();
    }

    public void Rest()
    {
        playerState.Rest();
        ApplicationManager.instance.gameManager.locationManager.IsWalking = false;
    }

    public void PauseAdventure()
    {
        bool wasPaused = !stateContext.enabled;
        stateContext.enabled = false;
        adventuring = false;
        // Catch-up time is switched off while paused.
        ApplicationManager.instance.gameManager.catchUpTimeManager.activated = false;

        // The walking flag is stored so ResumeCurrentAdventure can restore it; only the first of
        // two pauses in a row stores it, as the second would store false.
        if (!wasPaused)
        {
            wasWalking = ApplicationManager.instance.gameManager.locationManager.IsWalking;
        }
        ApplicationManager.instance.gameManager.locationManager.IsWalking = false;

    }

    /// <summary>
    /// Undoes PauseAdventure without touching the party's states, unlike ResumeAdventure.
    /// </summary>
    public void ResumeCurrentAdventure()
    {
        stateContext.enabled = true;
        adventuring = true;

        ApplicationManager.instance.gameManager.locationManager.IsWalking = wasWalking;

    }

    /// <summary>
    /// newAdventure restarts the party's states through PlayerState.Adventure, while false only
    /// sets the party walking again. Either way, every character's position is reset.
    /// </summary>
    public void ResumeAdventure(bool newAdventure = true)
    {
        stateContext.enabled = true;
        adventuring = true;
        if(newAdventure)
        {
            Adventure();
        }
        else
        {
            ApplicationManager.instance.gameManager.locationManager.IsWalking = true;
        }

        foreach(Character c in GetCharacters())
        {
            c.ResetPosition();
        }
    }

    public void ReplayZone()
    {
        // Disabled here and re-enabled by ResumeAdventure; the location state is then reset and
        // EnteredZone fires with the current location index as a string.
        stateContext.enabled = false;
        ResumeAdventure(true);
        ApplicationManager.instance.gameManager.locationManager.locationStateContext.state.Reset();
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.EnteredZone, ApplicationManager.instance.gameManager.locationManager.currentLocationIndex.ToString());
    }


    public void BuildMule()
    {
        Transform starterAbilityButton = ApplicationManager.instance.gameManager.abilityManager.SelectedAbilityItemButton.transform;

        // Builds an empty ability slot per ability, all copied from the starter ability button.
        for (int i = 0; i < ApplicationManager.instance.gameManager.abilityManager.AbilityList.Count; i++)
        {
            GameObject obj = Instantiate(AbilitySlotPrefab);
            obj.transform.SetParent(KnownSpellsItemList, false);
            AbilityItemButton abilityButton = obj.GetComponent<AbilityItemButton>();
            obj.GetComponent<EnablePanelButton>().Panel = ApplicationManager.instance.gameManager.abilityManager.SelectedAbilityPanel;
            abilityButton.init(starterAbilityButton.GetComponent<AbilityItemButton>());
        }

        // The party panel is hidden once the slots exist.
        ApplicationManager.instance.gameManager.uiManager.PartyPanel.gameObject.SetActive(false);
    }

    public List<Character> GetCharacters()
    {
        return playerState.characters;
    }

    public void ClearCharacters()
    {
        // Loops backwards over the container's children; Destroy only takes effect after the
        // current Update loop.
        for (int i = playerContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(playerContainer.GetChild(i).gameObject);
        }

        List<Character> characters = GetCharacters();
        // Each character gets Prestige called before the roster is dropped.
        foreach (Character c in characters)
        {
            c.Prestige();
        }

        // The fresh, empty state is bound to the context but left disabled until an adventure
        // resumes.
        playerState = new PlayerState();
        stateContext.SetState(playerState);
        stateContext.enabled = false;
    }

    public void AddCharacter(CharacterData characterData)
    {
        GameObject obj = Instantiate(CharacterPrefab);
        obj.transform.SetParent(playerContainer, false);

        charObjects.Add(obj);
        Character character = obj.GetComponent<Character>();
        // If no character is shown yet, the one being added becomes the one the UI shows.
        if (ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter == null)
        {
            ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter = character;
        }

        playerState.characters.Add(character);
        character.LoadCharacter(ref characterData);

        // Only the first character after a new game or Prestige resets the route and location
        // managers and binds the roster state; later additions skip this.
        if (!GameStarted)
        {
            ApplicationManager.instance.gameManager.routeManager.Reset();
            ApplicationManager.instance.gameManager.locationManager.Reset();
            stateContext.SetState(playerState);
            stateContext.enabled = false;
            GameStarted = true;
        }
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.AddedCharacter, null);
        // The whole party is healed on each addition, not just the newcomer.
        HealParty();
        
        // Reordering buttons need two or more characters; DismissCharacter hides them again when
        // one is left.
        if(playerState.characters.Count > 1)
        {
            ApplicationManager.instance.gameManager.uiManager.PromotionButtons.gameObject.SetActive(true);
        }
    }

    public void AddNewCharacter(ClassCharacter classData, AbilityData selectedAbility)
    {
        if (currentCharacterIncrementor != null)
        {
            // Passes currentLevel - 1 to ChargePrice, so a level of 3 passes 2.
            currentCharacterIncrementor.data.priceData.ChargePrice(currentCharacterIncrementor.data.currentLevel - 1);
        }

        CharacterSaveData saveData = new CharacterSaveData();
        saveData.characterId = string.Empty;
        saveData.characterName = classData.Name;
        saveData.level = 1;
        // The new member goes after the existing ones, so its fightIndex equals its future list
        // position.
        saveData.fightIndex = playerState.characters.Count;

        saveData.portraitIndex = ApplicationManager.instance.gameManager.uiManager.lastSelectedPortrait;

        saveData.cottageLocation = ApplicationManager.instance.gameManager.buildingManager.currentPurchaseBuildingSlotIndex;
        saveData.characterClass = ApplicationManager.instance.gameManager.playerManager.SelectedClass.currentIndex;
        if (selectedAbility != null)
        {
            // Ability lists are keyed by the WeaponType one above the class index, so class 0
            // reads the list for WeaponType 1. IndexOf gives -1 when the ability is absent; with
            // no selected ability, the index keeps its default.
            List<Ability> abilityList = ApplicationManager.instance.gameManager.abilityManager.WeaponToAbilityListDict[(WeaponType)(saveData.characterClass + 1)];
            saveData.equippedAbilityIndex = abilityList.IndexOf(selectedAbility.ability);
        }
        
        // Each progress list gets one zero per enum member, so its length follows the enum.
        int talentCount = Enum.GetValues(typeof(Talent)).GetLength(0);
        saveData.talentLevels = new List<int>();
        for (int i = 0; i < talentCount; i++)
        {
            saveData.talentLevels.Add(0);
        }

        int attributeCount = Enum.GetValues(typeof(CharacterAttribute)).GetLength(0);
        saveData.attributeLevels = new List<int>();
        for (int i = 0; i < attributeCount; i++)
        {
            saveData.attributeLevels.Add(0);
        }

        Debug.Log("Attribute Base Stat: " + (int)classData.BaseStat);
        // The class's base stat starts at 5 and every other attribute at 0.
        saveData.attributeLevels[(int)classData.BaseStat] = 5;

        int abilityCount = Enum.GetValues(typeof(Ability)).GetLength(0);
        saveData.abilityLevels = new List<int>();
        for (int i = 0; i < abilityCount; i++)
        {
            saveData.abilityLevels.Add(0);
        }
        saveData.abilityExperience = new List<int>();
        for (int i = 0; i < abilityCount; i++)
        {
            saveData.abilityExperience.Add(0);
        }

        int upgradeCount = Enum.GetValues(typeof(UpgradeType)).GetLength(0);
        saveData.cottageLevels = new List<int>();
        for (int i = 0; i < upgradeCount; i++)
        {
            saveData.cottageLevels.Add(0);
        }

        saveData.birthDate = "new";
        
        // Saving is asynchronous; the character joins the party only when OnCreatedCharacter runs.
        ApplicationManager.instance.serverManager.SaveCharacter(saveData, OnCreatedCharacter);
    }

    private void OnCreatedCharacter(ServerEventResponse result)
    {
        // Offline replies carry the CharacterSaveData object itself, while online ones carry
        // GSData that the server manager converts. Both paths zero rests before adding the
        // character.
        if (ApplicationManager.instance.serverManager.isOffline)
        {
            CharacterSaveData saveData = (CharacterSaveData)result.ScriptData.BaseData["character"];
            CharacterData characterData = new CharacterData();
            characterData.LoadSaveData(saveData);
            characterData.rests = 0;
            AddCharacter(characterData);
        }
        else
        {
            GSData character = result.ScriptData.GetGSData("character");
            CharacterSaveData saveData = ApplicationManager.instance.serverManager.GetCharacterSaveDataFromServerData(character);
            CharacterData characterData = new CharacterData();
            characterData.LoadSaveData(saveData);
            characterData.rests = 0;
            AddCharacter(characterData);
        }
    }

    public void AddItemToMule(ItemData item, List<InventoryItemButton> slots = null, bool moveMarker = false)
    {
        // The backpack holds at most 20 items; a 21st is dropped without any event.
        if (InventoryItems.Count < 20)
        {
            InventoryItems.Add(item);
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ReceivedItem, null);
            if (slots != null)
            {
                // No slot is filled here; with moveMarker set, the slot already showing an item
                // with the same instance id is selected.
                if (moveMarker)
                {
                    foreach (InventoryItemButton slot in slots)
                    {
                        if (slot.itemData != null)
                        {
                            if (slot.itemData.itemInstanceId == item.itemInstanceId)
                            {
                                slot.Selected();
                                break;
                            }
                        }

                    }
                }


            }
        }


    }

    public void AddItemToWarehouse(ItemData item, List<InventoryItemButton> slots, bool moveMarker = false)
    {
        if (WarehouseItems.Count < 20)
        {
            // The item goes into the first empty slot, and it is still added to the list when
            // slots is null or none is empty.
            if (slots != null)
            {
                foreach (InventoryItemButton slot in slots)
                {
                    if (slot.itemData == null)
                    {
                        slot.SetItemData(item);

                        if (moveMarker)
                        {
                            slot.Selected();
                        }

                        break;
                    }
                }
            }




            WarehouseItems.Add(item);
        }

    }

    public void AddAbilityToMule(AbilityData ability, bool moveMarker = false)
    {
        // Known abilities are also capped at 20.
        if (KnownAbilities.Count < 20)
        {
            KnownAbilities.Add(ability);
            // GetComponentsInChildren without includeInactive skips buttons on inactive objects;
            // the first button with no ability receives this one.
            AbilityItemButton[] abilityButtons = KnownSpellsItemList.GetComponentsInChildren<AbilityItemButton>();
            foreach (AbilityItemButton button in abilityButtons)
            {
                if (button.abilityData == null)
                {
                    button.SetAbilityData(ability);
                    if (moveMarker)
                    {
                        button.Selected();
                    }

                    break;
                }
            }
        }


    }

    /// <summary>
    /// Empties the slots but keeps the slot objects, whereas ClearAbilities destroys them.
    /// </summary>
    public void ClearAbilitiesInMule()
    {
        if (KnownAbilities.Count > 0)
        {
            AbilityItemButton[] abilityButtons = KnownSpellsItemList.GetComponentsInChildren<AbilityItemButton>();
            foreach (AbilityItemButton button in abilityButtons)
            {
                if (button.abilityData != null)
                {
                    button.ClearAbility();
                }
            }
            KnownAbilities.Clear();
        }


    }

    public float GetPartyBarteringReduction()
    {
        int total = 0;
        foreach (Character c in playerState.characters)
        {
            total += 0;
        }

        return (1.0f / ((total + 50.0f) / 50.0f));
    }

    /// <summary>
    /// Each character adds 0, so the luck is 2 during a blood moon and 0 otherwise.
    /// </summary>
    public int GetPartyLuck()
    {
        int total = 0;
        foreach (Character c in playerState.characters)
        {
            total += 0;
        }

        if (ApplicationManager.instance.gameManager.locationManager.isBloodMoon)
        {
            total += 2;
        }

        return total;
    }

    /// <summary>
    /// Each item is worth (Quality × itemTier) squared, truncated to int, so quality 3 at tier 2
    /// gives 36. SalvageAllInventory and SalvageItem pay out ore with the same formula.
    /// </summary>
    public int GetSalvageInventoryPrice()
    {
        int amt = 0;
        for (int i = 0; i < InventoryItems.Count; i++)
        {
            amt += (int)(Mathf.Pow((InventoryItems[i].Quality * InventoryItems[i].itemTier), 2));
        }
        return amt;
    }

    public void SalvageAllInventory()
    {
        // Collects every instance id so the server destroys all of them in one call.
        string[] itemIds = new string[InventoryItems.Count];
        for (int i = 0; i < InventoryItems.Count; i++)
        {
            itemIds[i] = InventoryItems[i].itemInstanceId;
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Ore, (int)(Mathf.Pow((InventoryItems[i].Quality * InventoryItems[i].itemTier), 2)));
        }
        ApplicationManager.instance.serverManager.DestroyItems(itemIds);

        // The buttons hold the items only once the party screen has listed them, so the backpack is emptied too.
        for (int i = BackpackItemList.childCount - 1; i >= 0; i--)
        {
            InventoryItemButton button = BackpackItemList.GetChild(i).gameObject.GetComponent<InventoryItemButton>();
            button.ClearItem();
        }
        InventoryItems.Clear();

        // Listeners hear of the salvage only after the list and slots are empty.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.SalvageAllInventory, null);
    }

    /// <summary>
    /// Destroys one item on the server and pays its ore.
    /// </summary>
    public void SalvageItem(ItemData item)
    {
        string[] itemId = new string[1];
        itemId[0] = item.itemInstanceId;
        ApplicationManager.instance.serverManager.DestroyItems(itemId);
        ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Ore, (int)(Mathf.Pow((item.Quality * item.itemTier), 2)));

        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.SalvageItem, null);
    }

    private void ClearInventory()
    {
        for (int i = BackpackItemList.childCount - 1; i >= 0; i--)
        {
            // Destroys the backpack slot objects themselves, unlike SalvageAllInventory, which
            // only empties them.
            Destroy(BackpackItemList.GetChild(i).gameObject);
        }
    }

    private void ClearAbilities()
    {
        KnownAbilities.Clear();
        for (int i = KnownSpellsItemList.childCount - 1; i >= 0; i--)
        {
            Destroy(KnownSpellsItemList.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// A negative charIndex means the character the UI shows. That character swaps with the one
    /// just ahead, so fightIndex 2 swaps with 1, and a character already at 0 stays put.
    /// </summary>
    public void PromoteCharacter(int charIndex = -1)
    {

        Character current = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if (charIndex >= 0)
        {
            current = playerState.characters[charIndex];
        }

        int previousIndex = current.characterData.fightIndex;

        if(previousIndex == 0)
        {
            return;
        }

        Character swapped = playerState.characters[previousIndex - 1];

        playerState.characters[previousIndex - 1] = current;
        playerState.characters[previousIndex] = swapped;

        // Tabs and ability buttons are looked up by the old fightIndex values, so these steps must
        // come before the indices change below.
        TabHighlight tabHighlight = current.CharacterListItem.transform.parent.GetComponent<TabHighlight>();
        tabHighlight.Tabs[current.characterData.fightIndex] = swapped.CharacterListItem.gameObject;
        tabHighlight.Tabs[swapped.characterData.fightIndex] = current.CharacterListItem.gameObject;

        Image button1 = AbilityButtonParent.transform.Find("AbilityButton" + current.characterData.fightIndex).GetComponent<Image>();
        Image button2 = AbilityButtonParent.transform.Find("AbilityButton" + swapped.characterData.fightIndex).GetComponent<Image>();

        Sprite sprite1 = button1.sprite;
        Sprite sprite2 = button2.sprite;
        button1.sprite = sprite2;
        button2.sprite = sprite1;

        // The moved character takes previousIndex - 1 and the other takes previousIndex, matching
        // their new list slots.
        swapped.characterData.fightIndex = previousIndex;
        current.characterData.fightIndex = previousIndex - 1;


        // Each character's ability image is fetched again by its new index, so it points at the
        // button now in its slot.
        swapped.CurrentAbilitySprite = ApplicationManager.instance.gameManager.uiManager.AbilityIconParentTransform.Find("AbilityButton" + swapped.characterData.fightIndex).GetComponent<Image>();
        current.CurrentAbilitySprite = ApplicationManager.instance.gameManager.uiManager.AbilityIconParentTransform.Find("AbilityButton" + current.characterData.fightIndex).GetComponent<Image>();

        swapped.ResetPosition();
        current.ResetPosition();
    }

    /// <summary>
    /// Mirrors PromoteCharacter: the character swaps with the one just behind, and the last one
    /// stays put.
    /// </summary>
    public void DemoteCharacter(int charIndex = -1)
    {

        Character current = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if (charIndex >= 0)
        {
            current = playerState.characters[charIndex];
        }

        int previousIndex = current.characterData.fightIndex;

        if (previousIndex >= (playerState.characters.Count - 1))
        {
            return;
        }

        Character swapped = playerState.characters[previousIndex + 1];

        playerState.characters[previousIndex + 1] = current;
        playerState.characters[previousIndex] = swapped;

        TabHighlight tabHighlight = current.CharacterListItem.transform.parent.GetComponent<TabHighlight>();
        tabHighlight.Tabs[current.characterData.fightIndex] = swapped.CharacterListItem.gameObject;
        tabHighlight.Tabs[swapped.characterData.fightIndex] = current.CharacterListItem.gameObject;

        Image button1 = AbilityButtonParent.transform.Find("AbilityButton" + current.characterData.fightIndex).GetComponent<Image>();
        Image button2 = AbilityButtonParent.transform.Find("AbilityButton" + swapped.characterData.fightIndex).GetComponent<Image>();

        Sprite sprite1 = button1.sprite;
        Sprite sprite2 = button2.sprite;
        button1.sprite = sprite2;
        button2.sprite = sprite1;

        swapped.characterData.fightIndex = previousIndex;
        current.characterData.fightIndex = previousIndex + 1;

        swapped.CurrentAbilitySprite = ApplicationManager.instance.gameManager.uiManager.AbilityIconParentTransform.Find("AbilityButton" + swapped.characterData.fightIndex).GetComponent<Image>();
        current.CurrentAbilitySprite = ApplicationManager.instance.gameManager.uiManager.AbilityIconParentTransform.Find("AbilityButton" + current.characterData.fightIndex).GetComponent<Image>();

        swapped.ResetPosition();
        current.ResetPosition();
    }

    public void DismissCharacter(int charIndex = -1)
    {
        Character current = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        if (charIndex >= 0)
        {
            current = playerState.characters[charIndex];
        }

        int previousIndex = current.characterData.fightIndex;

        // Demoting from the character's own index upward walks it to the end. With A, B, C and A
        // dismissed, the list becomes B, A, C, then B, C, A, and the final call returns at the
        // last slot.
        for (int i = previousIndex; i < playerState.characters.Count; i++)
        {
            DemoteCharacter(i);
        }
        current.Dismiss();


        // The dismissed character is now last, so removing the last entry drops it.
        playerState.characters.RemoveAt(playerState.characters.Count - 1);


        // The detail view moves to the new front character, and the cottage incrementor is shown
        // again.
        ApplicationManager.instance.gameManager.uiManager.ShowCharacterDetail(playerState.characters[0]);

        ApplicationManager.instance.gameManager.buildingManager.IncrementorDict[BuildingType.Cottage].gameObject.SetActive(true);

        if (playerState.characters.Count == 1)
        {
            ApplicationManager.instance.gameManager.uiManager.PromotionButtons.gameObject.SetActive(false);
        }


    }

    /// <summary>
    /// Order matters: abilities and backpack slots are cleared first, then the roster. Clearing
    /// GameStarted makes the next AddCharacter redo the first-character setup.
    /// </summary>
    public void Prestige()
    {
        ClearAbilities();
        ClearInventory();
        ClearCharacters();

        GameStarted = false;
    }

}
