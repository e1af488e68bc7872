using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grants every other living party member a three-second toxic damage buff scaled by the caster's
/// toxic item damage.
/// </summary>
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
            // The caster is excluded.
            if (chara.characterData.fightIndex != character.characterData.fightIndex)
            {
                if (chara.characterData.Health > 0)
                {
                    CharacterModifier hasteModifier = new CharacterModifier();
                    hasteModifier.type = CharacterStateModifierType.BUFF;
                    hasteModifier.buff = CharacterStatus.PoisonedWeapons;
                    hasteModifier.buffStat = AffixStat.toxicDmg;
                    // Toxic item damage 20 at level 2 gives 20 * 1.2 = 24.
                    hasteModifier.buffAmt = character.characterData.ElementalItemDamage(ElementType.Toxic) *
                                                            (1f + 0.1f * character.characterData.abilityLevels[Ability.PoisonTips]);
                    hasteModifier.behaviour = new TimedState(3f);
                    hasteModifier.preventsAction = false;

                    chara.characterData.AddStateModifier(hasteModifier);
                    chara.AddBuffEffect(CharacterStatus.PoisonedWeapons, buffEffectPrefab, 3f);
                }
            }
        }
    }
}
