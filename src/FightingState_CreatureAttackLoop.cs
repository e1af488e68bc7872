/// <summary>
/// Runs a state loop for a creature and also marks the loop complete once the creature's health is
/// zero or below.
/// </summary>
public class FightingState_CreatureAttackLoop : StateLoop
{
	private Creature creature;
	public FightingState_CreatureAttackLoop(Creature _creature)
	{
		this.creature = _creature;
	}
	public override void Behave()
	{
		base.Behave();
		if (this.creature.creatureData.Health <= 0f)
		{
			this.isComplete = true;
		}
	}
}
