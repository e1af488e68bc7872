/// <summary>
/// Performs one melee attack by a creature on a character, stepping past dead or resting targets.
/// The duration is 1 / Speed. The attack call to the creature manager fires on the first tick that
/// advances the timer, and damage lands once the timer passes half the duration. If the target's
/// current ability is CounterAttack, a scaled copy of the hit goes back to the creature. When
/// shouldAttack is false the state completes at once, and isAttacking is cleared whenever the state
/// is complete.
/// </summary>
public class FightingState_CreatureAttack : TimedState
{
	private System.Collections.Generic.List<Character> characters;
	private Character currTarget;
	public Creature creature;
	private int myIndex;
	private bool began = false;
	private bool didDamage = false;
	private int targetIndex = 0;
	public FightingState_CreatureAttack(System.Collections.Generic.List<Character> _characters, Creature _creature)
	{
		this.characters = _characters;
		this.currTarget = this.characters[this.targetIndex];
		this.creature = _creature;
		// Behave overwrites this with 1 / Speed on every tick, so this value only matters before
		// the first tick.
		this.timeToFinish = 1f / (this.creature.creatureData.Speed + 0.5f);
		this.StateText = this.creature.creatureData.GetName + " is Attacking";
		this.myIndex = _creature.creatureData.fightIndex;
	}
	public override void Reset()
	{
		base.Reset();
		this.began = false;
		this.didDamage = false;
	}
	public override void Behave()
	{
		this.timeToFinish = 1f / this.creature.creatureData.Speed;
		this.creature.creatureData.isAttacking = true;
		if (this.creature.shouldAttack)
		{
			// Moves to the next character in the list, wrapping to index 0.
			if (this.currTarget.characterData.Health <= 0f || this.currTarget.resting)
			{
				this.targetIndex++;
				if (this.targetIndex >= this.characters.Count)
				{
					this.targetIndex = 0;
				}
				this.currTarget = this.characters[this.targetIndex];
			}
			// If the new target is also dead or resting, the index advances again and the tick
			// ends without advancing the timer. The search then resumes on the next tick.
			if (this.currTarget.characterData.Health <= 0f || this.currTarget.resting)
			{
				this.targetIndex++;
				if (this.targetIndex >= this.characters.Count)
				{
					this.targetIndex = 0;
				}
				this.currTarget = this.characters[this.targetIndex];
				return;
			}
			base.Behave();
			if (!this.began)
			{
				this.began = true;
				ApplicationManager.instance.gameManager.creatureManager.CreatureAttack(this.myIndex, this.targetIndex, this.timeToFinish);
			}
			// For example, Speed 2 gives a timeToFinish of 0.5, so damage lands once the timer
			// exceeds 0.25. didDamage limits this to one hit per Reset.
			if (this.timer > this.timeToFinish / 2f && this.creature.creatureData.Health > 0f && !this.didDamage)
			{
				// Reseeds Unity's global random generator from the frame count before the hit is
				// built.
				UnityEngine.Random.InitState(UnityEngine.Time.frameCount);
				ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.meleeHitAudioData);
				System.Collections.Generic.Dictionary<ElementType, float> damageByElement = new System.Collections.Generic.Dictionary<ElementType, float>();
				damageByElement.Add(this.creature.creatureData.AttackElement, this.creature.creatureData.Offense);
				DamagingHit damagingHit = new DamagingHit(damageByElement);
				damagingHit.character = this.currTarget;
				damagingHit.creature = this.creature;
				damagingHit.isCrit = false;
				float damage = damagingHit.TotalDamage(false);
				// A total of zero or less skips the health loss, hit reaction and damage number,
				// but the counter check below still runs.
				if (damage > 0f)
				{
					this.currTarget.RemoveHealth(damage);
					this.currTarget.TakeHit();
					ApplicationManager.instance.gameManager.uiManager.SpawnDamageNumber(damagingHit, (int)damage, false);
				}
				if (damagingHit.character.currentAbility != null && damagingHit.character.currentAbility.ability == Ability.CounterAttack)
				{
					ElementType attackElement = this.creature.creatureData.AttackElement;
					// Counter damage grows by 2.5% per CounterAttack level. For example, level 4
					// with Offense 100 gives 100 × 1.1 = 110.
					damageByElement[attackElement] = damageByElement[attackElement] * (1f + 0.025f * damagingHit.character.characterData.abilityLevels[Ability.CounterAttack]);
					DamagingHit counterHit = new DamagingHit(damageByElement);
					counterHit.character = this.currTarget;
					counterHit.creature = this.creature;
					counterHit.isCrit = false;
					ApplicationManager.instance.gameManager.creatureManager.CreatureTakeHit(counterHit);
				}
				this.didDamage = true;
			}
		}
		else
		{
			this.isComplete = true;
			// When the creature should not attack, the state ends at once and reports a
			// near-zero-duration attack on the current target index.
			ApplicationManager.instance.gameManager.creatureManager.CreatureAttack(this.myIndex, this.targetIndex, 1E-05f);
		}
		if (this.isComplete)
		{
			this.creature.creatureData.isAttacking = false;
		}
	}
}
