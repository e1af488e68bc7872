using UnityEngine;

[CreateAssetMenu]
public class ClassCharacter : ScriptableObject {
    public Sprite Portrait;
	public CharacterClass characterClass;
	public CharacterAttribute BaseStat;
	public string Name;
    public string descriptionKey;

    /// <summary>
    /// Sets the this ClassCharacter to equal the passed in object.
    /// </summary>
    /// <param name="c">C.</param>
    public void init(ClassCharacter c) {
        Portrait = c.Portrait;
        characterClass = c.characterClass;
        Name = c.Name;
        BaseStat = c.BaseStat;
        descriptionKey = c.descriptionKey;
    }
	
}
