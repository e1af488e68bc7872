/*
 * Area ability. Init places the object at a random point with x in [-1,1] and y in [5.5,7.5].
 * Update waits delay seconds, then explodes once: it plays a sound and hits every living creature
 * with a scaled weapon strike plus tap damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class RainOfArrowsAction : AbilityAction
{
    private bool exploded;
    private float timer;

    public float delay;
    public AudioData ExplodeSound;

    public override void Init()
    {
        // Seeding with the frame count makes both offsets depend on the frame number.
        Random.InitState(Time.frameCount);
        float xPosOff = ((Random.value * 2f) - 1f);
        float yPosOff = ((Random.value * 2f) - 1f);

        transform.position = new Vector3(xPosOff, 6.5f + yPosOff, 0f);
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= delay && !exploded)
        {
            Explode();
        }
    }

    private void Explode()
    {
        exploded = true;
        // This reads the creature manager's GameObject list and takes each object's Creature
        // component.
        List<GameObject> creaturesList = ApplicationManager.instance.gameManager.creatureManager.creatures;

        ApplicationManager.instance.audioManager.PlaySound(ExplodeSound);

        foreach (GameObject creatureObj in creaturesList)
        {   
            Creature creature = creatureObj.GetComponent<Creature>();
            if (creature.creatureData.Health > 0)
            {
                DamagingHit hit = character.characterData.GetWeaponStrike(false);
                // For example, physical 100 at level 3 becomes 130 before tap damage is added.
                hit.damage[ElementType.Physical] *= (1f + 0.1f * character.characterData.abilityLevels[Ability.RainOfArrows]);
                hit.damage[ElementType.Physical] +=  TapDmg;
                hit.creature = creature;
                hit.character = character;
                hit.isCrit = character.characterData.GetIsCrit();

                ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(hit);
            }
        }
    }
}
