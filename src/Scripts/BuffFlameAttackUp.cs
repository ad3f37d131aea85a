/*
 * Multiplies computed attack by the skill's factor, rounding up, and widens attackArc to 120; with
 * no duration it stays until cancelled.
 */
using UnityEngine;

public class BuffFlameAttackUp : Buff
{
	public float attackUpNum;

	protected override void OnInit()
	{
		this.attackUpNum = ((SkillFlameAttackUp)this.srcSkill).attackUpNum;
	}

	public override void OnCalcAttackInfo(AttackInfo info)
	{
		info.attack = Mathf.CeilToInt((float)info.attack * this.attackUpNum);
		info.attackArc = 120f;
	}
}
