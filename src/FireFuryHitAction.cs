/*
 * Ability hit that, on Init, converts half of a weapon strike into fire damage, scaled by the Fury
 * level and the fire ability multiplier, and applies it to a living target.
 */
using UnityEngine;

public class FireFuryHitAction : AbilityAction
{
    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        if (creature.creatureData.Health > 0)
        {
            DamagingHit hit = character.characterData.GetWeaponStrike(false);
            // For example, physical 100, level 2 and multiplier 1 give fire += 50 × 1.2 = 60, and
            // physical is then zeroed.
            hit.damage[ElementType.Fire] += hit.damage[ElementType.Physical] / 2 * (1f + 0.1f * character.characterData.abilityLevels[Ability.Fury]) *
                character.characterData.ElementalAbilityDamage(ElementType.Fire);
            hit.damage[ElementType.Physical] = 0;
            hit.creature = creature;
            hit.character = character;
            hit.isCrit = character.characterData.GetIsCrit();

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        }
    }
}
