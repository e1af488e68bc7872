/*
 * One timed attack by a character, lasting 1/Speed seconds; the duration is recomputed every tick,
 * so a speed change applies mid-swing. The first tick picks a target: the UI selection, or the
 * first living creature if nothing is selected or the selection is dead. It then starts the attack
 * through character.Attack. When the timer passes the halfway point, the attack either uses the
 * auto-cast ability or fires a projectile or melee hit, and then zeros tap damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class FightingState_CharacterAttack : TimedState
{
    Character character;
    List<Creature> creatures;
    Creature creature;
    bool began;
    bool didAttack;
    int currentCreature;

    public FightingState_CharacterAttack(ref Character _character, List<Creature> _creatures)
    {
        character = _character;

        creatures = _creatures;
        // A null creature list completes the state at once and skips SetAttackParams.
        if (creatures == null)
        {
            this.isComplete = true;
            return;
        }

        SetAttackParams();
    }

    void SetAttackParams()
    {
        // For example, Speed 2 gives 0.5 seconds. Speed 0 gives positive infinity under float
        // division.
        this.timeToFinish = (1f / character.characterData.Speed);
    }

    public override void Reset()
    {
        base.Reset();
        began = false;
        didAttack = false;
        SetAttackParams();
    }

    public override void Behave()
    {
        if (character.characterData.Health <= 0 || character.resting)
        {
            isComplete = true;
            return;
        }
        SetAttackParams();

        if (!began)
        {
            began = true;
            character.CharacterTrail.gameObject.SetActive(true);

            creature = ApplicationManager.instance.gameManager.uiManager.selectedCreature;
            // A selected creature that is already dead is cleared, and the first living creature
            // in list order replaces it.
            if (creature != null && creature.creatureData.Health <= 0)
            {
                //Clear the selected creature and auto select a new one
                ApplicationManager.instance.gameManager.uiManager.ClearSelectedCreature();

                currentCreature = -1;
                for (int i = 0; i < creatures.Count; i++)
                {
                    if (creatures[i].creatureData.Health > 0)
                    {
                        currentCreature = i;
                        creature = creatures[i];
                        break;
                    }
                }

                // If no creature is alive, the attack ends without striking.
                if (currentCreature < 0)
                {
                    isComplete = true;
                    return;
                }
            }
            else if (creature == null)
            {
                for (int i = 0; i < creatures.Count; i++)
                {
                    if (creatures[i].creatureData.Health > 0)
                    {
                        currentCreature = i;
                        creature = creatures[i];
                        break;
                    }
                }
            }

            // This covers the case of no selection and no living creature.
            if (creature == null)
            {
                isComplete = true;
                return;
            }

            character.Attack(timeToFinish, creature.creatureData.fightIndex);
        }

        base.Behave();

        // The strike lands once, at the midpoint. For example, at Speed 2 it lands after 0.25
        // seconds.
        if (this.timer > timeToFinish/2f && !didAttack)
        {
            didAttack = true;

            // The ability replaces the weapon strike only if it is affordable, autocast is on, it
            // is neither Channel nor Trigger, and it is ready.
            if (character.currentAbility != null && character.characterData.Mana >= character.currentAbility.manaCost && character.characterData.AutoCast && character.currentAbility.castType != CastType.Channel &&
                character.currentAbility.castType != CastType.Trigger && character.abilityReady)
            {
                ApplicationManager.instance.gameManager.abilityManager.UseAbility(character.characterData.fightIndex, creature);
            }
            else
            {
                // Any weapon other than Sword or None fires a projectile, and those two strike in
                // melee.
                if (character.weaponTypeEquipped != WeaponType.Sword && character.weaponTypeEquipped != WeaponType.None)
                {
                    character.SpawnProjectile(creature);
                }

                else if (character.weaponTypeEquipped == WeaponType.Sword || character.weaponTypeEquipped == WeaponType.None)
                {
                    character.DoMeleeHit(creature);
                }
            }

            // Tap damage is consumed by a single strike.
            character.characterData.CurrentTapDamage = 0f;
        }
    }
}
