// The heroes (J18-J26), played through the Game scene as the host builds it: creating heroes, levelling
// them with food, attributes, talents, abilities, the detail window and the heroes' worn items, the party's order,
// dismissal and the rooms of a hero's cottage.
using System;
using Xunit;

public class HeroJobsTests : IDisposable
{
    /// <summary>
    /// Scene paths that Click and Look take; Detail, Stats, Talents and Item nest under the party
    /// panel, so they resolve only while the party screen is open. Item is the header of whichever
    /// item the equipment tab shows, the starter weapon until a slot is clicked.
    /// </summary>
    const string Party = "Canvas/PartyPanel";
    const string Detail = Party + "/CharacterDetailWindow";
    const string Stats = Detail + "/Stats/StatsText";
    const string Talents = Detail + "/Talents";
    const string Abilities = "Canvas/Abilities";
    const string Ability = Abilities + "/SelectedAbilityPanel";
    const string Item = Detail + "/Equipment/InventoryPanel/Content/Mule/Item Display/Item/Header";
    const string Rooms = "Canvas/Village/Buildings/CottagePanel(Clone)/Content/Rooms";
    /// <summary>
    /// xUnit builds a new instance for every test and calls Dispose after it, so each test plays
    /// its own session from a fresh start.
    /// </summary>
    readonly Session s = new Session();

    public void Dispose() => s.Dispose();

    // The known ability in place n (1-9: Ability order).
    static string Known(int n) => Abilities + "/KnownAbilities/AbilitySlot(Clone)" + (n > 1 ? "#" + n : "");

    // The first hero (an archer); the Maester's next two talks show the party button, which opens the party.
    void OpenParty()
    {
        s.Play();
        s.FirstHero();
        // Each talk is opened and then answered with the first choice twice; the party button is
        // clicked only after both talks.
        for (int talk = 0; talk < 2; talk++)
        {
            s.Click("MaesterButton");
            s.Click("Choice0");
            s.Click("Choice0");
        }
        s.Click("PartyButton");
    }

    // A second hero: a warrior with Fury, in a cottage in slot 4, unless told otherwise.
    void SecondHero(string ability = "Fury", int slot = 4)
    {
        // The gold cheat comes first so the cottage can be bought. In J18, one cottage later the
        // HUD reads 900, so that cottage cost 100 of the cheat's 1000.
        s.Click("CheatGold");
        // The slot number picks the village slot through the "#" suffix; J18 fills 4 and 5 and
        // then finds slot 6 offers no cottage.
        s.Click("Canvas/Village/Slots/VillageSlot(Clone)#" + slot + "/Button");
        s.Click(Session.Cottage);
        // The cottage's price rose as the screen opened and is charged when the hero is made: there is no way back.
        Assert.DoesNotContain("BackButton", s.Look("CreateCharacterScreen"));
        // The portrait, then the ability as a control name (J22 passes "PoisonArrow"), then
        // Finalize, which makes the hero.
        s.Click("Canvas/CreateCharacterScreen/CharacterCreation/Portraits/Warrior");
        s.Click(ability);
        s.Click("FinalizeButton");
    }

    void PlayAgain()
    {
        // Restart and Play bring the game back from what was saved, so the asserts after PlayAgain
        // read stored state. The party button is clicked at once, with no Maester talks, which
        // relies on the restored game showing it.
        s.Restart();
        s.Play();
        s.Click("PartyButton");
    }

    [Fact]
    public void J18_AHeroIsCreated_FirstOrInANewCottage_AndSavedWithAStarterWeaponHelmAndChest()
    {
        OpenParty();
        // The detail opens on the first hero's starter weapon, a Bow; clicking the Helm slot
        // switches the shown item to the Hood.
        Assert.Contains("ItemName: \"Bow\"", s.Look(Item));
        s.Click(Detail + "/Equipment/Slots/Helm");
        Assert.Contains("ItemName: \"Hood\"", s.Look(Item));
        SecondHero();
        // The new cottage replaces slot 4's empty button, and the gold left is 900.
        Assert.Contains("Canvas/Village/Slots/VillageSlot(Clone)#4/Cottage(Clone) [button] \"Cottage\"", s.Look("Canvas/Village"));
        Assert.Contains("Gold: \"900\"", s.Look("HUD"));
        SecondHero("Fury", 5);
        s.Click("Canvas/Village/Slots/VillageSlot(Clone)#6/Button");
        Assert.DoesNotContain("CottageRow", s.Look("PurchaseBuildingPanel"));   // three heroes at most

        // After the restart, Hero1 is the warrior; its starter Sword, its Plate chest and the Fury
        // chosen at creation, at level 1, must all have been saved.
        PlayAgain();
        s.Click("Hero1");
        Assert.Contains("ItemName: \"Sword\"", s.Look(Item));
        s.Click(Detail + "/Equipment/Slots/Chest");
        Assert.Contains("ItemName: \"Plate\"", s.Look(Item));
        s.Click(Party + "/Heroes/Hero1/AbilitySlot(Clone)");
        Assert.Contains("Name: \"Level 1 Fury\"", s.Look(Ability));
        // The session's logged errors must stay empty through the whole play.
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J19_FoodLevelsTheHeroUp_NotWithoutEnoughFoodNorAtTheLevelCap()
    {
        OpenParty();
        // At level 1 a level costs 10 food, and with no food the button is disabled.
        Assert.Contains("LevelUpButton [button, disabled] \"Level up | 10\"", s.Look(Detail));
        // The food cheat gives 1000; one level takes 10, leaving 990, and level 2's price is 40
        // (ten times the level squared).
        s.Click("CheatFood");
        s.Click("LevelUpButton");
        Assert.Contains("LevelUpButton [button] \"Level up | 40\"", s.Look(Detail));
        Assert.Contains("Food: \"990\"", s.Look("HUD"));
        // Ten more cheats bring the food to 10990. Levels 2 to 14 cost 10 × (4 + 9 + … + 196) =
        // 10140, so the thirteen clicks reach 15 with food to spare.
        for (int i = 0; i < 10; i++) s.Click("CheatFood");
        for (int level = 2; level < 15; level++) s.Click("LevelUpButton");
        Assert.Contains("LevelUpButton [button, disabled] \"Level up | Max\"", s.Look(Detail));
        s.Click("StatsTab");
        Assert.Contains("Level 15 / 15", s.Look(Stats));

        // Level 15 of 15 must come back after the restart.
        PlayAgain();
        s.Click("StatsTab");
        Assert.Contains("Level 15 / 15", s.Look(Stats));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J20_AnAttributePointRaisesTheAttributeAndTheStats_NotWithNoPointsLeft()
    {
        OpenParty();
        s.Click("StatsTab");
        // At level 1 the archer has no attribute points, so Agility can't be clicked.
        Assert.Contains("Attributes/Agility [button, disabled]", s.Look(Detail));
        s.Click("CheatFood");
        s.Click("EquipmentTab");
        // Levelling is done from the equipment tab, where LevelUpButton is, and level 2 gives the
        // point spent on Agility next.
        s.Click("LevelUpButton");
        s.Click("StatsTab");
        s.Click("Agility");
        string stats = s.Look(Detail + "/Stats");
        // Speed is (1 + 1 agility / 10) / 2 = 0.55. Points are (level − 1) + 5 − spent = 1 + 5 − 6
        // = 0 with Dexterity 5 and Agility 1, which disables the button again.
        Assert.Contains("Speed 0.55", stats);
        Assert.Contains("Dexterity 5  Agility 1", stats);
        Assert.Contains("Attribute points 0  Talent points 6", stats);
        Assert.Contains("Attributes/Agility [button, disabled]", stats);
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J21_ATalentRisesForItsPoints_AndResetsForGold_NotWithoutPointsOrGold()
    {
        OpenParty();
        s.Click("TalentsTab");
        // HealthPerTap can't be raised by the archer.
        s.Click("HealthPerTap");
        Assert.Contains("Selected/UpgradeButton [button, disabled]", s.Look(Talents));
        s.Click("Speed");
        // One Speed level took four of the five dexterity points (5 before, 1 after), so the next
        // one is unaffordable. The reset stays disabled while there is no gold.
        s.Click(Talents + "/Selected/UpgradeButton");
        string talents = s.Look(Talents);
        Assert.Contains("List/Speed [button] \"speed | 1\"", talents);
        Assert.Contains("DexterityPoints: \"1\"", talents);
        Assert.Contains("Selected/Name: \"Speed - Level 1\"", talents);
        Assert.Contains("Selected/UpgradeButton [button, disabled]", talents);
        Assert.Contains("ResetButton [button, disabled]", talents);

        // The gold cheat makes the reset affordable; the talents tab is left and reopened before
        // Reset is clicked.
        s.Click("CheatGold");
        s.Click("StatsTab");
        s.Click("TalentsTab");
        s.Click("ResetButton");
        talents = s.Look(Talents);
        // Resetting gives all five dexterity points back and takes 50 of the 1000 gold.
        Assert.Contains("List/Speed [button] \"speed | 0\"", talents);
        Assert.Contains("DexterityPoints: \"5\"", talents);
        Assert.Contains("Gold: \"950\"", s.Look("HUD"));
        // Speed is left selected, so the warrior shown next is judged on the same talent.
        s.Click("Speed");
        SecondHero();
        s.Click("PartyButton");
        s.Click("Hero1");
        Assert.Contains("Selected/UpgradeButton [button, disabled]", s.Look(Talents));   // the warrior has no dexterity points
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J22_AnAbilityIsInspectedEquippedAndUpgraded_AutoCastToggles_NotForAnotherWeaponOrAnUnmetNeed()
    {
        OpenParty();
        // Counter Attack shows no equip button at all.
        s.Click(Known(1));
        Assert.Contains("Counter Attack\"", s.Look(Ability));
        Assert.DoesNotContain("EquipButton", s.Look(Ability));
        // Poison Arrow needs Poisoned Tips at level 2, so its equip button is disabled until that
        // upgrade.
        s.Click(Known(6));
        string poisonArrow = s.Look(Ability);
        Assert.Contains("Description: \"Required: Level 2 Poisoned tips\"", poisonArrow);
        Assert.Contains("EquipButton [button, disabled]", poisonArrow);
        s.Click("CheatGold");
        // Known(4) is Poisoned Tips; its upgrade is paid from the cheat's gold, and the HUD
        // abbreviates what is left as "1k".
        s.Click(Known(4));
        s.Click(Ability + "/UpgradeButton");
        Assert.Contains("Name: \"Level 2 Poisoned Tips\"", s.Look(Ability));
        Assert.Contains("Gold: \"1k\"", s.Look("HUD"));
        s.Click(Known(6));
        s.Click("EquipButton");
        // Once an ability is equipped, its equip button disappears.
        Assert.DoesNotContain("EquipButton", s.Look(Ability));
        // The first ability icon toggles auto-cast: the first click marks it "Auto" and the second
        // clears the mark.
        s.Click("AbilityButton0");
        Assert.Contains("AbilityButton0 [button] \"Auto\"", s.Look("Canvas/AbilityIcons"));
        s.Click("AbilityButton0");
        Assert.DoesNotContain("Auto", s.Look("Canvas/AbilityIcons"));

        PlayAgain();
        s.Click(Party + "/Heroes/Hero0/AbilitySlot(Clone)");
        // The equipped Poison Arrow, still level 1, must come back after the restart.
        Assert.Contains("Name: \"Level 1 Poison Arrow\"", s.Look(Ability));
        // A warrior made with a bow's ability gets none: its slot is empty.
        SecondHero("PoisonArrow");
        s.Click("PartyButton");
        s.Click("Hero0");
        // Poison Arrow is selected in the archer's list, then the warrior is shown with that
        // selection kept.
        s.Click(Known(6));
        s.Click("Hero1");
        Assert.DoesNotContain("EquipButton", s.Look(Ability));   // a bow's ability, not for the warrior
        s.Click(Party + "/Heroes/Hero1/AbilitySlot(Clone)");
        // An empty ability slot reads "Nothing here".
        Assert.Contains("Description: \"Nothing here\"", s.Look(Ability));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J23_TheDetailShowsTheHerosStats_AndTheBlacksmithItsWornItemsWithTheOnePickedInFull()
    {
        OpenParty();
        s.Click("StatsTab");
        // The stats text starts with the class, then "Level x / cap", then current and total
        // health.
        Assert.Contains("StatsText: \"Archer\nLevel 1 / 15\nHealth 100 / 100", s.Look(Stats));
        s.Click("CheatGold");
        s.Click("CheatWood");
        // The blacksmith costs gold and wood, which is why both cheats come first; it is bought in
        // slot 5 and opened.
        s.Click("Canvas/Village/Slots/VillageSlot(Clone)#5/Button");
        s.Click("Canvas/PurchaseBuildingPanel/Scroll View/Viewport/Content/List/BlacksmithRow(Clone)/PurchaseButton");
        s.Click("Canvas/Village/Slots/VillageSlot(Clone)#5/Blacksmith(Clone)");
        s.Click("ModifyButton");
        const string Modify = "Canvas/Village/Buildings/BlacksmithPanel(Clone)/Content/Modify";
        // The modify view lists one entry per hero; with only the archer there is no Hero1.
        string heroes = s.Look(Modify + "/Heroes");
        Assert.Contains("Hero0/Hero/Name: \"Archer\"", heroes);
        Assert.DoesNotContain("Hero1", heroes);
        // Clicking a worn place picks that item and shows it in full, along with the button that
        // selects it.
        s.Click(Modify + "/Heroes/Hero0/Hero/Chest");
        string picked = s.Look(Modify);
        Assert.Contains("Selected/Item/Name: \"Vest\"", picked);
        Assert.Contains("Selected/Item/Stats: \"0 / 3\"", picked);
        Assert.Contains("SelectItemButton [button]", picked);
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J24_TheHeroShownMovesUpOrDown_NotPastTheEnds()
    {
        OpenParty();
        SecondHero();
        s.Click("PartyButton");
        s.Click("Hero1");
        // With two heroes the shown one is already last, so Demote doesn't move it; it stays shown
        // and can still be dismissed.
        s.Click("DemoteButton");
        Assert.Contains("DismissButton [button] \"Dismiss\"", s.Look(Party));
        // Promote moves it to first place, where it leads and Dismiss is disabled; a second
        // Promote at the top has nothing to pass.
        s.Click("PromoteButton");
        Assert.Contains("DismissButton [button, disabled] \"Dismiss\"", s.Look(Party));
        s.Click("PromoteButton");
        s.Click("StatsTab");
        // Time passes before the restart, so the order read back afterward is the one the save
        // kept.
        s.Wait(61);

        PlayAgain();
        s.Click("StatsTab");
        // After the restart the warrior is first and the archer second.
        Assert.Contains("StatsText: \"Warrior", s.Look(Stats));
        s.Click("Hero1");
        Assert.Contains("StatsText: \"Archer", s.Look(Stats));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J25_ADismissedHeroLeaves_NotTheLeader()
    {
        OpenParty();
        SecondHero();
        SecondHero("Fury", 5);
        s.Click("PartyButton");
        s.Click("Hero0");
        // The leader, Hero0, can't be dismissed.
        Assert.Contains("DismissButton [button, disabled]", s.Look(Party));
        s.Click("Hero1");
        s.Click("DismissButton");
        // Dismiss only asks for a confirmation; ConfirmButton does the dismissal.
        Assert.Contains("DismissConfirm/Text: \"Dismiss this hero for good?\"", s.Look(Party));
        s.Click("ConfirmButton");
        string party = s.Look(Party);
        // Right after the dismissal the party view holds no Hero1, and the leader's Bow is shown.
        Assert.DoesNotContain("Hero1", party);
        Assert.Contains("ItemName: \"Bow\"", party);

        PlayAgain();
        s.Click("Hero1");   // the third hero has moved up to second place
        s.Click("DismissButton");
        s.Click("ConfirmButton");
        // With the leader alone left, the promotion buttons are gone.
        Assert.DoesNotContain("PromotionButtons", s.Look(Party));

        PlayAgain();
        SecondHero("Fury", 4);   // the dismissed heroes' cottages came down, so a cottage makes a hero again
        s.Click("PartyButton");
        Assert.Contains("Hero1", s.Look(Party));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J26_ACottageRoomLevelsForGold_AndTheBedRaisesTheLevelCap()
    {
        OpenParty();
        s.Click("CheatGold");
        // Slot 3 holds the first hero's own cottage, and its rooms are levelled from the cheat's
        // gold.
        s.Click("Canvas/Village/Slots/VillageSlot(Clone)#3/Cottage(Clone)");
        s.Click(Rooms + "/Bed/UpgradeButton");
        s.Click(Rooms + "/Kitchen/UpgradeButton");
        string rooms = s.Look(Rooms);
        Assert.Contains("Bed/Level: \"Level 1\"", rooms);
        // After one upgrade the bed's next price reads 100; together the two upgrades took 50 of
        // the 1000 gold.
        Assert.Contains("Bed/Price/ResourceValue(Clone)/Amount: \"100\"", rooms);
        Assert.Contains("Kitchen/Level: \"Level 1\"", rooms);
        Assert.Contains("Study/Level: \"Level 0\"", rooms);
        Assert.Contains("Gold: \"950\"", s.Look("HUD"));
        s.Click("Exit Building");
        s.Click("PartyButton");
        s.Click("StatsTab");
        // Bed level 1 raises the level cap from 15 to 30.
        Assert.Contains("Level 1 / 30", s.Look(Stats));

        // Play without PlayAgain, because the party isn't wanted here; the bed level must come
        // back from the save.
        s.Restart();
        s.Play();
        s.Click("Canvas/Village/Slots/VillageSlot(Clone)#3/Cottage(Clone)");
        Assert.Contains("Bed/Level: \"Level 1\"", s.Look(Rooms));
        Assert.Empty(s.Errors);
    }
}
