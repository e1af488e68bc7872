/*
 * Turns a hit's per-element damage into one integer amount. Against a creature it applies crit,
 * fire stacks, defense and resistances. Against a character it applies dodge, block, defense and
 * resistances. It also picks the primary element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DamagingHit
{
    /// <summary>
    /// Replaced by the dictionary passed to the constructor.
    /// </summary>
    public Dictionary<ElementType, float> damage = new Dictionary<ElementType, float>();
    public ElementType primaryElement;
    public bool isCrit = false;

    /// <summary>
    /// The character supplies dodge, block, defense and resistances when it is the target, and crit
    /// damage when the creature is the target.
    /// </summary>
    public Character character;
    public Creature creature;

    public DamagingHit(Dictionary<ElementType, float> _damage)
    {
        damage = _damage;
    }

    public int TotalDamage(bool targetCreature)
    {
        if (!targetCreature)
        {
            if (UnityEngine.Random.value < character.characterData.DodgeChance)
            {
                ApplicationManager.instance.gameManager.uiManager.SpawnWord(character, ApplicationManager.instance.gameManager.uiManager.DodgeSprite);
                // Dodge and block return 0 here, before the minimum of 1 applied at the end.
                return 0;
            }
            if (UnityEngine.Random.value < character.characterData.BlockChance)
            {
                ApplicationManager.instance.gameManager.uiManager.SpawnWord(character, ApplicationManager.instance.gameManager.uiManager.BlockSprite);
                return 0;
            }

        }
        
        int totalDamage = 0;

        float highestDamage = 0;
        ElementType highestDamageElement = ElementType.Physical;

        foreach (ElementType key in damage.Keys)
        {
            var newDamage = damage[key];
            if (targetCreature)
            {
                if (isCrit)
                {
                    newDamage *= character.characterData.CritDamage;
                }
                switch (key)
                {
                    case (ElementType.Physical):
                        break;
                    case (ElementType.Toxic):
                        break;
                    case (ElementType.Fire):
                        if (creature.creatureData.AilmentStacks[ElementType.Fire] > 0) {
                            // Each fire ailment stack adds 10%, so 3 stacks multiply fire damage
                            // by 1.3.
                            newDamage *= (1f + (creature.creatureData.AilmentStacks[ElementType.Fire] * 0.1f));
                        }
                        break;
                    case (ElementType.Water):
                        break;
                    case (ElementType.Electric):
                        break;
                }
            }

            // Calulate Resists and Defense
            var damageCalc = newDamage;
            if (targetCreature)
            {
                switch (key)
                {
                    case (ElementType.Physical):
                        // For example, 100 physical damage against defense 20 becomes 100 / (1 +
                        // 1) = 50.
                        damageCalc = newDamage / (1f + (0.05f * creature.creatureData.CurrentDefense));
                        break;
                    default:
                        // The resist value divided by 10 is the fraction removed, capped at 95%. A
                        // resist of 5 halves the damage, and 10 or more leaves 5%.
                        damageCalc = newDamage - (newDamage * Mathf.Min((float)creature.creatureData.Resists[key]/10f, 0.95f));
                        break;
                }
            } else
            {
                switch (key)
                {
                    case (ElementType.Physical):
                        damageCalc = newDamage / (1f + (0.02f * character.characterData.Defense));
                        damageCalc = character.DamageReduced(damageCalc);
                        break;
                    default:
                        damageCalc = newDamage - (newDamage * character.characterData.ElementalResistance(key));
                        damageCalc = character.DamageReduced(damageCalc);
                        break;
                }
            }


            // Special methods of damage calculation
            switch (key)
            {
                // More damage the higher the target's health pool is
                case ElementType.Electric:
                    if (targetCreature)
                    {
                        float creatureHealthPercentage = creature.creatureData.Health / creature.creatureData.TotalHealth;
                        // Only above 50% health
                        if (creatureHealthPercentage > 0.5)
                        {
                            // For example, at 80% health the damage is multiplied by 1.3.
                            damageCalc *= 1 + (creatureHealthPercentage - 0.5f);
                        }
                    } else
                    {
                        float characterHealthPercentage = character.characterData.Health / character.characterData.TotalHealth;
                        // Only above 50% health
                        if (characterHealthPercentage > 0.5)
                        {
                            damageCalc *= 1 + (characterHealthPercentage - 0.5f);
                        }
                    }
                    break;
                case ElementType.Toxic:
                    if (targetCreature)
                    {
                        // Toxic damage lowers the creature's current defense by five times the
                        // damage dealt, down to no less than 0, which raises the physical damage
                        // it takes afterwards.
                        creature.creatureData.CurrentDefense -= damageCalc * 5;
                        if (creature.creatureData.CurrentDefense < 0) {
                            creature.creatureData.CurrentDefense = 0;
                        }
                    }
                    break;
            }

            // Deal a min of 5% of the base damage or actual calculated damage
            if (damageCalc > 0)
            {
                // For example, with a base of 100 and a calculated 3.7, the hit adds max(3, 5) =
                // 5. Non-positive results add nothing.
                totalDamage += (int)Mathf.Max((int)damageCalc, newDamage * 0.05f);
            }

            if (damageCalc > highestDamage)
            {
                // If no element deals positive damage, the primary element stays Physical.
                highestDamageElement = key;
                highestDamage = damageCalc;
            }

        }
        primaryElement = highestDamageElement;
        if (targetCreature) {
            // A hit on a creature adds one ailment stack of its primary element, which is how fire
            // stacks build up for later hits.
            creature.creatureData.AilmentStacks[primaryElement] = creature.creatureData.AilmentStacks[primaryElement] + 1;
            if (ApplicationManager.instance.gameManager.playerManager.damageMultiplier) {
                // The damage multiplier adds 50%, truncated, so 7 becomes 10.
                totalDamage = (int)(totalDamage + (totalDamage * 0.5f));
            }
            if (ApplicationManager.instance.gameManager.creatureManager.godMode) {
                totalDamage = 999999999;
            }
        }
        else if (ApplicationManager.instance.gameManager.creatureManager.godMode){
            // In god mode, hits on the character drop to 0 here and then become 1 through the
            // minimum below.
            totalDamage = 0;
        }

        totalDamage = Mathf.Max(totalDamage, 1);
        return totalDamage;
    }

}
