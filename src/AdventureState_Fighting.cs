/*
 * Runs a fight. On its first tick it builds one looping behaviour for each character and one for
 * each creature, then ticks them all through StateGroup until no creature has health above zero. A
 * character loop alternates an attack loop (idle, then action) with resting. A creature loop runs
 * a random delay, then its attack loop, then an empty state. The creature list is the creature
 * manager's live list, so the health check sees damage applied by any source. When the fight ends,
 * character sprites are set upright and their trails are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdventureState_Fighting : StateGroup
{
    public List<Creature> creatures;
    private List<Character> characters;
    private bool began;

    public override string StateText
    {
        get
        {
            return "Fighting...";
        }
    }

    public override void Reset()
    {
        base.Reset();
        began = false;
        // Replacing the list drops the loops built for the previous fight, and Behave rebuilds
        // them for the new combatants.
        stateList = new List<State>();
    }

    public override void Behave()
    {
        if (!began)
        {
            characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
            creatures = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;

            for (int i = 0; i < characters.Count; i++)
            {
                StateLoop stateLoop = new StateLoop();
                FightingState_CharacterAttackLoop characterState = new FightingState_CharacterAttackLoop(characters[i]);
                FightingState_CharacterAction characterAction = new FightingState_CharacterAction(characters[i], creatures);
                FightingState_Idle characterIdle = new FightingState_Idle(characters[i]);

                characterState.stateList.Add(characterIdle);
                characterState.stateList.Add(characterAction);

                CharacterState_Resting resting = new CharacterState_Resting(characters[i]);

                stateLoop.stateList = new List<State>();
                stateLoop.stateList.Add(characterState);
                stateLoop.stateList.Add(resting);
                stateList.Add(stateLoop);
            }

            for (int i = 0; i < creatures.Count; i++)
            {

                StateLoop stateLoop = new StateLoop();

                State emptyState = new State();
                TimedState attackDelay = new TimedState();
                // Each creature gets its own start offset of 0 to 1 second, so creatures spawned
                // together do not all begin attacking on the same frame.
                attackDelay.timeToFinish = Random.Range(0f, 1f);

                FightingState_CreatureAttackLoop creatureLoop = new FightingState_CreatureAttackLoop(creatures[i]);
                FightingState_CreatureAction creatureAction = new FightingState_CreatureAction(characters, creatures[i]);
                FightingState_Idle creatureIdle = new FightingState_Idle(creatures[i]);

                creatureLoop.stateList = new List<State>();
                creatureLoop.stateList.Add(creatureIdle);
                creatureLoop.stateList.Add(creatureAction);

                stateLoop.stateList = new List<State>();
                stateLoop.stateList.Add(attackDelay);
                stateLoop.stateList.Add(creatureLoop);

                stateLoop.stateList.Add(emptyState);

                stateList.Add(stateLoop);
            }

            began = true;
        }

        base.Behave();

        // Walking is forced off on every fight tick, not only on the first one.
        ApplicationManager.instance.gameManager.locationManager.IsWalking = false;

        // finished starts true, so an empty creature list completes the fight on its first tick.
        bool finished = true;
        for (int i = 0; i < creatures.Count; i++)
        {
            Creature creature = creatures[i];
            if (creature.creatureData.Health > 0)
            {
                finished = false;
            }
        }

        if (finished)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                characters[i].CharacterSpriteTransform.rotation = Quaternion.identity;
                characters[i].CharacterTrail.gameObject.SetActive(false);
            }
                

            isComplete = true;
        }
    }
}
