using UnityEngine;

/// <summary>
/// A sound effect: the synthesizer settings string and the loudness it plays at.
/// </summary>
[CreateAssetMenu]
public class AudioData : ScriptableObject
{
    public string sound;

    [Range(0f, 1f)]
    public float volHighRange = 1f;
}
