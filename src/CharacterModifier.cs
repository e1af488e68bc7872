using UnityEngine;


public class CharacterModifier
{
    /// <summary>
    /// A status entry on a character's state list, holding the stat it buffs and an optional
    /// behaviour.
    /// </summary>
    public CharacterStateModifierType type;
    public AffixStat buffStat;
    public CharacterStatus buff;
    /// <summary>
    /// A value between 0 and 1 that represents a percentage amount of the specified stat.
    /// </summary>
    public float buffAmt;
    public bool preventsAction;
    public State behaviour;
    
    /// <summary>
    /// Checks to see if player is adventuring, if so - behaviour.Behave() is called.
    /// </summary>
    public void DoBehaviour() {
        if(behaviour != null && ApplicationManager.instance.gameManager.playerManager.adventuring)
            behaviour.Behave();
    }
}
