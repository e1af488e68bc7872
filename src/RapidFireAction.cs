/*
 * Ability that, on Init, aims and fires one projectile built from projectileData at the target
 * creature.
 */
using UnityEngine;

public class RapidFireAction : AbilityAction
{
    public AbilityObjectData projectileData;

    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        ApplicationManager.instance.gameManager.abilityManager.AimAndFireProjectile(character, creature,
            ApplicationManager.instance.gameManager.abilityManager.GetProjectile(projectileData),
            projectileData);
    }
}
