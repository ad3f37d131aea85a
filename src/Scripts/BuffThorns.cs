/*
 * Answers damage taken by firing one bullet from the skill's unit, in a random 30-degree step,
 * when the attacker is within the skill's radius on the y axis.
 */
using System;
using UnityEngine;

public class BuffThorns : Buff
{
	public SkillThorns skill;

	public override void OnDamageBy(Unit attacker, int realDamage)
	{
		if (Mathf.Abs(attacker.position.y - this.skill.unit.position.y) < this.skill.radius)
		{
			if (!attacker.isFree)
			{
                AttackInfo info = this.skill.attackInfo.Copy();
                // Range(0, 12) excludes 12, so angles run from 0 to 330; a draw of 7 gives 210.
                int num = UnityEngine.Random.Range(0, 12) * 30;
                Vector3 vector = VSUtils.AngleToDir(num);
				Vector3 position = this.skill.unit.position + vector * 50f;
				FlyerManager.CreateBullet(this.skill.flyerTypeName, vector, position, this.skill.unit, info);
			}
		}
	}
}
