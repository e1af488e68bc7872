using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grants every other living party member a three-second fire damage buff scaled by the caster's
/// fire item damage.
/// </summary>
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
            // The caster is skipped, so it never buffs itself.
            if (chara.characterData.fightIndex != character.characterData.fightIndex)
            {
                if (chara.characterData.Health > 0)
                {
                    CharacterModifier hasteModifier = new CharacterModifier();
                    hasteModifier.type = CharacterStateModifierType.BUFF;
                    hasteModifier.buff = CharacterStatus.ThermalWeapons;
                    hasteModifier.buffStat = AffixStat.fireDmg;
                    // Each ability level adds 10%: item fire damage 20 at level 3 gives 20 * 1.3 =
                    // 26.
                    hasteModifier.buffAmt = character.characterData.ElementalItemDamage(ElementType.Fire) *
                                                            (1f + 0.1f * character.characterData.abilityLevels[Ability.BurningTips]);
                    hasteModifier.behaviour = new TimedState(3f);
                    hasteModifier.preventsAction = false;

                    chara.characterData.AddStateModifier(hasteModifier);
                    // The visual is keyed as Haste while the modifier itself is ThermalWeapons.
                    chara.AddBuffEffect(CharacterStatus.Haste, buffEffectPrefab, 3f);
                }
               
            }
        }
    }

}
