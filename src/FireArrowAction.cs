/*
 * Ability that, on Init, turns a weapon strike against a living target into fire damage and
 * applies it through the creature manager. Physical damage is then zeroed, so the whole strike
 * lands as fire.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireArrowAction : AbilityAction
{
    public WeaponType weaponType;
    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        //base damage
        if (creature.creatureData.Health > 0)
        {
            DamagingHit hit = character.characterData.GetWeaponStrike(true);
            // The base physical value is added unscaled, plus a scaled share. For example,
            // physical 100, level 4 and multiplier 1 give fire += 100 + 100 × 0.35 = 135.
            hit.damage[ElementType.Fire] += hit.damage[ElementType.Physical] +  hit.damage[ElementType.Physical] * (0.25f + 0.025f * character.characterData.abilityLevels[Ability.FireArrow]) * character.characterData.ElementalAbilityDamage(ElementType.Fire);
            hit.damage[ElementType.Physical] = 0;
            hit.creature = creature;
            hit.character = character;
            hit.isCrit = character.characterData.GetIsCrit();

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        }
    }


}
