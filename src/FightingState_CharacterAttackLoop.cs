/*
 * Attack loop for one character. It registers itself on the character and ends, checked after each
 * loop tick, once the character dies or starts resting.
 */
using UnityEngine;

public class FightingState_CharacterAttackLoop : StateLoop
{
    private Character character;

    public FightingState_CharacterAttackLoop(Character _character)
    {
        character = _character;

        character.CharacterAttackLoop = this;
    }

    public override void Behave()
    {
        base.Behave();

        if (character.characterData.Health <= 0 || character.resting)
        {
            isComplete = true;
        }

    }
}
