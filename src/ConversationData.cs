using UnityEngine;

/// <summary>
/// Conversation data.
/// used for npcs in the castle
/// </summary>
[CreateAssetMenu]
public class ConversationData : ScriptableObject {
    public string textKey;
	public string playerResponseKey;
	public Sprite Portrait;
	public string characterName;
}
