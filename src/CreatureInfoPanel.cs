/*
 * Shows one creature's stats in a panel: SetCreatureData stores the data, writes its name, and
 * fills the description with difficulty, damage, defense, speed and four resist values in
 * rich-text colors. It then sets the damage type line, colored for its element.
 */
using UnityEngine;
using TMPro;

public class CreatureInfoPanel : MonoBehaviour
{
    

    private CreatureData creature;
    public TextMeshProUGUI description;
    public TextMeshProUGUI name;
    public TextMeshProUGUI damageTypeText;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetCreatureData(CreatureData data)
    {
        creature = data;
        name.text = creature.GetName;
        description.text = string.Format("Difficulty: {0}\r\nDamage: {1}\r\nDefense: {2}\r\nSpeed: {3}\r\nResists: <color=red>{4}</color> / <color=blue>{5}</color> / <color=yellow>{6}</color> / <color=green>{7}</color> \r\n",
             creature.BaseDifficulty, 
            creature.BaseDamage,
            creature.BaseDefense, 
            creature.BaseSpeed,
            creature.BaseFireResist,
            creature.BaseWaterResist,
            creature.BaseElectricResist,
            creature.BaseToxicResist,
            creature.AttackElement.ToString());
        damageTypeText.text = string.Format("Damage Type: {0}", creature.AttackElement.ToString());
        // The text color is looked up per element by the UI manager rather than set on this panel.
        damageTypeText.color = ApplicationManager.instance.gameManager.uiManager.GetColorForElement(creature.AttackElement);
    }
}
