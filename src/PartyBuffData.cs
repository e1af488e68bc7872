/*
 * Asset describing a party buff: its type, icon, and description format with its words.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class PartyBuffData : ScriptableObject
{
    public PartyBuff buffType;
    public Sprite buffIcon;
    public string descriptionFormat;
    public List<string> descriptionWords;
}
