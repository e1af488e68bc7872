using System.Collections.Generic;

/// <summary>
/// Root of the party's state tree, run by PlayerManager's StateContext. Its one child is the
/// adventure loop; resting and healing act on the whole party.
/// </summary>
public class PlayerState : StateGroup
{
    public List<Character> characters = new List<Character>();

    public PlayerState()
    {
        stateList.Add(new CharacterState_Adventuring());
    }

    /// <summary>
    /// Starts the adventure loop over from its walk. Heroes at full health stop resting; one still
    /// recovering keeps resting until its rest is over.
    /// </summary>
    public void Adventure()
    {
        foreach (Character character in characters)
        {
            if (character.characterData.Health >= character.characterData.TotalHealth)
            {
                character.resting = false;
                character.restedAmt = 0;
            }
        }

        Reset();
    }

    /// <summary>
    /// Sends every hero to rest.
    /// </summary>
    public void Rest()
    {
        foreach (Character character in characters)
        {
            character.resting = true;
            character.restedAmt = 0;
        }
    }

    public void HealParty()
    {
        foreach (Character character in characters)
        {
            character.characterData.Health = character.characterData.TotalHealth;
            character.characterData.Mana = character.characterData.TotalMana;
        }
    }
}
