using System.Collections.Generic;
using ElvaRia.Api.Responses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One hero of the party in the scene. Stats live in characterData; this component keeps the
/// equipment, the equipped ability, the fight animation and the hero's pieces of UI.
/// </summary>
public class Character : MonoBehaviour
{
    public CharacterData characterData;

    public Transform CharacterSpriteTransform;
    public SpriteRenderer CharacterSprite;
    public TrailRenderer CharacterTrail;

    // UI bound in LoadCharacter: the portrait tab, the equipped ability slot and the combat icon.
    public GameObject CharacterListItem;
    public GameObject AbilitySlot;
    public Image CurrentAbilitySprite;

    public Dictionary<ItemSlot, ItemData> EquippedItems = new Dictionary<ItemSlot, ItemData>();
    public Dictionary<ItemSlot, GameObject> EquippedSlots = new Dictionary<ItemSlot, GameObject>();
    public WeaponType weaponTypeEquipped;

    // Items in flight to or from the server during an equip or swap.
    public ItemData inventoryItemHold;
    public ItemData equippedItemHold;

    public AbilityData currentAbility;
    public bool abilityReady;

    public FightingState_CharacterAction ActionState;
    public FightingState_CharacterAttackLoop CharacterAttackLoop;
    public bool shouldAttack = true;

    public bool resting;
    public float restedAmt;

    /// <summary>
    /// The sprite leans this many degrees toward the target at the middle of a swing.
    /// </summary>
    public float swingAngle = 30f;
    public float hitFlashTime = 0.2f;

    private float attackTimer;
    private float attackTime;
    private float attackDirection = 1f;
    private float hitTimer;
    private WeaponHitAction meleeHit;
    private Dictionary<CharacterStatus, GameObject> buffEffects = new Dictionary<CharacterStatus, GameObject>();
    private Dictionary<CharacterStatus, float> buffTimers = new Dictionary<CharacterStatus, float>();

    /// <summary>
    /// The weapon type of the character's class, which also picks its ability list.
    /// </summary>
    private WeaponType ClassWeapon
    {
        get { return (WeaponType)((int)characterData.characterClass + 1); }
    }

    /// <summary>
    /// Food still needed for the next level: 10 × level² in total, less what was already fed.
    /// </summary>
    public int experienceRequiredThisLevel
    {
        get { return 10 * characterData.Level * characterData.Level - characterData.experience; }
    }

    public void LoadCharacter(ref CharacterData data)
    {
        characterData = data;
        EquippedItems = characterData.equippedBySlot;
        gameObject.name = characterData.characterName;
        UIManager uiManager = ApplicationManager.instance.gameManager.uiManager;

        // The equipment slots of the detail window are shared; each hero shows its items in them.
        foreach (InventoryItemButton slot in uiManager.SlotsPanel.GetComponentsInChildren<InventoryItemButton>(true))
        {
            if (slot.IsAnEquippedSlot)
            {
                EquippedSlots[slot.equippedSlot] = slot.gameObject;
            }
        }

        // Portrait tabs, ability slots and combat icons are indexed by fightIndex, like
        // PlayerManager's promote and demote.
        CharacterListItem = uiManager.CharacterPortraitTabs.Tabs[characterData.fightIndex];
        CharacterListItem.SetActive(true);
        CharacterListItem.GetComponent<CharacterDetailButton>().SetCharacter(this);
        CurrentAbilitySprite = uiManager.AbilityIconParentTransform.Find("AbilityButton" + characterData.fightIndex).GetComponent<Image>();

        AbilityManager abilityManager = ApplicationManager.instance.gameManager.abilityManager;
        AbilitySlot = Instantiate(ApplicationManager.instance.gameManager.playerManager.AbilitySlotPrefab);
        AbilitySlot.transform.SetParent(CharacterListItem.transform, false);
        AbilitySlot.GetComponent<EnablePanelButton>().Panel = abilityManager.SelectedAbilityPanel;
        AbilityItemButton abilityButton = AbilitySlot.GetComponent<AbilityItemButton>();
        abilityButton.IsAnEquippedSlot = true;
        abilityButton.init(abilityManager.SelectedAbilityItemButton.GetComponent<AbilityItemButton>());

        // The saved index points into the ability list of the class's weapon; -1 means none.
        List<Ability> abilityList;
        if (characterData.equippedAbilityIndex >= 0 && abilityManager.WeaponToAbilityListDict.TryGetValue(ClassWeapon, out abilityList)
            && characterData.equippedAbilityIndex < abilityList.Count)
        {
            SetAbility(abilityManager.AbilityDict[abilityList[characterData.equippedAbilityIndex]]);
        }
        else
        {
            abilityButton.SetAbilityData(null);
            CurrentAbilitySprite.sprite = null;
        }

        UpdateEquipment();
        ResetPosition();

        // A hero gets its starter weapon, helm and chest once; the drops come back equipped.
        if (characterData.gotFreeItem == 0)
        {
            characterData.gotFreeItem = 1;
            ApplicationManager.instance.serverManager.DropStarterWeapon(characterData, ApplicationManager.instance.gameManager.itemManager.OnGetItemDrop);
            Save();
        }
    }

    private void Update()
    {
        // Blank characters (not loaded) do nothing.
        if (characterData == null)
        {
            return;
        }

        DoStateModifiers();
        DoBuffEffects();

        if (attackTimer < attackTime)
        {
            attackTimer += Time.deltaTime;
            // Out and back: the lean peaks at half the swing and is gone when the swing ends.
            float progress = Mathf.Min(attackTimer / attackTime, 1f);
            float angle = swingAngle * attackDirection * (1f - Mathf.Abs(2f * progress - 1f));
            CharacterSpriteTransform.rotation = Quaternion.Euler(0f, 0f, angle);
        }

        if (hitTimer > 0)
        {
            hitTimer -= Time.deltaTime;
            CharacterSprite.color = hitTimer > 0 ? Color.red : Color.white;
        }
    }

    /// <summary>
    /// Ticks the hero's buffs and rebuilds ActiveBuffs from the ones still running, as PlayerManager
    /// does for party buffs. A running modifier that prevents action stops the hero attacking.
    /// </summary>
    private void DoStateModifiers()
    {
        if (characterData.stateModifiers.Count == 0 && characterData.ActiveBuffs.Count == 0)
        {
            return;
        }

        characterData.ActiveBuffs.Clear();
        shouldAttack = true;
        for (int i = characterData.stateModifiers.Count - 1; i >= 0; i--)
        {
            CharacterModifier mod = characterData.stateModifiers[i];
            mod.DoBehaviour();
            if (mod.behaviour != null && mod.behaviour.isComplete)
            {
                characterData.stateModifiers.RemoveAt(i);
                continue;
            }
            if (mod.preventsAction)
            {
                shouldAttack = false;
            }
            if (mod.type == CharacterStateModifierType.BUFF && !characterData.ActiveBuffs.ContainsKey(mod.buffStat))
            {
                characterData.ActiveBuffs.Add(mod.buffStat, mod.buffAmt);
            }
        }
        characterData.CalculateStats();
    }

    private void DoBuffEffects()
    {
        if (buffTimers.Count == 0)
        {
            return;
        }

        List<CharacterStatus> statuses = new List<CharacterStatus>(buffTimers.Keys);
        foreach (CharacterStatus status in statuses)
        {
            buffTimers[status] -= Time.deltaTime;
            if (buffTimers[status] <= 0)
            {
                Destroy(buffEffects[status]);
                buffEffects.Remove(status);
                buffTimers.Remove(status);
            }
        }
    }

    public void ResetPosition()
    {
        transform.localPosition = ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[characterData.fightIndex];
    }

    private void Save()
    {
        ApplicationManager.instance.serverManager.SaveCharacter(characterData.GetSaveData(), ApplicationManager.instance.serverManager.StandardCallback);
    }

    #region Detail
    public void ShowDetail()
    {
        foreach (KeyValuePair<ItemSlot, GameObject> slot in EquippedSlots)
        {
            InventoryItemButton button = slot.Value.GetComponent<InventoryItemButton>();
            ItemData item = GetEquippedItem(slot.Key);
            if (item != null)
            {
                button.SetItemData(item);
            }
            else
            {
                button.ClearData();
            }
        }
        ShowDetailInfo();
    }

    /// <summary>
    /// Recomputes the stats and writes them to the StatsText of the detail window's stat tab (child
    /// 2, as UIManager orders the tabs).
    /// </summary>
    public void ShowDetailInfo()
    {
        UpdateEquipment();
        CharacterData d = characterData;
        Transform statTab = ApplicationManager.instance.gameManager.uiManager.CharacterDetailWindow.transform.GetChild(2);
        statTab.Find("StatsText").GetComponent<TextMeshProUGUI>().text = string.Format(
            "{0}\nLevel {1} / {2}\nHealth {3} / {4}\nMana {5} / {6}\nOffense {7:0.#}  Defense {8:0.#}\nSpeed {9:0.##}\n" +
            "Crit {10:0%} x{11:0.##}  Dodge {12:0%}  Block {13:0%}\n" +
            "Strength {14}  Endurance {15}\nDexterity {16}  Agility {17}\nIntelligence {18}  Wisdom {19}\n" +
            "Attribute points {20}  Talent points {21}",
            d.characterName, d.Level, d.MaxLevel, Mathf.RoundToInt(d.Health), d.TotalHealth, Mathf.RoundToInt(d.Mana), d.TotalMana,
            d.Offense, d.Defense, d.Speed, d.CritChance, d.CritDamage, d.DodgeChance, d.BlockChance,
            d.Strength, d.Endurance, d.Dexterity, d.Agility, d.Intelligence, d.Wisdom, d.attributePoints, d.talentPoints);
    }

    private bool IsShown
    {
        get { return ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter == this; }
    }
    #endregion

    #region Leveling
    /// <summary>
    /// Feeds food as experience; every full 10 × level² levels the hero up, up to MaxLevel.
    /// </summary>
    public void AddExperience(int amount)
    {
        ApplicationManager.instance.gameManager.resourceManager.RemoveResources(ResourceType.Food, amount);
        characterData.experience += amount;
        while (characterData.Level < characterData.MaxLevel && experienceRequiredThisLevel <= 0)
        {
            characterData.experience = -experienceRequiredThisLevel;
            characterData.Level++;
        }
        UpdateEquipment();
        Save();
        if (IsShown)
        {
            ShowDetailInfo();
        }
    }

    public void IncreaseAttributeLevel(CharacterAttribute attribute)
    {
        characterData.IncreaseAttributeLevel(attribute);
        UpdateEquipment();
        Save();
        if (IsShown)
        {
            ShowDetailInfo();
        }
    }

    public void IncreaseTalentLevel(Talent talent)
    {
        characterData.IncreaseTalentLevel(talent);
        Save();
    }

    public void ResetTalents()
    {
        characterData.ResetTalents();
        Save();
    }

    public void UpgradeCottage(CottageCharacterIncrementor.CottageIncrementorType type)
    {
        characterData.cottageLevels[type] = characterData.cottageLevels[type] + 1;
        characterData.CalculateStats();
        Save();
    }
    #endregion

    #region Equipment
    public bool isSlotEmpty(ItemSlot slot)
    {
        return GetEquippedItem(slot) == null;
    }

    public ItemData GetEquippedItem(ItemSlot slot)
    {
        ItemData item;
        EquippedItems.TryGetValue(slot, out item);
        return item;
    }

    /// <summary>
    /// Checks level and attribute requirements; checkSlot also refuses a weapon the class cannot
    /// wield (items in the backpack are checked so, worn ones are not). reason says what is missing.
    /// </summary>
    public bool CanEquipItem(ItemData item, out string reason, bool checkSlot = false)
    {
        reason = string.Empty;
        LocalizationManager loc = ApplicationManager.instance.localizationManager;
        string required = UIManager.Capitalize(loc.GetLocalizedValue("required"), false);
        if (characterData.Level < item.LevelRequirement)
        {
            reason = string.Format("{0}: {1} {2}", required, UIManager.Capitalize(loc.GetLocalizedValue("level"), false), item.LevelRequirement);
        }
        else if (characterData.Strength < item.STR_Requirement)
        {
            reason = AttributeReason(required, item.STR_Requirement, CharacterAttribute.Strength);
        }
        else if (characterData.Dexterity < item.DEX_Requirement)
        {
            reason = AttributeReason(required, item.DEX_Requirement, CharacterAttribute.Dexterity);
        }
        else if (characterData.Intelligence < item.INT_Requirement)
        {
            reason = AttributeReason(required, item.INT_Requirement, CharacterAttribute.Intelligence);
        }
        else if (checkSlot && item.weaponType != WeaponType.None && item.weaponType != ClassWeapon)
        {
            reason = string.Format("{0}: {1}", required, UIManager.Capitalize(loc.GetLocalizedValue(ClassWeapon.ToString().ToLower()), false));
        }
        return reason.Length == 0;
    }

    private string AttributeReason(string required, int amount, CharacterAttribute attribute)
    {
        return string.Format("{0}: {1} {2}", required, amount,
            UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(attribute.ToString().ToLower()), false));
    }

    /// <summary>
    /// A ring goes to Ring2 when Ring1 is taken and Ring2 is free; every other item to its own slot.
    /// </summary>
    private ItemSlot EquipSlot(ItemData item)
    {
        if (item.slot == ItemSlot.Ring1 && !isSlotEmpty(ItemSlot.Ring1) && isSlotEmpty(ItemSlot.Ring2))
        {
            return ItemSlot.Ring2;
        }
        return item.slot;
    }

    /// <summary>
    /// Puts an item on the hero. fromServer marks items loaded with the hero: they raise no event and
    /// only redraw the slots, not the whole detail window.
    /// </summary>
    public void EquipItem(ItemData item, bool fromServer = false)
    {
        ItemSlot slot = EquipSlot(item);
        ItemData old = GetEquippedItem(slot);
        if (old != null)
        {
            characterData.equippedItems.Remove(old);
        }
        EquippedItems[slot] = item;
        characterData.equippedItems.Add(item);
        UpdateEquipment();

        if (!fromServer)
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.EquippedItem);
            if (IsShown)
            {
                ApplicationManager.instance.gameManager.uiManager.RefreshCharacterDetail();
            }
        }
        else if (IsShown)
        {
            ShowDetail();
        }
    }

    /// <summary>
    /// The server has moved the item from the backpack onto this hero.
    /// </summary>
    public void OnMovedItemToCharacter(ItemData item)
    {
        EquipItem(item);
    }

    /// <summary>
    /// The server has moved the worn item to the backpack: it leaves its slot and joins the mule.
    /// </summary>
    public void OnMovedItemToMule(ServerEventResponse result, ItemData item)
    {
        foreach (KeyValuePair<ItemSlot, ItemData> pair in EquippedItems)
        {
            if (pair.Value == item)
            {
                EquippedItems.Remove(pair.Key);
                break;
            }
        }
        characterData.equippedItems.Remove(item);
        UpdateEquipment();

        ApplicationManager.instance.gameManager.playerManager.AddItemToMule(item, null);
        if (IsShown)
        {
            ApplicationManager.instance.gameManager.uiManager.RefreshCharacterDetail();
        }
    }

    /// <summary>
    /// Recomputes the stats with every item on, then turns off the items whose requirements the
    /// hero no longer meets (their stats stop counting) and recomputes again.
    /// </summary>
    private void UpdateEquipment()
    {
        foreach (ItemData item in characterData.equippedItems)
        {
            item.isEnabled = true;
        }
        characterData.CalculateStats();

        bool changed = false;
        foreach (ItemData item in characterData.equippedItems)
        {
            string reason;
            item.isEnabled = CanEquipItem(item, out reason);
            changed |= !item.isEnabled;
        }
        if (changed)
        {
            characterData.CalculateStats();
        }

        ItemData weapon = GetEquippedItem(ItemSlot.Weapon);
        weaponTypeEquipped = weapon != null && weapon.isEnabled ? weapon.weaponType : WeaponType.None;
    }
    #endregion

    #region Abilities
    /// <summary>
    /// Abilities start at level 1 (stored 0); one that depends on another needs that one at
    /// dependedLevel. An empty ability slot has nothing to use.
    /// </summary>
    public bool CanUseAbility(AbilityData ability)
    {
        if (ability == null)
        {
            return false;
        }
        if (ability.abilityDependedOn == null)
        {
            return true;
        }
        return characterData.abilityLevels[ability.abilityDependedOn.ability] + 1 >= ability.dependedLevel;
    }

    public void EquipAbility(AbilityData ability)
    {
        SetAbility(ability);
        List<Ability> abilityList;
        characterData.equippedAbilityIndex = -1;
        if (ApplicationManager.instance.gameManager.abilityManager.WeaponToAbilityListDict.TryGetValue(ClassWeapon, out abilityList))
        {
            characterData.equippedAbilityIndex = abilityList.IndexOf(ability.ability);
        }
        Save();
    }

    private void SetAbility(AbilityData ability)
    {
        currentAbility = ability;
        characterData.CurrentAbility = ability.ability;
        abilityReady = true;
        CurrentAbilitySprite.sprite = ability.icon;
        AbilitySlot.GetComponent<AbilityItemButton>().SetAbilityData(ability);
    }
    #endregion

    #region Combat
    /// <summary>
    /// Starts a swing of the given length toward the creature at targetIndex; a near-zero time ends
    /// any swing at once.
    /// </summary>
    public void Attack(float time, int targetIndex)
    {
        attackTime = time;
        attackTimer = 0;
        Vector2 target = ApplicationManager.instance.gameManager.creatureManager.creatureFormation[targetIndex];
        attackDirection = target.x < transform.localPosition.x ? 1f : -1f;
    }

    public void DoMeleeHit(Creature creature)
    {
        if (meleeHit == null)
        {
            meleeHit = gameObject.AddComponent<WeaponHitAction>();
        }
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.swordHitAudioData);
        meleeHit.character = this;
        meleeHit.creature = creature;
        meleeHit.TapDmg = characterData.CurrentTapDamage;
        meleeHit.Init();
    }

    /// <summary>
    /// Ranged weapons shoot the ability manager's weapon projectile; it strikes on arrival.
    /// </summary>
    public void SpawnProjectile(Creature target)
    {
        AbilityManager abilityManager = ApplicationManager.instance.gameManager.abilityManager;
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.arrowShootAudioData);
        abilityManager.AimAndFireProjectile(this, target, abilityManager.GetProjectile(abilityManager.weaponProjectileData), abilityManager.weaponProjectileData);
    }

    /// <summary>
    /// Endurance softens every hit: each point takes off 1%, so Endurance 50 turns 150 into 100.
    /// </summary>
    public float DamageReduced(float damage)
    {
        return damage / (1f + characterData.Endurance * 0.01f);
    }

    public void TakeHit()
    {
        hitTimer = hitFlashTime;
        CharacterSprite.color = Color.red;
    }

    public void RemoveHealth(float amount)
    {
        characterData.Health = Mathf.Max(0, characterData.Health - amount);
    }

    public void AddHealth(float amount)
    {
        characterData.Health = Mathf.Min(characterData.TotalHealth, characterData.Health + amount);
    }

    public void AddMana(float amount)
    {
        characterData.Mana = Mathf.Min(characterData.TotalMana, characterData.Mana + amount);
    }

    /// <summary>
    /// Shows the effect on the hero for duration seconds; the same status again restarts its time.
    /// </summary>
    public void AddBuffEffect(CharacterStatus status, GameObject effectPrefab, float duration)
    {
        if (!buffEffects.ContainsKey(status))
        {
            buffEffects[status] = Instantiate(effectPrefab, transform);
        }
        buffTimers[status] = duration;
    }
    #endregion

    #region Leaving
    /// <summary>
    /// The hero leaves the party for good: the server forgets it and its object goes.
    /// </summary>
    public void Dismiss()
    {
        ApplicationManager.instance.serverManager.DismissCharacter(characterData.characterId);
        ReleaseUI();
        Destroy(gameObject);
    }

    /// <summary>
    /// On prestige the party is rebuilt; the hero gives back its tab, ability slot and combat icon.
    /// </summary>
    public void Prestige()
    {
        ReleaseUI();
    }

    private void ReleaseUI()
    {
        CharacterListItem.GetComponent<CharacterDetailButton>().SetCharacter(null);
        CharacterListItem.SetActive(false);
        Destroy(AbilitySlot);
        CurrentAbilitySprite.sprite = null;
    }
    #endregion
}
