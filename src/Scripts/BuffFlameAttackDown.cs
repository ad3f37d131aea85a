/*
 * Divides computed attack by the skill's factor, rounding up, and narrows attackArc to 60; no
 * duration is set, so it stays until cancelled.
 */
using UnityEngine;

public class BuffFlameAttackDown : Buff
{
	public float attackDownNum;

	protected override void OnInit()
	{
		this.attackDownNum = ((SkillFlameAttackDown)this.srcSkill).attackDownNum;
	}

	public override void OnCalcAttackInfo(AttackInfo info)
	{
		// Attack 100 with factor 3 gives 34.
		info.attack = Mathf.CeilToInt((float)info.attack / this.attackDownNum);
		info.attackArc = 60f;
	}
}
