/*
 * Ability that, on Init, gives every living ally other than the caster a 3 second toxic damage
 * buff. The buff size comes from the caster's toxic item damage and PoisonTips level.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoisonedTipsAction : AbilityAction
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
            // The caster is skipped by comparing fightIndex.
            if (chara.characterData.fightIndex != character.characterData.fightIndex)
            {
                if (chara.characterData.Health > 0)
                {
                    CharacterModifier weaponModifier = new CharacterModifier();
                    weaponModifier.type = CharacterStateModifierType.BUFF;
                    weaponModifier.buff = CharacterStatus.PoisonedWeapons;
                    weaponModifier.buffStat = AffixStat.toxicDmg;
                    // Each level adds 10 percent. For example, toxic item damage 20 at level 2
                    // gives 20 × 1.2 = 24.
                    weaponModifier.buffAmt = character.characterData.ElementalItemDamage(ElementType.Toxic) *
                                                            (1f + 0.1f * character.characterData.abilityLevels[Ability.PoisonTips]);
                    weaponModifier.behaviour = new TimedState(3f);
                    weaponModifier.preventsAction = false;

                    chara.characterData.AddStateModifier(weaponModifier);
                    // The visual uses the same PoisonedWeapons status and the same 3 seconds as
                    // the modifier.
                    chara.AddBuffEffect(CharacterStatus.PoisonedWeapons, buffEffectPrefab, 3f);
                }
            }
        }
    }
}
