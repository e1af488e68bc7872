/*
 * One character's action step inside the attack loop. Reset chooses a channel sub-state or an
 * ordinary attack sub-state. Behave ticks that sub-state and completes once it completes. A dead
 * character completes at once, and a character whose shouldAttack is false waits without ticking.
 */
using System.Collections.Generic;
using UnityEngine;

public class FightingState_CharacterAction : State
{
    public Character character;
    List<Creature> creatures;

    bool changedAction;
    bool didAction;

    public TimedState currentState = new TimedState();

    public FightingState_CharacterAction(Character _character, List<Creature> _creatures)
    {
        // The character keeps a reference to this action as its ActionState.
        _character.ActionState = this;
        creatures = _creatures;
        character = _character;
    }

    public override void Reset()
    {
        base.Reset();
        changedAction = false;
        didAction = false;

        // Channelling is chosen only with autocast on, a Channel ability, and mana above five
        // times its cost. For example, a cost of 10 needs more than 50 mana.
        if (character.currentAbility != null &&
            character.characterData.AutoCast &&
            character.currentAbility.castType == CastType.Channel &&
            character.characterData.Mana > character.currentAbility.manaCost * 5)
        {
            // The previous sub-state is marked complete before it is replaced.
            currentState.isComplete = true;
            currentState = new FightingState_CharacterChannel(ref character, creatures);
        }
        else
        {
            currentState.isComplete = true;
            currentState = new FightingState_CharacterAttack(ref character, creatures);
        }
    }

    public override void Behave()
    {
        if (character.characterData.Health <= 0)
        {
            // A near-zero duration with target index 0 is passed to Attack before the step ends.
            character.Attack(0.000001f, 0);
            this.isComplete = true;
            return;
        }

        if (!character.shouldAttack)
        {
            return;
        }

        currentState.Behave();

        // didAction makes completion happen only once per reset.
        if (currentState.isComplete && !didAction)
        {
            didAction = true;
            isComplete = true;
        }
    }
}
