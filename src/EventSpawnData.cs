/*
 * Base template for map events: init copies the sprite and sound, and each subclass also sets
 * eventDelegate to its own action.
 */
using UnityEngine;

[CreateAssetMenu]
public class EventSpawnData : ScriptableObject
{
    public Sprite sprite;

    public delegate void EventDelegate();

    public AudioData sound;

    public EventDelegate eventDelegate;

    public virtual void init(EventSpawnData template)
    {
        sprite = template.sprite;
        sound = template.sound;
    }
}
