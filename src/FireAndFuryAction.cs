/*
 * Ability that, on Init, gets the projectile prefab for projectileData from the ability manager
 * and aims and fires it from the caster at the target creature.
 */
using UnityEngine;

public class FireAndFuryAction : AbilityAction
{
    public AbilityObjectData projectileData;

    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        GameObject projectilePrefab = ApplicationManager.instance.gameManager.abilityManager.GetProjectile(projectileData);
        ApplicationManager.instance.gameManager.abilityManager.AimAndFireProjectile(character, creature, projectilePrefab, projectileData);
    }
}
