// The Game scene's adventure: the combat screen the combat button opens and the village button closes (pause, the
// retreat to the first checkpoint, the creature's health, the tap area that heals, restores mana and charges tap
// damage, the god hand's payloads, the stone to mine), the map button's marker, the potions an alchemist unlocks, the
// hire screen a villager opens, and what each ability does in combat (the ability manager's action prefabs, in Ability
// order, and the projectiles two of them fire).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static MenuScene;

public static partial class GameScene
{
    static void BuildAdventure()
    {
        GameObject adventure = Child(canvas, "Adventure", false);
        Shows(ui.CombatButton, adventure.transform);
        Hides(ui.VillageButton, adventure.transform);
        NewButton<PauseAdventureButton>(adventure.transform, "PauseButton", "pause", b => b.pauseAdventure = true);
        // Retreat on demand: back to the first checkpoint (level 0).
        NewButton<RetreatButton>(adventure.transform, "RetreatButton", null, b =>
        {
            b.level = 0;
            b.levelText = Label(b.transform, "Label", "retreat");
        });
        // The map button's marker: lit while no tile is chosen for the next level.
        GameObject marker = Child(ui.MapButton.transform, "Marker");
        marker.AddComponent<Image>();
        marker.AddComponent<MapButtonMarker>();

        GameObject health = Child(adventure.transform, "CreatureHealth");
        ui.CreatureHealthPanel = health;
        ui.CreatureHealthText = Child(health.transform, "Text").AddComponent<Text>();
        ui.CreatureHealthBarImage = Child(health.transform, "Bar").AddComponent<RawImage>();

        // A tap anywhere on the combat screen.
        var taps = Child(gm.playerManager.transform.parent, "TapManager").AddComponent<TapManager>();
        taps.effectParent = Child(world, "TapEffects").transform;
        taps.healthParticlePrefab = Particle("HealthParticle");
        taps.manaParticlePrefab = Particle("ManaParticle");
        taps.damageParticlePrefab = Particle("DamageParticle");
        taps.TapSound = GameContent.Sound("Tap", "0,,0.03,,0.1,0.7,,,,,,,,,,,,,1,,,0.1,,0.3");
        GameObject tapArea = Child(adventure.transform, "TapArea");
        tapArea.AddComponent<Button>().onClick.AddListener(taps.Tap);
        Label(tapArea.transform, "Label", "tap");

        Transform payloads = Child(adventure.transform, "Payloads").transform;
        foreach (Ability a in new[] { Ability.FireArrow, Ability.PoisonArrow })
        {
            AbilityData data = gm.abilityManager.AbilityList[(int)a];
            NewButton<PayloadButton>(payloads, a.ToString(), data.nameKey, b => b.ability = data);
        }

        var stone = NewButton<MineStoneButton>(adventure.transform, "MineStone", "mine_stone");
        stone.healthBar = Child(stone.transform, "HealthBar").AddComponent<HealthBar>();
        stone.healthBar.fillImage = Child(stone.healthBar.transform, "Fill").AddComponent<Image>();

        gm.potionManager.potionButtons = new List<PotionButton>
        {
            Potion(PotionType.Health, ui.HealthPotionAbility = Child(canvas, "HealthPotionAbility", false).transform, "health_potion"),
            Potion(PotionType.Mana, ui.ManaPotionAbility = Child(canvas, "ManaPotionAbility", false).transform, "mana_potion"),
        };

        // A villager met on the way offers to join: the list of buildings, where a cottage hires a hero, opened as the
        // first free slot's button opens it, for that slot (nothing opens while the list is open or no slot is free;
        // the listener outlives this scene).
        BuildingManager b = gm.buildingManager;
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ShowVillagerHireScreen, () =>
        {
            Transform free = b == null || b.PurchaseBuildingPanel.gameObject.activeSelf ? null
                : b.VillageSlotParent.Cast<Transform>().FirstOrDefault(slot => slot.GetChild(0).gameObject.activeSelf);
            if (free != null) free.GetChild(0).GetComponent<Button>().onClick.Invoke();
        });

        BuildAbilityActions();
    }

    // A potion's button (its count; disabled when none is left) and the button buying one more.
    static PotionButton Potion(PotionType type, Transform parent, string key)
    {
        var potion = NewButton<PotionButton>(parent, "PotionButton", key, b => b.type = type);
        potion.potionCountText = Text(potion.transform, "Count");
        potion.potionIcon = Child(potion.transform, "Icon").AddComponent<Image>();
        potion.FullSprite = new Sprite { name = "Full" };
        potion.EmptySprite = new Sprite { name = "Empty" };
        NewButton<PurchasePotionButton>(parent, "BuyButton", "buy_potion", b => b.type = type);
        return potion;
    }

    static GameObject Particle(string name)
    {
        GameObject prefab = EngineLoop.CreatePrefab(name);
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<MoveToPosition>();
        return prefab;
    }

    // Each ability's action, in Ability order (a counter-attack acts by itself); Fury and Rapid Fire shoot a
    // projectile whose own action strikes where it lands, next to the weapon shot the party already has, which Multiple
    // Shot fires at up to three creatures.
    static void BuildAbilityActions()
    {
        AbilityManager a = gm.abilityManager;
        GameObject buff = EngineLoop.CreatePrefab("BuffEffect");
        buff.AddComponent<SpriteRenderer>();
        AbilityObjectData fury = Projectile<FireFuryHitAction>("FuryShot");
        AbilityObjectData rapid = Projectile<RapidFireHitAction>("RapidShot");
        a.AbilityPrefabs = new List<GameObject>
        {
            null,
            ActionPrefab<FireAndFuryAction>(Ability.Fury, f => f.projectileData = fury),
            ActionPrefab<BurningTipsAction>(Ability.BurningTips, b => b.buffEffectPrefab = buff),
            ActionPrefab<PoisonedTipsAction>(Ability.PoisonTips, p => p.buffEffectPrefab = buff),
            ActionPrefab<FireArrowAction>(Ability.FireArrow),
            ActionPrefab<PoisonArrowAction>(Ability.PoisonArrow),
            ActionPrefab<RapidFireAction>(Ability.RapidFire, r => r.projectileData = rapid),
            ActionPrefab<RainOfArrowsAction>(Ability.RainOfArrows, r =>
            {
                r.delay = 1;
                r.ExplodeSound = GameContent.Sound("Volley", "3,,0.2,0.4,0.3,0.1,,,,,,,,,,,,,1,,,,,0.4");
            }),
            ActionPrefab<ToxicCloudAction>(Ability.ToxicCloud),
            ActionPrefab<MultipleShotAction>(Ability.MultipleShot, m => m.projectileData = a.weaponProjectileData),
        };
    }

    static GameObject ActionPrefab<T>(Ability ability, System.Action<T> wire = null) where T : AbilityAction
    {
        GameObject prefab = EngineLoop.CreatePrefab(ability.ToString());
        T action = prefab.AddComponent<T>();
        wire?.Invoke(action);
        Placeholders.Leave(action, "character", "creature");
        return prefab;
    }

    static AbilityObjectData Projectile<T>(string name) where T : AbilityAction
    {
        var data = ScriptableObject.CreateInstance<AbilityObjectData>();
        data.name = name;
        GameObject prefab = EngineLoop.CreatePrefab(name);
        Placeholders.Leave(prefab.AddComponent<T>(), "character", "creature", "projectileData");
        gm.abilityManager.ProjectileDataList.Add(data);
        gm.abilityManager.ProjectilePrefabs.Add(prefab);
        return data;
    }
}
