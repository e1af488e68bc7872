using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lasting toxic ability. It damages every living creature once on Init, then once per tickRate
/// second. It destroys its own GameObject as soon as the location manager reports walking.
/// </summary>
public class ToxicCloudAction : AbilityAction
{
    public WeaponType weaponType;
    private float timer;
    private float tickRate = 1f;
    public override void Init()
    {
        DoAction();
    }

    private void Update()
    {
        // The walking check runs before the damage tick, so the cloud never hits during a walk.
        if (ApplicationManager.instance.gameManager.locationManager.IsWalking)
        {
            Destroy(this.gameObject);
            return;
        }

        timer += Time.deltaTime;
        if (timer >= tickRate)
        {
            DoAction();
            // The timer is reset to zero, not reduced by tickRate, so any overshoot past one
            // second is dropped.
            timer = 0;
        }
    }

    private void DoAction()
    {
        //base damage
        List<Creature> creaturesList = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;

        foreach (Creature creature in creaturesList)
        {
            if (creature.creatureData.Health > 0)
            {
                // For example, offense 10, toxic item damage 5, tap damage 0 and level 2 give (15)
                // × 1.2 = 18 toxic damage, never a crit.
                Dictionary<ElementType, float> dmg = new Dictionary<ElementType, float>()
                {
                    { ElementType.Toxic, (character.characterData.Offense + character.characterData.ElementalItemDamage(ElementType.Toxic) + TapDmg) *
                                         (1f + 0.1f * character.characterData.abilityLevels[Ability.ToxicCloud]) }
                };


                DamagingHit hit = new DamagingHit(dmg);
                hit.creature = creature;
                hit.character = character;
                hit.isCrit = false;

                ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
            }
        }
    }
}
