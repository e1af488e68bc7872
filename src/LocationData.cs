/*
 * Location asset combining base data with a prefix, a suffix and an event flag.
 */
using UnityEngine;

[CreateAssetMenu]
public class LocationData : ScriptableObject
{
    public BaseLocationData baseLocationData;

    public string suffix;

    public string prefix;

    public bool hasEvent;
}
