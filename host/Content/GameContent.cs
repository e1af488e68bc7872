// The Game scene's content: the ScriptableObject assets its managers read, built in code in the plainest set that
// lets the jobs run. Names and texts are localization keys (src/StreamingAssets/localizedText_en.json); art is blank.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameContent
{
    static T Asset<T>(string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    static List<Sprite> Sprites(int count)
    {
        var list = new List<Sprite>();
        for (int i = 0; i < count; i++) list.Add(new Sprite());
        return list;
    }

    public static AudioData Sound(string name, string settings)
    {
        var sound = Asset<AudioData>(name);
        sound.sound = settings;
        return sound;
    }

    // The heroes to pick from: one class per weapon, in CharacterClass order.
    public static List<ClassCharacter> Classes()
    {
        var list = new List<ClassCharacter>();
        CharacterAttribute[] stats = { CharacterAttribute.Strength, CharacterAttribute.Dexterity, CharacterAttribute.Intelligence };
        foreach (CharacterClass c in System.Enum.GetValues(typeof(CharacterClass)))
        {
            var data = Asset<ClassCharacter>(c.ToString());
            data.Portrait = new Sprite();
            data.characterClass = c;
            data.BaseStat = stats[(int)c];
            data.Name = c.ToString();
            data.descriptionKey = c.ToString().ToLower() + "_description";
            list.Add(data);
        }
        return list;
    }

    // Every ability, three to a class weapon in Ability order (Multiple Shot, added last, a fourth for the bow); the
    // weapon's first is each hero's starting one, and its third needs the first at level 2.
    public static List<AbilityData> Abilities()
    {
        var list = new List<AbilityData>();
        foreach (Ability a in System.Enum.GetValues(typeof(Ability)))
        {
            var data = Asset<AbilityData>(a.ToString());
            data.ability = a;
            data.weaponRequirement = a == Ability.MultipleShot ? WeaponType.Bow : (WeaponType)((int)a / 3 + 1);
            data.castType = a == Ability.CounterAttack ? CastType.Trigger : CastType.Instant;   // a counter-attack answers hits by itself
            data.manaCost = 10;
            data.icon = new Sprite();
            data.nameKey = a.ToString().ToLower();
            data.localizedDescriptionKey = data.nameKey + "_description";
            data.descriptionFormat = "{0}";
            data.descriptionWords = new List<string> { data.localizedDescriptionKey };
            if ((int)a % 3 == 2)
            {
                data.abilityDependedOn = list[(int)a - 2];
                data.dependedLevel = 2;
            }
            list.Add(data);
        }
        return list;
    }

    // The talents in Talent order: four each of strength, dexterity and intelligence, of tiers 1 to 4 (a talent costs
    // its tier in points, CharacterData.get*TalentPoints).
    public static List<TalentData> Talents()
    {
        var list = new List<TalentData>();
        foreach (Talent t in System.Enum.GetValues(typeof(Talent)))
        {
            var data = Asset<TalentData>(t.ToString());
            data.talent = t;
            data.talentType = (TalentType)((int)t / 4);
            data.tier = (int)t % 4 + 1;
            data.TalentNameKey = "talent_" + t.ToString().ToLower();
            data.TalentDescriptionKeys = new[] { data.TalentNameKey + "_description" };
            data.descriptionFormat = "{0}";
            data.TalentIcon = new Sprite();
            list.Add(data);
        }
        return list;
    }

    // Prices: parallel lists of resource, base price, price per level and exponent.
    public static PriceData Price(string name, params (ResourceType type, int price, int perLevel)[] prices)
    {
        var data = Asset<PriceData>(name);
        foreach (var p in prices)
        {
            data.Resources.Add(p.type);
            data.Prices.Add(p.price);
            data.PricesPerLevel.Add(p.perLevel);
            data.PriceExponents.Add(1);
        }
        return data;
    }
}
