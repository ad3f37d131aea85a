/*
 * Base for summoned units: stores the summoner that created them, which subclasses read, then runs
 * the normal init or reinit for the lane.
 */
using UnityEngine;

public class VSUnitAI_Summoned : VSUnitAI
{
	protected VSUnitAI_Summoner _summoner;

	public virtual void Init(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
	{
		_summoner = summoner;
		base.Init(enemyBase, player, chl);
	}

	public virtual void Reinit(SimpleUnitBase enemyBase, int player, int chl, VSUnitAI_Summoner summoner)
	{
		_summoner = summoner;
		base.Reinit(enemyBase, player, chl);
	}
}
