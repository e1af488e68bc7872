// Rewards and store (J49-J55), played through the Game scene as the host builds it: the idle reward on
// return, the daily login reward, gifts, ads and their permanent rewards, the store, pets, rating the app and links.
// Time away is made by moving the save's own timer start (and the last login) back, as the local server keeps them.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class RewardJobsTests : IDisposable
{
    /// <summary>
    /// Scene paths shared by the looks and clicks below. As the asserts show, Look returns text
    /// where each object appears as its path, its flags in brackets and its quoted text. The
    /// Contains checks run on that text.
    /// </summary>
    const string Idle = "Canvas/IdleRewardPanel";
    const string AdRow = "Canvas/AdRewardsPanel/damageIncrease1/Visible";
    /// <summary>
    /// The first gift row is "Gift(Clone)". Later rows of the same prefab carry "#2" and so on, as
    /// J50 uses.
    /// </summary>
    const string Gift = "Canvas/GiftPanel/List/Gift(Clone)";
    const string PetSmall = "Canvas/StorePanel/Products/pet_small/PurchaseButton";
    readonly Session s = new Session();

    public void Dispose()
    {
        // The purchasing module is one shared instance, and with this flag off a purchase is
        // declined, as J53 shows. Clearing the flag here stops a test that turned it on from
        // letting the next test's purchases through.
        StandardPurchasingModule.Instance().useFakeStoreAlways = false;
        s.Dispose();
    }

    /// <summary>
    /// Reads the first all-digit quoted run under the HUD object, so "Canvas/HUD/Gold: \"120\""
    /// gives 120. A shortened amount such as "1k" (J47) gives no match, and int.Parse then throws.
    /// </summary>
    int Hud(string resource) => int.Parse(Regex.Match(s.Look("Canvas/HUD/" + resource), "\"(\\d+)\"").Groups[1].Value);

    /// <summary>
    /// The expression is evaluated on every use, so it gives whatever save data the application
    /// holds at that moment, including after a Restart.
    /// </summary>
    static AccountSaveData Save => ApplicationManager.instance.saveManager.saveData;

    // The program started again, as if the player had been away that long since the idle timer last started.
    void ReturnAfter(int seconds)
    {
        // Find gives null when no "idleTime" timer is saved, so callers run HeroAndFarm first.
        // Moving startTime back by the given seconds makes the next start see exactly that much
        // time away.
        Save.PlayerServerTimers.Find(t => t.timerKey == "idleTime").startTime = DateTime.UtcNow.AddSeconds(-seconds);
        // The moved timer is written to the file before Restart, because the restarted program
        // reads its save from there.
        ApplicationManager.instance.saveManager.SaveGame();
        s.Restart();
        s.Play();
    }

    // A hero in a cottage and the farm at level 1 (all the gold), kept long enough for the idle timer to start.
    void HeroAndFarm()
    {
        s.Play();
        s.FirstHero();
        s.Click("UpgradesButton");
        s.Click("Canvas/UpgradesPanel/FoodProduction/Upgrade/UpgradeButton");
        s.Wait(11);
    }

    [Fact]
    public void J49_OnReturn_TheTimeAwayIsShownAndItsRewardPaid_NothingUnderTenSecondsAway()
    {
        HeroAndFarm();
        ReturnAfter(600);
        string panel = s.Look(Idle);
        // Only the tens of seconds are matched ("00:10:0"), which leaves the last digit free for
        // the seconds the restart itself takes.
        Assert.Contains("Duration: \"Time away: 00:10:0", panel);
        // 600 seconds away pay 10 gold and 10 food, one of each per minute with this farm. J52's
        // hour away paying 60, doubled to 120, fits the same rate.
        Assert.Contains("Rewards/Gold/Amount: \"10\"", panel);
        Assert.Contains("Rewards/Food/Amount: \"10\"", panel);
        s.Click("CollectButton");
        Assert.DoesNotContain(Idle, s.Look());
        Assert.Equal(10, Hud("Gold"));
        Assert.Equal(10, Hud("Food"));

        // Five seconds is under the ten-second floor, so no panel shows and the gold stays at 10.
        ReturnAfter(5);
        Assert.DoesNotContain(Idle, s.Look());
        Assert.Equal(10, Hud("Gold"));

        // A day or more away shows the days with the hours, minutes and seconds.
        ReturnAfter(90060);
        Assert.Contains("Duration: \"Time away: 1.01:01:0", s.Look(Idle));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J50_TheDaysGiftIsClaimedOnceADay_AnEquipmentGiftWaitsForAHeroOfItsLevel()
    {
        s.Play();
        // On the first play of a save the panel shows Day1 claimable and Day2 disabled.
        string days = s.Look("DailyLoginPanel");
        Assert.Contains("Days/Day1 [button] \"gold | 100\"", days);
        Assert.Contains("Days/Day2 [button, disabled] \"tier 2 equipment | 1\"", days);
        s.Click("Day1");
        Assert.Contains("Days/Day1 [button, disabled]", s.Look("DailyLoginPanel"));
        s.Click("GiftsButton");
        // Claiming Day1 puts its 100 gold in the gift box instead of paying it at once; J51 claims
        // it from there.
        Assert.Contains(Gift + "/Name: \"Gold\"", s.Look("GiftPanel"));

        s.Restart();
        s.Play();
        // A restart on the same day shows no daily panel, because today's day is already claimed.
        Assert.DoesNotContain("DailyLoginPanel", s.Look());

        // lastLogin is moved back in local time (DateTime.Now), whereas the idle timer is set in
        // UTC.
        Save.playerSaveData.scriptData.lastLogin = DateTime.Now.AddDays(-1);
        ApplicationManager.instance.saveManager.SaveGame();
        s.Restart();
        s.Play();
        Assert.Contains("Days/Day2 [button] \"tier 2 equipment | 1\"", s.Look("DailyLoginPanel"));
        s.Click("Day2");
        s.Click("GiftsButton");
        string gifts = s.Look("GiftPanel");
        // "#2" is the second gift row; the Day1 gold gift is still unclaimed above it.
        Assert.Contains(Gift + "#2/Name: \"Tier 2 equipment\"", gifts);
        Assert.Contains(Gift + "#2/LevelRequired: \"Level 15 Required\"", gifts);
        Assert.DoesNotContain(Gift + "#2/ClaimButton", gifts);

        // A hero reaching level 15 unlocks the claim, shown when the gift box opens again.
        s.FirstHero();
        // Two talks, each answered with Choice0 twice, walk the Maester's tutorial as in J15 so
        // the party opens.
        for (int talk = 0; talk < 2; talk++) { s.Click("MaesterButton"); s.Click("Choice0"); s.Click("Choice0"); }
        s.Click("PartyButton");
        // Eleven food cheats are enough to pay for the fourteen level-ups from 1 to 15.
        for (int i = 0; i < 11; i++) s.Click("CheatFood");
        for (int level = 1; level < 15; level++) s.Click("LevelUpButton");
        s.Click("GiftsButton");
        // Reopening the gift box rebuilds its rows, which is when the claim button appears.
        s.Click(Gift + "#2/ClaimButton");
        Assert.DoesNotContain("Tier 2 equipment", s.Look("GiftPanel"));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J51_AGiftIsClaimedAndPaid()
    {
        s.Play();
        s.Click("Day1");
        s.Click("GiftsButton");
        s.Click(Gift + "/ClaimButton");
        Assert.Equal(100, Hud("Gold"));
        Assert.DoesNotContain(Gift, s.Look("GiftPanel"));

        // After a restart the gift is still gone and the gold still 100, so the claim was saved.
        s.Restart();
        s.Play();
        s.Click("GiftsButton");
        Assert.DoesNotContain(Gift, s.Look("GiftPanel"));
        Assert.Equal(100, Hud("Gold"));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J51_AGiftWithNoButtonSet_ShowsItsOwnButtonClaimable()
    {
        // Built on a bare object outside any scene: the GiftDisplay finds the Button already added
        // and makes it interactable on its own.
        var gift = new GameObject("Gift");
        gift.AddComponent<Button>().interactable = false;
        gift.AddComponent<GiftDisplay>();
        Assert.True(gift.GetComponent<Button>().interactable);
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J52_AnAdDoublesTheIdleRewardAndCountsTowardAPermanentReward_FinishedWithGoldOnlyWhenAffordable()
    {
        HeroAndFarm();
        // An hour away gives 60 gold and 60 food, which the ad doubles to 120 each below.
        ReturnAfter(3600);
        s.Click("AdRewardsButton");
        string row = s.Look(AdRow);
        Assert.Contains("Progress: \"0 / 2\"", row);
        // Finishing with gold costs 100 per ad still unwatched: 200 at 0 of 2, then 100 at 1 of 2.
        // The button starts disabled because the farm took all the gold.
        Assert.Contains("Incomplete/FinishCost/Amount: \"200\"", row);
        Assert.Contains("FinishButton [button, disabled]", row);

        s.Click("WatchAdButton");
        // The ad completes after a second of play.
        s.Wait(1);
        Assert.DoesNotContain(Idle, s.Look());
        Assert.Equal(120, Hud("Gold"));
        Assert.Equal(120, Hud("Food"));
        row = s.Look(AdRow);
        Assert.Contains("Progress: \"1 / 2\"", row);
        Assert.Contains("FinishCost/Amount: \"100\"", row);
        Assert.Contains("FinishButton [button] \"Finish now\"", row);
        s.Click("FinishButton");
        // 120 gold minus the 100 finish cost leaves 20.
        Assert.Equal(20, Hud("Gold"));

        s.Restart();
        // After a restart the row reads 2 of 2 and unlocked, so finishing with gold was saved.
        s.Play();
        s.Click("AdRewardsButton");
        row = s.Look(AdRow);
        Assert.Contains("Progress: \"2 / 2\"", row);
        Assert.Contains("Complete: \"Unlocked\"", row);
        Assert.DoesNotContain("FinishButton", row);
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J53_AnUnpaidPurchaseGrantsNothing_APaidOneIsSavedAndGranted()
    {
        s.Play();
        s.Click("StoreButton");
        s.Click(PetSmall);
        s.Click("ConfirmButton");
        s.Wait(1);
        // The fake store is off, so payment is declined. That failure is the only error logged,
        // which is why the test ends with Assert.Single instead of Assert.Empty.
        Assert.Equal(new[] { "Purchase of pet_small failed: PaymentDeclined" }, s.Errors);
        Assert.Contains("Text: \"The purchase was not paid: nothing was bought.\"", s.Look("ErrorMessagePanel"));
        s.Click("Canvas/ErrorMessagePanel/CloseButton");
        Assert.Contains(PetSmall + " [button] \"Buy\"", s.Look("StorePanel"));
        Assert.DoesNotContain("Pet(Clone)", s.Look("World"));

        // From here on purchases are paid.
        StandardPurchasingModule.Instance().useFakeStoreAlways = true;
        s.Click(PetSmall);
        s.Click("ConfirmButton");
        s.Wait(1);
        Assert.Contains("World/Pets/Pet(Clone)/Label: \"Pet\"", s.Look("World"));

        s.Restart();
        s.Play();
        Assert.Contains("World/Pets/Pet(Clone)/Label: \"Pet\"", s.Look("World"));
        s.Click("StoreButton");
        // The bought pet is saved: after a restart it is in the world again and its product cannot
        // be bought a second time.
        Assert.Contains(PetSmall + " [button, disabled] \"Purchased\"", s.Look("StorePanel"));
        Assert.Single(s.Errors);
    }

    [Fact]
    public void J54_ARentedPetStaysFiveMinutes()
    {
        s.Play();
        s.Click("StoreButton");
        s.Click("RentPetButton");
        Assert.Contains("World/Pets/Pet(Clone)/Label: \"Pet\"", s.Look("World"));
        // The rental lasts 300 seconds: the pet is still there at 299 and gone by 301.
        s.Wait(299);
        Assert.Contains("Pet(Clone)", s.Look("World"));
        s.Wait(2);
        Assert.DoesNotContain("Pet(Clone)", s.Look("World"));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J54_ABoughtPetEndsTheRental_AndStaysWhateverIsBoughtNext()
    {
        s.Play();
        s.Click("StoreButton");
        s.Click("RentPetButton");
        StandardPurchasingModule.Instance().useFakeStoreAlways = true;
        // Buying each product in turn must leave exactly one pet. A "#2" would mean a second pet
        // object.
        foreach (string product in new[] { "pet_small", "pet_large", "multiplier_gold" })
        {
            s.Click("Canvas/StorePanel/Products/" + product + "/PurchaseButton");
            s.Click("ConfirmButton");
            s.Wait(1);
            Assert.Contains("World/Pets/Pet(Clone)/Label", s.Look("World"));
            Assert.DoesNotContain("Pet(Clone)#2", s.Look("World"));
        }
        // The pet stays past the rental's 300 seconds, so the bought pet replaced the rental
        // rather than running on its timer.
        s.Wait(300);
        Assert.Contains("World/Pets/Pet(Clone)/Label", s.Look("World"));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J55_RatingOpensTheStorePageAndIsRemembered_ALinkOpensItsAddress()
    {
        s.Play();
        // As a fort's first fall asks.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ShowRateAppScreen);
        s.Click("RateAppButton");
        // Log records each opened address as "OpenURL: " followed by the address; only the store
        // page's prefix is checked here.
        Assert.Contains(s.Log, line => line.StartsWith("OpenURL: https://play.google.com/store/apps/details?id="));
        Assert.DoesNotContain("RateAppPanel", s.Look());
        s.Click("StoreButton");
        s.Click("TermsLink");
        Assert.Contains("OpenURL: https://example.com/terms", s.Log);

        s.Restart();
        s.Play();
        // The same event after a restart opens no panel, because the rating was remembered.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ShowRateAppScreen);
        Assert.DoesNotContain("RateAppPanel", s.Look());
        Assert.Empty(s.Errors);
    }
}
