/*
 * Builds, restores and changes game items on the client and sends their rolled affixes to the
 * server. Awake files the inspector item catalogue into TieredItems by type, tier and slot and
 * numbers the affix lists. Every later lookup depends on those positions, because saved items
 * carry a tier index and affix indices that are resolved against them. Server drops and crafts
 * come back through OnGetItemDrop, which turns the response into an item and either equips it on a
 * named character or sends it to the mule. Items with stored affixes are rebuilt from those
 * records; items without them are rolled by CreateItemOfType and their rolls saved back. The add,
 * remove, randomize and quality methods edit an existing item in place, then resave its affixes,
 * refresh the shown character and raise ModifiedItem.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ElvaRia.Api.Responses;
using TMPro;
using UnityEngine.UI;


/// <summary>
/// Most public methods reach the server, player, audio, UI and listener managers through
/// ApplicationManager.instance, so those must exist whenever these methods run.
/// </summary>
public class ItemManager : MonoBehaviour
{

    /// <summary>
    /// Each of these three maps gives, for one of the five elements filled in Awake, the stat used
    /// for increased damage, flat damage or resistance; an element not added in Awake has no entry.
    /// </summary>
    public Dictionary<ElementType, AffixStat> IncreasedDamageStatAffixByElement = new Dictionary<ElementType, AffixStat>();
    public Dictionary<ElementType, AffixStat> FlatDamageStatAffixByElement = new Dictionary<ElementType, AffixStat>();
    public Dictionary<ElementType, AffixStat> ResistanceStatAffixByElement = new Dictionary<ElementType, AffixStat>();
    public List<Color> QualityColors;
    /// <summary>
    /// Awake sets each entry's affixIndex to its position in these lists, and saved affix records
    /// are looked up by that position, so reordering a list changes which stat a stored item loads
    /// with.
    /// </summary>
    public List<AffixStatData> prefixList;
    public List<AffixStatData> suffixList;
    public List<AffixStatData> implixitList;

    /// <summary>
    /// Catalogue of base items, filed into TieredItems in Awake; each entry's itemTier must be 1 to
    /// 4, since only those tiers get buckets and any other value throws there.
    /// </summary>
    public List<ItemData> ItemList = new List<ItemData>();
    public List<ItemData> HeadItems = new List<ItemData>();
    public List<ItemData> ChestItems = new List<ItemData>();
    public List<ItemData> GloveItems = new List<ItemData>();
    public List<ItemData> BootItems = new List<ItemData>();
    public List<ItemData> RingItems = new List<ItemData>();
    public List<ItemData> AmuletItems = new List<ItemData>();
    public List<ItemData> Weapon1Items = new List<ItemData>();
    public List<ItemData> Weapon2Items = new List<ItemData>();
    public List<ItemData> CapeItems = new List<ItemData>();

    public Color SuccessColor;
    public Color FailColor;

    public GameObject ItemsFoundCallToAction;
    public TextMeshProUGUI ItemsFoundCallToActionText;
    public AudioData lootSound;

    /// <summary>
    /// Keyed by item type, then tier, then slot; the position of an entry in its slot list is its
    /// tieredSlotIndex, and stored itemTierIndex values are resolved against these same lists.
    /// </summary>
    public Dictionary<ItemType, Dictionary<int, Dictionary<ItemSlot, List<ItemData>>>> TieredItems =
            new Dictionary<ItemType, Dictionary<int, Dictionary<ItemSlot, List<ItemData>>>>();

    /// <summary>
    /// Must run before any item is built, since every build path reads TieredItems and the affix
    /// indices set here.
    /// </summary>
    private void Awake()
    {
        IncreasedDamageStatAffixByElement.Add(ElementType.Physical, AffixStat.incPhysicalDmg);
        IncreasedDamageStatAffixByElement.Add(ElementType.Fire, AffixStat.incFireDmg);
        IncreasedDamageStatAffixByElement.Add(ElementType.Water, AffixStat.incWaterDmg);
        IncreasedDamageStatAffixByElement.Add(ElementType.Electric, AffixStat.incElectricDmg);
        IncreasedDamageStatAffixByElement.Add(ElementType.Toxic, AffixStat.incToxicDmg);

        FlatDamageStatAffixByElement.Add(ElementType.Physical, AffixStat.physicalDmg);
        FlatDamageStatAffixByElement.Add(ElementType.Fire, AffixStat.fireDmg);
        FlatDamageStatAffixByElement.Add(ElementType.Water, AffixStat.waterDmg);
        FlatDamageStatAffixByElement.Add(ElementType.Electric, AffixStat.electricDmg);
        FlatDamageStatAffixByElement.Add(ElementType.Toxic, AffixStat.toxicDmg);

        ResistanceStatAffixByElement.Add(ElementType.Physical, AffixStat.physicalResist);
        ResistanceStatAffixByElement.Add(ElementType.Fire, AffixStat.fireResist);
        ResistanceStatAffixByElement.Add(ElementType.Water, AffixStat.waterResist);
        ResistanceStatAffixByElement.Add(ElementType.Electric, AffixStat.electricResist);
        ResistanceStatAffixByElement.Add(ElementType.Toxic, AffixStat.toxicResist);

        // Only tiers 1 to 4 exist for either type; a tier outside that range makes any later
        // TieredItems lookup throw KeyNotFoundException.
        TieredItems.Add(ItemType.Standard, new Dictionary<int, Dictionary<ItemSlot, List<ItemData>>>());
        TieredItems[ItemType.Standard].Add(1, new Dictionary<ItemSlot, List<ItemData>>());
        TieredItems[ItemType.Standard].Add(2, new Dictionary<ItemSlot, List<ItemData>>());
        TieredItems[ItemType.Standard].Add(3, new Dictionary<ItemSlot, List<ItemData>>());
        TieredItems[ItemType.Standard].Add(4, new Dictionary<ItemSlot, List<ItemData>>());

        TieredItems.Add(ItemType.Unique, new Dictionary<int, Dictionary<ItemSlot, List<ItemData>>>());
        TieredItems[ItemType.Unique].Add(1, new Dictionary<ItemSlot, List<ItemData>>());
        TieredItems[ItemType.Unique].Add(2, new Dictionary<ItemSlot, List<ItemData>>());
        TieredItems[ItemType.Unique].Add(3, new Dictionary<ItemSlot, List<ItemData>>());
        TieredItems[ItemType.Unique].Add(4, new Dictionary<ItemSlot, List<ItemData>>());

        // Slot buckets are created only when a catalogue item needs one, so a tier with no item
        // for a slot has no key for it, which is what GetItemTier tests.
        for (int i = 0; i < ItemList.Count; i++)
        {
            ItemList[i].baseItemIndex = i;
            if (!TieredItems[ItemList[i].itemType][ItemList[i].itemTier].ContainsKey(ItemList[i].slot))
            {
                TieredItems[ItemList[i].itemType][ItemList[i].itemTier].Add(ItemList[i].slot, new List<ItemData>());
            }
            // tieredSlotIndex is read before the Add, so it is the item's zero-based position in
            // its bucket: the first item gets 0, the second 1.
            ItemList[i].tieredSlotIndex = TieredItems[ItemList[i].itemType][ItemList[i].itemTier][ItemList[i].slot].Count;
            TieredItems[ItemList[i].itemType][ItemList[i].itemTier][ItemList[i].slot].Add(ItemList[i]);
        }

        // These positions are the indices that saved affix records store and that the rebuild
        // methods read back.
        for (int i = 0; i < prefixList.Count; i++)
        {
            prefixList[i].affixIndex = i;
        }
        for (int i = 0; i < suffixList.Count; i++)
        {
            suffixList[i].affixIndex = i;
        }
        for (int i = 0; i < implixitList.Count; i++)
        {
            implixitList[i].affixIndex = i;
        }

    }

    /// <summary>
    /// Counts loot shown in the call-to-action banner since the last ResetNewItemCount.
    /// </summary>
    public int currentNewItemCount;

    public void ResetNewItemCount()
    {
        currentNewItemCount = 0;
    }

    /// <summary>
    /// Returns null when the response has no DroppedItem; otherwise the item is rolled and its
    /// affixes sent to the server before it is returned.
    /// </summary>
    public ItemData ReadItemResponse(ServerEventResponse response)
    {
        GameSparks.Core.GSData droppedItem = response.ScriptData.GetGSData("DroppedItem");

        if (droppedItem != null)
        {
            Debug.Log("Item Not Null");

            return GenerateAndSaveItem(droppedItem);
        }

        return null;
    }

    /// <summary>
    /// Default callback for drops and crafts; a non-empty characterId in the drop means equip on
    /// that character, anything else sends the item to the mule.
    /// </summary>
    public void OnGetItemDrop(ServerEventResponse response)
    {
        Debug.Log("OnGetItemDrop");
        ItemData newItem = ReadItemResponse(response);
        if (newItem != null)
        {
            // Read again because ReadItemResponse returns only the built item, not the raw record
            // that holds characterId.
            GameSparks.Core.GSData droppedItem = response.ScriptData.GetGSData("DroppedItem");
            
            var charId = droppedItem.GetString("characterId");

            Debug.Log("GOT ITEM DROP");

            if(charId != null && charId.Length > 0)
            {
                Debug.Log("EQUIP ITEM DROP");
                // The first character whose id matches gets the item; if none matches, the item is
                // neither equipped nor put in the mule.
                foreach (Character chara in ApplicationManager.instance.gameManager.playerManager.GetCharacters())
                {
                    if (chara.characterData.characterId == charId)
                    {
                        chara.EquipItem(newItem);
                        break;
                    }
                }
            }
            else
            {
                Debug.Log("MULE ITEM DROP");

                ApplicationManager.instance.gameManager.playerManager.AddItemToMule(newItem);
            }
        }
    }

    /// <summary>
    /// The slot defaults to None; the server replies through OnGetItemDrop.
    /// </summary>
    public void CraftItem(int tier, ItemSlot slot = ItemSlot.None)
    {
        ApplicationManager.instance.serverManager.CraftItem(tier, slot, OnGetItemDrop);
    }

    /// <summary>
    /// A call with no arguments binds to this overload rather than the optional-parameter one
    /// below, since C# prefers the candidate that needs no default values.
    /// </summary>
    public void GetRandomItem()
    {
        ApplicationManager.instance.serverManager.DropItem(ApplicationManager.instance.gameManager.locationManager.currentLevel, OnGetItemDrop);

        // The banner updates as soon as the request is sent, before the server answers.
        AddNewItemFound();
    }


    /// <summary>
    /// With no callback the reply goes to OnGetItemDrop; a given callback replaces it entirely, so
    /// that caller must handle equipping or muling itself.
    /// </summary>
    public void GetRandomItem(Action<ServerEventResponse> callback = null)
    {
        Debug.Log("GetRandomItem");

        if(callback == null)
        {
            ApplicationManager.instance.serverManager.DropItem(ApplicationManager.instance.gameManager.locationManager.currentLevel, OnGetItemDrop);
        }else
        {
            ApplicationManager.instance.serverManager.DropItem(ApplicationManager.instance.gameManager.locationManager.currentLevel, callback);
        }
        AddNewItemFound();
    }

    public void AddNewItemFound()
    {
        Debug.Log("AddNewItemFound");

        ItemsFoundCallToAction.SetActive(true);
        // Twenty inventory items counts as full: the banner shows the capitalised localised "full"
        // text and neither the counter nor the loot sound changes.
        if(ApplicationManager.instance.gameManager.playerManager.InventoryItems.Count >= 20)
        {
            ItemsFoundCallToActionText.text = string.Format("{0}", UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("full"), false));
        }else
        {
            ApplicationManager.instance.audioManager.PlaySound(lootSound);
            currentNewItemCount++;
            // Example: with the counter at 2, this call makes it 3 and the text reads "+3"
            // followed by the localised "items" word.
            ItemsFoundCallToActionText.text = string.Format("+{0} {1}", currentNewItemCount.ToString(), ApplicationManager.instance.localizationManager.GetLocalizedValue("items"));
        }
    }

    public ItemData GetItemDataFromMasterItemSaveData(MasterItemSaveData masterItem)
    {
        // A record with no affix list has never been rolled, so a fresh item is rolled and its
        // affixes saved instead of restored.
        if(masterItem.affixList == null)
        {
            return GenerateAndSaveItem(masterItem);
        }

        ItemSlot slot = (ItemSlot)masterItem.itemSlot;
        string baseItemId = masterItem.itemId;
        // Type, tier and quality all come from the characters of itemId; see GetItemType,
        // GetItemTier and GetItemQuality.
        ItemType itemType = GetItemType(baseItemId);
        int tier = GetItemTier(baseItemId, slot);
        int quality = GetItemQuality(baseItemId);
        int tierIndex = masterItem.itemTierIndex;

        ItemData tieredItemCopy = ScriptableObject.CreateInstance<ItemData>();
        // A unique base is used only when its tier, slot and the stored index all exist in the
        // Unique buckets; otherwise the standard entry at the same tier, slot and index is the
        // base.
        if (itemType == ItemType.Unique && TieredItems[itemType].ContainsKey(tier) && TieredItems[itemType][tier].ContainsKey(slot) && TieredItems[itemType][tier][slot].Count > tierIndex)
        {
            tieredItemCopy = TieredItems[itemType][tier][slot][tierIndex];
        }
        else
        {
            if (itemType == ItemType.Unique)
            {
                // The fallback drops quality to 1 and rewrites "Q" plus the old quality as "Q1" in
                // the id, so "Q4" becomes "Q1"; the leading letter is left as it was.
                baseItemId = baseItemId.Replace("Q" + quality, "Q1");
                quality = 1;
            }
            // There is no further fallback: a standard bucket without this slot, or an index past
            // its end, throws here.
            tieredItemCopy = TieredItems[ItemType.Standard][tier][slot][tierIndex];
        }

        ItemData itemReturn = ScriptableObject.CreateInstance<ItemData>();
        
        itemReturn.itemId = baseItemId;
        itemReturn.itemInstanceId = masterItem.itemInstanceId;

        // init receives the catalogue entry as its base; Quality is assigned after it so the
        // quality read from the id is the one kept.
        itemReturn.init(tieredItemCopy);
        
        itemReturn.Quality = quality;

        if (masterItem.implicitList != null)
        {
            foreach (AffixSaveData savedAffix in masterItem.implicitList)
            {
                AffixData aff = ScriptableObject.CreateInstance<AffixData>();
                // Only records flagged implixit are read from the implicit list; entries with
                // other flags there are ignored.
                if (savedAffix.prefixSuffix == PrefixOrSuffix.implixit)
                {
                    int index = savedAffix.affixIndex;
                    // A stored index past the end of implixitList is skipped, so an affix whose
                    // list entry no longer exists is dropped without notice.
                    if (implixitList.Count > index)
                    {
                        aff.statData = implixitList[index];
                    }
                    else
                    {
                        continue;
                    }
                    
                    aff.init(tier, (int)savedAffix.maxRoll);

                    // If two records name the same stat, the first one kept wins and later ones
                    // are discarded.
                    if (!itemReturn.implicits.ContainsKey(aff.statData.affixStat))
                    {
                        itemReturn.implicits.Add(aff.statData.affixStat, aff);
                        itemReturn.implicitList.Add(aff);
                    }
                }
            }
        }

        foreach (AffixSaveData savedAffix in masterItem.affixList)
        {
            AffixData aff = ScriptableObject.CreateInstance<AffixData>();

            // Any flag other than prefix, implixit included, is looked up in suffixList.
            if (savedAffix.prefixSuffix == PrefixOrSuffix.prefix)
            {
                int index = savedAffix.affixIndex;
                if (prefixList.Count > index)
                {
                    aff.statData = prefixList[index];
                }
                else
                {
                    continue;
                }
            }
            else
            {
                int index = savedAffix.affixIndex;
                if (suffixList.Count > index)
                {
                    aff.statData = suffixList[index];
                }
                else
                {
                    continue;
                }

            }
            aff.init(tier, (int)savedAffix.maxRoll);

            if (!itemReturn.affixes.ContainsKey(aff.statData.affixStat))
            {
                itemReturn.affixes.Add(aff.statData.affixStat, aff);
                itemReturn.affixList.Add(aff);
            }
        }

        return itemReturn;
    }

    /// <summary>
    /// Same rebuild as GetItemDataFromMasterItemSaveData, but every field is read by name from a
    /// server document, so the two must be changed together.
    /// </summary>
    public ItemData GetItemDataFromServerInstance(GameSparks.Core.GSData itemInstance)
    {
        if(itemInstance.GetGSDataList("affixList") == null)
        {
            return GenerateAndSaveItem(itemInstance);
        }

        ItemSlot slot = (ItemSlot)itemInstance.GetInt("itemSlot");
        string baseItemId = itemInstance.GetString("itemId");
        ItemType itemType = GetItemType(baseItemId);
        int tier = GetItemTier(baseItemId, slot);
        int quality = GetItemQuality(baseItemId);
        int tierIndex = (int)itemInstance.GetInt("itemTierIndex");

        ItemData tieredItemCopy = ScriptableObject.CreateInstance<ItemData>();
        if (itemType == ItemType.Unique && TieredItems[itemType].ContainsKey(tier) && TieredItems[itemType][tier].ContainsKey(slot) && TieredItems[itemType][tier][slot].Count > tierIndex)
        {
            tieredItemCopy = TieredItems[itemType][tier][slot][tierIndex];
        } else
        {
            if(itemType == ItemType.Unique)
            {
                baseItemId = baseItemId.Replace("Q" + quality, "Q1");
                quality = 1;
            }
            tieredItemCopy = TieredItems[ItemType.Standard][tier][slot][tierIndex];
        }
        
        ItemData itemReturn = ScriptableObject.CreateInstance<ItemData>();

        itemReturn.itemId = baseItemId;
        // The instance id is the "$oid" string nested under "_id", the same field
        // GetItemDataFromInstanceId reads.
        itemReturn.itemInstanceId = itemInstance.GetGSData("_id").GetString("$oid");

        itemReturn.init(tieredItemCopy);

        itemReturn.Quality = quality;

        List<GameSparks.Core.GSData> implicitData = itemInstance.GetGSDataList("implicitList");
        if (implicitData != null)
        {
            foreach (GameSparks.Core.GSData itemGSData in implicitData)
            {
                AffixData aff = ScriptableObject.CreateInstance<AffixData>();
                
                // prefixSuffix is stored as the enum's integer value, so reordering PrefixOrSuffix
                // would change how stored records load.
                PrefixOrSuffix po = (PrefixOrSuffix)itemGSData.GetInt("prefixSuffix");
                if (po == PrefixOrSuffix.implixit)
                {
                    int index = (int)itemGSData.GetInt("affixIndex");
                    if(implixitList.Count > index)
                    {
                        aff.statData = implixitList[index];
                    }else
                    {
                        continue;
                    }
                    aff.init(tier, (int)itemGSData.GetInt("maxRoll"));

                    if (!itemReturn.implicits.ContainsKey(aff.statData.affixStat))
                    {
                        itemReturn.implicits.Add(aff.statData.affixStat, aff);
                        itemReturn.implicitList.Add(aff);
                    }
                }
            }
        }

        foreach (GameSparks.Core.GSData itemGSData in itemInstance.GetGSDataList("affixList"))
        {
            AffixData aff = ScriptableObject.CreateInstance<AffixData>();
            
            PrefixOrSuffix ps = (PrefixOrSuffix)itemGSData.GetInt("prefixSuffix");
            if (ps == PrefixOrSuffix.prefix)
            {
                int index = (int)itemGSData.GetInt("affixIndex");
                if(prefixList.Count > index)
                {
                    aff.statData = prefixList[index];
                }else
                {
                    continue;
                }
            }else
            {
                int index = (int)itemGSData.GetInt("affixIndex");
                if (suffixList.Count > index)
                {
                    aff.statData = suffixList[index];
                } else
                {
                    continue;
                }

            }
            aff.init(tier, (int)itemGSData.GetInt("maxRoll"));

            if (!itemReturn.affixes.ContainsKey(aff.statData.affixStat))
            {
                itemReturn.affixes.Add(aff.statData.affixStat, aff);
                itemReturn.affixList.Add(aff);
            }
        }

        return itemReturn;
    }

    /// <summary>
    /// Rolls a new item from a server document and sends its implicits and affixes, in list order,
    /// to the server; the item is returned without waiting for that save.
    /// </summary>
    public ItemData GenerateAndSaveItem(GameSparks.Core.GSData item)
    {
        ItemData itemReturn = GetItemDataFromInstanceId(item);
        
        AffixSaveData[] implicitList = new AffixSaveData[itemReturn.implicitList.Count];
        int i = 0;
        foreach (AffixData affix in itemReturn.implicitList)
        {
            implicitList[i] = affix.GetAffixSaveData();
            i++;
        }

        AffixSaveData[] affixList = new AffixSaveData[itemReturn.affixList.Count];
        i = 0;
        foreach (AffixData affix in itemReturn.affixList)
        {
            affixList[i] = affix.GetAffixSaveData();
            i++;
        }

        ApplicationManager.instance.serverManager.SaveItemAffixes(itemReturn, affixList, implicitList);

        return itemReturn;
    }

    /// <summary>
    /// Same as the overload above but for a local save record; both roll through
    /// GetItemDataFromInstanceId and CreateItemOfType.
    /// </summary>
    public ItemData GenerateAndSaveItem(MasterItemSaveData item)
    {
        ItemData itemReturn = GetItemDataFromInstanceId(item);

        AffixSaveData[] implicitList = new AffixSaveData[itemReturn.implicitList.Count];
        int i = 0;
        foreach (AffixData affix in itemReturn.implicitList)
        {
            implicitList[i] = affix.GetAffixSaveData();
            i++;
        }

        AffixSaveData[] affixList = new AffixSaveData[itemReturn.affixList.Count];
        i = 0;
        foreach (AffixData affix in itemReturn.affixList)
        {
            affixList[i] = affix.GetAffixSaveData();
            i++;
        }

        ApplicationManager.instance.serverManager.SaveItemAffixes(itemReturn, affixList, implicitList);

        return itemReturn;
    }

    /// <summary>
    /// Quality is read from the id after every "Item" is removed. Example: "T2Q3Item" becomes
    /// "T2Q3", length 4, quality 3; "T2Q12Item" becomes "T2Q12", length 5, quality 12.
    /// </summary>
    public int GetItemQuality(string itemId)
    {
        char[] itemIdChar = itemId.Replace("Item", string.Empty).ToCharArray();
        int qual;
        // Only a length of exactly 5 reads two digits; any other length reads one digit at
        // position 3, and a non-digit there makes int.Parse throw.
        if (itemIdChar.Length == 5)
        {
            qual = int.Parse(itemIdChar[3].ToString() + itemIdChar[4].ToString());
        }
        else
        {
            qual = int.Parse(itemIdChar[3].ToString());
        }
        return qual;
    }

    /// <summary>
    /// Takes the single digit after the first character, so tiers above 9 cannot be written, and a
    /// digit other than 1 to 4 throws at the TieredItems lookup.
    /// </summary>
    public int GetItemTier(string itemId, ItemSlot slot)
    {
        char[] itemIdChar = itemId.Replace("Item", string.Empty).ToCharArray();
        Debug.Log("Get Item Tier: " + itemId);
        int tier = int.Parse(itemIdChar[1].ToString());
        // Checks only Standard buckets, even for unique ids. Example: tier 3 with no bucket for
        // the slot tries 2; if 2 also lacks it, tier is clamped to 1 and returned without a check.
        while(!TieredItems[ItemType.Standard][tier].ContainsKey(slot))
        {
            tier--;
            if(tier <= 1)
            {
                tier = 1;
                break;
            }
        }
        return tier;
    }

    /// <summary>
    /// Only a leading "T" marks a standard item; any other first character is treated as unique,
    /// and an empty id throws.
    /// </summary>
    public ItemType GetItemType(string itemId)
    {
        if (itemId.ToCharArray()[0] == 'T')
        {
            return ItemType.Standard;
        } else
        {
            return ItemType.Unique;
        }
    }

    /// <summary>
    /// Gathers id, slot, tier and quality from a server document and hands them to CreateItemOfType
    /// to roll affixes.
    /// </summary>
    public ItemData GetItemDataFromInstanceId(GameSparks.Core.GSData item)
    {
        string itemInstanceId = item.GetGSData("_id").GetString("$oid");
        string itemId = item.GetString("itemId");

        Debug.Log("instanceId: " + itemInstanceId);
        Debug.Log("ItemId: " + itemId);

        // -1 means no stored index, which makes CreateItemOfType pick one at random.
        int tierIndex = -1;

        if (item.ContainsKey("itemTierIndex"))
        {
            tierIndex = (int)item.GetInt("itemTierIndex");
            Debug.Log("itemTierIndex: " + tierIndex);
        }

        ItemSlot slot;

        if(item.ContainsKey("itemSlot"))
        {
            slot = (ItemSlot)item.GetInt("itemSlot");
            Debug.Log("itemSlot: " + slot);
        }else
        {
            // Seeds Unity's shared generator from the frame count, so slot draws in the same frame
            // repeat; CreateItemOfType reseeds it before its own rolls.
            UnityEngine.Random.InitState(Time.frameCount);
            // The int overload of Random.Range excludes its upper bound, so the drawn integer runs
            // from 0 to the number of ItemSlot values minus two.
            slot = ((ItemSlot)(UnityEngine.Random.Range(0, System.Enum.GetValues(typeof(ItemSlot)).GetLength(0) - 1)));
        }
        // Both ring slots share the Ring1 catalogue buckets, so Ring2 is treated as Ring1 for the
        // lookup and for the new item.
        if (slot == ItemSlot.Ring2)
        {
            slot = ItemSlot.Ring1;
        }

        int tier = GetItemTier(itemId, slot);

        int itemQuality = GetItemQuality(itemId);

        return CreateItemOfType(itemInstanceId, itemId, slot, 0, itemQuality, tier, tierIndex);
    }

    /// <summary>
    /// Same path as the server overload but from a local record, where a negative itemSlot means
    /// none was stored and the stored tier index is always forwarded.
    /// </summary>
    public ItemData GetItemDataFromInstanceId(MasterItemSaveData item)
    {
        string itemInstanceId = item.itemInstanceId;
        string itemId = item.itemId;

        int tierIndex = item.itemTierIndex;
        
        ItemSlot slot;

        if (item.itemSlot >= 0)
        {
            slot = (ItemSlot)item.itemSlot;
        }
        else
        {
            UnityEngine.Random.InitState(Time.frameCount);
            slot = ((ItemSlot)(UnityEngine.Random.Range(0, System.Enum.GetValues(typeof(ItemSlot)).GetLength(0) - 1)));
        }
        if (slot == ItemSlot.Ring2)
        {
            slot = ItemSlot.Ring1;
        }

        int tier = GetItemTier(itemId, slot);

        int itemQuality = GetItemQuality(itemId);

        return CreateItemOfType(itemInstanceId, itemId, slot, 0, itemQuality, tier, tierIndex);
    }

    /// <summary>
    /// Rolls a new item: picks a catalogue base by tier, slot and index, copies it into a fresh
    /// instance, sets quality, adds the base's implicits, then adds every affix for uniques or
    /// random ones for standard items.
    /// </summary>
    private ItemData CreateItemOfType(string itemInstanceId, string itemId, ItemSlot slot, int spendAmt = 0, int setQuality = -1, int setTier = -1, int setTierIndex = -1)
    {
        ItemType itemType = GetItemType(itemId);

        // Reseeds from the clock: ticks divided by 4 and cast to int, which keeps the low 32 bits;
        // calls that read the same tick value get the same seed and so the same rolls.
        UnityEngine.Random.InitState((int)(DateTime.Now.Ticks / 4));
        
        int quality = setQuality;
        int itemTier = setTier;
        int itemTierIndex = setTierIndex;
        if(itemTierIndex == -1)
        {
            // The random index spans the standard bucket even for uniques. Example: with 5
            // standard and 2 unique entries, indices 2 to 4 fall back to standard below.
            itemTierIndex = UnityEngine.Random.Range(0, TieredItems[ItemType.Standard][itemTier][slot].Count);
        }

        // The standard entry is taken first where the index is in its bucket, so a unique with no
        // matching entry still has a base to fall back on.
        List<ItemData> standardBucket = TieredItems[ItemType.Standard][itemTier][slot];
        ItemData tieredItemCopy = itemTierIndex < standardBucket.Count ? standardBucket[itemTierIndex] : null;

        if (itemType == ItemType.Unique)
        {
            if (TieredItems[ItemType.Unique].ContainsKey(itemTier) && TieredItems[ItemType.Unique][itemTier].ContainsKey(slot) && TieredItems[ItemType.Unique][itemTier][slot].Count > itemTierIndex)
            {
                tieredItemCopy = TieredItems[ItemType.Unique][itemTier][slot][itemTierIndex];
            }
            else
            {
                Debug.Log("Fixing ITEMID: " + itemId);
                // The fallback turns the id into a standard one: first character replaced by "T",
                // "Q" plus quality by "Q1", and quality forced to 1, which gives zero standard
                // affix rolls.
                itemType = ItemType.Standard;
                itemId = "T" + itemId.Substring(1, itemId.Length - 1);
                itemId = itemId.Replace("Q" + quality, "Q1");
                quality = 1;
                Debug.Log("Fixed ITEMID: " + itemId);
            }
        }

        // Created from the base entry's runtime type, so a subclass of ItemData in the catalogue
        // yields the same subclass.
        ItemData itemReturn = (ItemData)ScriptableObject.CreateInstance(tieredItemCopy.GetType());

        itemReturn.itemId = itemId;
        itemReturn.itemInstanceId = itemInstanceId;

        itemReturn.init(tieredItemCopy);

        itemReturn.Quality = quality;
        // Quality above 1 clears prefix and above 5 clears suffix. Example: quality 3 clears only
        // prefix, quality 6 clears both.
        if (itemReturn.Quality > 1)
        {
            itemReturn.prefix = "";
        }
        if (itemReturn.Quality > 5)
        {
            itemReturn.suffix = "";
        }

        // Implicit mods use Dictionary.Add without a check, so a catalogue entry listing the same
        // affixStat twice throws here.
        foreach (AffixStatData implicitMod in tieredItemCopy.implicitMods)
        {
            AffixData aff = ScriptableObject.CreateInstance<AffixData>();
            aff.statData = implicitMod;
            aff.init(itemReturn.itemTier);
            itemReturn.implicits.Add(aff.statData.affixStat, aff);
            itemReturn.implicitList.Add(aff);
        }

        List<AffixStatData> possiblePrefixs = tieredItemCopy.possiblePrefixes;
        List<AffixStatData> possibleSuffixs = tieredItemCopy.possibleSuffixes;
        // This reads the type set on the returned item, not the local itemType changed in the
        // fallback above.
        if (itemReturn.itemType == ItemType.Unique)
        {
            // Uniques get every listed prefix, then every listed suffix, in list order with no
            // randomness; a repeated stat keeps its first occurrence.
            int totalAffixesUnque = possiblePrefixs.Count + possibleSuffixs.Count;
            for (int i = 0; i < totalAffixesUnque; i++)
            {
                AffixData aff = ScriptableObject.CreateInstance<AffixData>();
                if (i < possiblePrefixs.Count)
                {
                    aff.statData = possiblePrefixs[i];
                }
                else
                {
                    aff.statData = possibleSuffixs[i - possiblePrefixs.Count];
                }
                aff.init(itemReturn.itemTier);

                if (!itemReturn.affixes.ContainsKey(aff.statData.affixStat))
                {
                    itemReturn.affixes.Add(aff.statData.affixStat, aff);
                    itemReturn.affixList.Add(aff);
                }
            }
        }
        else
        {
            // Example: quality 1 rolls none, quality 5 rolls 4 (three prefixes, one suffix), and
            // quality 7 or more rolls the cap of 6.
            int totalAffixes = Mathf.Min(itemReturn.Quality - 1, 6);
            for (int i = 0; i < totalAffixes; i++)
            {
                AffixData aff = ScriptableObject.CreateInstance<AffixData>();
                // Roll positions 0 to 2 draw prefixes and 3 to 5 draw suffixes, each uniformly and
                // with replacement, so the item can end with fewer affixes than rolls.
                if (i < 3)
                {
                    aff.statData = possiblePrefixs[UnityEngine.Random.Range(0, possiblePrefixs.Count)];
                }
                else
                {
                    aff.statData = possibleSuffixs[UnityEngine.Random.Range(0, possibleSuffixs.Count)];
                }
                aff.init(itemReturn.itemTier);

                //Cannot duplicate affixes
                if (!itemReturn.affixes.ContainsKey(aff.statData.affixStat))
                {
                    itemReturn.affixes.Add(aff.statData.affixStat, aff);
                    itemReturn.affixList.Add(aff);
                }
            }
        }
        return itemReturn;
    }

    /// <summary>
    /// Dropdown indices map directly: tier option 0 is tier 1, and the slot option index is cast
    /// straight to ItemSlot, so the slot options must follow the enum's order.
    /// </summary>
    public void CraftItem(TMP_Dropdown CraftTier, TMP_Dropdown CraftSlot, TextMeshProUGUI CraftMessage)
    {
        PriceData price = GetCraftingPrice(CraftTier.value + 1);
        // Affordability is checked with argument 0, the same value ChargePrice is given below.
        if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(price, 0))
        {
            if (ApplicationManager.instance.gameManager.playerManager.InventoryItems.Count < 20)
            {
                // The price is charged before the server request is sent, and the success path
                // leaves CraftMessage unchanged.
                price.ChargePrice(0);
                ApplicationManager.instance.gameManager.itemManager.CraftItem(CraftTier.value + 1, (ItemSlot)CraftSlot.value);
            } else
            {
                CraftMessage.text = "You don't have enough room.";
                CraftMessage.color = FailColor;
            }
            
        }
        else
        {
            CraftMessage.text = "You don't have enough resources.";
            CraftMessage.color = FailColor;
        }
    }

    /// <summary>
    /// Ore cost is 10 to the power of the tier, with tiers below 1 treated as 1: tier 1 costs 10,
    /// tier 3 costs 1000. The four lists run in parallel, one entry per resource, here with
    /// exponent 1 and per-level value 0.
    /// </summary>
    public PriceData GetCraftingPrice(int itemTier)
    {
        PriceData newPrice = ScriptableObject.CreateInstance<PriceData>();
        int oreCost = (int)Mathf.Pow(10, Mathf.Max(itemTier, 1));
        
        newPrice.Resources.Add(ResourceType.Ore);
        newPrice.PriceExponents.Add(1.0f);
        newPrice.PricesPerLevel.Add(0);
        newPrice.Prices.Add(oreCost);

        return newPrice;
    }


    /// <summary>
    /// Bumps the quality digits just before "Item" in the id. Example: quality 3 turns "T2Q3Item"
    /// into "T2Q4Item". No affix is added.
    /// </summary>
    public void IncreaseItemQuality(ItemData item)
    {
        int quality = item.Quality;
        string newId = item.itemId.Replace(quality.ToString() + "Item", (quality + 1).ToString() + "Item");
        item.itemId = newId;

        // The server call happens while Quality still holds the old value; only itemId already
        // carries the new one.
        ApplicationManager.instance.serverManager.IncreaseItemQuality(item);
        item.Quality++;
        
        ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.ShowDetailInfo();
        
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ModifiedItem);
    }

    public void AddPropertyToItem(ItemData item)
    {
        // Six affixes is the cap; at six or more nothing is changed and nothing is saved.
        if(item.affixList.Count < 6)
        {
            System.Random random = new System.Random();

            // The candidate pools come from the item's catalogue entry, found by its type, tier,
            // slot and tieredSlotIndex.
            ItemData tieredItemCopy = TieredItems[item.itemType][item.itemTier][item.slot][item.tieredSlotIndex];
            
            List<AffixStatData> possiblePrefixs = new List<AffixStatData>();
            List<AffixStatData> possibleSuffixs = new List<AffixStatData>();

            possiblePrefixs.AddRange(tieredItemCopy.possiblePrefixes);
            possibleSuffixs.AddRange(tieredItemCopy.possibleSuffixes);

            // Walks backwards so removals don't skip entries; afterwards each pool holds only
            // stats the item lacks.
            for (int i = possiblePrefixs.Count - 1; i >= 0; i--)
            {
                AffixStatData affixStat = possiblePrefixs[i];
                if (item.affixes.ContainsKey(affixStat.affixStat))
                {
                    possiblePrefixs.Remove(affixStat);
                }
            }

            for (int i = possibleSuffixs.Count - 1; i >= 0; i--)
            {
                AffixStatData affixStat = possibleSuffixs[i];
                if (item.affixes.ContainsKey(affixStat.affixStat))
                {
                    possibleSuffixs.Remove(affixStat);
                }
            }

            //Prefix's are the first 3 affixes, we can roll as many suffixes as we have left over
            int currPrefixCount = 0;

            foreach(AffixData affData in item.affixList)
            {
                if(affData.statData.prefixSuffix == PrefixOrSuffix.prefix)
                {
                    currPrefixCount++;
                }
            }

            AffixData aff = ScriptableObject.CreateInstance<AffixData>();

            // Prefixes fill first, up to 3 or until the item holds every prefix it may have, and
            // only after that are suffixes added.
            if (currPrefixCount < 3 && possiblePrefixs.Count > 0)
            {
                aff.statData = possiblePrefixs[random.Next(0,possiblePrefixs.Count)];
            }
            else
            {
                // Reached when three prefixes exist or no unused prefix remains.
                aff.statData = possibleSuffixs[random.Next(0, possibleSuffixs.Count)];
            }
            aff.init(item.itemTier);

            //Cannot duplicate affixes
            if (!item.affixes.ContainsKey(aff.statData.affixStat))
            {
                item.affixes.Add(aff.statData.affixStat, aff);
                item.affixList.Add(aff);
            }

            // The whole affix and implicit lists are resent, not just the new affix.
            AffixSaveData[] affixList = new AffixSaveData[item.affixList.Count];
            int index = 0;
            foreach (AffixData affix in item.affixList)
            {
                affixList[index] = affix.GetAffixSaveData();
                index++;
            }

            AffixSaveData[] implicitList = new AffixSaveData[item.implicitList.Count];
            index = 0;
            foreach (AffixData affix in item.implicitList)
            {
                implicitList[index] = affix.GetAffixSaveData();
                index++;
            }

            ApplicationManager.instance.serverManager.SaveItemAffixes(item, affixList, implicitList);

            // UI refresh and the ModifiedItem event follow the save request without waiting for
            // its reply.
            ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.ShowDetailInfo();
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ModifiedItem);
        }
    }

    /// <summary>
    /// Picks one affix uniformly and removes it from both the dictionary and the list; implicits
    /// are never touched.
    /// </summary>
    public void RemovePropertyFromItem(ItemData item)
    {
        if (item.affixList.Count > 0)
        {
            System.Random random = new System.Random();

            AffixData aff = item.affixList[random.Next(0, item.affixList.Count)];
            item.affixes.Remove(aff.affixStat);
            item.affixList.Remove(aff);


            AffixSaveData[] affixList = new AffixSaveData[item.affixList.Count];
            int i = 0;
            foreach (AffixData affix in item.affixList)
            {
                affixList[i] = affix.GetAffixSaveData();
                i++;
            }

            AffixSaveData[] implicitList = new AffixSaveData[item.implicitList.Count];
            i = 0;
            foreach (AffixData affix in item.implicitList)
            {
                implicitList[i] = affix.GetAffixSaveData();
                i++;
            }

            ApplicationManager.instance.serverManager.SaveItemAffixes(item, affixList, implicitList);

            ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.ShowDetailInfo();
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ModifiedItem);

        }
    }

    /// <summary>
    /// Clears every affix and saves an empty affix array with the implicits unchanged; an item with
    /// no affixes is left alone and nothing is sent.
    /// </summary>
    public void RemoveAllPropertiesFromItem(ItemData item)
    {
        if (item.affixList.Count > 0)
        {
            item.affixes.Clear();
            item.affixList.Clear();

            AffixSaveData[] affixList = new AffixSaveData[0];
            
            AffixSaveData[] implicitList = new AffixSaveData[item.implicitList.Count];
            int i = 0;
            foreach (AffixData affix in item.implicitList)
            {
                implicitList[i] = affix.GetAffixSaveData();
                i++;
            }


            ApplicationManager.instance.serverManager.SaveItemAffixes(item, affixList, implicitList);

            ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.ShowDetailInfo();
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ModifiedItem);

        }
    }

    /// <summary>
    /// Rerolls affixes by building a throwaway item with the same id, slot, quality, tier and
    /// tieredSlotIndex, then moving its affix collections onto the original, which keeps its
    /// instance id and implicits.
    /// </summary>
    public void RandomizeItem(ItemData item)
    {
        System.Random random = new System.Random();

        string itemInstanceId = item.itemInstanceId;
        // The appended random number only labels the throwaway item; the save below uses the
        // original item.
        ItemData newItem = CreateItemOfType(itemInstanceId + random.Next().ToString(), item.itemId, item.slot, 0, item.Quality, item.itemTier, item.tieredSlotIndex);

        // The original's dictionary and list are replaced by the new item's objects, not filled
        // from them.
        item.affixes = newItem.affixes;
        item.affixList = newItem.affixList;

        AffixSaveData[] affixList = new AffixSaveData[newItem.affixList.Count];
        int i = 0;
        foreach (AffixData affix in item.affixList)
        {
            affixList[i] = affix.GetAffixSaveData();
            i++;
        }

        AffixSaveData[] implicitList = new AffixSaveData[item.implicitList.Count];
        i = 0;
        foreach (AffixData affix in item.implicitList)
        {
            implicitList[i] = affix.GetAffixSaveData();
            i++;
        }

        ApplicationManager.instance.serverManager.SaveItemAffixes(item, affixList, implicitList);

        ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.ShowDetailInfo();
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ModifiedItem);
    }
}
