/// <summary>
/// Runs one creature turn. Each tick it first completes on death, then ticks the creature's state
/// modifiers and skips the turn while any of them blocks action. Otherwise it drives its inner
/// state until that state completes. Reset replaces the default plain TimedState with a fresh
/// creature attack state.
/// </summary>
public class FightingState_CreatureAction : State
{
	private System.Collections.Generic.List<Character> characters;
	public Creature creature;
	private bool changedAction = false;
	private bool didAction = false;
	public TimedState currentState = new TimedState();
	public FightingState_CreatureAction(System.Collections.Generic.List<Character> _characters, Creature _creature)
	{
		this.characters = _characters;
		this.creature = _creature;
		this.StateText = this.creature.creatureData.GetName + " is Acting";
	}
	public override void Reset()
	{
		base.Reset();
		this.changedAction = false;
		this.didAction = false;
		this.currentState = new FightingState_CreatureAttack(this.characters, this.creature);
	}
	public override void Behave()
	{
		if (this.creature.creatureData.Health <= 0f)
		{
			// A dead creature sends an attack call with target 0 and a near-zero duration before
			// the turn completes.
			ApplicationManager.instance.gameManager.creatureManager.CreatureAttack(this.creature.creatureData.fightIndex, 0, 1E-07f);
			this.isComplete = true;
			return;
		}
		if (this.creature.creatureData.stateModifiers.Count > 0)
		{
			bool canAct = true;
			// Walks the modifiers backwards so that RemoveAt on a finished modifier never shifts
			// entries not yet visited. A modifier removed this tick still blocks action if it
			// prevents it.
			for (int i = this.creature.creatureData.stateModifiers.Count - 1; i >= 0; i--)
			{
				CharacterModifier characterModifier = this.creature.creatureData.stateModifiers[i];
				characterModifier.DoBehaviour();
				if (characterModifier.behaviour.isComplete)
				{
					this.creature.creatureData.stateModifiers.RemoveAt(i);
				}
				if (characterModifier.preventsAction)
				{
					canAct = false;
				}
			}
			if (!canAct)
			{
				return;
			}
		}
		this.currentState.Behave();
		// didAction ensures completion is signalled once per Reset.
		if (this.currentState.isComplete && !this.didAction)
		{
			this.didAction = true;
			this.isComplete = true;
		}
	}
}
