// The Game scene's rewards and store: the idle reward shown on return (collected as it is, or doubled by watching
// an ad), the daily login reward, the gift box, the permanent rewards for ads watched, the store with its confirm
// window, the pet it sells or rents, and the prompt to rate the app.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MenuScene;

public static partial class GameScene
{
    // The store's products; the small pet shows as bought when the large one is owned.
    static readonly string[] Products =
    {
        IAPurchasingManager.ad_removal, IAPurchasingManager.time_unlimited, IAPurchasingManager.hand_auto, IAPurchasingManager.hand_swipe,
        IAPurchasingManager.hand_turbo, IAPurchasingManager.multiplier_damage, IAPurchasingManager.multiplier_gold, IAPurchasingManager.multiplier_gem,
        IAPurchasingManager.multiplier_wood, IAPurchasingManager.multiplier_crystal, IAPurchasingManager.pet_small, IAPurchasingManager.pet_large
    };

    static void BuildRewards()
    {
        BuildIdleReward();
        BuildGifts();
        BuildDailyLogin();
        BuildAdRewards();
        BuildStore();
        BuildRateApp();
    }

    // Shown on return: the time away and its rewards, in the order the manager fills them.
    static void BuildIdleReward()
    {
        IdleRewardManager r = gm.idleRewardManager;
        GameObject panel = Child(canvas, "IdleRewardPanel", false);
        r.panel = panel.transform;
        Label(panel.transform, "Title", "idle_reward");
        r.descriptionText = Text(panel.transform, "Duration");
        Transform rewards = Child(panel.transform, "Rewards").transform;
        r.resourceValues = new List<ResourceValue>();
        foreach (string type in new[] { "Gold", "Food", "Ore", "Wood" }) r.resourceValues.Add(Value(rewards, type));

        var offer = Child(panel.transform, "OfferAd").AddComponent<OfferAdPanel>();
        var adData = offer.gameObject.AddComponent<SetAdButtonDataButton>();
        adData.rewardData = GameContent.IdleAdReward();
        adData.rewardDescriptionText = Text(offer.transform, "Description");
        offer.adBtn = adData.adButton = r.watchAdButton = NewButton<UnityAdsButton>(offer.transform, "WatchAdButton", "watch_ad");

        // The inspector's persistent listeners: collect as it is, then close.
        Button collect = PlainButton(panel.transform, "CollectButton", "collect");
        collect.onClick.AddListener(() => r.GrantReward(false));
        collect.onClick.AddListener(r.HidePanel);
    }

    // The gift box: one row per gift, claimed by its button (equipment waits for a hero of the tier's level).
    static void BuildGifts()
    {
        GiftManager g = gm.giftManager;
        GameObject panel = Child(canvas, "GiftPanel", false);
        NewButton<ShowPanelButton>(gameMenu, "GiftsButton", "gifts", b =>
        {
            b.Panel = panel.transform;
            b.btn.onClick.AddListener(g.ShowGifts);
        });
        Label(panel.transform, "Title", "gifts");
        g.GiftListParent = Child(panel.transform, "List").transform;
        NewButton<HidePanelButton>(panel.transform, "CloseButton", "close", h => { h.Panel = panel.transform; h.deactivate = true; });

        GameObject prefab = EngineLoop.CreatePrefab("Gift");
        var display = prefab.AddComponent<GiftDisplay>();
        display.icon = Child(prefab.transform, "Icon").AddComponent<Image>();
        display.nameText = Text(prefab.transform, "Name");
        display.amountText = Text(prefab.transform, "Amount");
        display.levelReqText = Text(prefab.transform, "LevelRequired");
        display.levelReqText.gameObject.SetActive(false);
        display.btn = PlainButton(prefab.transform, "ClaimButton", "claim");
        g.GiftDisplayPrefab = prefab;
    }

    // A day's button per daily reward; the manager opens the panel while today's is unclaimed.
    static void BuildDailyLogin()
    {
        DailyLoginManager d = gm.dailyLoginManager;
        GameObject panel = Child(canvas, "DailyLoginPanel", false);
        d.dailyLoginPanel = panel;
        Label(panel.transform, "Title", "daily_reward");
        Transform days = Child(panel.transform, "Days").transform;
        d.rewards = GameContent.DailyRewards();
        d.rewardPanels = new List<DailyLoginRewardPanel>();
        foreach (DailyLoginRewardData reward in d.rewards)
        {
            var day = NewButton<DailyLoginRewardPanel>(days, reward.name, null);
            day.icon = Child(day.transform, "Icon").AddComponent<Image>();
            day.text = Label(day.transform, "Gift", reward.giftType.ToString().ToLower());
            day.amountText = Text(day.transform, "Amount");
            Placeholders.Leave(day, "buttonClicker");
            d.rewardPanels.Add(day);
        }
        NewButton<HidePanelButton>(panel.transform, "CloseButton", "close", h => { h.Panel = panel.transform; h.deactivate = true; });
    }

    // The permanent rewards for ads watched, in PermanentAdRewards order, each finished early with gold.
    static void BuildAdRewards()
    {
        AdManager a = gm.adManager;
        GameObject panel = Child(canvas, "AdRewardsPanel", false);
        NewButton<ShowPanelButton>(gameMenu, "AdRewardsButton", "ad_rewards", b => b.Panel = panel.transform);
        Label(panel.transform, "Title", "ad_rewards");
        a.adRewardCosts = new List<int> { 2 };
        a.adBuffRows = new List<PermanentAdBuffRow>();
        foreach (PermanentAdRewards reward in System.Enum.GetValues(typeof(PermanentAdRewards)))
        {
            var row = Child(panel.transform, reward.ToString()).AddComponent<PermanentAdBuffRow>();
            row.LockedPanel = Label(row.transform, "Locked", "locked").transform;
            Transform visible = row.VisiblePanel = Child(row.transform, "Visible").transform;
            row.titleText = Text(visible, "Title");
            row.descriptionText = Text(visible, "Description");
            row.progressImage = Child(visible, "ProgressBar").AddComponent<Image>();
            row.progressText = Text(visible, "Progress");
            row.CompletePanel = Label(visible, "Complete", "unlocked").transform;
            Transform incomplete = row.InCompletePanel = Child(visible, "Incomplete").transform;
            row.FinishResourceCost = Value(incomplete, "FinishCost");
            row.finishButton = NewButton<CompleteAdRewardBonusButton>(incomplete, "FinishButton", "finish");
            a.adBuffRows.Add(row);
        }
        NewButton<HidePanelButton>(panel.transform, "CloseButton", "close", h => { h.Panel = panel.transform; h.deactivate = true; });
    }

    // A row per product whose button asks for confirmation; the pets it sells or rents walk with the party.
    static void BuildStore()
    {
        GameObject panel = Child(canvas, "StorePanel", false);
        NewButton<ShowPanelButton>(gameMenu, "StoreButton", "store", b => b.Panel = panel.transform);
        Label(panel.transform, "Title", "store");
        Transform products = Child(panel.transform, "Products").transform;
        GameObject confirm = Child(panel.transform, "ConfirmWindow", false);
        Label(confirm.transform, "Text", "confirm_purchase");
        var confirmButton = NewButton<ConfirmPurchaseButton>(confirm.transform, "ConfirmButton", "buy", b => b.errorText = Text(confirm.transform, "ErrorText"));
        NewButton<HidePanelButton>(confirm.transform, "CancelButton", "cancel", h => { h.Panel = confirm.transform; h.deactivate = true; });
        foreach (string id in Products)
        {
            Transform row = Child(products, id).transform;
            Label(row, "Name", id);
            // The code writes "purchased" over the button's first text, so that text is the scene's own, not localized on show.
            NewButton<PurchaseButton>(row, "PurchaseButton", null, b =>
            {
                Text(b.transform, "Label", "Buy");
                b.purchaseId = id;
                b.bundledIds = new[] { id };
                b.parentBundles = id == IAPurchasingManager.pet_small ? new[] { IAPurchasingManager.pet_large } : new string[0];
                b.ConfirmWindow = confirm;
                b.confirmPurchaseBtn = confirmButton;
            });
        }
        PlainButton(panel.transform, "RentPetButton", "rent_pet").onClick.AddListener(gm.petManager.RentPet);
        NewButton<OpenUrlButton>(panel.transform, "TermsLink", "terms", b => b.URL = "https://example.com/terms");
        NewButton<HidePanelButton>(panel.transform, "CloseButton", "close", h => { h.Panel = panel.transform; h.deactivate = true; });

        PetManager p = gm.petManager;
        p.PetParent = Child(world, "Pets").transform;
        p.SmallPetSprite = new Sprite { name = "SmallPet" };
        p.LargePetSprite = new Sprite { name = "LargePet" };
        p.PetPrefab = EngineLoop.CreatePrefab("Pet");
        var pet = p.PetPrefab.AddComponent<Pet>();
        pet.spriteRenderer = Child(pet.transform, "Sprite").AddComponent<SpriteRenderer>();
        pet.wiggle = pet.spriteRenderer.gameObject.AddComponent<Wiggle>();
        Label(pet.transform, "Label", "pet");
    }

    // Asked once a fort falls, until the player has rated; rating opens the store page and closes the prompt.
    static void BuildRateApp()
    {
        GameObject panel = Child(canvas, "RateAppPanel", false);
        Manager<RateAppManager>(gm.playerManager.transform.parent).RateAppPanel = panel;
        Label(panel.transform, "Text", "rate_app_text");
        var close = NewButton<RateAppButton>(panel.transform, "RateAppButton", "rate").gameObject.AddComponent<HidePanelButton>();
        close.Panel = panel.transform;
        close.deactivate = true;
        NewButton<HidePanelButton>(panel.transform, "LaterButton", "later", h => { h.Panel = panel.transform; h.deactivate = true; });
    }

    // A button whose listeners the scene sets.
    static Button PlainButton(Transform parent, string name, string labelKey)
    {
        var button = Child(parent, name).AddComponent<Button>();
        Label(button.transform, "Label", labelKey);
        return button;
    }
}
