/*
 * Ability hit that, on Init, applies an unmodified weapon strike plus tap damage to the target
 * creature, but only if the creature is still alive.
 */
using UnityEngine;

public class WeaponHitAction : AbilityAction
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
            DamagingHit hit = character.characterData.GetWeaponStrike(false);
            // Tap damage is added to the physical part only.
            hit.damage[ElementType.Physical] += TapDmg;
            hit.creature = creature;
            hit.character = character;
            hit.isCrit = character.characterData.GetIsCrit();

            ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
        }
    }
}
