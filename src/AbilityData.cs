using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An ability: which one it is, how it is cast and what it costs, the weapon it needs, the ability
/// level it depends on, and its icon and text. descriptionWords are localization keys that fill
/// descriptionFormat.
/// </summary>
[CreateAssetMenu]
public class AbilityData : ScriptableObject
{
    public Ability ability;

    public CastType castType;

    public float manaCost;

    public ElementType elementType;

    public WeaponType weaponRequirement;

    /// <summary>
    /// The ability that must reach dependedLevel before this one can be used; none when null.
    /// </summary>
    public AbilityData abilityDependedOn;
    public int dependedLevel;

    public Sprite icon;

    public string nameKey;
    public string localizedDescriptionKey;

    public string descriptionFormat;
    public List<string> descriptionWords = new List<string>();
}
