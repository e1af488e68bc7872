/*
 * Asset describing a talent: its name and description keys, description format, icon, type and
 * tier.
 */
using UnityEngine;

[CreateAssetMenu]
public class TalentData : ScriptableObject
{
    public string TalentNameKey;

    public string[] TalentDescriptionKeys;

    public string descriptionFormat;

    public Sprite TalentIcon;

    public Talent talent;

    public TalentType talentType;

    public int tier;
}
