using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class CreatureSpawnData : ScriptableObject {
    public bool isBoss, isCastle, isFort;
    public List<CreatureData> creatures;


    /// <summary>
    /// The boss, fort and castle flags are the template's; only the first creature in a boss group
    /// becomes the boss. The template's fightIndex is set to its list position before it is copied.
    /// </summary>
    public void init(CreatureSpawnData template) {
        
        creatures = new List<CreatureData>();

        for (int i = 0; i < template.creatures.Count; i++)
        {
            // A new instance of the template's own type is created, so the shared asset is not
            // changed by init.
            CreatureData data = (CreatureData)CreateInstance(template.creatures[i].GetType());
            template.creatures[i].fightIndex = i;
            data.init(template.creatures[i],template.isBoss && i == 0,template.isFort, template.isCastle);
            creatures.Add(data);
        }

    }
}
