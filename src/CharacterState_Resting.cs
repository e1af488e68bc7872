using UnityEngine;

/// <summary>
/// A fallen hero rests: over restTime seconds its health comes back to full, at the same rate as
/// AdventureState_Walking heals resting heroes, and then it fights again.
/// </summary>
public class CharacterState_Resting : State
{
    private Character character;
    private bool began;
    public float restTime = 30f;

    public override string StateText
    {
        get
        {
            return "Resting";
        }
    }

    public CharacterState_Resting(Character _character)
    {
        character = _character;
    }

    public override void Reset()
    {
        base.Reset();
        began = false;
    }

    public override void Behave()
    {
        if (!began)
        {
            began = true;
            // A hero still resting from an earlier fight keeps the rest it has had.
            if (!character.resting)
            {
                character.resting = true;
                character.restedAmt = 0;
                character.characterData.rests++;
            }
        }

        character.restedAmt += Time.deltaTime;
        character.characterData.Health = Mathf.Min(character.restedAmt / restTime, 1f) * character.characterData.TotalHealth;

        if (character.restedAmt >= restTime)
        {
            character.resting = false;
            character.restedAmt = 0;
            isComplete = true;
        }
    }
}
