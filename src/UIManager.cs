/*
 * Drives the game's on-screen interface from one MonoBehaviour. Start wires the item-detail
 * controls and digit sprites, Update turns left clicks into tappable or creature selections, and
 * LateUpdate keeps the creature health bar current. The character detail flow starts in
 * ShowCharacterDetail, which sets CurrentShownCharacter and then calls SetSelectedItemSlot; that
 * method reads the same character to fill the item panel and to color each stat against what is
 * equipped. Floating damage digits, resource explosions and screen shake are skipped while the
 * catch-up time manager is active, and damage digits and explosions come from the shared object
 * pool. Static helpers capitalize, abbreviate and format localized text.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
 
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Maps each digit 0-9 to its sprite. Start fills it and SpawnDamageNumber reads it, so a digit
    /// without an entry here throws when looked up.
    /// </summary>
    public Dictionary<int, Sprite> NumberDict = new Dictionary<int, Sprite>();
    public GameObject MainGame;
    public Transform Modals;
    public Transform PartyPanel;
    public GameObject InventoryPanel;
    public GameObject BackpackPanel;
    public Transform SlotsPanel;
    public GameObject CharacterDetailWindow;
    public Transform VillagePanel;
    public List<ClassCharacter> ClassCharacterList = new List<ClassCharacter>();

    public Transform CharacterSpriteParent;

    public TabHighlight CharacterPortraitTabs;
    public Transform AbilityIconParentTransform;
    public Transform MuleTransform;
    public Button CombatButton;
    public Transform GameMenu;
    public Button MapButton;
    public Button PartyButton;
    public Button VillageButton;
    public GameObject AgentPanel;
    public Transform ErrorMessagePanel;
    public TextMeshProUGUI ErrorMessageText;
    public Text AgentPanelText;
    public RawImage AgentProgressImage;
    public GameObject SelectedItemPrefab;
    /// <summary>
    /// A single highlight object, created in Start and reparented onto whichever inventory button
    /// SetSelectedItemSlot selects.
    /// </summary>
    public GameObject SelectedItemInstance;

    public GameObject SelectedAbilityPrefab;
    public GameObject SelectedAbilityInstance;

    public CreatureData creature;
    public GameObject CreatureHealthPanel;
    public Text CreatureHealthText;
    public RawImage CreatureHealthBarImage;

    // Xplosion
    public GameObject numberPrefab;
    public Transform damageNumberParent;
    
    public Sprite Number0;
    public Sprite Number1;
    public Sprite Number2;
    public Sprite Number3;
    public Sprite Number4;
    public Sprite Number5;
    public Sprite Number6;
    public Sprite Number7;
    public Sprite Number8;
    public Sprite Number9;
    public Sprite DodgeSprite;
    public Sprite BlockSprite;

    public GameObject foodExplosionPrefab;
    public GameObject goldExplosionPrefab;
    public GameObject woodExplosionPrefab;
    public GameObject oreExplosionPrefab;
    public GameObject gemExplosionPrefab;
    public GameObject runeExplosionPrefab;
    public Transform resourceExplosionParent;
    public LevelUpButton levelUpButton;

    public TaskAcceptButton taButton;
    public TextMeshProUGUI CurrentLevelText;
    public Image CurrentZoneProgress;
    public TextMeshProUGUI ZoneTimerText;
    public StateContext stateContext;

    private UnequipItemButton RemoveButton;
    private EquipItemButton EquipButton;

    public Transform PortraitParent;
    public GameObject SelectPortraitPrefab;
    public Image SelectedPortraitDisplayImage;

    public TextMeshProUGUI CharacterNameText;

    public TextMeshProUGUI AbilityUpgradeInfoText;

    public Image NPCPortraitImage;
    public Sprite ClairePortrait;
    public Sprite MaesterPortrait;
    public Transform CharacterCreationTransform;
    public TextMeshProUGUI NPCDialogText;

    /// <summary>
    /// Index into ClassCharacterList of the class that BuildPortraits picked at random.
    /// </summary>
    public int lastSelectedPortrait;

    public Transform ItemDisplay;
    TextMeshProUGUI ItemNameText;
    TextMeshProUGUI ImplicitText;
    Transform AffixListTransform;
 
    UnequipItemButton removeButton;
    EquipItemButton equipButton;
    SalvageItemButton salvageButton;
    public GameObject ItemRequirementPanel;
    public TextMeshProUGUI ItemRequirementText;

    public TalentButton mainTalentButton;

    public CottageIncrementor lastBuiltCottage;
    
    /// <summary>
    /// The last button SetSelectedItemSlot settled on. It becomes that method's default when it is
    /// called with no argument.
    /// </summary>
    public InventoryItemButton currentSelectedInventoryButton;
    
    public ScreenShake ActionScreen;
    public Transform ConfirmWindowParent;

    public Transform RetreatPanel;
    public Transform RetreateButtonParent;
    public GameObject RetreatButtonPrefab;
    
    /// <summary>
    /// Retreat buttons created by ShowRetreatScreen. Only HideRetreatScreen destroys them and
    /// empties the list.
    /// </summary>
    private List<GameObject> RetreatButtons = new List<GameObject>();

    public Transform ZoneCompletePanel;
    
    public ResourceValue ZoneCompleteReward1;
    public ResourceValue ZoneCompleteReward2;

    public TextMeshProUGUI MapZoneRewardLabel;
    public TextMeshProUGUI MapZoneRewardText;

    public Transform TimeAbility;
    public Transform HealthPotionAbility;
    public Transform ManaPotionAbility;
    public Transform PromotionButtons;
    
    public ConversationPanel conversationPanel;
    public Transform taskConversationPanel;

    public FireEventButton ContinueToNextZoneButton;
    public FinalizeCharacterButton finalizeCharacterButton;
    public List<TextMeshProUGUI> CreatureTexts;

    
    public Color CantEquipItemColor;
    public Color AffixBetterColor;
    public Color AffixWorseColor;
    
    /// <summary>
    /// The creature picked by the last left click on it. ClearSelectedCreature sets it back to
    /// null.
    /// </summary>
    public Creature selectedCreature;
    public GameObject selectedCreatureHighlightPrefab;
    public GameObject selectedCreatureHighlightInstance;

    /// <summary>
    /// Layers the click raycast in Update can hit. Colliders on any other layer are ignored.
    /// </summary>
    public LayerMask MouseClickLayerMask;

    void Start()
    {
        // Keys are the digit values, so SpawnDamageNumber can turn each character of a damage
        // string straight into its sprite.
        NumberDict.Add(0, Number0);
        NumberDict.Add(1, Number1);
        NumberDict.Add(2, Number2);
        NumberDict.Add(3, Number3);
        NumberDict.Add(4, Number4);
        NumberDict.Add(5, Number5);
        NumberDict.Add(6, Number6);
        NumberDict.Add(7, Number7);
        NumberDict.Add(8, Number8);
        NumberDict.Add(9, Number9);
        SelectedItemInstance = Instantiate(SelectedItemPrefab);
        // Parented with worldPositionStays false so it takes the slot's local layout. Moving it to
        // the last sibling draws it over the other children, since later UI siblings render on
        // top.
        SelectedItemInstance.transform.SetParent(SlotsPanel.GetChild(0), false);
        SelectedItemInstance.transform.SetAsLastSibling();

        SelectedAbilityInstance = Instantiate(SelectedAbilityPrefab);
        // Kept hidden until something activates it. Nothing in this class turns it on.
        SelectedAbilityInstance.SetActive(false);

        removeButton = CharacterDetailWindow.transform.Find("Equipment/InventoryPanel/Content/Mule/Item Display/Item/Body/Button Row/RemoveButton").gameObject.GetComponent<UnequipItemButton>();
        equipButton = CharacterDetailWindow.transform.Find("Equipment/InventoryPanel/Content/Mule/Item Display/Item/Body/Button Row/EquipButton").gameObject.GetComponent<EquipItemButton>();

        ItemNameText = ItemDisplay.Find("Item/Header/ItemName").GetComponent<TextMeshProUGUI>();
        ImplicitText = ItemDisplay.Find("Item/Header/Implicit/Text").GetComponent<TextMeshProUGUI>();
        AffixListTransform = ItemDisplay.Find("Item/Body/AffixList");
        // These assignments replace the removeButton and equipButton found under
        // CharacterDetailWindow just above. The buttons under ItemDisplay are therefore the ones
        // SetSelectedItemSlot drives.
        removeButton = ItemDisplay.Find("Item/Body/Button Row/RemoveButton").GetComponent<UnequipItemButton>();
        equipButton = ItemDisplay.Find("Item/Body/Button Row/EquipButton").GetComponent<EquipItemButton>();
        salvageButton = ItemDisplay.Find("Item/Body/Button Row/SalvageButton").GetComponent<SalvageItemButton>();

        // Every ClickedPartyButton event rebuilds the character detail for whoever
        // CurrentShownCharacter currently is.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ClickedPartyButton, RefreshCharacterDetail);

        // BuildPortraits needs ClassCharacterList and finalizeCharacterButton assigned.
        // ShowMapZoneReward fills the map reward text with the Grass rewards as a starting view.
        BuildPortraits();
        ShowMapZoneReward(LocationType.Grass);
    }

    void Update()
    {
        // Only the frame the left button goes down is handled, so holding the button selects once.
        if (Input.GetMouseButtonDown(0))
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction, Color.red, 10f);
            // A 2D raycast along the camera ray, at most 1000 units long and limited to
            // MouseClickLayerMask. The DrawRay above is only visible in the scene view, for ten
            // seconds.
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 1000f, (int)MouseClickLayerMask);
            if (hit.collider != null)
            {
                // A TappableObject takes precedence: the creature branch runs only when the hit
                // object has no TappableObject component.
                TappableObject tappable = hit.transform.gameObject.GetComponent<TappableObject>();
                if (tappable != null)
                {
                    tappable.Clicked();
                }
                else
                {
                    Creature creature = hit.transform.gameObject.GetComponent<Creature>();
                    if (creature != null)
                    {
                        // The selection is stored before SelectedCreature fires, so listeners can
                        // read selectedCreature.
                        selectedCreature = creature;
                        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.SelectedCreature, null);
                        // One highlight is reused across selections. After ClearSelectedCreature
                        // destroys it, Unity's null comparison reports it as null, so the next
                        // click instantiates a new one.
                        if (selectedCreatureHighlightInstance == null)
                        {
                            selectedCreatureHighlightInstance = Instantiate(selectedCreatureHighlightPrefab, creature.transform);
                        }
                        else
                        {
                            selectedCreatureHighlightInstance.transform.SetParent(creature.transform);
                        }
                        // Zeroing the local position centers the highlight on the new parent
                        // creature, whichever creature it was attached to before.
                        selectedCreatureHighlightInstance.transform.localPosition = Vector3.zero;
                    }
                }
            }
        }
    }

    public void ClearSelectedCreature()
    {
        // Destroys the highlight rather than hiding it, then clears the selection and announces
        // DeSelectedCreature.
        Destroy(selectedCreatureHighlightInstance);
        selectedCreature = null;
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.DeSelectedCreature, null);
    }
    
    void LateUpdate()
    {
        // Runs after every Update, so the bar reflects health changes made earlier in the same
        // frame. Nothing is drawn while creature is unset.
        if (creature)
        {
            if (creature.Health > 0)
            {
                // Used both as the bar fill fraction and, times 100, as the rounded percentage.
                // For example, 45 of 60 health gives 0.75 and "(75%)".
                var pctHealth = creature.Health / creature.TotalHealth;
                CreatureHealthText.text = "Level " + creature.Rank + " " + creature.GetName + " - " +
                                          Mathf.RoundToInt(creature.Health) + " / " + creature.TotalHealth + " (" +
                                          (Mathf.RoundToInt(pctHealth * 100)) + "%)";
                SetProgressBar(pctHealth, CreatureHealthPanel, CreatureHealthBarImage);
            }
            else
            {
                // At zero or below, the text switches to the dead label and the bar is emptied.
                CreatureHealthText.text = "Dead level " + creature.Rank + " " + creature.GetName;
                SetProgressBar(0, CreatureHealthPanel, CreatureHealthBarImage);
            }
        }
    }

    /// <summary>
    /// Picks a random starting class and syncs the name, the finalize button and the portrait tab
    /// to it.
    /// </summary>
    void BuildPortraits()
    {
        // The int overload of Random.Range excludes the upper bound, so any index of the list can
        // come out. ClassCharacterList must be non-empty.
        int randClass = UnityEngine.Random.Range(0, ClassCharacterList.Count);
        Sprite portrait = ClassCharacterList[randClass].Portrait;
        SelectedPortraitDisplayImage.sprite = portrait;
        CharacterNameText.text = ClassCharacterList[randClass].Name;
        lastSelectedPortrait = randClass;
        finalizeCharacterButton.classData = ClassCharacterList[randClass];
        
        // Every child of PortraitParent must carry a SelectPortraitButton. The button whose
        // classData matches the random pick is clicked, and the class tab at the same child index
        // is selected.
        for(int i = 0; i < PortraitParent.childCount; i++)
        {
            var button = PortraitParent.GetChild(i).GetComponent<SelectPortraitButton>();
            if (button.classData == ClassCharacterList[randClass])
            {
                button.Clicked();
                ApplicationManager.instance.gameManager.playerManager.SelectedClass.SetActiveTab(i);
            }
        }
    }
    public void HideNPCDialog()
    {
        taskConversationPanel.gameObject.SetActive(false);
        conversationPanel.gameObject.SetActive(false);
    }

    public void ShowCreateCharacterScreen()
    {
        ApplicationManager.instance.gameManager.CreateCharacterScreen.transform.SetAsLastSibling();
    }

    public void SetAdventureConversationData(ConversationData data)
    {
        conversationPanel.SetConversationPanelData(data);
        conversationPanel.gameObject.SetActive(true);
    }
    
    
    public void SetSelectedItemSlot(InventoryItemButton slot = null)
    {
        // SelectedEquipmentItem fires before any panel state changes, even when no slot ends up
        // selected.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.SelectedEquipmentItem, null);
        // Indexes the party list by the shown character's fightIndex, so fightIndex is expected to
        // match that character's position in GetCharacters.
        Character currentCharacter = ApplicationManager.instance.gameManager.playerManager.GetCharacters()[CurrentShownCharacter.characterData.fightIndex];

        // The fallback order is the argument, then the previously selected button, then the shown
        // character's Weapon1 equipped slot.
        if (slot == null)
        {
            slot = currentSelectedInventoryButton;
        }
        if (slot == null)
        {
            slot = currentCharacter.EquippedSlots[ItemSlot.Weapon1].GetComponent<InventoryItemButton>();
        }
        if (slot != null)
        {
            SelectedItemInstance.transform.SetParent(slot.transform, false);
        }

        // Old affix rows are destroyed back to front. Destroy takes effect at the end of the
        // frame, so these rows and the new ones coexist until then.
        for (int i = AffixListTransform.childCount - 1; i >= 0; i--)
        {
            Destroy(AffixListTransform.GetChild(i).gameObject);
        }

        currentSelectedInventoryButton = slot;
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        
        // The three action buttons always point at the current slot. itemData is cleared when no
        // slot exists, so they never act on a stale item.
        removeButton.selectedButton = slot;
        equipButton.selectedButton = slot;
        salvageButton.selectedButton = slot;
 
        
        if (slot != null)
        {
            removeButton.itemData = slot.itemData;
            equipButton.itemData = slot.itemData;
            salvageButton.itemData = slot.itemData;
        }
        else
        {
            removeButton.itemData = null;
            equipButton.itemData = null;
            salvageButton.itemData = null;
        }

        // Resets the panel to the empty state first. The branches below re-enable only what the
        // selected item allows.
        ItemNameText.text = "Nothing Here";
        ImplicitText.text = " ";
        ItemNameText.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[0];
        removeButton.gameObject.SetActive(false);
        equipButton.gameObject.SetActive(false);
        salvageButton.gameObject.SetActive(false);
        ItemRequirementPanel.SetActive(false);

        // A selected slot holding no item keeps the "Nothing Here" state and shows no buttons.
        if (slot != null && slot.itemData != null)
        {
            if (slot.IsAnEquippedSlot)
            {
                // Unequipping is offered only while the inventory holds fewer than 20 items.
                if (ApplicationManager.instance.gameManager.playerManager.InventoryItems.Count < 20)
                {
                    removeButton.gameObject.SetActive(true);
                }
            }
            else
            {
                // The equip check fills errorMsg, and that text is shown in the requirement panel
                // when equipping is not allowed. Salvage is offered for any unequipped item either
                // way.
                string errorMsg;
                if (CurrentShownCharacter.CanEquipItem(slot.itemData, out errorMsg, true))
                {
                    equipButton.gameObject.SetActive(true);
                }
                else
                {
                    ItemRequirementPanel.SetActive(true);
                    ItemRequirementText.text = errorMsg;
                }
                salvageButton.gameObject.SetActive(true);
            }

            string[] words = new string[slot.itemData.itemNameWords.Length];
            int i = 0;
            foreach (var w in slot.itemData.itemNameWords)
            {
                words[i] =  Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(w));
                i++;
            }
            // The string[] is passed as the format's argument array, so {0} is the first localized
            // name word, {1} the second, and so on.
            ItemNameText.text = string.Format(slot.itemData.itemNameFormat, words);
            // Quality is treated as 1-based here, so quality 1 uses QualityColors[0], the same
            // color the empty state uses.
            ItemNameText.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[slot.itemData.Quality - 1];
            ImplicitText.text = slot.itemData.Offense + " ATK / " + slot.itemData.Defense + " DEF";
            ImplicitText.color = Color.white;
            // For an unequipped item, the ATK/DEF line is colored against the item in the same
            // slot. With both values equal it stays white.
            if (!slot.IsAnEquippedSlot)
            {
                var equippedItem = CurrentShownCharacter.GetEquippedItem(slot.itemData.slot);
                var dropItem = slot.itemData;
                if (equippedItem != null)
                {
                    if (dropItem.Offense > equippedItem.Offense)
                    {
                        ImplicitText.color = AffixBetterColor;
                    }
                    else if (dropItem.Offense < equippedItem.Offense)
                    {
                        ImplicitText.color = AffixWorseColor;
                    }
                    // The defense comparison runs second, so when defense differs it decides the
                    // color. Higher offense with lower defense ends as the worse color.
                    if (dropItem.Defense > equippedItem.Defense)
                    {
                        ImplicitText.color = AffixBetterColor;
                    }
                    else if (dropItem.Defense < equippedItem.Defense)
                    {
                        ImplicitText.color = AffixWorseColor;
                    }
                }
            }
            
            // Implicit stats and regular affixes get the same row treatment. Each row shows
            // rolledMaxValue as {0} and the localized stat name as {1} of displayFormat.
            foreach (var affixData in slot.itemData.implicitList)
            {
                var g = Instantiate(slot.AffixPrefab);
                g.transform.SetParent(AffixListTransform, false);
                var tmp = g.GetComponent<TextMeshProUGUI>();

                int j = 0;
                string[] implicitWords = new string[affixData.statData.words.Length];
                foreach (var w in affixData.statData.words)
                {
                    implicitWords[j] = Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(w));
                    j++;
                }
                tmp.text = string.Format(affixData.statData.displayFormat, affixData.rolledMaxValue, string.Format(affixData.statData.nameFormat, implicitWords));
                if (!slot.IsAnEquippedSlot)
                {
                    var equippedItem = CurrentShownCharacter.GetEquippedItem(slot.itemData.slot);
                    if (equippedItem != null)
                    {
                        // A row is recolored only when the equipped item has the same affixStat.
                        // Otherwise it keeps the prefab's text color.
                        if (equippedItem.affixes.ContainsKey(affixData.affixStat))
                        {
                            AffixData equippedAffix = equippedItem.affixes[affixData.affixStat];
                            tmp.color = Color.white;
                            if (affixData.rolledMaxValue > equippedAffix.rolledMaxValue)
                            {
                                tmp.color = AffixBetterColor;
                            }
                            else if (affixData.rolledMaxValue < equippedAffix.rolledMaxValue)
                            {
                                tmp.color = AffixWorseColor;
                            }
                        }
                    }
                }
            }
            // Same handling as the implicit rows above, including the comparison against the
            // equipped item's affixes dictionary.
            foreach (var affixData in slot.itemData.affixList)
            {
                var g = Instantiate(slot.AffixPrefab);
                g.transform.SetParent(AffixListTransform, false);
                var tmp = g.GetComponent<TextMeshProUGUI>();
                int j = 0;
                string[] implicitWords = new string[affixData.statData.words.Length];
                foreach (var w in affixData.statData.words)
                {
                    implicitWords[j] = Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(w));
                    j++;
                }
                tmp.text = string.Format(affixData.statData.displayFormat, affixData.rolledMaxValue, string.Format(affixData.statData.nameFormat, implicitWords));
                if (!slot.IsAnEquippedSlot)
                {
                    var equippedItem = CurrentShownCharacter.GetEquippedItem(slot.itemData.slot);
                    if (equippedItem != null)
                    {
                        if (equippedItem.affixes.ContainsKey(affixData.affixStat))
                        {
                            AffixData equippedAffix = equippedItem.affixes[affixData.affixStat];
                            tmp.color = Color.white;
                            if (affixData.rolledMaxValue > equippedAffix.rolledMaxValue)
                            {
                                tmp.color = AffixBetterColor;
                            }
                            else if (affixData.rolledMaxValue < equippedAffix.rolledMaxValue)
                            {
                                tmp.color = AffixWorseColor;
                            }
                        }
                    }
                }
            }
        }
    }

    public void RefreshCharacterDetail()
    {
        ShowCharacterDetail(CurrentShownCharacter);
    }

    private Character myCurrentCharacter;

    /// <summary>
    /// Lazily falls back to the first party member when unset, so the value stays null only while
    /// the party is empty. Setting null brings the fallback back on the next read.
    /// </summary>
    public Character CurrentShownCharacter
    {
        get
        {
            if (myCurrentCharacter == null)
            {
                List<Character> playerCharacters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
                if (playerCharacters != null && playerCharacters.Count >= 1)
                {
                    myCurrentCharacter = playerCharacters[0];
                }   
            }
            return myCurrentCharacter;
        }
        set { myCurrentCharacter = value; }
    }

    /// <summary>
    /// Set on the first successful ShowCharacterDetail. After that, a null character makes the
    /// method return without changes.
    /// </summary>
    private bool hasShownCharacterDetail = false;
    
    public void ShowCharacterDetail(Character character)
    {
        if (character == null)
        {
            // Only before any detail has been shown does a null argument pick the last party
            // member and reset the tabs.
            if (!hasShownCharacterDetail)
            {
                List<Character> newPlayerCharacters =
                    ApplicationManager.instance.gameManager.playerManager.GetCharacters();
                if (newPlayerCharacters.Count > 0 && CharacterDetailWindow != null)
                {
                    character = newPlayerCharacters[newPlayerCharacters.Count - 1];
                    Debug.Log(character);
                    // CharacterDetailWindow needs at least three children. Transform.GetChild
                    // throws on an out-of-range index instead of returning null.
                    Transform equipTab = CharacterDetailWindow.transform.GetChild(0);
                    Transform talentTab = CharacterDetailWindow.transform.GetChild(1);
                    Transform statTab = CharacterDetailWindow.transform.GetChild(2);
                    if (equipTab != null)
                    {
                        equipTab.gameObject.SetActive(true);
                        
                    }

                    if (talentTab != null)
                    {
                        talentTab.gameObject.SetActive(false);
                    }

                    if (statTab != null)
                    {
                        statTab.gameObject.SetActive(false);
                    }
                }
                else
                {
                    return;
                }   
                
            }
            else
            {
                // After the first show, a null request leaves the current detail untouched.
                return;
            }   
        }

        // The character must be set before SetSelectedItemSlot, which reads CurrentShownCharacter
        // for its fightIndex, equip checks and equipped-item comparisons.
        CurrentShownCharacter = character;
        CharacterPortraitTabs.SetActiveTab(character.characterData.fightIndex);
        hasShownCharacterDetail = true;
        character.ShowDetail();

        levelUpButton.UpdateValues();
        
        SetSelectedItemSlot();

        ApplicationManager.instance.gameManager.talentManager.LoadSelected();

        // Announced last, so listeners see the character, item panel and talents already updated.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.RefreshedCharacterDetail, null);
    }
    
    /// <summary>
    /// The key selects the localized header text. allowRevive shows or hides the revive row.
    /// </summary>
    public void ShowRetreatScreen(string key = "retreat_text", bool allowRevive = true)
    {
        GameMenu.gameObject.SetActive(false);
        RetreatPanel.gameObject.SetActive(true);
        RetreatPanel.SetAsLastSibling();

        var retreatScreen = RetreatPanel.GetComponent<RetreatAutoSelect>();
        retreatScreen.Header1Text.text = string.Format("{0}", ApplicationManager.instance.localizationManager.GetLocalizedValue(key));
        retreatScreen.ReviveRow.SetActive(allowRevive);
        var retreatOptions = ApplicationManager.instance.gameManager.routeManager.GetRetreatOptions();
        // Buttons are appended to RetreatButtons, which only HideRetreatScreen empties.
        foreach (var retreatOption in retreatOptions)
        {
            var button = Instantiate(RetreatButtonPrefab, RetreateButtonParent);
            var retreatButton = button.GetComponent<RetreatButton>();
            retreatButton.level = retreatOption;
            // Retreat options are zero-based levels shown one-based. Option 0 is labeled with the
            // localized "level" word followed by 1.
            retreatButton.levelText.text = string.Format("{0} {1}", ApplicationManager.instance.localizationManager.GetLocalizedValue("level"), (retreatOption + 1).ToString());
            RetreatButtons.Add(button);
        }

        retreatScreen.SetButtons(RetreatButtons);
    }

    public void HideRetreatScreen()
    {
        GameMenu.gameObject.SetActive(true);
        RetreatPanel.gameObject.SetActive(false);
        // Moving the panel to the first sibling puts it behind the other UI children again.
        RetreatPanel.SetAsFirstSibling();
        for (int i = RetreatButtons.Count - 1; i >= 0; i--)
        {
            Destroy(RetreatButtons[i]);
        }
        RetreatButtons.Clear();
    }

    public void SetText(string text)
    {
        AgentPanelText.text = text;
    }

    public void SpawnWord(Character c, Sprite s)
    {
        // Places the sprite 5 units below the character's party position. It is not pooled, unlike
        // the damage digits.
        Vector2 spot = ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[c.characterData.fightIndex] + new Vector2(0f, -5f);
        // Reseeds Unity's global generator from the frame count before drawing the offset. Every
        // later Random call continues from that seed.
        UnityEngine.Random.InitState(Time.frameCount);
        // Each axis gets an offset in roughly [-0.5, 0.5) around the spot.
        var pos = new Vector2(-.5f + UnityEngine.Random.value, -.5f + UnityEngine.Random.value) + spot;
        GameObject number = Instantiate(numberPrefab);
        number.transform.SetParent(damageNumberParent, false);
        number.GetComponent<SpriteRenderer>().sprite = s;
        CharacterAnimator anim = number.GetComponent<CharacterAnimator>();
        anim.SetPosition(new Vector3(pos.x, pos.y, 0));
        anim.BeginAnimation(1f);
    }

    public void SpawnDamageNumber(DamagingHit hit, int totalDmg, bool targetCreature)
    {
        // Nothing is spawned while catch-up time is active.
        if (ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
        {
            return;
        }
        var c = hit.character;
        var enemy = hit.creature;

        // hit.creature must be set even when the player takes the damage, because the default spot
        // is read from its formation slot before the override below.
        Vector2 spot = ApplicationManager.instance.gameManager.creatureManager.creatureFormation[enemy.creatureData.fightIndex] + new Vector2(0f, 5f);

        // overwritten depending on who should take damage - will start on player
        if (!targetCreature && c != null)
        {
            spot = ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[c.characterData.fightIndex] + new Vector2(0f, -5f);
        }
        
        string damageNumber = totalDmg.ToString();
        int i = 0;
        // The crit spacing is 0.25 × 1.2 = 0.3, multiplied by the 1.5 crit scale in the loop. A
        // crit of 123 puts its digits at x offsets 0, 0.45 and 0.9; a normal hit uses steps of
        // 0.25.
        var padding = 0.25f;
        if (hit.isCrit)
        {
            padding *= 1.2f;
        }
        
        // damage number always spawns slightly randomly around its spot, from the next values of the shared
        // random sequence, so the rolls after it (such as a kill's item drop) are not fixed by the hit
        var pos = new Vector2(-.5f + UnityEngine.Random.value, -.5f + UnityEngine.Random.value) + spot;
        
        // instantiate the damage number in the position for each digit
        
        foreach (var digitChar in damageNumber)
        {
            // Each character must be a digit 0-9. Any other character maps to a key NumberDict
            // does not contain.
            int digit = (int) Char.GetNumericValue(digitChar);
            Sprite s = NumberDict[digit];
            
            // Pooled objects may carry an earlier scale and position, so both are reset before
            // use.
            GameObject number = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(numberPrefab);
            number.transform.SetParent(damageNumberParent, false);
            number.transform.localScale = new Vector3(1,1,1);
            number.transform.localPosition = new Vector3(0,0,0);
            number.GetComponent<SpriteRenderer>().sprite = s;
            CharacterAnimator anim = number.GetComponent<CharacterAnimator>();
            
            // Crits are enlarged and red. Other hits use the color of their primary element.
            if (hit.isCrit)
            {
                number.transform.localScale = new Vector3(number.transform.localScale.x * 1.5f, number.transform.localScale.y * 1.5f, number.transform.localScale.z * 1.5f);
                number.GetComponent<SpriteRenderer>().color = Color.red;
            }
            else
            {
                number.GetComponent<SpriteRenderer>().color = GetColorForElement(hit.primaryElement);
            }
            anim.SetPosition(new Vector3(pos.x, pos.y, 0) + new Vector3(i * padding * number.transform.localScale.x, 0, 0));
            anim.BeginAnimation(1f);
            i++;
        }
    }

    public Color GetColorForElement(ElementType element)
    {
        if (element == ElementType.Physical)
        {
            return Color.white;
        }
        if (element == ElementType.Fire)
        {
            return new Color(1,.5f,0);
        }

        if (element == ElementType.Water)
        {
            return new Color(0,.7f,.95f);
        }

        if (element == ElementType.Electric)
        {
            return Color.yellow;
        }

        if (element == ElementType.Toxic)
        {
            return Color.green;
        }

        // Physical and any element not listed here fall back to white.
        return Color.white;
    }

    public void SpawnResourceExplosion(GameObject prefab, Vector3 pos, Transform _parent = null)
    {
        if (ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
        {
            return;
        }
        // Taken from the object pool. With worldPositionStays false, pos below is relative to
        // whichever parent was chosen.
        GameObject explosion = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(prefab);
        if (_parent != null)
        {
            explosion.transform.SetParent(_parent, false);
        }            
        else
        {
            explosion.transform.SetParent(resourceExplosionParent, false);
        }
        explosion.transform.localPosition = pos;
    }

    public void SetProgressBar(float amt, GameObject panel, RawImage progressImage)
    {
        // Keeps the image's current height and sets its width to amt times the panel width. With a
        // 200-wide panel and amt 0.35 the bar is 70 wide. sizeDelta equals the drawn width only
        // when the image's anchors are not stretched.
        var progressImageDefaultSize = progressImage.rectTransform.rect;
        var rt = panel.GetComponent<RectTransform>();
        var panelWidth = rt.rect.width;

        progressImage.GetComponent<RectTransform>().sizeDelta = new Vector2(amt * panelWidth,
            progressImageDefaultSize.height);       
    }

    public void ShakeScreen()
    {
        if (!ApplicationManager.instance.gameManager.catchUpTimeManager.activated)
        {
            ActionScreen.Activate();
        }
    }

    public void ShowCharacterCreateScreen()
    {
        // Activates the parent of the creation transform and brings it to the front.
        CharacterCreationTransform.parent.gameObject.SetActive(true);
        CharacterCreationTransform.parent.transform.SetAsLastSibling();
    }
    
    public void ShowZoneCompleteScreen(bool show = true)
    {
        ZoneCompletePanel.gameObject.SetActive(show);
    }
    
    /// <summary>
    /// Each word is localized and optionally capitalized. A word whose lookup returns
    /// missingTextString is used as the raw key, uncapitalized.
    /// </summary>
    public string GetLocalizedFormattedString(List<string> words, string format, bool capitalize = false)
    {
        int i = 0;
        string[] localizedWords = new string[words.Count];
        foreach (var w in words)
        {
            var locWord = ApplicationManager.instance.localizationManager.GetLocalizedValue(w);
            if (locWord != ApplicationManager.instance.localizationManager.missingTextString)
            {
                if (capitalize)
                {
                    locWord = Capitalize(locWord);
                }
            }
            else
            {
                locWord = w;
            }
            
            localizedWords[i] = locWord;
            i++;
        }

        // localizedWords fills the format's {0}, {1}… in the order of the input list.
        return string.Format(format, localizedWords);
    }
    
    public static string Capitalize(string input, bool all = false)
    {
        // Upper-cases only the first character and expects a non-empty input, since index 0 is
        // read directly.
        if (!all)
        {
            return input.ToCharArray()[0].ToString().ToUpper() + input.Substring(1);
        }

        // With all set, every space-separated word is capitalized and the words are rejoined with
        // single spaces.
        var words = input.Split(' ');
        string finalString = string.Empty;
        foreach (var word in words)
        {
            finalString = string.Format("{0} {1}", finalString.Trim(), Capitalize(word).Trim());
        }

        return finalString.Trim();
    }
    
    /// <summary>
    /// Values below 1000 print unchanged. 12345 becomes 12.345, then 12 after SetSigFigs, and
    /// prints as "12k".
    /// </summary>
    public static string abbreviate(int num)
    {
        string suffix = string.Empty;
        double scaled = num;

        if (num >= 1000)
        {
            scaled = (((float) num / 1000));
            suffix = "k";
        
            // Strictly above one million switches to millions. 1500000 gives 1.5 and prints
            // "1.5m".
            if (num > 1000000)
            {
                scaled = (((float) num / 1000000));
                suffix = "m";
            }

            scaled = SetSigFigs(scaled, 2);
        }
        
        return string.Format("{0}{1}", scaled.ToString(), suffix);
    }

    /// <summary>
    /// Rounds to the given number of significant figures. 0.004567 with 2 digits: scale is 0.01,
    /// 0.4567 rounds to 0.46, and the result is 0.0046.
    /// </summary>
    public static double SetSigFigs(double d, int digits)
    {
        // Zero returns early because Log10(0) is negative infinity.
        if (d == 0)
        {
            return 0;
        }

        // scale is the power of ten just above |d|, which puts d/scale in [0.1, 1). Decimal
        // Math.Round defaults to banker's rounding, so 0.125 at two places gives 0.12.
        decimal scale = (decimal)Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
        return (double)(scale * Math.Round((decimal)d / scale, digits));
    }
    
    /// <summary>
    /// Replaces each "[p]" marker with the platform line break, so "A[p]B" becomes two lines.
    /// </summary>
    public static string ParseFormatText(string s)
    {
        var display = s.Replace("[p]", Environment.NewLine);
        return display;
    }

    /// <summary>
    /// Only shows the panel and sets its text. Nothing in this class hides it again.
    /// </summary>
    public void ShowError(string msg)
    {
        ErrorMessagePanel.gameObject.SetActive(true);
        ErrorMessageText.text = msg;
    }

    public void EndSession()
    {
        // Clears the authenticated flag before returning to the menu.
        ApplicationManager.instance.isAuthenticated = false;
        ApplicationManager.instance.LoadMenu();
    }
    
    public void ShowMapZoneReward(LocationType locType)
    {
        // Locations without an entry in LocationRewards still get their localized name, but the
        // reward text is cleared.
        if (ApplicationManager.instance.gameManager.rewardManager.LocationRewards.ContainsKey(locType))
        {
            var rewards = ApplicationManager.instance.gameManager.rewardManager.LocationRewards[locType];
            var label = String.Empty;
            foreach (var reward in rewards.Keys)
            {
                // Each reward adds a line, and the text starts with a line break. Gold 5 and Wood
                // 3 give "\r\nGold - 5\r\nWood - 3", in the dictionary's key order.
                label = string.Format("{0}\r\n{1} - {2}", label, reward.ToString(), rewards[reward].ToString());
            }

            MapZoneRewardText.text = label;
            // The localization key is the lowercase enum name, so Grass is looked up as "grass".
            MapZoneRewardLabel.text = string.Format("{0}", ApplicationManager.instance.localizationManager.GetLocalizedValue(locType.ToString().ToLower()));   
        }
        else
        {
            MapZoneRewardLabel.text =  ApplicationManager.instance.localizationManager.GetLocalizedValue(locType.ToString().ToLower());
            MapZoneRewardText.text = String.Empty;
        }
        
        
    }
    
}
