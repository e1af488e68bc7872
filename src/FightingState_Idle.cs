/// <summary>
/// An idle pause lasting half an action interval, recomputed each tick. Characters use 1 / Speed
/// and creatures use 1 / (Speed + 0.5). For example, a creature with Speed 1.5 idles for 0.25.
/// </summary>
public class FightingState_Idle : TimedState
{
	private Character character;
	private Creature creature;
	public FightingState_Idle(Character c)
	{
		this.character = c;
	}
	public FightingState_Idle(Creature c)
	{
		this.creature = c;
	}
	public override void Behave()
	{
		if (this.character != null)
		{
			this.timeToFinish = 1f / this.character.characterData.Speed;
		}
		else if (this.creature != null)
		{
			this.timeToFinish = 1f / (this.creature.creatureData.Speed + 0.5f);
		}
		this.timeToFinish /= 2f;
		base.Behave();
	}
}
