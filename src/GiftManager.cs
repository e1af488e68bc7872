using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's claimable gifts, listed with one GiftDisplay each. A gift is stored on the server
/// when given and removed there before its contents are granted: resources, or equipment of the
/// gift's tier dropped into the backpack.
/// </summary>
public class GiftManager : MonoBehaviour
{
    // One template per gift type, giving the icon and name.
    public List<GiftData> GiftTemplates;
    public List<GiftData> PlayerGifts = new List<GiftData>();

    public GameObject GiftDisplayPrefab;
    public Transform GiftListParent;

    /// <summary>
    /// Equipment gifts show a level requirement until a hero is high enough, so the list is
    /// redrawn when heroes join, which happens after the gifts load, and when the gift box opens.
    /// </summary>
    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.AddedCharacter, ShowGifts);
    }

    public void AddGift(GiftType type, int amount)
    {
        ApplicationManager.instance.serverManager.AddGiftToPlayer(CreateGiftInstance(null, type, amount), OnGiftAdded);
    }

    public GiftData CreateGiftInstance(string id, GiftType type, int amount)
    {
        GiftData gift = ScriptableObject.CreateInstance<GiftData>();
        foreach (GiftData template in GiftTemplates)
        {
            if (template.type == type)
            {
                gift.init(template);
                break;
            }
        }
        gift.giftId = id;
        gift.type = type;
        gift.amount = amount;
        return gift;
    }

    public void SetPlayerGifts(List<GiftData> gifts)
    {
        PlayerGifts = gifts;
        ShowGifts();
    }

    public void RemoveGift(GiftData gift)
    {
        ApplicationManager.instance.serverManager.RemoveGiftFromPlayer(gift, OnGiftRemoved);
    }

    private void OnGiftAdded(GiftData gift)
    {
        PlayerGifts.Add(gift);
        ShowGifts();
    }

    private void OnGiftRemoved(GiftData gift)
    {
        PlayerGifts.Remove(gift);
        ShowGifts();

        switch (gift.type)
        {
            case GiftType.Gold:
                ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, gift.amount);
                break;
            case GiftType.Food:
                ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Food, gift.amount);
                break;
            case GiftType.Ore:
                ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Ore, gift.amount);
                break;
            case GiftType.Wood:
                ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Wood, gift.amount);
                break;
            case GiftType.T2Equipment:
                DropEquipment(2, gift.amount);
                break;
            case GiftType.T3Equipment:
                DropEquipment(3, gift.amount);
                break;
            case GiftType.T4Equipment:
                DropEquipment(4, gift.amount);
                break;
        }
    }

    private void DropEquipment(int tier, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            ApplicationManager.instance.serverManager.DropSpecificTierItem(tier, ApplicationManager.instance.gameManager.itemManager.OnGetItemDrop);
        }
    }

    public void ShowGifts()
    {
        // Walking backwards keeps child indices valid while the old rows are removed.
        for (int i = GiftListParent.childCount - 1; i >= 0; i--)
        {
            Destroy(GiftListParent.GetChild(i).gameObject);
        }
        foreach (GiftData gift in PlayerGifts)
        {
            GameObject display = Instantiate(GiftDisplayPrefab);
            display.transform.SetParent(GiftListParent, false);
            display.GetComponent<GiftDisplay>().SetGiftData(gift);
        }
    }
}
