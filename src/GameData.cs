/*
 * Asset holding a single Unity Font for the game.
 */
using UnityEngine;

[CreateAssetMenu]
public class GameData : ScriptableObject
{
    public Font MainFont;
}
