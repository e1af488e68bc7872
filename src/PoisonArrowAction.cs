/*
 * Ability that, on Init, adds toxic damage to a weapon strike against a living target. Unlike the
 * fire arrow, it keeps the physical part and adds tap damage to it.
 */
using UnityEngine;

public class PoisonArrowAction : AbilityAction
{
    public WeaponType weaponType;
    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        if (creature.creatureData.Health > 0)
        {
            DamagingHit hit = character.characterData.GetWeaponStrike(true);
            // For example, physical 100, level 2 and multiplier 1 give toxic += 100 × 0.3 = 30.
            hit.damage[ElementType.Toxic] += hit.damage[ElementType.Physical] * (0.25f + 0.025f * character.characterData.abilityLevels[Ability.PoisonArrow]) *
                            character.characterData.ElementalAbilityDamage(ElementType.Toxic);
            hit.damage[ElementType.Physical] += TapDmg;
            hit.creature = creature;
            hit.character = character;
            hit.isCrit = character.characterData.GetIsCrit();

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        }

    }
}
