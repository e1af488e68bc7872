using UnityEngine;

/// <summary>
/// Base of every ability effect. The spawner (AbilityManager, or Character for a melee swing) sets
/// the caster, the target and the tap damage of the moment, then calls Init, which does the effect.
/// </summary>
public abstract class AbilityAction : MonoBehaviour
{
    public Character character;
    public Creature creature;
    public float TapDmg;

    public abstract void Init();
}
