/*
 * Ability that, on Init, gives every living ally other than the caster a 3 second fire damage
 * buff. The buff size comes from the caster's fire item damage and BurningTips level.
 */
using System.Collections.Generic;
using UnityEngine;

public class BurningTipsAction : AbilityAction
{
    public GameObject buffEffectPrefab;

    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {
        List<Character> charactersList = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        foreach (Character chara in charactersList)
        {
            // The caster is skipped by comparing fightIndex, not by comparing object references.
            if (chara.characterData.fightIndex != character.characterData.fightIndex)
            {
                if (chara.characterData.Health > 0)
                {
                    CharacterModifier weaponModifier = new CharacterModifier();
                    weaponModifier.type = CharacterStateModifierType.BUFF;
                    weaponModifier.buff = CharacterStatus.ThermalWeapons;
                    weaponModifier.buffStat = AffixStat.fireDmg;
                    // Each ability level adds 10 percent. For example, fire item damage 20 at
                    // level 3 gives 20 × 1.3 = 26.
                    weaponModifier.buffAmt = character.characterData.ElementalItemDamage(ElementType.Fire) *
                                                            (1f + 0.1f * character.characterData.abilityLevels[Ability.BurningTips]);
                    weaponModifier.behaviour = new TimedState(3f);
                    weaponModifier.preventsAction = false;

                    chara.characterData.AddStateModifier(weaponModifier);
                    // The visual is registered under CharacterStatus.Haste and lasts 3 seconds,
                    // the same length as the modifier's timer.
                    chara.AddBuffEffect(CharacterStatus.Haste, buffEffectPrefab, 3f);
                }
               
            }
        }
    }

}
