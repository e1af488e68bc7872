/// <summary>
/// Keeps a character in a channelling state with a timeToFinish of 1000. The state ends early when
/// adventuring stops, when the character dies or rests, when the character lacks mana for its
/// current ability, or when no creature in the list is alive. On the first tick where auto-cast is
/// on and mana is enough, it uses the ability once on the current creature target and turns on the
/// character trail. Reset clears that flag so the next pass can cast again.
/// </summary>
public class FightingState_CharacterChannel : TimedState
{
	private Character character;
	private System.Collections.Generic.List<Creature> creatures;
	private Creature creature;
	private bool began = false;
	private int currentCreature = 0;
	public FightingState_CharacterChannel(ref Character _character, System.Collections.Generic.List<Creature> _creatures)
	{
		this.character = _character;
		this.creatures = _creatures;
		// A null creature list marks the state complete at once, before any target is chosen.
		if (this.creatures == null)
		{
			this.isComplete = true;
			return;
		}
		this.creature = this.creatures[0];
		this.SetAttackParams();
	}
	private void SetAttackParams()
	{
		this.timeToFinish = 1000f;
	}
	public override void Reset()
	{
		base.Reset();
		this.began = false;
		this.SetAttackParams();
	}
	public override void Behave()
	{
		if (!ApplicationManager.instance.gameManager.playerManager.adventuring)
		{
			this.isComplete = true;
			return;
		}
		if (this.character.characterData.Health <= 0f)
		{
			this.isComplete = true;
			return;
		}
		if (this.character.resting || (this.character.currentAbility != null && this.character.characterData.Mana < this.character.currentAbility.manaCost))
		{
			this.isComplete = true;
			return;
		}
		bool noCreatureAlive = true;
		foreach (Creature current in this.creatures)
		{
			if (current.creatureData.Health > 0f)
			{
				noCreatureAlive = false;
				// Retargets only while the held creature is dead, so the first living creature in
				// list order is taken. For example, with A held and dead and B and C alive, B is
				// chosen, and C is skipped because B is alive by then.
				if (this.creature.creatureData.Health <= 0f)
				{
					this.creature = current;
				}
			}
		}
		if (noCreatureAlive)
		{
			this.isComplete = true;
			return;
		}
		if (!this.began && this.character.currentAbility != null && this.character.characterData.Mana >= this.character.currentAbility.manaCost && this.character.characterData.AutoCast)
		{
			ApplicationManager.instance.gameManager.abilityManager.UseAbility(this.character.characterData.fightIndex, this.creature);
			this.began = true;
			this.character.CharacterTrail.gameObject.SetActive(true);
		}
		base.Behave();
		// Tap damage is zeroed on every tick that reaches this point, after the base timer step.
		this.character.characterData.CurrentTapDamage = 0f;
	}
}
