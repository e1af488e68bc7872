/*
 * Ability hit that, on Init, halves a weapon strike's physical damage, scales it by the RapidFire
 * level, and applies it to a living target.
 */
using UnityEngine;

public class RapidFireHitAction : AbilityAction
{
    public AbilityObjectData projectileData;
    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        if (creature.creatureData.Health > 0)
        {
            DamagingHit hit = character.characterData.GetWeaponStrike(true);
            // For example, 100 is halved to 50, then at level 3 multiplied by 1.3 to give 65.
            hit.damage[ElementType.Physical] = (hit.damage[ElementType.Physical] / 2);
            hit.damage[ElementType.Physical] *= (1f + 0.1f * character.characterData.abilityLevels[Ability.RapidFire]);
            hit.creature = creature;
            hit.character = character;
            hit.isCrit = character.characterData.GetIsCrit();

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        }

    }
}
