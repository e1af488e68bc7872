using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ability that fires one projectile at the target, then one at each of up to two further
/// creatures. The extra targets are the creatures at the next two fightIndex positions in the
/// creature manager's current list.
/// </summary>
public class MultipleShotAction : AbilityAction
{
    public AbilityObjectData projectileData;

    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        List<Creature> creaturesList = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;

        ApplicationManager.instance.gameManager.abilityManager.AimAndFireProjectile(character, creature,
            ApplicationManager.instance.gameManager.abilityManager.GetProjectile(projectileData),
            projectileData);

        // This treats fightIndex as the position in currentCreatures. For example, with 3
        // creatures a target at index 0 also hits 1 and 2, and a target at index 1 also hits only
        // 2. Dead creatures are not skipped here.
        if (creaturesList.Count > (creature.creatureData.fightIndex + 1))
        {
            ApplicationManager.instance.gameManager.abilityManager.AimAndFireProjectile(character, creaturesList[(creature.creatureData.fightIndex + 1)],
                ApplicationManager.instance.gameManager.abilityManager.GetProjectile(projectileData),
                projectileData);
        }

        if (creaturesList.Count > (creature.creatureData.fightIndex + 2))
        {
            ApplicationManager.instance.gameManager.abilityManager.AimAndFireProjectile(character, creaturesList[(creature.creatureData.fightIndex + 2)],
                ApplicationManager.instance.gameManager.abilityManager.GetProjectile(projectileData),
                projectileData);
        }
    }
}
