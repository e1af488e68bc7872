/*
 * Asset pairing a sprite with a resource type and a reward amount.
 */
using UnityEngine;

[CreateAssetMenu]
public class TappableObjectData : ScriptableObject
{
    public ResourceType resourceType;

    public Sprite sprite;

    public int rewardAmt;


}
